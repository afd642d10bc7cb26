/*
 * Ties a view-settings panel straight to the main render context of the shared engine. The
 * checkboxes set the render-flag mask, the radio buttons set image quality and the up-down sets
 * view distance. Each handler reads the current state of all its controls instead of the one that
 * fired, so nothing is kept between events. InitializeComponent sets every starting value before
 * it attaches the handlers, so building the control sends nothing to the engine.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VisimBox;
using VisimBox.Scene;
using VisimBox.Renderer;

namespace SymeNia
{
    /// <summary>
    /// Every checkbox starts checked, so the first mask is only sent once the user changes a box.
    /// </summary>
    public class VisibilitySettings : System.Windows.Forms.UserControl
    {
        #region WinFormsGenerated
        private System.Windows.Forms.GroupBox groupBox4;
        /// <summary>
        /// Sets the DataObject bit; the label says user objects.
        /// </summary>
        private System.Windows.Forms.CheckBox cbUser;
        private System.Windows.Forms.CheckBox cbRigids;
        private System.Windows.Forms.CheckBox cbVisual;
        private System.Windows.Forms.CheckBox cbLinks;
        private System.Windows.Forms.CheckBox cbHierarchy;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button buttonAdvanced;
        private System.Windows.Forms.RadioButton rbFullQuality;
        private System.Windows.Forms.RadioButton rbTextured;
        private System.Windows.Forms.RadioButton rbColored;
        private System.Windows.Forms.RadioButton rbWireFrame;
        private System.Windows.Forms.CheckBox cbAreas;
        private System.Windows.Forms.CheckBox cbLights;
        private System.Windows.Forms.CheckBox cbCameras;
        /// <summary>
        /// Sets the PhysicalCollision bit.
        /// </summary>
        private System.Windows.Forms.CheckBox cbStaticCol;
        /// <summary>
        /// Sets the PhysicalObject bit, while cbRigids sets PhysicalBody.
        /// </summary>
        private System.Windows.Forms.CheckBox cbPhysCol;
        /// <summary>
        /// Allows 1 to 10000 in steps of 10 and starts at 1000.
        /// </summary>
        private System.Windows.Forms.NumericUpDown numericViewDistance;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox cbBound;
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
            // The base call disposes the child controls, so only the components container is
            // released above it.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.cbAreas = new System.Windows.Forms.CheckBox();
            this.cbLights = new System.Windows.Forms.CheckBox();
            this.cbCameras = new System.Windows.Forms.CheckBox();
            this.cbStaticCol = new System.Windows.Forms.CheckBox();
            this.cbPhysCol = new System.Windows.Forms.CheckBox();
            this.cbUser = new System.Windows.Forms.CheckBox();
            this.cbRigids = new System.Windows.Forms.CheckBox();
            this.cbVisual = new System.Windows.Forms.CheckBox();
            this.cbLinks = new System.Windows.Forms.CheckBox();
            this.cbHierarchy = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.buttonAdvanced = new System.Windows.Forms.Button();
            this.rbFullQuality = new System.Windows.Forms.RadioButton();
            this.rbTextured = new System.Windows.Forms.RadioButton();
            this.rbColored = new System.Windows.Forms.RadioButton();
            this.rbWireFrame = new System.Windows.Forms.RadioButton();
            this.numericViewDistance = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.cbBound = new System.Windows.Forms.CheckBox();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericViewDistance)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.cbBound);
            this.groupBox4.Controls.Add(this.cbAreas);
            this.groupBox4.Controls.Add(this.cbLights);
            this.groupBox4.Controls.Add(this.cbCameras);
            this.groupBox4.Controls.Add(this.cbStaticCol);
            this.groupBox4.Controls.Add(this.cbPhysCol);
            this.groupBox4.Controls.Add(this.cbUser);
            this.groupBox4.Controls.Add(this.cbRigids);
            this.groupBox4.Controls.Add(this.cbVisual);
            this.groupBox4.Controls.Add(this.cbLinks);
            this.groupBox4.Controls.Add(this.cbHierarchy);
            this.groupBox4.Location = new System.Drawing.Point(98, 3);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(120, 259);
            this.groupBox4.TabIndex = 51;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Show Objects";
            // 
            // cbAreas
            // 
            this.cbAreas.AutoSize = true;
            this.cbAreas.Checked = true;
            this.cbAreas.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbAreas.Location = new System.Drawing.Point(6, 189);
            this.cbAreas.Name = "cbAreas";
            this.cbAreas.Size = new System.Drawing.Size(95, 17);
            this.cbAreas.TabIndex = 9;
            this.cbAreas.Text = "Areas of effect";
            this.cbAreas.UseVisualStyleBackColor = true;
            this.cbAreas.CheckedChanged += new System.EventHandler(this.VisObjectChanged);
            // 
            // cbLights
            // 
            this.cbLights.AutoSize = true;
            this.cbLights.Checked = true;
            this.cbLights.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbLights.Location = new System.Drawing.Point(6, 166);
            this.cbLights.Name = "cbLights";
            this.cbLights.Size = new System.Drawing.Size(54, 17);
            this.cbLights.TabIndex = 8;
            this.cbLights.Text = "Lights";
            this.cbLights.UseVisualStyleBackColor = true;
            this.cbLights.CheckedChanged += new System.EventHandler(this.VisObjectChanged);
            // 
            // cbCameras
            // 
            this.cbCameras.AutoSize = true;
            this.cbCameras.Checked = true;
            this.cbCameras.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbCameras.Location = new System.Drawing.Point(6, 143);
            this.cbCameras.Name = "cbCameras";
            this.cbCameras.Size = new System.Drawing.Size(67, 17);
            this.cbCameras.TabIndex = 7;
            this.cbCameras.Text = "Cameras";
            this.cbCameras.UseVisualStyleBackColor = true;
            this.cbCameras.CheckedChanged += new System.EventHandler(this.VisObjectChanged);
            // 
            // cbStaticCol
            // 
            this.cbStaticCol.AutoSize = true;
            this.cbStaticCol.Checked = true;
            this.cbStaticCol.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbStaticCol.Location = new System.Drawing.Point(5, 101);
            this.cbStaticCol.Name = "cbStaticCol";
            this.cbStaticCol.Size = new System.Drawing.Size(98, 17);
            this.cbStaticCol.TabIndex = 6;
            this.cbStaticCol.Text = "Static collisions";
            this.cbStaticCol.UseVisualStyleBackColor = true;
            this.cbStaticCol.CheckedChanged += new System.EventHandler(this.VisObjectChanged);
            // 
            // cbPhysCol
            // 
            this.cbPhysCol.AutoSize = true;
            this.cbPhysCol.Checked = true;
            this.cbPhysCol.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbPhysCol.Location = new System.Drawing.Point(6, 120);
            this.cbPhysCol.Name = "cbPhysCol";
            this.cbPhysCol.Size = new System.Drawing.Size(102, 17);
            this.cbPhysCol.TabIndex = 5;
            this.cbPhysCol.Text = "Physical objects";
            this.cbPhysCol.UseVisualStyleBackColor = true;
            this.cbPhysCol.CheckedChanged += new System.EventHandler(this.VisObjectChanged);
            // 
            // cbUser
            // 
            this.cbUser.AutoSize = true;
            this.cbUser.Checked = true;
            this.cbUser.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbUser.Location = new System.Drawing.Point(5, 235);
            this.cbUser.Name = "cbUser";
            this.cbUser.Size = new System.Drawing.Size(85, 17);
            this.cbUser.TabIndex = 4;
            this.cbUser.Text = "User objects";
            this.cbUser.UseVisualStyleBackColor = true;
            this.cbUser.CheckedChanged += new System.EventHandler(this.VisObjectChanged);
            // 
            // cbRigids
            // 
            this.cbRigids.AutoSize = true;
            this.cbRigids.Checked = true;
            this.cbRigids.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbRigids.Location = new System.Drawing.Point(5, 83);
            this.cbRigids.Name = "cbRigids";
            this.cbRigids.Size = new System.Drawing.Size(99, 17);
            this.cbRigids.TabIndex = 3;
            this.cbRigids.Text = "Physical bodies";
            this.cbRigids.UseVisualStyleBackColor = true;
            this.cbRigids.CheckedChanged += new System.EventHandler(this.VisObjectChanged);
            // 
            // cbVisual
            // 
            this.cbVisual.AutoSize = true;
            this.cbVisual.Checked = true;
            this.cbVisual.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbVisual.Location = new System.Drawing.Point(6, 14);
            this.cbVisual.Name = "cbVisual";
            this.cbVisual.Size = new System.Drawing.Size(91, 17);
            this.cbVisual.TabIndex = 2;
            this.cbVisual.Text = "Visual objects";
            this.cbVisual.UseVisualStyleBackColor = true;
            this.cbVisual.CheckedChanged += new System.EventHandler(this.VisObjectChanged);
            // 
            // cbLinks
            // 
            this.cbLinks.AutoSize = true;
            this.cbLinks.Checked = true;
            this.cbLinks.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbLinks.Location = new System.Drawing.Point(6, 60);
            this.cbLinks.Name = "cbLinks";
            this.cbLinks.Size = new System.Drawing.Size(95, 17);
            this.cbLinks.TabIndex = 1;
            this.cbLinks.Text = "Hierarchy links";
            this.cbLinks.UseVisualStyleBackColor = true;
            this.cbLinks.CheckedChanged += new System.EventHandler(this.VisObjectChanged);
            // 
            // cbHierarchy
            // 
            this.cbHierarchy.AutoSize = true;
            this.cbHierarchy.Checked = true;
            this.cbHierarchy.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbHierarchy.Location = new System.Drawing.Point(6, 37);
            this.cbHierarchy.Name = "cbHierarchy";
            this.cbHierarchy.Size = new System.Drawing.Size(103, 17);
            this.cbHierarchy.TabIndex = 0;
            this.cbHierarchy.Text = "Hierarchy nodes";
            this.cbHierarchy.UseVisualStyleBackColor = true;
            this.cbHierarchy.CheckedChanged += new System.EventHandler(this.VisObjectChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.buttonAdvanced);
            this.groupBox3.Controls.Add(this.rbFullQuality);
            this.groupBox3.Controls.Add(this.rbTextured);
            this.groupBox3.Controls.Add(this.rbColored);
            this.groupBox3.Controls.Add(this.rbWireFrame);
            this.groupBox3.Location = new System.Drawing.Point(3, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(89, 142);
            this.groupBox3.TabIndex = 52;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Image quality";
            // 
            // buttonAdvanced
            // 
            this.buttonAdvanced.Location = new System.Drawing.Point(7, 114);
            this.buttonAdvanced.Name = "buttonAdvanced";
            this.buttonAdvanced.Size = new System.Drawing.Size(75, 23);
            this.buttonAdvanced.TabIndex = 23;
            this.buttonAdvanced.Text = "Advanced";
            this.buttonAdvanced.UseVisualStyleBackColor = true;
            this.buttonAdvanced.Click += new System.EventHandler(this.buttonAdvanced_Click);
            // 
            // rbFullQuality
            // 
            this.rbFullQuality.AutoSize = true;
            this.rbFullQuality.Checked = true;
            this.rbFullQuality.Location = new System.Drawing.Point(7, 91);
            this.rbFullQuality.Name = "rbFullQuality";
            this.rbFullQuality.Size = new System.Drawing.Size(74, 17);
            this.rbFullQuality.TabIndex = 3;
            this.rbFullQuality.TabStop = true;
            this.rbFullQuality.Text = "Full quality";
            this.rbFullQuality.UseVisualStyleBackColor = true;
            this.rbFullQuality.CheckedChanged += new System.EventHandler(this.QualityChanged);
            // 
            // rbTextured
            // 
            this.rbTextured.AutoSize = true;
            this.rbTextured.Location = new System.Drawing.Point(6, 68);
            this.rbTextured.Name = "rbTextured";
            this.rbTextured.Size = new System.Drawing.Size(67, 17);
            this.rbTextured.TabIndex = 2;
            this.rbTextured.Text = "Textured";
            this.rbTextured.UseVisualStyleBackColor = true;
            this.rbTextured.CheckedChanged += new System.EventHandler(this.QualityChanged);
            // 
            // rbColored
            // 
            this.rbColored.AutoSize = true;
            this.rbColored.Location = new System.Drawing.Point(7, 45);
            this.rbColored.Name = "rbColored";
            this.rbColored.Size = new System.Drawing.Size(61, 17);
            this.rbColored.TabIndex = 1;
            this.rbColored.Text = "Colored";
            this.rbColored.UseVisualStyleBackColor = true;
            this.rbColored.CheckedChanged += new System.EventHandler(this.QualityChanged);
            // 
            // rbWireFrame
            // 
            this.rbWireFrame.AutoSize = true;
            this.rbWireFrame.Location = new System.Drawing.Point(7, 22);
            this.rbWireFrame.Name = "rbWireFrame";
            this.rbWireFrame.Size = new System.Drawing.Size(73, 17);
            this.rbWireFrame.TabIndex = 0;
            this.rbWireFrame.Text = "Wireframe";
            this.rbWireFrame.UseVisualStyleBackColor = true;
            this.rbWireFrame.CheckedChanged += new System.EventHandler(this.QualityChanged);
            // 
            // numericViewDistance
            // 
            this.numericViewDistance.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericViewDistance.Location = new System.Drawing.Point(3, 169);
            this.numericViewDistance.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numericViewDistance.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numericViewDistance.Name = "numericViewDistance";
            this.numericViewDistance.Size = new System.Drawing.Size(89, 20);
            this.numericViewDistance.TabIndex = 53;
            this.numericViewDistance.Value = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericViewDistance.ValueChanged += new System.EventHandler(this.ViewDistChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(4, 147);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 13);
            this.label1.TabIndex = 54;
            this.label1.Text = "View Distance";
            // 
            // cbBound
            // 
            this.cbBound.AutoSize = true;
            this.cbBound.Checked = true;
            this.cbBound.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbBound.Location = new System.Drawing.Point(6, 212);
            this.cbBound.Name = "cbBound";
            this.cbBound.Size = new System.Drawing.Size(108, 17);
            this.cbBound.TabIndex = 10;
            this.cbBound.Text = "Bounding objects";
            this.cbBound.UseVisualStyleBackColor = true;
            this.cbBound.CheckedChanged += new System.EventHandler(this.VisObjectChanged);

            // 
            // VisibilitySettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.numericViewDistance);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox4);
            this.Name = "VisibilitySettings";
            this.Size = new System.Drawing.Size(226, 266);
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericViewDistance)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #endregion WinFormsGenerated

        public VisibilitySettings()
        {
            // The starting value of 1000 is set before ViewDistChanged is attached, so it does not
            // reach the engine here.
            InitializeComponent();
        }


        /// <summary>
        /// Rebuilds the whole mask from every checkbox on each change, so the order of toggles
        /// never matters; a box that is unchecked simply leaves its bit clear.
        /// </summary>
        private void VisObjectChanged(object sender, EventArgs e)
        {
            // Starts from zero, so with every box unchecked the renderer gets a mask of 0.
            RenderFlags flags = 0;

            if (cbVisual.Checked) flags |= RenderFlags.Normal;
            // Both the hierarchy nodes and the links boxes set HierarchyNode, so that bit stays
            // on while either one is checked.
            if (cbHierarchy.Checked) flags |= RenderFlags.HierarchyNode;
            if (cbLinks.Checked) flags |= RenderFlags.HierarchyNode;
            // Each remaining box sets its own bit; for example, with only Cameras and Lights
            // checked the mask is Camera | Light.
            if (cbRigids.Checked) flags |= RenderFlags.PhysicalBody;
            if (cbStaticCol.Checked) flags |= RenderFlags.PhysicalCollision;
            if (cbPhysCol.Checked) flags |= RenderFlags.PhysicalObject;
            if (cbCameras.Checked) flags |= RenderFlags.Camera;
            if (cbLights.Checked) flags |= RenderFlags.Light;
            if (cbAreas.Checked) flags |= RenderFlags.AreaOfEfect;
            if (cbUser.Checked) flags |= RenderFlags.DataObject;
            if (cbBound.Checked) flags |= RenderFlags.BoundingObject;
            // The main context takes the mask as a ulong, so the enum value is cast before it is
            // assigned.
            ulong l = (ulong)flags;

            // Takes effect at once on the shared engine instance; nothing is stored in this
            // control.
            VisimEngine.Instance.Renderer.MainContext.RenderFlags = l;
 
        }

        /// <summary>
        /// The view distance is the main viewport's visibility.
        /// </summary>
        private void ViewDistChanged(object sender, EventArgs e)
        {
            // The decimal from the up-down is cast to float, so a value of 250 is written as 250f.
            VisimEngine.Instance.Renderer.MainContext.ViewQual.Visibility = (float)numericViewDistance.Value;
        }

        /// <summary>
        /// Each level sets the main viewport's quality: wireframe draws the faces' edges as lines
        /// and colored draws them filled, both without textures; textured and full quality draw
        /// the textures too.
        /// </summary>
        private void QualityChanged(object sender, EventArgs e)
        {
            // Moving to another radio button raises this handler for both the button that clears
            // and the one that checks, but every call reads all four buttons, so the last call
            // leaves the right state.
            ViewQuality q = VisimEngine.Instance.Renderer.MainContext.ViewQual;
            q.WireFrame = rbWireFrame.Checked;
            // Colored is always the opposite of WireFrame, so exactly one of the two is on.
            q.Colored = !rbWireFrame.Checked;
            // For example, with Textured checked the result is WireFrame false, Colored true,
            // Texturing Basic and Materials Basic.
            if (rbFullQuality.Checked) q.Texturing = TexturingType.Advanced;
            else if (rbTextured.Checked) q.Texturing = TexturingType.Basic;
            else q.Texturing = TexturingType.No;
            // Only full quality raises materials to Advanced; every other level keeps Basic.
            q.Materials = rbFullQuality.Checked ? MaterialQuality.Advanced : MaterialQuality.Basic;
        }

        private void buttonAdvanced_Click(object sender, EventArgs e)
        {
        }


    }
}
