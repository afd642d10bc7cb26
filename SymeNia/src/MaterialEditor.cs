using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VisimBox;
using VisimBox.Renderer;
using VisiMath;

namespace SymeNia
{
    /// <summary>
    /// Window listing the renderer's materials: the selected one is edited in the property grid,
    /// New adds a white lit material under the typed name, Use makes the selected one the
    /// builder's current material.
    /// </summary>
    public class MaterialEditor : Form
    {
        private ListBox listBoxMaterials;
        private PropertyGrid propertyGridMaterial;
        private TextBox textBoxName;
        private Button buttonNew;
        private Button buttonUse;
        private System.ComponentModel.IContainer components = null;
        MainBuilderForm Boss;

        public MaterialEditor(MainBuilderForm boss)
        {
            InitializeComponent();
            Boss = boss;
            // The list is filled only here and by later UpdateMaterials calls. Changes made to the
            // manager elsewhere appear only after a refresh.
            UpdateMaterials();
        }

        /// <summary>
        /// Refills the list from the material manager and keeps the selected name when it is still
        /// there.
        /// </summary>
        public void UpdateMaterials()
        {
            MaterialManager matman = VisimEngine.Instance.Renderer.MaterialMan;
            // Read before Clear, which drops the selection.
            string selected = (string)listBoxMaterials.SelectedItem;
            listBoxMaterials.Items.Clear();
            foreach (KeyValuePair<string, IRenderMaterial> kvp in matman)
            {
                listBoxMaterials.Items.Add(kvp.Key);
            }
            // Restoring the selection reloads the grid through MaterialSelected. Otherwise the
            // grid is cleared, so it never shows a material missing from the list.
            if (selected != null && listBoxMaterials.Items.Contains(selected))
                listBoxMaterials.SelectedItem = selected;
            else
                propertyGridMaterial.SelectedObject = null;
        }

        private void MaterialSelected(object sender, EventArgs e)
        {
            MaterialManager matman = VisimEngine.Instance.Renderer.MaterialMan;
            string key = (string)listBoxMaterials.SelectedItem;
            if (key != null && matman.Contains(key))
                propertyGridMaterial.SelectedObject = matman[key];
            else
                propertyGridMaterial.SelectedObject = null;
        }

        /// <summary>
        /// A name already in use gets a number appended, as the material manager does. The material
        /// is lit, unlike the flat "default", so objects made with it show the scene's lights.
        /// </summary>
        private void buttonNew_Click(object sender, EventArgs e)
        {
            MaterialManager matman = VisimEngine.Instance.Renderer.MaterialMan;
            string name = textBoxName.Text.Trim();
            // Trimmed first, so a name of only spaces also falls back to "material".
            if (name == "")
                name = "material";
            name = matman.GetUniqueName(name);
            matman.Add(name, new StandardColorValues(new ColorByte(255, 255, 255)));
            // Refill before selecting: the new name is not in the list until UpdateMaterials adds
            // it, and selecting it then loads the material into the grid.
            UpdateMaterials();
            listBoxMaterials.SelectedItem = name;
            Boss.RefreshMaterialList();
        }

        private void buttonUse_Click(object sender, EventArgs e)
        {
            string key = (string)listBoxMaterials.SelectedItem;
            // With nothing selected, the builder's current material stays unchanged.
            if (key == null)
                return;
            Boss.SelectedMaterial = key;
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
            this.listBoxMaterials = new System.Windows.Forms.ListBox();
            this.propertyGridMaterial = new System.Windows.Forms.PropertyGrid();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.buttonNew = new System.Windows.Forms.Button();
            this.buttonUse = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // listBoxMaterials
            // 
            this.listBoxMaterials.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.listBoxMaterials.FormattingEnabled = true;
            this.listBoxMaterials.IntegralHeight = false;
            this.listBoxMaterials.Location = new System.Drawing.Point(12, 12);
            this.listBoxMaterials.Name = "listBoxMaterials";
            this.listBoxMaterials.Size = new System.Drawing.Size(150, 318);
            this.listBoxMaterials.TabIndex = 0;
            this.listBoxMaterials.SelectedIndexChanged += new System.EventHandler(this.MaterialSelected);
            // 
            // propertyGridMaterial
            // 
            this.propertyGridMaterial.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.propertyGridMaterial.Location = new System.Drawing.Point(168, 12);
            this.propertyGridMaterial.Name = "propertyGridMaterial";
            this.propertyGridMaterial.Size = new System.Drawing.Size(280, 376);
            this.propertyGridMaterial.TabIndex = 4;
            // 
            // textBoxName
            // 
            this.textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.textBoxName.Location = new System.Drawing.Point(12, 338);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(150, 20);
            this.textBoxName.TabIndex = 1;
            this.textBoxName.Text = "material";
            // 
            // buttonNew
            // 
            this.buttonNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonNew.Location = new System.Drawing.Point(12, 365);
            this.buttonNew.Name = "buttonNew";
            this.buttonNew.Size = new System.Drawing.Size(72, 23);
            this.buttonNew.TabIndex = 2;
            this.buttonNew.Text = "New";
            this.buttonNew.UseVisualStyleBackColor = true;
            this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
            // 
            // buttonUse
            // 
            this.buttonUse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonUse.Location = new System.Drawing.Point(90, 365);
            this.buttonUse.Name = "buttonUse";
            this.buttonUse.Size = new System.Drawing.Size(72, 23);
            this.buttonUse.TabIndex = 3;
            this.buttonUse.Text = "Use";
            this.buttonUse.UseVisualStyleBackColor = true;
            this.buttonUse.Click += new System.EventHandler(this.buttonUse_Click);
            // 
            // MaterialEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(460, 400);
            this.Controls.Add(this.listBoxMaterials);
            this.Controls.Add(this.propertyGridMaterial);
            this.Controls.Add(this.textBoxName);
            this.Controls.Add(this.buttonNew);
            this.Controls.Add(this.buttonUse);
            this.Name = "MaterialEditor";
            this.Text = "Material editor";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
