/*
 * Shows the node chosen in the builder form and offers actions on it. Init subscribes to the
 * form's SelectedNodeChanged, so each selection calls ChangeNode. ChangeNode stores the node and
 * runs UpdateFrom, which refills the type label, the name box, the button states, the property
 * grid and the list of children. With a form attached, the Parent button and the children list
 * move the form's selection rather than this panel's node. Renaming asks for confirmation first.
 * Dispose removes the subscription to the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VisimBox.Scene;
using VisiMath;

namespace SymeNia
{
    public class ObjectProperties : UserControl
    {
        /// <summary>
        /// The node on show. When it is null, UpdateFrom disables the actions.
        /// </summary>
        Node myNode;
        MainBuilderForm Boss;
        /// <summary>
        /// Created on the first Special edit and reused after that.
        /// </summary>
        LightEditDlg ldlg;
        /// <summary>
        /// Created once with the control and reused for every Add trans.
        /// </summary>
        TransTypePicker typepicker = new TransTypePicker();
        private TextBox textBoxName;
        private Label objectTypeLabel;
        private Button buttonAddTrans;
        private Button buttonEdit;
        private PropertyGrid propertyGrid1;
        private Button buttonParent;
        private ComboBox comboBoxChildren;
        private Button buttonLookAt;
        private Button buttonteleport;
        private Button buttoncopy;
        private System.ComponentModel.IContainer components = null;

        public ObjectProperties()
        {
            InitializeComponent();
        }
        /// <summary>
        /// No form is attached this way, so navigation calls ChangeNode directly.
        /// </summary>
        public ObjectProperties(Node node)
        {
            InitializeComponent();
            ChangeNode(node);
        }

        public void ChangeNode(Node node)
        {
            myNode = node;
            UpdateFrom();
        }

        public void Init(MainBuilderForm boss)
        {
            Boss = boss;

            // Dispose removes this handler. Calling Init twice would run ChangeNode twice for each
            // selection.
            Boss.SelectedNodeChanged += new MainBuilderForm.NodeChangedCallback(Boss_SelectedNodeChanged);
        }

        void Boss_SelectedNodeChanged()
        {
            this.ChangeNode(Boss.SelectedNode);
        }

        /// <summary>
        /// Update this tab with new information from the node given.
        /// </summary>
        public void UpdateFrom()
        {
            if (myNode == null)
            {
                // The name box, type label and children list keep their previous contents here.
                buttonAddTrans.Enabled = false;
                buttonEdit.Enabled = false;
                propertyGrid1.SelectedObject = null;
                buttonParent.Enabled = false;
                return;
            }
            string NodeType = myNode.GetType().Name;
            objectTypeLabel.Text = ("Object type: " + NodeType);
            textBoxName.Text = myNode.Name;
            if (myNode.Trans == null)
            {
                buttonAddTrans.Enabled = true;
            }
            else
                buttonAddTrans.Enabled = false;

            // Matches the exact runtime type name, so a class derived from LightNode does not
            // enable Special edit.
            if (NodeType == "LightNode")
            {
                buttonEdit.Enabled = true;
            }
            else { buttonEdit.Enabled = false; }
            if (myNode.Parent != null)
                buttonParent.Enabled = true;
            else
                buttonParent.Enabled = false;
            propertyGrid1.SelectedObject = myNode;

            comboBoxChildren.Enabled = true;
            // If an item was selected, clearing raises SelectedIndexChanged with no selected item.
            // ComboChanged ignores that, so refilling never navigates.
            comboBoxChildren.Items.Clear();
            comboBoxChildren.Text = "";
            // Enumerating the node yields its children, which the list shows by their ToString.
            foreach (Node n in myNode)
            {
                comboBoxChildren.Items.Add(n);
            }
            if (comboBoxChildren.Items.Count == 0)
                comboBoxChildren.Enabled = false;
        }
        public void UpdateTo()
        {
            VisibilityChanged(null, null);
        }

        private void VisibilityChanged(object sender, EventArgs e)
        {
            if (myNode == null)
            {
                return;
            }
        }

        private void buttonAddTrans_Click(object sender, EventArgs e)
        {
            if (myNode == null)
                return;
            if (myNode.Trans != null)
                return;
            if (typepicker.ShowDialog() == DialogResult.Cancel)
                return;
            ITransformation trans;
            // Movement gives MoveTransformation, Rotable gives QTransformation, and any other
            // choice gives a plain Transformation.
            switch (typepicker.TransformationType)
            {
                case TransType.Movement:
                    trans = new MoveTransformation();
                    break;
                case TransType.Rotable:
                    trans = new QTransformation();
                    break;
                default:
                    trans = new Transformation();
                    break;
            }
            myNode.Trans = trans;
            // Refreshes the panel so Add trans becomes disabled now that Trans is set.
            UpdateFrom();
        }

        private void buttonEdit_Click(object sender, EventArgs e)
        {
            // myNode is not checked here. This relies on the button being enabled only while a
            // LightNode is shown.
            string NodeType = myNode.GetType().Name;
            LightNode lightNode;
            switch (NodeType)
            {
                case "LightNode":
                    lightNode = myNode as LightNode;
                    if (lightNode == null)
                        return;
                    if (ldlg == null)
                        ldlg = new LightEditDlg();

                    // The light is attached only while the modal dialog is open, so the reused
                    // dialog holds no light between uses.
                    ldlg.lightEdit1.AttachedLight = lightNode.LightObject;
                    ldlg.ShowDialog();
                    ldlg.lightEdit1.AttachedLight = null;
                    break;
                default:
                    break;
            }

        }

        private void buttonParent_Click(object sender, EventArgs e)
        {
            if (myNode == null || myNode.Parent == null)
                return;
            // Goes through the form's selection, which Init's subscription ties back to
            // ChangeNode.
            if (Boss != null)
                Boss.SelectedNode = myNode.Parent as Node;
            else
                ChangeNode(myNode.Parent as Node);
        }

        private void ComboChanged(object sender, EventArgs e)
        {
            Node newobj = comboBoxChildren.SelectedItem as Node;
            if (newobj == null)
                return;
            if (Boss != null)
                Boss.SelectedNode = newobj;
            else
                ChangeNode(newobj);
        }

        private void NameFocusLeave(object sender, EventArgs e)
        {
            RenameNode();
        }

        private void NameKeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter renames at once. Leaving the box afterwards finds the names equal and does not
            // ask again.
            if (e.KeyChar == '\r')
            {
                RenameNode();
            }
        }
        private void RenameNode()
        {
            if (myNode == null)
                return;
            if (myNode.Name == textBoxName.Text)
                return;

            // An unnamed node and an empty box count as equal, so no prompt is shown.
            if (myNode.Name == null && textBoxName.Text == "")
                return;
            if ((MessageBox.Show("Rename node ' " + myNode.Name + " ' to ' " + textBoxName.Text + " '?",
                "Node renaming",
                MessageBoxButtons.YesNo)) == DialogResult.Yes)
            {
                myNode.Rename(textBoxName.Text);
                // The grid and the scene tree show the new name and full name at once.
                propertyGrid1.Refresh();
                if (Boss != null)
                    Boss.UpdateSceneChange();
            }
            // After Yes this shows the name as Rename stored it. After No it discards the typed
            // text.
            textBoxName.Text = myNode.Name;
        }

        private void buttonLookAt_Click(object sender, EventArgs e)
        {
            if (myNode == null)
                return;
            // Boss is not null-checked, so these buttons need Init to have attached a form.
            Boss.LookAtObject(myNode);
        }

        private void buttonteleport_Click(object sender, EventArgs e)
        {
            if (myNode == null)
                return;
            Boss.TeleportToObject(myNode);
        }

        private void buttoncopy_Click(object sender, EventArgs e)
        {
            if (myNode == null)
                return;
            Boss.CreateNodeCopy(myNode);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && Boss != null)
            {
                // A new delegate for the same target and method compares equal, so this removes
                // the one added in Init and the form no longer holds this control.
                Boss.SelectedNodeChanged -= new MainBuilderForm.NodeChangedCallback(Boss_SelectedNodeChanged);
            }
            base.Dispose(disposing);
        }

        #region Designer Code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.objectTypeLabel = new System.Windows.Forms.Label();
            this.buttonAddTrans = new System.Windows.Forms.Button();
            this.buttonEdit = new System.Windows.Forms.Button();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.buttonParent = new System.Windows.Forms.Button();
            this.comboBoxChildren = new System.Windows.Forms.ComboBox();
            this.buttonLookAt = new System.Windows.Forms.Button();
            this.buttonteleport = new System.Windows.Forms.Button();
            this.buttoncopy = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // textBoxName
            // 
            this.textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxName.Location = new System.Drawing.Point(6, 19);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(196, 20);
            this.textBoxName.TabIndex = 0;
            this.textBoxName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NameKeyPress);
            this.textBoxName.Leave += new System.EventHandler(this.NameFocusLeave);
            // 
            // objectTypeLabel
            // 
            this.objectTypeLabel.AutoSize = true;
            this.objectTypeLabel.Location = new System.Drawing.Point(0, 3);
            this.objectTypeLabel.Name = "objectTypeLabel";
            this.objectTypeLabel.Size = new System.Drawing.Size(65, 13);
            this.objectTypeLabel.TabIndex = 1;
            this.objectTypeLabel.Text = "Object Type";
            // 
            // buttonAddTrans
            // 
            this.buttonAddTrans.Location = new System.Drawing.Point(140, 45);
            this.buttonAddTrans.Name = "buttonAddTrans";
            this.buttonAddTrans.Size = new System.Drawing.Size(62, 23);
            this.buttonAddTrans.TabIndex = 4;
            this.buttonAddTrans.Text = "Add trans";
            this.buttonAddTrans.UseVisualStyleBackColor = true;
            this.buttonAddTrans.Click += new System.EventHandler(this.buttonAddTrans_Click);
            // 
            // buttonEdit
            // 
            this.buttonEdit.Location = new System.Drawing.Point(6, 45);
            this.buttonEdit.Name = "buttonEdit";
            this.buttonEdit.Size = new System.Drawing.Size(75, 23);
            this.buttonEdit.TabIndex = 5;
            this.buttonEdit.Text = "Special edit";
            this.buttonEdit.UseVisualStyleBackColor = true;
            this.buttonEdit.Click += new System.EventHandler(this.buttonEdit_Click);
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
            this.propertyGrid1.Location = new System.Drawing.Point(6, 134);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(196, 435);
            this.propertyGrid1.TabIndex = 6;
            // 
            // buttonParent
            // 
            this.buttonParent.Location = new System.Drawing.Point(6, 75);
            this.buttonParent.Name = "buttonParent";
            this.buttonParent.Size = new System.Drawing.Size(75, 23);
            this.buttonParent.TabIndex = 7;
            this.buttonParent.Text = "Parent";
            this.buttonParent.UseVisualStyleBackColor = true;
            this.buttonParent.Click += new System.EventHandler(this.buttonParent_Click);
            // 
            // comboBoxChildren
            // 
            this.comboBoxChildren.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxChildren.FormattingEnabled = true;
            this.comboBoxChildren.Location = new System.Drawing.Point(88, 75);
            this.comboBoxChildren.Name = "comboBoxChildren";
            this.comboBoxChildren.Size = new System.Drawing.Size(119, 21);
            this.comboBoxChildren.TabIndex = 8;
            this.comboBoxChildren.SelectedIndexChanged += new System.EventHandler(this.ComboChanged);
            // 
            // buttonLookAt
            // 
            this.buttonLookAt.Location = new System.Drawing.Point(6, 105);
            this.buttonLookAt.Name = "buttonLookAt";
            this.buttonLookAt.Size = new System.Drawing.Size(75, 23);
            this.buttonLookAt.TabIndex = 9;
            this.buttonLookAt.Text = "LookAt";
            this.buttonLookAt.UseVisualStyleBackColor = true;
            this.buttonLookAt.Click += new System.EventHandler(this.buttonLookAt_Click);
            // 
            // buttonteleport
            // 
            this.buttonteleport.Location = new System.Drawing.Point(88, 105);
            this.buttonteleport.Name = "buttonteleport";
            this.buttonteleport.Size = new System.Drawing.Size(75, 23);
            this.buttonteleport.TabIndex = 10;
            this.buttonteleport.Text = "Teleport to";
            this.buttonteleport.UseVisualStyleBackColor = true;
            this.buttonteleport.Click += new System.EventHandler(this.buttonteleport_Click);
            // 
            // buttoncopy
            // 
            this.buttoncopy.Location = new System.Drawing.Point(88, 45);
            this.buttoncopy.Name = "buttoncopy";
            this.buttoncopy.Size = new System.Drawing.Size(46, 23);
            this.buttoncopy.TabIndex = 11;
            this.buttoncopy.Text = "Copy";
            this.buttoncopy.UseVisualStyleBackColor = true;
            this.buttoncopy.Click += new System.EventHandler(this.buttoncopy_Click);
            // 
            // ObjectProperties
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttoncopy);
            this.Controls.Add(this.buttonteleport);
            this.Controls.Add(this.buttonLookAt);
            this.Controls.Add(this.comboBoxChildren);
            this.Controls.Add(this.buttonParent);
            this.Controls.Add(this.propertyGrid1);
            this.Controls.Add(this.buttonEdit);
            this.Controls.Add(this.buttonAddTrans);
            this.Controls.Add(this.objectTypeLabel);
            this.Controls.Add(this.textBoxName);
            this.MinimumSize = new System.Drawing.Size(0, 500);
            this.Name = "ObjectProperties";
            this.Size = new System.Drawing.Size(207, 574);
            this.ResumeLayout(false);
			this.PerformLayout();
        }

        #endregion

    }
}
