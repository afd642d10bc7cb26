/*
 * Shows a fixed-size dialog with a PhysSettingsEdit panel above an OK button. OK is also the
 * accept button and sets DialogResult.OK, so either Enter or a click ends a ShowDialog call with
 * that result.
 */
using System;
using System.Windows.Forms;

namespace SymeNia.ObjectCreation
{
    /// <summary>
    /// Dialog holding the physical settings of the object being created; the creator panel keeps
    /// one instance and reads PhysData when it creates the object.
    /// </summary>
    public class PhysSettingDlg : Form
    {
        /// <summary>
        /// Public so callers can read the edited settings after the dialog closes.
        /// </summary>
        public PhysSettingsEdit PhysData;
        private Button buttonOK;
        private System.ComponentModel.IContainer components = null;

        public PhysSettingDlg()
        {
            InitializeComponent();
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
            this.PhysData = new SymeNia.ObjectCreation.PhysSettingsEdit();
            this.buttonOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // PhysData
            // 
            this.PhysData.Location = new System.Drawing.Point(12, 12);
            this.PhysData.Name = "PhysData";
            this.PhysData.TabIndex = 0;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(143, 322);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // PhysSettingDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = this.buttonOK;
            this.ClientSize = new System.Drawing.Size(230, 357);
            this.Controls.Add(this.PhysData);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PhysSettingDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Physical settings";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
