/*
 * Shows the builder's scene as a tree and lets the user pick one node from it. Init must supply
 * the builder before UpdateScene is called. UpdateScene rebuilds the tree from the builder's scene
 * and turns OK off. Selecting a VSTreeNode turns OK on, and clicking OK writes that node's myNode
 * into the builder's SelectedNode as the dialog closes with OK.
 */
using System;
using System.Windows.Forms;

namespace SymeNia
{
    /// <summary>
    /// Modal scene tree for choosing one node; OK makes the chosen node the builder's selected
    /// node, Cancel leaves the selection as it was.
    /// </summary>
    public class SceneBrowserDialog : Form
    {
        private TreeView treeViewScene;
        private Button buttonOK;
        private Button buttonCancel;
        private System.ComponentModel.IContainer components = null;
        MainBuilderForm Boss;

        public SceneBrowserDialog()
        {
            InitializeComponent();
        }

        public void Init(MainBuilderForm boss)
        {
            // UpdateScene and the OK handler both read Boss, so this must be set before either
            // runs.
            Boss = boss;
        }

        /// <summary>
        /// Rebuilds the tree from the scene root with nothing chosen, so OK stays off until the user
        /// picks a node.
        /// </summary>
        public void UpdateScene()
        {
            treeViewScene.BeginUpdate();
            treeViewScene.Nodes.Clear();
            SceneBrowser.AddNodes(treeViewScene.Nodes, Boss.Scene);
            treeViewScene.ExpandAll();
            treeViewScene.EndUpdate();
            // The selection is cleared after the rebuild so that nothing counts as chosen, which
            // keeps OK off until AfterSelect fires for a node.
            treeViewScene.SelectedNode = null;
            buttonOK.Enabled = false;
        }

        private void NodeSelected(object sender, TreeViewEventArgs e)
        {
            // Only a VSTreeNode carries a myNode for the OK handler to apply, so any other tree
            // item leaves OK off.
            buttonOK.Enabled = e.Node is VSTreeNode;
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            VSTreeNode vn = treeViewScene.SelectedNode as VSTreeNode;
            if (vn != null)
                Boss.SelectedNode = vn.myNode;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Designer Code

        private void InitializeComponent()
        {
            this.treeViewScene = new System.Windows.Forms.TreeView();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // treeViewScene
            // 
            this.treeViewScene.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.treeViewScene.HideSelection = false;
            this.treeViewScene.Location = new System.Drawing.Point(12, 12);
            this.treeViewScene.Name = "treeViewScene";
            this.treeViewScene.Size = new System.Drawing.Size(276, 347);
            this.treeViewScene.TabIndex = 0;
            this.treeViewScene.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.NodeSelected);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(132, 365);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(213, 365);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // SceneBrowserDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(300, 400);
            this.Controls.Add(this.treeViewScene);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.MinimizeBox = false;
            this.Name = "SceneBrowserDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Choose scene node";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
