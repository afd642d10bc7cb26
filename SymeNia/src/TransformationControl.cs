/*
 * Edits an ITransformation through three text boxes for position, rotation and scale. UpdateFrom
 * reads the transform and fills the boxes, makes each box read-only when the transform cannot be
 * moved, rotated or scaled, and clears and locks all three when no transform is attached. Pressing
 * Enter or leaving a box parses its text and writes it back to the transform. Vectors are typed as
 * three numbers separated by colons, rotation is shown in degrees and stored in radians, and scale
 * is either a vector or a percentage for a uniform factor. Input that cannot be parsed shows a
 * message box and then reloads the boxes from the transform.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using VisiMath;
using VisimBox;

namespace SymeNia
{
    public class TransformationControl : System.Windows.Forms.UserControl
    {
        public TransformationControl()
        {
            InitializeComponent();
            attachedTrans = null;
        }

        /// <summary>
        /// The transform is set before InitializeComponent, but UpdateFrom has to run after it
        /// because it writes to the text boxes that InitializeComponent creates.
        /// </summary>
        public TransformationControl(ITransformation trans)
        {
            attachedTrans = trans;
            InitializeComponent();
            UpdateFrom();
        }

        public void ChangeTrans(ITransformation trans)
        {
            attachedTrans = trans;
            UpdateFrom();
        }

        /// <summary>
        /// Update ui with input from right trans
        /// </summary>
        public void UpdateFrom()
        {
            // Without a transform, all boxes are emptied and locked so that no input can be
            // entered.
            if (attachedTrans == null)
            {
                textBoxPos.ReadOnly = textBoxRot.ReadOnly = textBoxScale.ReadOnly = true;
                textBoxPos.Text = textBoxRot.Text = textBoxScale.Text = "";
                return;
            }

            Vector3 p, rpy, scale;
            float t2;
            // A nonzero t2 is treated as a uniform scale factor and selects the percentage display
            // below.
            attachedTrans.GetAll(out p, out rpy, out scale, out t2);

            //position
            this.textBoxPos.Text = String.Format("{0} : {1} : {2}", p.X.ToString("F"), p.Y.ToString("F"), p.Z.ToString("F"));
            this.textBoxPos.ReadOnly = !attachedTrans.Movable;

            //rotation
            this.textBoxRot.ReadOnly = !attachedTrans.Rotable;
            // RPY is held in radians; it is converted in place to degrees for display.
            MathTools.RadToDeg(ref rpy);
            this.textBoxRot.Text = String.Format("{0} : {1} : {2}", rpy.X.ToString("F"), rpy.Y.ToString("F"), rpy.Z.ToString("F"));

            //scale
            if (t2 != 0.0f)
            {
                // For example, t2 = 1.5 is shown as "150%".
                this.textBoxScale.Text = String.Format("{0}%", t2 * 100.0f);
            }
            else
            {
                this.textBoxScale.Text = String.Format("{0} : {1} : {2}", scale.X.ToString("F"), scale.Y.ToString("F"), scale.Z.ToString("F"));
            }
            this.textBoxScale.ReadOnly = !attachedTrans.Scalable;
        }

        /// <summary>
        /// Update right trans with input from ui
        /// </summary>
        public void UpdateTo()
        {
            // Each of the three steps reports and reloads on its own, so an invalid entry in one
            // box does not stop the others being written.
            UpdateToPosition();
            UpdateToRotation();
            UpdateToScale();
        }

        /// <summary>
        /// parse form
        /// </summary>
        public Vector3 ParseString(string str)
        {
            // Returns Vector3.Invalid unless the text splits on ':' into exactly three words that
            // all pass IsFloat, e.g. "1 : 2 : 3" gives (1, 2, 3).
            StringParser stp = new StringParser(str, ':');
            if (stp.WordCount != 3) return Vector3.Invalid;
            if (!(stp.IsFloat(0) && stp.IsFloat(1) && stp.IsFloat(2))) return Vector3.Invalid;
            return new Vector3(stp.GetFloat(0), stp.GetFloat(1), stp.GetFloat(2));
        }

        public void UpdateToPosition()
        {
            Vector3 p = ParseString(textBoxPos.Text);
            if (p.IsValid())
            {
                if (attachedTrans != null)
                {
                    attachedTrans.Position = p;
                }
            }
            else
            {
                MessageBox.Show("Invalid vector format!");
                // Reloading replaces the rejected text with the transform's current values.
                UpdateFrom();
            }
        }

        public void UpdateToRotation()
        {
            Vector3 p = ParseString(textBoxRot.Text);
            if (p.IsValid())
            {
                if (attachedTrans != null)
                {
                    // The box holds degrees; the transform expects radians, matching the
                    // conversion in UpdateFrom.
                    MathTools.DegToRad(ref p);
                    attachedTrans.RPY = p;
                }
            }
            else
            {
                MessageBox.Show("Invalid vector format!");
                UpdateFrom();
            }
        }

        public void UpdateToScale()
        {
            //check single scale
            string s = textBoxScale.Text;
            int p = s.IndexOf('%');
            if (p >= 0)
            {
                // The percent sign must be the last character: "150%" has p = 3 = Length - 1, so
                // "150" is parsed and divided by 100 to give 1.5, while "15%0" fails this check.
                if (p == s.Length - 1)
                {
                    string val = s.Substring(0, s.Length - 1);
                    try
                    {
                        float scale = (float)Convert.ToDouble(val);
                        scale /= 100.0f;
                        if (attachedTrans != null)
                        {
                            attachedTrans.UniformScale = scale;
                        }

                        // Returning here skips the error message; a conversion exception lands in
                        // the empty catch and falls through to it.
                        return;
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                // Text without '%' must be a colon-separated vector, which sets a per-axis scale.
                Vector3 v = ParseString(s);
                if (v.IsValid())
                {
                    attachedTrans.Scale = v;
                    return;
                }
            }
            
            
            // Reached on any scale text that neither branch accepted; the reload then restores the
            // transform's values.
            MessageBox.Show("Invalid scale format!");
            UpdateFrom();
        }

        private void poschanged(object sender, EventArgs e)
        {
            
        }

        private void keyPressPos(object sender, KeyPressEventArgs e)
        {
            // Character 13 is carriage return, so Enter commits the entry, and marking it handled
            // stops the default key processing.
            if (e.KeyChar == 13)
            {
                UpdateToPosition();
                e.Handled = true;
            }
        }

        private void keyPressRot(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 13)
            {
                UpdateToRotation();
                e.Handled = true;
            }
        }

        private void focusLeaveRot(object sender, EventArgs e)
        {
            UpdateToRotation();
        }

        private void keyPressScale(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == 13)
            {
                UpdateToScale();
                e.Handled = true;
            }
        }

        private void focusLeavePos(object sender, EventArgs e)
        {
            UpdateToPosition();
        }

        private void focusLeaveScale(object sender, EventArgs e)
        {
            UpdateToScale();
        }

        // cleanup
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component designer support

        private void InitializeComponent()
        {
            this.textBoxPos = new System.Windows.Forms.TextBox();
            this.textBoxRot = new System.Windows.Forms.TextBox();
            this.textBoxScale = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBoxPos
            // 
            this.textBoxPos.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            this.textBoxPos.Location = new Point(3, 20);
            this.textBoxPos.Name = "textBoxPos";
            this.textBoxPos.Size = new Size(76, 20);
            this.textBoxPos.TabIndex = 0;
            this.textBoxPos.TextChanged += new System.EventHandler(this.poschanged);
            this.textBoxPos.KeyPress += new KeyPressEventHandler(this.keyPressPos);
            this.textBoxPos.Leave += new System.EventHandler(this.focusLeavePos);
            // 
            // textBoxRot
            // 
            this.textBoxRot.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            this.textBoxRot.Location = new Point(3, 63);
            this.textBoxRot.Name = "textBoxRot";
            this.textBoxRot.Size = new Size(76, 20);
            this.textBoxRot.TabIndex = 1;
            this.textBoxRot.KeyPress += new KeyPressEventHandler(this.keyPressRot);
            this.textBoxRot.Leave += new System.EventHandler(this.focusLeaveRot);
            // 
            // textBoxScale
            // 
            this.textBoxScale.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            this.textBoxScale.Location = new Point(3, 105);
            this.textBoxScale.Name = "textBoxScale";
            this.textBoxScale.Size = new Size(76, 20);
            this.textBoxScale.TabIndex = 2;
            this.textBoxScale.KeyPress += new KeyPressEventHandler(this.keyPressScale);
            this.textBoxScale.Leave += new System.EventHandler(this.focusLeaveScale);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(4, 4);
            this.label1.Name = "label1";
            this.label1.Size = new Size(44, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Position";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(3, 47);
            this.label2.Name = "label2";
            this.label2.Size = new Size(47, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Rotation";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(3, 89);
            this.label3.Name = "label3";
            this.label3.Size = new Size(34, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Scale";
            // 
            // TransformationControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxScale);
            this.Controls.Add(this.textBoxRot);
            this.Controls.Add(this.textBoxPos);
            this.Name = "TransformationControl";
            this.Size = new Size(83, 133);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        
        #endregion

        #region members
        private System.ComponentModel.IContainer components = null;

        public System.Windows.Forms.TextBox textBoxPos;
        public System.Windows.Forms.TextBox textBoxRot;
        public System.Windows.Forms.TextBox textBoxScale;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;

        /// <summary>
        /// The transform being edited; it is public and may be null, which UpdateFrom treats as
        /// nothing to edit.
        /// </summary>
        public ITransformation attachedTrans;
        #endregion
    }
}
