using System;
using System.Windows.Forms;
using SymeNia.ObjectCreation;

namespace SymeNia
{
    /// <summary>
    /// Tree of the object kinds the editor can create, with the creator panel of the selected kind
    /// shown below it.
    /// </summary>
    public class CreateObjectBrowser : UserControl
    {
        public TreeView ObjectTree;
        private Panel panelCreator;

        public CreateObjectBrowser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the tree. It runs after the engine has started, because the creator panels read
        /// the renderer when they are built.
        /// </summary>
        public void Init(MainBuilderForm boss)
        {
            ObjectTree.Nodes.Clear();
            ObjectTree.Nodes.Add(new CreateSphereItem(boss));
            ObjectTree.Nodes.Add(new CreatePyramidItem(boss));
            ObjectTree.Nodes.Add(new CreateQuadItem(boss));
            ObjectTree.Nodes.Add(new CreateCameraItem(boss));
            ObjectTree.Nodes.Add(new CreateLightItem(boss));
            ObjectTree.Nodes.Add(new CreateSkyboxItem(boss));
        }

        /// <summary>
        /// Swaps the shown panel for the selected item's creator; a node that is no creation item
        /// leaves the panel empty.
        /// </summary>
        private void ObjectSelected(object sender, TreeViewEventArgs e)
        {
            panelCreator.Controls.Clear();
            CreateNewItem item = e.Node as CreateNewItem;
            if (item == null || item.BaseCreator == null)
                return;
            item.BaseCreator.Location = new System.Drawing.Point(0, 0);
            panelCreator.Controls.Add(item.BaseCreator);
        }

        #region Designer Code

        private void InitializeComponent()
        {
            this.ObjectTree = new System.Windows.Forms.TreeView();
            this.panelCreator = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // ObjectTree
            // 
            this.ObjectTree.Dock = System.Windows.Forms.DockStyle.Top;
            this.ObjectTree.HideSelection = false;
            this.ObjectTree.Location = new System.Drawing.Point(0, 0);
            this.ObjectTree.Name = "ObjectTree";
            this.ObjectTree.ShowNodeToolTips = true;
            this.ObjectTree.Size = new System.Drawing.Size(413, 100);
            this.ObjectTree.TabIndex = 0;
            this.ObjectTree.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ObjectSelected);
            // 
            // panelCreator
            // 
            this.panelCreator.AutoScroll = true;
            this.panelCreator.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCreator.Location = new System.Drawing.Point(0, 100);
            this.panelCreator.Name = "panelCreator";
            this.panelCreator.Size = new System.Drawing.Size(413, 366);
            this.panelCreator.TabIndex = 1;
            // 
            // CreateObjectBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelCreator);
            this.Controls.Add(this.ObjectTree);
            this.Name = "CreateObjectBrowser";
            this.Size = new System.Drawing.Size(413, 466);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
