/*
 * Edits one ARGB color through four byte text boxes and a clickable preview. Typed values are
 * parsed when a box sees Enter or loses focus, and clicking the preview opens a color dialog. Both
 * paths store RGB in MyColor and alpha in myAlpha, raise ColorChanged, and then call
 * UpdateFromMyColor to rewrite every box and the preview. The EditedColor setter loads a color
 * without raising the event, and AlphaStateEnabled decides whether the stored alpha reaches
 * callers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VisimBox;
using VisimBox.Scene;
using VisimBox.Renderer;
using VisiMath;

namespace SymeNia
{
    /// <summary>
    /// ARGB editor: four byte text boxes plus a preview box that opens a color dialog. Alpha is
    /// kept apart from the RGB color.
    /// </summary>
    public class ColorEditing : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Handlers get the sender and the full color, with alpha forced to 255 while alpha editing
        /// is off.
        /// </summary>
        public delegate void ColorChangedCallback(ColorEditing sender, VisiMath.ColorByte newcolor);
        public event ColorChangedCallback ColorChanged;

        private System.Windows.Forms.TextBox textBoxAlpha;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxRed;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxGreen;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxBlue;
        private System.Windows.Forms.PictureBox picturePreview;
        private ColorDialog colorDialog1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.textBoxAlpha = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxRed = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxGreen = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxBlue = new System.Windows.Forms.TextBox();
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.picturePreview = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picturePreview)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxAlpha
            // 
            this.textBoxAlpha.Location = new System.Drawing.Point(0, 16);
            this.textBoxAlpha.Name = "textBoxAlpha";
            this.textBoxAlpha.Size = new System.Drawing.Size(25, 20);
            this.textBoxAlpha.TabIndex = 0;
            this.textBoxAlpha.Text = "255";
            this.textBoxAlpha.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ValKeyPres);
            this.textBoxAlpha.Leave += new System.EventHandler(this.FocusLeftKey);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(-3, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(14, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "A";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(28, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(15, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "R";
            // 
            // textBoxRed
            // 
            this.textBoxRed.Location = new System.Drawing.Point(31, 16);
            this.textBoxRed.Name = "textBoxRed";
            this.textBoxRed.Size = new System.Drawing.Size(25, 20);
            this.textBoxRed.TabIndex = 2;
            this.textBoxRed.Text = "255";
            this.textBoxRed.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ValKeyPres);
            this.textBoxRed.Leave += new System.EventHandler(this.FocusLeftKey);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(59, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(15, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "G";
            // 
            // textBoxGreen
            // 
            this.textBoxGreen.Location = new System.Drawing.Point(62, 16);
            this.textBoxGreen.Name = "textBoxGreen";
            this.textBoxGreen.Size = new System.Drawing.Size(25, 20);
            this.textBoxGreen.TabIndex = 4;
            this.textBoxGreen.Text = "255";
            this.textBoxGreen.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ValKeyPres);
            this.textBoxGreen.Leave += new System.EventHandler(this.FocusLeftKey);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(90, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(14, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "B";
            // 
            // textBoxBlue
            // 
            this.textBoxBlue.Location = new System.Drawing.Point(93, 16);
            this.textBoxBlue.Name = "textBoxBlue";
            this.textBoxBlue.Size = new System.Drawing.Size(25, 20);
            this.textBoxBlue.TabIndex = 6;
            this.textBoxBlue.Text = "255";
            this.textBoxBlue.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ValKeyPres);
            this.textBoxBlue.Leave += new System.EventHandler(this.FocusLeftKey);
            // 
            // picturePreview
            // 
            this.picturePreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picturePreview.Location = new System.Drawing.Point(124, 3);
            this.picturePreview.Name = "picturePreview";
            this.picturePreview.Size = new System.Drawing.Size(44, 33);
            this.picturePreview.TabIndex = 9;
            this.picturePreview.TabStop = false;
            this.picturePreview.Click += new System.EventHandler(this.PickColor);
            // 
            // ColorEditing
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.picturePreview);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textBoxBlue);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBoxGreen);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBoxRed);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxAlpha);
            this.Name = "ColorEditing";
            this.Size = new System.Drawing.Size(171, 40);
            this.EnabledChanged += new System.EventHandler(this.EnableChange);
            ((System.ComponentModel.ISupportInitialize)(this.picturePreview)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// EditedColor and the event build their alpha from myAlpha, not from this color's A.
        /// </summary>
        private System.Drawing.Color MyColor = Color.White;
        private byte myAlpha = 255;
        private bool alphaStateEnabled = true;
        /// <summary>
        /// Setting this changes the alpha box's Enabled at once, while ReadOnly and the 255
        /// override follow the stored flag the next time they are read.
        /// </summary>
        public bool AlphaStateEnabled
        {
            get { return alphaStateEnabled; }
            set
            {
                alphaStateEnabled = value;
                textBoxAlpha.Enabled = value;
            }
        }


        /// <summary>
        /// Hidden from designer serialization, so hosting forms never write this value into their
        /// generated code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public VisiMath.ColorByte EditedColor 
        {
            get 
            {
                byte a;
                // With alpha editing off, callers always see 255, but the stored alpha is kept for
                // when it is turned back on.
                if (alphaStateEnabled) 
                    a = myAlpha;
                else 
                    a = 255;
                return new VisiMath.ColorByte(MyColor.R, MyColor.G, MyColor.B,a); 
            }

            set
            {
                // RGB is stored opaque and the alpha goes to myAlpha. This setter raises no
                // ColorChanged.
                MyColor = Color.FromArgb(value.R, value.G, value.B);
                myAlpha = value.A;

                UpdateFromMyColor();
            }
        }

        /// <summary>
        /// UpdateFromMyColor runs after InitializeComponent, so the boxes and preview start in step
        /// with the fields.
        /// </summary>
        public ColorEditing()
        {
            InitializeComponent();
            UpdateFromMyColor();
        }

        /// <summary>
        /// The dialog's color replaces MyColor and supplies the edited RGB, and myAlpha is left as
        /// it was.
        /// </summary>
        private void PickColor(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() != DialogResult.OK) 
                return;

            Color NewColor = colorDialog1.Color;
            if (NewColor != MyColor)
            {
                MyColor = NewColor;

                
            }
            // Raised after every confirmed dialog, even when the color is unchanged. A cancelled
            // dialog returns early and changes nothing.
            if (ColorChanged != null)
            {
                // Handlers run before UpdateFromMyColor, so the text boxes still show their old
                // values while they run.
                ColorChanged(this, EditedColor);
            }

            UpdateFromMyColor();
        }
        

        /// <summary>
        /// Pushes the stored state to the UI only; it reads no box and raises no event.
        /// </summary>
        private void UpdateFromMyColor()
        {
            picturePreview.BackColor = MyColor;
            textBoxBlue.Text = MyColor.B.ToString();
            textBoxRed.Text = MyColor.R.ToString();
            textBoxGreen.Text = MyColor.G.ToString();
            textBoxAlpha.Text = myAlpha.ToString();
            // Alpha stays read-only while alpha editing is off. AlphaStateEnabled also toggles the
            // box's Enabled.
            textBoxAlpha.ReadOnly = !alphaStateEnabled;
        }

        /// <summary>
        /// Returns the parsed byte, or original after restoring the box's text, so callers detect a
        /// change by comparing the result with original.
        /// </summary>
        private byte CheckTextBox(System.Windows.Forms.TextBox tb, byte original)
        {
            byte ColorVal;
            try
            {
                // ToByte rejects both non-numbers and values outside 0-255, so "300" or "abc" puts
                // back the previous value.
                ColorVal = System.Convert.ToByte(tb.Text);
            }
            catch
            {
                tb.Text = original.ToString();
                return original;
            }
            return ColorVal;
        }

        /// <summary>
        /// Shared by Enter and focus-leave. Example: with MyColor 10,20,30 and alpha 255, typing 40
        /// in red gives R=40, sets MyColor to 40,20,30, and raises an event with 40,20,30,255.
        /// </summary>
        private void CheckUserChanges()
        {
            bool anychanges = false;
            byte value;

            // Every box is checked even after an invalid one, so each bad box reverts on its own.
            value = CheckTextBox(textBoxAlpha, myAlpha);

            if (value != myAlpha)
            {
                // Alpha is stored as soon as it is read, while RGB is committed only after all
                // three boxes have been checked.
                myAlpha = value;
                anychanges = true;
            }

            byte R;
            R = CheckTextBox(textBoxRed, MyColor.R);
            if (R != MyColor.R)
                anychanges = true;

            byte G;
            G = CheckTextBox(textBoxGreen, MyColor.G);
            if (G != MyColor.G)
                anychanges = true;

            byte B;
            B = CheckTextBox(textBoxBlue, MyColor.B);
            if (B != MyColor.B)
                anychanges = true;

            // No event is raised when all four values are unchanged, e.g. after Enter and then
            // focus leaving.
            if (!anychanges)
                return;

            // Rebuilt from the three parsed channels even when only alpha changed.
            MyColor = Color.FromArgb(R, G, B);

            if (ColorChanged != null)
            {
                // By this point value holds the alpha read above.
                ColorChanged(this, new VisiMath.ColorByte(R, G, B, alphaStateEnabled ? value : (byte)255));
            }

            // Rewrites all boxes, which also normalizes text such as "007" to "7".
            UpdateFromMyColor();


        }


        private void FocusLeftKey(object sender, System.EventArgs e)
        {
            CheckUserChanges();
        }

        /// <summary>
        /// Keys.Return converts to the carriage-return char that Enter produces in KeyPress.
        /// </summary>
        private void ValKeyPres(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == System.Convert.ToChar(Keys.Return))
            {
                CheckUserChanges();
            }
        }

        /// <summary>
        /// A disabled control shows a black preview, and re-enabling it restores MyColor, which is
        /// kept throughout.
        /// </summary>
        private void EnableChange(object sender, EventArgs e)
        {
            if (this.Enabled)
                picturePreview.BackColor = MyColor;
            else
                picturePreview.BackColor = Color.Black;
        }
    }
}
