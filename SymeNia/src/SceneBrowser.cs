using System;
using System.Windows.Forms;
using VisimBox.Scene;

namespace SymeNia
{
    /// <summary>
    /// Tree of the scene graph that follows the builder's selection; picking an entry selects its
    /// node in the builder.
    /// </summary>
    public class SceneBrowser : UserControl
    {
        private TreeView treeViewScene;
        private Button buttonRefresh;
        private System.ComponentModel.IContainer components = null;
        MainBuilderForm Boss;
        /// <summary>
        /// Set while the tree is changed from code, so the selection event does not go back to the
        /// builder.
        /// </summary>
        bool updating = false;

        public SceneBrowser()
        {
            InitializeComponent();
        }

        public void Init(MainBuilderForm boss)
        {
            Boss = boss;
            Boss.SelectedNodeChanged += new MainBuilderForm.NodeChangedCallback(Boss_SelectedNodeChanged);
        }

        /// <summary>
        /// Rebuilds the whole tree from the scene root, then marks the builder's selected node.
        /// </summary>
        public void UpdateScene()
        {
            updating = true;
            treeViewScene.BeginUpdate();
            treeViewScene.Nodes.Clear();
            AddNodes(treeViewScene.Nodes, Boss.Scene);
            treeViewScene.ExpandAll();
            treeViewScene.EndUpdate();
            updating = false;
            Boss_SelectedNodeChanged();
        }

        /// <summary>
        /// Adds an entry for node and, below it, entries for all its children. A node without a
        /// name (the scene root of a new scene, or the empty one of a loaded scene) is listed as
        /// "Scene".
        /// </summary>
        public static void AddNodes(TreeNodeCollection nodes, Node node)
        {
            VSTreeNode tn = new VSTreeNode(string.IsNullOrEmpty(node.Name) ? "Scene" : node.Name, node);
            nodes.Add(tn);
            foreach (Node n in node)
            {
                AddNodes(tn.Nodes, n);
            }
        }

        /// <summary>
        /// Returns the entry holding node, or null when the tree has none.
        /// </summary>
        public static VSTreeNode FindNode(TreeNodeCollection nodes, Node node)
        {
            foreach (TreeNode tn in nodes)
            {
                VSTreeNode vn = tn as VSTreeNode;
                if (vn != null && vn.myNode == node)
                    return vn;
                VSTreeNode found = FindNode(tn.Nodes, node);
                if (found != null)
                    return found;
            }
            return null;
        }

        void Boss_SelectedNodeChanged()
        {
            updating = true;
            treeViewScene.SelectedNode = FindNode(treeViewScene.Nodes, Boss.SelectedNode);
            updating = false;
        }

        private void NodeSelected(object sender, TreeViewEventArgs e)
        {
            if (updating)
                return;
            VSTreeNode vn = e.Node as VSTreeNode;
            if (vn != null)
                Boss.SelectNode(vn.myNode, false);
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            UpdateScene();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && Boss != null)
            {
                Boss.SelectedNodeChanged -= new MainBuilderForm.NodeChangedCallback(Boss_SelectedNodeChanged);
            }
            base.Dispose(disposing);
        }

        #region Designer Code

        private void InitializeComponent()
        {
            this.treeViewScene = new System.Windows.Forms.TreeView();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // treeViewScene
            // 
            this.treeViewScene.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewScene.HideSelection = false;
            this.treeViewScene.Location = new System.Drawing.Point(0, 0);
            this.treeViewScene.Name = "treeViewScene";
            this.treeViewScene.Size = new System.Drawing.Size(407, 437);
            this.treeViewScene.TabIndex = 0;
            this.treeViewScene.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.NodeSelected);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.buttonRefresh.Location = new System.Drawing.Point(0, 437);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(407, 23);
            this.buttonRefresh.TabIndex = 1;
            this.buttonRefresh.Text = "Refresh";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // SceneBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeViewScene);
            this.Controls.Add(this.buttonRefresh);
            this.Name = "SceneBrowser";
            this.Size = new System.Drawing.Size(407, 460);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
