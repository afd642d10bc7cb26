/*
 * Shows an EditingGrid's settings in a panel and writes edits straight back to the grid. Init must
 * run once before the panel is used, because every handler reads Grid, which is null until then.
 * Init stores the grid, copies its values into the controls through SetFromGrid, then subscribes
 * to the color and vector editors. The size box and check boxes are wired in the designer code, so
 * they already fire while SetFromGrid loads them, and any value it changes is written back to the
 * grid at once.
 */
using System;
using System.Windows.Forms;
using SymeNia.Gizmos;
using VisiMath;
using System.Drawing;
using System.ComponentModel;

namespace SymeNia.ObjectCreation
{
    public class GridControl : UserControl
    {
        protected EditingGrid Grid;
        protected MainBuilderForm Boss;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private NumericUpDown numericUpDown1;
        private Label label5;
        private CheckBox checkBoxHidden;
        private CheckBox checkBoxAlwaysOnTop;
        private CheckBox checkBoxMoveWithCam;
        private VectorEditing vectorEditing2;
        private VectorEditing vectorEditing1;
        private ColorEditing colorEditing1;
        private CheckBox checkBoxMoveWithSelect;
        private System.ComponentModel.IContainer components = null;

        public GridControl()
        {
            InitializeComponent();
        }

        public void Init(MainBuilderForm boss, EditingGrid grid)
        {
            Boss = boss;
            Grid = grid;
            SetFromGrid();
            // These are subscribed after SetFromGrid, so loading these editors does not run their
            // handlers. Calling Init again adds a second subscription.
            colorEditing1.ColorChanged += new ColorEditing.ColorChangedCallback(colorEditing1_ColorChanged);
            vectorEditing1.VectorChanged += new VectorEditing.VectorChangedCallback(vectorEditing1_VectorChanged);
            vectorEditing2.VectorChanged += new VectorEditing.VectorChangedCallback(vectorEditing2_VectorChanged);
        }

        private void vectorEditing2_VectorChanged(VectorEditing sender, Vector3 newvalue)
        {
            Grid.GridExtentsMaximum = newvalue;
            // Reads the value back from the grid, so the editor shows what the grid kept if its
            // setter changes the vector.
            sender.EditedVector = Grid.GridExtentsMaximum;
        }

        private void vectorEditing1_VectorChanged(VectorEditing sender, Vector3 newvalue)
        {
            Grid.GridExtentsMinimum = newvalue;
            // Same read-back as for the maximum.
            sender.EditedVector = Grid.GridExtentsMinimum;
        }

        private void colorEditing1_ColorChanged(ColorEditing sender, ColorByte newcolor)
        {
            Grid.GridColor = newcolor;
        }

        public void SetFromGrid()
        {
            colorEditing1.EditedColor = Grid.GridColor;
            vectorEditing1.EditedVector = Grid.GridExtentsMinimum;
            vectorEditing2.EditedVector = Grid.GridExtentsMaximum;
            // Throws if GridSize lies outside the box's Minimum..Maximum, which the designer code
            // leaves at the defaults of 0 and 100.
            numericUpDown1.Value = (decimal)Grid.GridSize;
            checkBoxHidden.Checked = Grid.Hidden;
            checkBoxAlwaysOnTop.Checked = Grid.AlwaysOnTop;
            checkBoxMoveWithCam.Checked = Grid.MoveWithCamera;
            checkBoxMoveWithSelect.Checked = Grid.MoveWithSelectedObject;
        }

        private void GridSizeChanged(object sender, EventArgs e)
        {
            float val = (float)numericUpDown1.Value;
            // Clamps to 0.0001..100. A box value of 0 gives a grid size of 0.0001, while the box
            // still shows 0.
            VisiMath.MathTools.Clamp(ref val, 0.0001f, 100.0f);
            Grid.GridSize = val;
        }

        private void HiddenCheck(object sender, EventArgs e)
        {
            Grid.Hidden = checkBoxHidden.Checked;
        }

        private void OnTopCheck(object sender, EventArgs e)
        {
            Grid.AlwaysOnTop = checkBoxAlwaysOnTop.Checked;
        }

        private void MoveWithCamCheck(object sender, EventArgs e)
        {
            Grid.MoveWithCamera = checkBoxMoveWithCam.Checked;
            // Re-reads the other flag from the grid, so the box follows if the grid clears it in
            // response. That change fires MoveWithSelectedCheck, which writes the same value back.
            checkBoxMoveWithSelect.Checked = Grid.MoveWithSelectedObject;
        }

        private void MoveWithSelectedCheck(object sender, EventArgs e)
        {
            Grid.MoveWithSelectedObject = checkBoxMoveWithSelect.Checked;
            // Mirror of MoveWithCamCheck, for the camera flag.
            checkBoxMoveWithCam.Checked = Grid.MoveWithCamera;
        }


