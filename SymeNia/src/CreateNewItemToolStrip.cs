using System;
using System.Windows.Forms;

namespace SymeNia
{
    /// <summary>
    /// Menu entry standing for one item of the object creation tree; clicking it shows the item's
    /// creator panel.
    /// </summary>
    public class CreateNewItemToolStrip : ToolStripMenuItem
    {
        /// <summary>
        /// Tree item this entry opens.
        /// </summary>
        public CreateNewItem Item;

        public CreateNewItemToolStrip(string text, CreateNewItem item)
            : base(text)
        {
            Item = item;
            ToolTipText = item.ToolTipText;
        }

        /// <summary>
        /// Selects the item in its tree, which shows its panel, and brings the tab page holding the
        /// tree to the front.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (Item.TreeView == null)
                return;
            Item.TreeView.SelectedNode = Item;
            for (Control c = Item.TreeView; c != null; c = c.Parent)
            {
                TabPage page = c as TabPage;
                TabControl tabs = c.Parent as TabControl;
                if (page != null && tabs != null)
                    tabs.SelectedTab = page;
            }
        }
    }
}
