/*
 * Lets the user choose one of three transformation kinds with radio buttons. The caller reads
 * TransformationType after the dialog closes with OK. The full transformation starts checked, and
 * Enter and Escape act as OK and Cancel.
 */
using System;
using System.Windows.Forms;

namespace SymeNia
{
    /// <summary>
    /// Kind of transformation a node gets.
    /// </summary>
    public enum TransType
    {
        /// <summary>
        /// Position only (MoveTransformation)
        /// </summary>
        Movement,
        /// <summary>
        /// Position and rotation (QTransformation)
        /// </summary>
        Rotable,
        /// <summary>
        /// Position, rotation and scale (Transformation)
        /// </summary>
        Transformation
    }

    /// <summary>
    /// Dialog choosing the kind of transformation to add to a node; Cancel means no
    /// transformation is added.
    /// </summary>
    public class TransTypePicker : Form
    {
        private RadioButton radioButtonMovement;
        private RadioButton radioButtonRotable;
        private RadioButton radioButtonTransformation;
        private Button buttonOK;
        private Button buttonCancel;
        /// <summary>
        /// Nothing is added to this container here, so it stays null and Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public TransTypePicker()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The kind of the checked radio button.
        /// </summary>
        public TransType TransformationType
        {
            get
            {
                // The three buttons sit directly on the form, so checking one unchecks the others.
                // If neither Movement nor Rotable is checked, the result is Transformation.
                if (radioButtonMovement.Checked)
                    return TransType.Movement;
                if (radioButtonRotable.Checked)
                    return TransType.Rotable;
                return TransType.Transformation;
            }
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
            this.radioButtonMovement = new System.Windows.Forms.RadioButton();
            this.radioButtonRotable = new System.Windows.Forms.RadioButton();
            this.radioButtonTransformation = new System.Windows.Forms.RadioButton();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // radioButtonMovement
            // 
            this.radioButtonMovement.AutoSize = true;
            this.radioButtonMovement.Location = new System.Drawing.Point(12, 12);
            this.radioButtonMovement.Name = "radioButtonMovement";
            this.radioButtonMovement.Size = new System.Drawing.Size(94, 17);
            this.radioButtonMovement.TabIndex = 0;
            this.radioButtonMovement.Text = "Movement only";
            this.radioButtonMovement.UseVisualStyleBackColor = true;
            // 
            // radioButtonRotable
            // 
            this.radioButtonRotable.AutoSize = true;
            this.radioButtonRotable.Location = new System.Drawing.Point(12, 35);
            this.radioButtonRotable.Name = "radioButtonRotable";
            this.radioButtonRotable.Size = new System.Drawing.Size(141, 17);
            this.radioButtonRotable.TabIndex = 1;
            this.radioButtonRotable.Text = "Movement and rotation";
            this.radioButtonRotable.UseVisualStyleBackColor = true;
            // 
            // radioButtonTransformation
            // 
            this.radioButtonTransformation.AutoSize = true;
            this.radioButtonTransformation.Checked = true;
            this.radioButtonTransformation.Location = new System.Drawing.Point(12, 58);
            this.radioButtonTransformation.Name = "radioButtonTransformation";
            this.radioButtonTransformation.Size = new System.Drawing.Size(189, 17);
            this.radioButtonTransformation.TabIndex = 2;
            this.radioButtonTransformation.TabStop = true;
            this.radioButtonTransformation.Text = "Movement, rotation and scaling";
            this.radioButtonTransformation.UseVisualStyleBackColor = true;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(56, 88);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(137, 88);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // TransTypePicker
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(224, 123);
            this.Controls.Add(this.radioButtonMovement);
            this.Controls.Add(this.radioButtonRotable);
            this.Controls.Add(this.radioButtonTransformation);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TransTypePicker";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Transformation type";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