        private void MarkCursorCheck(object sender, EventArgs e)
        {

        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GridControl));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.checkBoxHidden = new System.Windows.Forms.CheckBox();
            this.checkBoxAlwaysOnTop = new System.Windows.Forms.CheckBox();
            this.checkBoxMoveWithCam = new System.Windows.Forms.CheckBox();
            this.checkBoxMoveWithSelect = new System.Windows.Forms.CheckBox();
            this.vectorEditing1 = new VectorEditing();
            this.vectorEditing2 = new VectorEditing();
            this.colorEditing1 = new ColorEditing();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Grid settings";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(0, 25);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(53, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Grid Color";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 84);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(69, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Grid minimum";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 126);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(72, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Grid maximum";
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new System.Drawing.Point(3, 186);
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(113, 20);
            this.numericUpDown1.TabIndex = 7;
            this.numericUpDown1.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown1.ValueChanged += new System.EventHandler(this.GridSizeChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(3, 166);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(47, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Grid size";
            // 
            // checkBoxHidden
            // 
            this.checkBoxHidden.AutoSize = true;
            this.checkBoxHidden.Location = new System.Drawing.Point(187, 20);
            this.checkBoxHidden.Name = "checkBoxHidden";
            this.checkBoxHidden.Size = new System.Drawing.Size(60, 17);
            this.checkBoxHidden.TabIndex = 9;
            this.checkBoxHidden.Text = "Hidden";
            this.checkBoxHidden.UseVisualStyleBackColor = true;
            this.checkBoxHidden.CheckedChanged += new System.EventHandler(this.HiddenCheck);
            // 
            // checkBoxAlwaysOnTop
            // 
            this.checkBoxAlwaysOnTop.AutoSize = true;
            this.checkBoxAlwaysOnTop.Location = new System.Drawing.Point(187, 43);
            this.checkBoxAlwaysOnTop.Name = "checkBoxAlwaysOnTop";
            this.checkBoxAlwaysOnTop.Size = new System.Drawing.Size(92, 17);
            this.checkBoxAlwaysOnTop.TabIndex = 10;
            this.checkBoxAlwaysOnTop.Text = "Always on top";
            this.checkBoxAlwaysOnTop.UseVisualStyleBackColor = true;
            this.checkBoxAlwaysOnTop.CheckedChanged += new System.EventHandler(this.OnTopCheck);
            // 
            // checkBoxMoveWithCam
            // 
            this.checkBoxMoveWithCam.AutoSize = true;
            this.checkBoxMoveWithCam.Location = new System.Drawing.Point(187, 66);
            this.checkBoxMoveWithCam.Name = "checkBoxMoveWithCam";
            this.checkBoxMoveWithCam.Size = new System.Drawing.Size(113, 17);
            this.checkBoxMoveWithCam.TabIndex = 11;
            this.checkBoxMoveWithCam.Text = "Move with camera";
            this.checkBoxMoveWithCam.UseVisualStyleBackColor = true;
            this.checkBoxMoveWithCam.CheckedChanged += new System.EventHandler(this.MoveWithCamCheck);
            // 
            // checkBoxMoveWithSelect
            // 
            this.checkBoxMoveWithSelect.AutoSize = true;
            this.checkBoxMoveWithSelect.Location = new System.Drawing.Point(187, 89);
            this.checkBoxMoveWithSelect.Name = "checkBoxMoveWithSelect";
            this.checkBoxMoveWithSelect.Size = new System.Drawing.Size(118, 17);
            this.checkBoxMoveWithSelect.TabIndex = 12;
            this.checkBoxMoveWithSelect.Text = "Move with selected";
            this.checkBoxMoveWithSelect.UseVisualStyleBackColor = true;
            this.checkBoxMoveWithSelect.CheckedChanged += new System.EventHandler(this.MoveWithSelectedCheck);
            // 
            // vectorEditing1
            // 
            this.vectorEditing1.EditedVector = ((VisiMath.Vector3)(resources.GetObject("vectorEditing1.EditedVector")));
            this.vectorEditing1.Location = new System.Drawing.Point(6, 101);
            this.vectorEditing1.Name = "vectorEditing1";
            this.vectorEditing1.Size = new System.Drawing.Size(113, 21);
            this.vectorEditing1.TabIndex = 13;
            // 
            // vectorEditing2
            // 
            this.vectorEditing2.EditedVector = ((VisiMath.Vector3)(resources.GetObject("vectorEditing2.EditedVector")));
            this.vectorEditing2.Location = new System.Drawing.Point(6, 142);
            this.vectorEditing2.Name = "vectorEditing2";
            this.vectorEditing2.Size = new System.Drawing.Size(113, 21);
            this.vectorEditing2.TabIndex = 14;
            // 
            // colorEditing1
            // 
            this.colorEditing1.AlphaStateEnabled = true;
            this.colorEditing1.Location = new System.Drawing.Point(6, 43);
            this.colorEditing1.Name = "colorEditing1";
            this.colorEditing1.Size = new System.Drawing.Size(171, 40);
            this.colorEditing1.TabIndex = 15;
            // 
            // GridControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.colorEditing1);
            this.Controls.Add(this.vectorEditing2);
            this.Controls.Add(this.vectorEditing1);
            this.Controls.Add(this.checkBoxMoveWithSelect);
            this.Controls.Add(this.checkBoxMoveWithCam);
            this.Controls.Add(this.checkBoxAlwaysOnTop);
            this.Controls.Add(this.checkBoxHidden);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.numericUpDown1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "GridControl";
            this.Size = new System.Drawing.Size(315, 220);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);
			this.PerformLayout();
        }

        #endregion
    }
}
