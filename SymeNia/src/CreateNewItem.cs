using System.Windows.Forms;
using SymeNia.ObjectCreation;

namespace SymeNia
{
    /// <summary>
    /// Entry of the object creation tree for one kind of object; a derived item builds its creator
    /// panel in RefreshBaseCreator.
    /// </summary>
    public class CreateNewItem : TreeNode
    {
        /// <summary>
        /// Builder form handed to the creator panel.
        /// </summary>
        public MainBuilderForm Boss;

        /// <summary>
        /// Creator panel shown by the browser when this item is selected; null until
        /// RefreshBaseCreator ran.
        /// </summary>
        public ObjectCreationBase BaseCreator;

        /// <summary>
        /// The name is both the text and the key of the entry; the description is its tooltip.
        /// </summary>
        public CreateNewItem(MainBuilderForm boss, string name, string description)
            : base(name)
        {
            Boss = boss;
            Name = name;
            ToolTipText = description;
        }

        /// <summary>
        /// Builds a new creator panel and calls its Init with Boss; the base item has none.
        /// </summary>
        protected virtual void RefreshBaseCreator()
        {
        }
    }
}
