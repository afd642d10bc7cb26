namespace SymeNia.ObjectCreation
{
    partial class ObjectCreationBase
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.labelObjectName = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.groupBoxTransformations = new System.Windows.Forms.GroupBox();
            this.checkBoxDoTrans = new System.Windows.Forms.CheckBox();
            this.checkBoxScale = new System.Windows.Forms.CheckBox();
            this.checkBoxRot = new System.Windows.Forms.CheckBox();
            this.transformationControl1 = new TransformationControl();
            this.buttonCreate = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.labelSelected = new System.Windows.Forms.Label();
            this.buttonChooseNodeOwner = new System.Windows.Forms.Button();
            this.checkBoxToSelected = new System.Windows.Forms.CheckBox();
            this.checkBoxToRoot = new System.Windows.Forms.CheckBox();
            this.buttonDefault = new System.Windows.Forms.Button();
            this.groupBoxTransformations.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelObjectName
            // 
            this.labelObjectName.AutoSize = true;
            this.labelObjectName.Location = new System.Drawing.Point(4, 4);
            this.labelObjectName.Name = "labelObjectName";
            this.labelObjectName.Size = new System.Drawing.Size(61, 13);
            this.labelObjectName.TabIndex = 0;
            this.labelObjectName.Text = "Object type";
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(7, 21);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(100, 20);
            this.textBoxName.TabIndex = 1;
            this.textBoxName.Text = "NewObject";
            // 
            // groupBoxTransformations
            // 
            this.groupBoxTransformations.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxTransformations.Controls.Add(this.checkBoxDoTrans);
            this.groupBoxTransformations.Controls.Add(this.checkBoxScale);
            this.groupBoxTransformations.Controls.Add(this.checkBoxRot);
            this.groupBoxTransformations.Controls.Add(this.transformationControl1);
            this.groupBoxTransformations.Location = new System.Drawing.Point(209, 110);
            this.groupBoxTransformations.Name = "groupBoxTransformations";
            this.groupBoxTransformations.Size = new System.Drawing.Size(187, 157);
            this.groupBoxTransformations.TabIndex = 2;
            this.groupBoxTransformations.TabStop = false;
            this.groupBoxTransformations.Text = "Object Transformation";
            // 
            // checkBoxDoTrans
            // 
            this.checkBoxDoTrans.AutoSize = true;
            this.checkBoxDoTrans.Checked = true;
            this.checkBoxDoTrans.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxDoTrans.Location = new System.Drawing.Point(116, 38);
            this.checkBoxDoTrans.Name = "checkBoxDoTrans";
            this.checkBoxDoTrans.Size = new System.Drawing.Size(67, 17);
            this.checkBoxDoTrans.TabIndex = 3;
            this.checkBoxDoTrans.Text = "Movable";
            this.checkBoxDoTrans.UseVisualStyleBackColor = true;
            this.checkBoxDoTrans.CheckedChanged += new System.EventHandler(this.TransMoveCheck);
            // 
            // checkBoxScale
            // 
            this.checkBoxScale.AutoSize = true;
            this.checkBoxScale.Checked = true;
            this.checkBoxScale.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxScale.Location = new System.Drawing.Point(116, 125);
            this.checkBoxScale.Name = "checkBoxScale";
            this.checkBoxScale.Size = new System.Drawing.Size(67, 17);
            this.checkBoxScale.TabIndex = 2;
            this.checkBoxScale.Text = "Scalable";
            this.checkBoxScale.UseVisualStyleBackColor = true;
            this.checkBoxScale.CheckedChanged += new System.EventHandler(this.TransScaleCheck);
            // 
            // checkBoxRot
            // 
            this.checkBoxRot.AutoSize = true;
            this.checkBoxRot.Checked = true;
            this.checkBoxRot.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxRot.Location = new System.Drawing.Point(116, 82);
            this.checkBoxRot.Name = "checkBoxRot";
            this.checkBoxRot.Size = new System.Drawing.Size(63, 17);
            this.checkBoxRot.TabIndex = 1;
            this.checkBoxRot.Text = "Rotable";
            this.checkBoxRot.UseVisualStyleBackColor = true;
            this.checkBoxRot.CheckedChanged += new System.EventHandler(this.TransRotCheck);
            // 
            // transformationControl1
            // 
            this.transformationControl1.Location = new System.Drawing.Point(6, 19);
            this.transformationControl1.Name = "transformationControl1";
            this.transformationControl1.Size = new System.Drawing.Size(104, 133);
            this.transformationControl1.TabIndex = 0;
            // 
            // buttonCreate
            // 
            this.buttonCreate.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonCreate.Location = new System.Drawing.Point(126, 23);
            this.buttonCreate.Name = "buttonCreate";
            this.buttonCreate.Size = new System.Drawing.Size(75, 23);
            this.buttonCreate.TabIndex = 4;
            this.buttonCreate.Text = "Create";
            this.buttonCreate.UseVisualStyleBackColor = true;
            this.buttonCreate.Click += new System.EventHandler(this.CreateObject);
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.labelSelected);
            this.groupBox3.Controls.Add(this.buttonChooseNodeOwner);
            this.groupBox3.Controls.Add(this.checkBoxToSelected);
            this.groupBox3.Controls.Add(this.checkBoxToRoot);
            this.groupBox3.Location = new System.Drawing.Point(209, 4);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(187, 100);
            this.groupBox3.TabIndex = 5;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Node hierarchy";
            // 
            // labelSelected
            // 
            this.labelSelected.AutoSize = true;
            this.labelSelected.Location = new System.Drawing.Point(115, 44);
            this.labelSelected.Name = "labelSelected";
            this.labelSelected.Size = new System.Drawing.Size(23, 13);
            this.labelSelected.TabIndex = 3;
            this.labelSelected.Text = "null";
            // 
            // buttonChooseNodeOwner
            // 
            this.buttonChooseNodeOwner.Location = new System.Drawing.Point(7, 66);
            this.buttonChooseNodeOwner.Name = "buttonChooseNodeOwner";
            this.buttonChooseNodeOwner.Size = new System.Drawing.Size(166, 23);
            this.buttonChooseNodeOwner.TabIndex = 2;
            this.buttonChooseNodeOwner.Text = "Choose owner node";
            this.buttonChooseNodeOwner.UseVisualStyleBackColor = true;
            this.buttonChooseNodeOwner.Click += new System.EventHandler(this.nodeOwnerChoose);
            // 
            // checkBoxToSelected
            // 
            this.checkBoxToSelected.AutoSize = true;
            this.checkBoxToSelected.Location = new System.Drawing.Point(7, 43);
            this.checkBoxToSelected.Name = "checkBoxToSelected";
            this.checkBoxToSelected.Size = new System.Drawing.Size(103, 17);
            this.checkBoxToSelected.TabIndex = 1;
            this.checkBoxToSelected.Text = "Add to selected:";
            this.checkBoxToSelected.UseVisualStyleBackColor = true;
            this.checkBoxToSelected.CheckedChanged += new System.EventHandler(this.ToSelectedChanged);
            // 
            // checkBoxToRoot
            // 
            this.checkBoxToRoot.AutoSize = true;
            this.checkBoxToRoot.Checked = true;
            this.checkBoxToRoot.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxToRoot.Location = new System.Drawing.Point(7, 20);
            this.checkBoxToRoot.Name = "checkBoxToRoot";
            this.checkBoxToRoot.Size = new System.Drawing.Size(110, 17);
            this.checkBoxToRoot.TabIndex = 0;
            this.checkBoxToRoot.Text = "Add to scene root";
            this.checkBoxToRoot.UseVisualStyleBackColor = true;
            this.checkBoxToRoot.CheckedChanged += new System.EventHandler(this.SceneRootChanged);
            // 
            // buttonDefault
            // 
            this.buttonDefault.Location = new System.Drawing.Point(126, 62);
            this.buttonDefault.Name = "buttonDefault";
            this.buttonDefault.Size = new System.Drawing.Size(75, 23);
            this.buttonDefault.TabIndex = 8;
            this.buttonDefault.Text = "Set default";
            this.buttonDefault.UseVisualStyleBackColor = true;
            this.buttonDefault.Click += new System.EventHandler(this.buttonDefault_Click);
            // 
            // ObjectCreationBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonDefault);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.buttonCreate);
            this.Controls.Add(this.groupBoxTransformations);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.labelObjectName);
            this.Name = "ObjectCreationBase";
            this.Size = new System.Drawing.Size(399, 459);
            this.groupBoxTransformations.ResumeLayout(false);
            this.groupBoxTransformations.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        protected System.Windows.Forms.Label labelObjectName;
        protected System.Windows.Forms.TextBox textBoxName;
        protected System.Windows.Forms.GroupBox groupBoxTransformations;
        protected TransformationControl transformationControl1;
        protected System.Windows.Forms.CheckBox checkBoxDoTrans;
        protected System.Windows.Forms.CheckBox checkBoxScale;
        protected System.Windows.Forms.CheckBox checkBoxRot;
        protected System.Windows.Forms.Button buttonCreate;
        protected System.Windows.Forms.GroupBox groupBox3;
        protected System.Windows.Forms.Button buttonChooseNodeOwner;
        protected System.Windows.Forms.CheckBox checkBoxToSelected;
        protected System.Windows.Forms.CheckBox checkBoxToRoot;
        protected System.Windows.Forms.Button buttonDefault;
        protected System.Windows.Forms.Label labelSelected;
    }
}
