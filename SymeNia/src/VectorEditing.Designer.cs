namespace SymeNia
{
    partial class VectorEditing
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxVector = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // textBoxVector
            // 
            this.textBoxVector.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxVector.Location = new System.Drawing.Point(0, 0);
            this.textBoxVector.Name = "textBoxVector";
            this.textBoxVector.Size = new System.Drawing.Size(113, 20);
            this.textBoxVector.TabIndex = 0;
            this.textBoxVector.Text = "0 : 0 : 0";
            this.textBoxVector.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBoxKeyPress);
            this.textBoxVector.Leave += new System.EventHandler(this.FocusLeave);
            // 
            // VectorEditing
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxVector);
            this.Name = "VectorEditing";
            this.Size = new System.Drawing.Size(113, 21);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox textBoxVector;
    }
}
