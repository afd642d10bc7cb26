using System;
using System.Windows.Forms;

namespace SymeNia
{
    /// <summary>
    /// Dialog holding a LightEdit; the caller attaches the light to lightEdit1 before showing it.
    /// </summary>
    public class LightEditDlg : Form
    {
        /// <summary>
        /// Public so the caller can attach the light before showing the dialog.
        /// </summary>
        public LightEdit lightEdit1;
        private Button buttonClose;
        private System.ComponentModel.IContainer components = null;

        public LightEditDlg()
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

        /// <summary>
        /// Close is also the cancel button, so Escape ends the dialog with OK too.
        /// </summary>
        private void InitializeComponent()
        {
            this.lightEdit1 = new SymeNia.LightEdit();
            this.buttonClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lightEdit1
            // 
            this.lightEdit1.Location = new System.Drawing.Point(12, 12);
            this.lightEdit1.Name = "lightEdit1";
            // The node's transformation sets the light's position and direction on every step.
            this.lightEdit1.EnablePosAndDir = false;
            this.lightEdit1.TabIndex = 0;
            // 
            // buttonClose
            // 
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonClose.Location = new System.Drawing.Point(229, 371);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(75, 23);
            this.buttonClose.TabIndex = 1;
            this.buttonClose.Text = "Close";
            this.buttonClose.UseVisualStyleBackColor = true;
            // 
            // LightEditDlg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(316, 406);
            this.Controls.Add(this.lightEdit1);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LightEditDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Light editing";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
