using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VisimBox;
using VisimBox.Renderer;

namespace SymeNia
{
    /// <summary>
    /// List of the lights held by the renderer's light manager; the selected light is edited in
    /// the LightEdit below the list.
    /// </summary>
    public class LightsBrowser : UserControl
    {
        private ListBox listBoxLights;
        private Button buttonRefresh;
        private LightEdit lightEdit1;
        private System.ComponentModel.IContainer components = null;
        MainBuilderForm Boss;

        public LightsBrowser()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Needs the renderer, so it runs after the engine has started.
        /// </summary>
        public void Init(MainBuilderForm boss)
        {
            Boss = boss;
            UpdateLights();
        }

        /// <summary>
        /// Refills the list from the light manager and detaches the editor from any light.
        /// </summary>
        public void UpdateLights()
        {
            // Detached first, so the editor holds no light whose entry is about to vanish from the
            // list.
            lightEdit1.AttachedLight = null;
            listBoxLights.Items.Clear();
            // Only the names are listed. The light is looked up again on selection, so a stale
            // entry never hands the editor a light the manager has dropped.
            foreach (KeyValuePair<string, ILight> kvp in VisimEngine.Instance.Renderer.LightMan)
            {
                listBoxLights.Items.Add(kvp.Key);
            }
        }

        private void LightSelected(object sender, EventArgs e)
        {
            LightManager man = VisimEngine.Instance.Renderer.LightMan;
            string key = (string)listBoxLights.SelectedItem;
            // The selection can name a light removed since the last refresh. The key is checked
            // against the manager before use, and the editor is detached otherwise.
            if (key != null && man.Contains(key))
                lightEdit1.AttachedLight = man[key];
            else
                lightEdit1.AttachedLight = null;
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            UpdateLights();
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
            this.listBoxLights = new System.Windows.Forms.ListBox();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.lightEdit1 = new SymeNia.LightEdit();
            this.SuspendLayout();
            // 
            // listBoxLights
            // 
            this.listBoxLights.FormattingEnabled = true;
            this.listBoxLights.IntegralHeight = false;
            this.listBoxLights.Location = new System.Drawing.Point(3, 3);
            this.listBoxLights.Name = "listBoxLights";
            this.listBoxLights.Size = new System.Drawing.Size(211, 95);
            this.listBoxLights.TabIndex = 0;
            this.listBoxLights.SelectedIndexChanged += new System.EventHandler(this.LightSelected);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Location = new System.Drawing.Point(220, 3);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(75, 23);
            this.buttonRefresh.TabIndex = 1;
            this.buttonRefresh.Text = "Refresh";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // lightEdit1
            // 
            this.lightEdit1.Location = new System.Drawing.Point(3, 104);
            this.lightEdit1.Name = "lightEdit1";
            this.lightEdit1.TabIndex = 2;
            // 
            // LightsBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.listBoxLights);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.lightEdit1);
            this.Name = "LightsBrowser";
            this.Size = new System.Drawing.Size(407, 380);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
