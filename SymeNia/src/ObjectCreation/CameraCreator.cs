/*
 * A creation panel that builds a camera from its form inputs and adds it to the scene graph.
 * CreateObject reads the field of view in degrees, converts it to radians, and picks the camera
 * type from the radio buttons. It copies position and roll-pitch-yaw from the inherited transform
 * inputs, wraps the camera in a CameraNode, and attaches it under the scene root or the selected
 * node. It then tells Boss about the scene change and selects the new node.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VisimBox;
using VisimBox.Renderer;
using VisimBox.Scene;
using VisiMath;
using VisimBoxControl;

namespace SymeNia.ObjectCreation
{
    public class CameraCreator : ObjectCreationBase
    {
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.NumericUpDown numericUpDown1;
        private System.Windows.Forms.RadioButton radioButton2;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.ComponentModel.IContainer components = null;

        public CameraCreator()
        {
            InitializeComponent();

            // Scaling does not apply to a camera, so the inherited scale input is turned off.
            DisableScale = true;
            textBoxName.Text = "Camera";
        }

        public override void SetDefault()
        {
 	         base.SetDefault();
             // Puts the camera name back after the base reset, as the constructor does.
             textBoxName.Text = "Camera";   
        }

       public override void CreateObject(object sender, EventArgs e)
        {
            ICamera cam=null;

            float fov=(float)numericUpDown1.Value;
            // The control allows 1 to 140 degrees (default 45), so the default becomes about 0.785
            // radians.
            fov = MathTools.DegToRad(fov);

            // radioButton1 ("FPV camera") starts checked, so an FPSCamera is built unless
            // "Unconstrained camera" is chosen.
            if (radioButton1.Checked == true) cam = new FPSCamera(fov);
            else
                cam = new StandardCamera(fov);

            cam.Position = trans.Position;
            cam.RPY = trans.RPY;
           
            Node fatherNode = null;
            // Falls back to the main scene when no node is selected, so a parent always exists.
            if (checkBoxToRoot.Checked == true || Boss.SelectedNode == null)
            {
                fatherNode = VisimEngine.Instance.MainScene;
            }
            else
            {
                fatherNode = Boss.SelectedNode;
            }
            CameraNode k = new CameraNode(cam);
            fatherNode.AddNode(k,textBoxName.Text);
            VisimBox.Console.WriteLine("New object "+k.XMLNodeName+" "+textBoxName.Text+ " created.");
            Boss.UpdateSceneChange();
            Boss.SelectNode(k, false);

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
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.radioButton2 = new System.Windows.Forms.RadioButton();
            this.radioButton1 = new System.Windows.Forms.RadioButton();
            this.groupBoxTransformations.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.numericUpDown1);
            this.groupBox1.Controls.Add(this.radioButton2);
            this.groupBox1.Controls.Add(this.radioButton1);
            this.groupBox1.Location = new System.Drawing.Point(7, 96);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(194, 171);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Camera settings";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(7, 68);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(118, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Field of view in degrees";
            // 
            // numericUpDown1
            // 
            this.numericUpDown1.Location = new System.Drawing.Point(7, 82);
            this.numericUpDown1.Maximum = new decimal(new int[] {
            140,
            0,
            0,
            0});
            this.numericUpDown1.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericUpDown1.Name = "numericUpDown1";
            this.numericUpDown1.Size = new System.Drawing.Size(120, 20);
            this.numericUpDown1.TabIndex = 2;
            this.numericUpDown1.Value = new decimal(new int[] {
            45,
            0,
            0,
            0});
            // 
            // radioButton2
            // 
            this.radioButton2.AutoSize = true;
            this.radioButton2.Location = new System.Drawing.Point(7, 44);
            this.radioButton2.Name = "radioButton2";
            this.radioButton2.Size = new System.Drawing.Size(132, 17);
            this.radioButton2.TabIndex = 1;
            this.radioButton2.Text = "Unconstrained camera";
            this.radioButton2.UseVisualStyleBackColor = true;
            // 
            // radioButton1
            // 
            this.radioButton1.AutoSize = true;
            this.radioButton1.Checked = true;
            this.radioButton1.Location = new System.Drawing.Point(7, 20);
            this.radioButton1.Name = "radioButton1";
            this.radioButton1.Size = new System.Drawing.Size(83, 17);
            this.radioButton1.TabIndex = 0;
            this.radioButton1.TabStop = true;
            this.radioButton1.Text = "FPV camera";
            this.radioButton1.UseVisualStyleBackColor = true;
            // 
            // CameraCreator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "CameraCreator";
            this.Size = new System.Drawing.Size(399, 276);
            this.Controls.SetChildIndex(this.groupBox1, 0);
            this.Controls.SetChildIndex(this.labelObjectName, 0);
            this.Controls.SetChildIndex(this.textBoxName, 0);
            this.Controls.SetChildIndex(this.groupBoxTransformations, 0);
            this.Controls.SetChildIndex(this.buttonCreate, 0);
            this.Controls.SetChildIndex(this.groupBox3, 0);
            this.Controls.SetChildIndex(this.buttonDefault, 0);
            this.groupBoxTransformations.ResumeLayout(false);
            this.groupBoxTransformations.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
