/*
 * Builds a sky box scene node from an editor creation panel. SetDefault resets the name, the scale
 * vector and all six face textures, and ObjectCreation reads those controls into SkyboxData, loads
 * the textures and wraps them in a SkyBoxNode. The node gets the caller's transformation and is
 * attached under the given owner. The panel's common controls, such as the name box and create
 * button, come from ObjectCreationBase and are laid out here beside the texture tabs and scale
 * editor.
 */
using System;
using System.Windows.Forms;
using VisimBox.Renderer;
using VisimBox.Renderer.RenderObjects;
using VisimBox.Scene;
using VisiMath;

namespace SymeNia.ObjectCreation
{
	/// <summary>
	/// Creation panel for a sky box: six face textures on tabs and a scale vector.
	/// </summary>
	public class SkyboxCreator : ObjectCreationBase
	{
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		/// <summary>
		/// Each tab holds one lookup, and the lookups' numbering fixes which face each texture
		/// becomes when passed to SkyboxData.
		/// </summary>
		private TextureLookup textureLookup1;
		private System.Windows.Forms.TabPage tabPage2;
		private TextureLookup textureLookup2;
		private System.Windows.Forms.TabPage tabPage3;
		private TextureLookup textureLookup3;
		private System.Windows.Forms.TabPage tabPage4;
		private TextureLookup textureLookup4;
		private System.Windows.Forms.TabPage tabPage5;
		private TextureLookup textureLookup5;
		private System.Windows.Forms.TabPage tabPage6;
		private TextureLookup textureLookup6;
		/// <summary>
		/// Supplies the scale vector, the last argument to SkyboxData.
		/// </summary>
		private VectorEditing vectorEditing1;
		private Label label1;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public SkyboxCreator()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Runs after InitializeComponent because it writes to the designer-created controls.
			SetDefault();
		}

		/// <summary>
		/// Initializes the object manager
		/// </summary>
		/// <param name="boss">Owner form of the component</param>
		public override void Init(MainBuilderForm boss)
		{
			// No sky box specific setup is needed, so only the base initialization runs.
			base.Init(boss);
		}

		public override void SetDefault()
		{
			// The base reset runs first so the sky box name and label set next replace whatever it
			// wrote.
			base.SetDefault();
			labelObjectName.Text = "Skybox";
			textBoxName.Text = "Skybox";
			// The default scale is 100 on every axis; the box side lengths come from this vector.
			vectorEditing1.EditedVector = new Vector3(100, 100, 100);
			// Clearing every lookup keeps a face picked for an earlier sky box from carrying over
			// into the next one.
			textureLookup1.SelectedTexture = null;
			textureLookup2.SelectedTexture = null;
			textureLookup3.SelectedTexture = null;
			textureLookup4.SelectedTexture = null;
			textureLookup5.SelectedTexture = null;
			textureLookup6.SelectedTexture = null;
		}

		/// <summary>
		/// A játék objektum létrehozása
		/// A szülő hozzáadja saját magához gyerekként,
		/// és a létrehozott objektum hozzáadódik a játékhoz
		/// <param name="name">Létrehozandó játék objektum neve</param>
		/// <param name="itrans">A játékobjektum transzformációja</param>
		/// <returns>A létrehozott game objektum</returns>
		/// </summary>
		public override Node ObjectCreation(String name, VisiMath.ITransformation itrans, VisimBox.Scene.Node owner)
		{
			// SkyboxData bundles the six faces with the scale; the node is built from it.
			VisimBox.Renderer.RenderObjects.SkyboxData p;
			VisimBox.Scene.SkyBoxNode obj;

			// Faces are passed in tab order: Left, Right, Front, Back, Top, Bottom. Unpicked faces
			// stay null, since SetDefault clears all six.
			p = new SkyboxData(textureLookup1.SelectedTexture,
				textureLookup2.SelectedTexture,
				textureLookup3.SelectedTexture,
				textureLookup4.SelectedTexture,
				textureLookup5.SelectedTexture,
				textureLookup6.SelectedTexture,
				vectorEditing1.EditedVector);
			// Textures are loaded here, at creation time, so a bad texture shows up when Create is
			// pressed rather than during rendering.
			p.LoadTextures();
			// The node takes its transformation from the creator's input below, not from its
			// constructor.
			obj = new VisimBox.Scene.SkyBoxNode(null, p);

			obj.Trans = itrans;

			// The parent owns the new node; the same node is also returned to the caller.
			owner.AddNode(obj, name);

			return obj;
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Owned components are released only on an explicit Dispose, not when called from a
			// finalizer.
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
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.tabPage4 = new System.Windows.Forms.TabPage();
			this.tabPage5 = new System.Windows.Forms.TabPage();
			this.tabPage6 = new System.Windows.Forms.TabPage();
			this.textureLookup1 = new SymeNia.TextureLookup();
			this.textureLookup2 = new SymeNia.TextureLookup();
			this.textureLookup3 = new SymeNia.TextureLookup();
			this.textureLookup4 = new SymeNia.TextureLookup();
			this.textureLookup5 = new SymeNia.TextureLookup();
			this.textureLookup6 = new SymeNia.TextureLookup();
			this.vectorEditing1 = new SymeNia.VectorEditing();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBoxTransformations.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.tabPage4.SuspendLayout();
			this.tabPage5.SuspendLayout();
			this.tabPage6.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.tabControl1);
			this.groupBox1.Location = new System.Drawing.Point(7, 96);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(194, 210);
			this.groupBox1.TabIndex = 9;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Textures";
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPage3);
			this.tabControl1.Controls.Add(this.tabPage4);
			this.tabControl1.Controls.Add(this.tabPage5);
			this.tabControl1.Controls.Add(this.tabPage6);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(3, 16);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(188, 191);
			this.tabControl1.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.textureLookup1);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(180, 165);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Left";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.textureLookup2);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(180, 165);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Right";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.textureLookup3);
			this.tabPage3.Location = new System.Drawing.Point(4, 22);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage3.Size = new System.Drawing.Size(180, 165);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "Front";
			this.tabPage3.UseVisualStyleBackColor = true;
			// 
			// tabPage4
			// 
			this.tabPage4.Controls.Add(this.textureLookup4);
			this.tabPage4.Location = new System.Drawing.Point(4, 22);
			this.tabPage4.Name = "tabPage4";
			this.tabPage4.Size = new System.Drawing.Size(180, 165);
			this.tabPage4.TabIndex = 3;
			this.tabPage4.Text = "Back";
			this.tabPage4.UseVisualStyleBackColor = true;
			// 
			// tabPage5
			// 
			this.tabPage5.Controls.Add(this.textureLookup5);
			this.tabPage5.Location = new System.Drawing.Point(4, 22);
			this.tabPage5.Name = "tabPage5";
			this.tabPage5.Size = new System.Drawing.Size(180, 165);
			this.tabPage5.TabIndex = 4;
			this.tabPage5.Text = "Top";
			this.tabPage5.UseVisualStyleBackColor = true;
			// 
			// tabPage6
			// 
			this.tabPage6.Controls.Add(this.textureLookup6);
			this.tabPage6.Location = new System.Drawing.Point(4, 22);
			this.tabPage6.Name = "tabPage6";
			this.tabPage6.Size = new System.Drawing.Size(180, 165);
			this.tabPage6.TabIndex = 5;
			this.tabPage6.Text = "Bottom";
			this.tabPage6.UseVisualStyleBackColor = true;
			// 
			// textureLookup1
			// 
			this.textureLookup1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textureLookup1.Location = new System.Drawing.Point(3, 3);
			this.textureLookup1.Name = "textureLookup1";
			this.textureLookup1.SelectedTexture = null;
			this.textureLookup1.Size = new System.Drawing.Size(174, 159);
			this.textureLookup1.TabIndex = 0;
			// 
			// textureLookup2
			// 
			this.textureLookup2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textureLookup2.Location = new System.Drawing.Point(3, 3);
			this.textureLookup2.Name = "textureLookup2";
			this.textureLookup2.SelectedTexture = null;
			this.textureLookup2.Size = new System.Drawing.Size(174, 159);
			this.textureLookup2.TabIndex = 0;
			// 
			// textureLookup3
			// 
			this.textureLookup3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textureLookup3.Location = new System.Drawing.Point(3, 3);
			this.textureLookup3.Name = "textureLookup3";
			this.textureLookup3.SelectedTexture = null;
			this.textureLookup3.Size = new System.Drawing.Size(174, 159);
			this.textureLookup3.TabIndex = 0;
			// 
			// textureLookup4
			// 
			this.textureLookup4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textureLookup4.Location = new System.Drawing.Point(0, 0);
			this.textureLookup4.Name = "textureLookup4";
			this.textureLookup4.SelectedTexture = null;
			this.textureLookup4.Size = new System.Drawing.Size(180, 165);
			this.textureLookup4.TabIndex = 0;
			// 
			// textureLookup5
			// 
			this.textureLookup5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textureLookup5.Location = new System.Drawing.Point(0, 0);
			this.textureLookup5.Name = "textureLookup5";
			this.textureLookup5.SelectedTexture = null;
			this.textureLookup5.Size = new System.Drawing.Size(180, 165);
			this.textureLookup5.TabIndex = 0;
			// 
			// textureLookup6
			// 
			this.textureLookup6.Dock = System.Windows.Forms.DockStyle.Fill;
			this.textureLookup6.Location = new System.Drawing.Point(0, 0);
			this.textureLookup6.Name = "textureLookup6";
			this.textureLookup6.SelectedTexture = null;
			this.textureLookup6.Size = new System.Drawing.Size(180, 165);
			this.textureLookup6.TabIndex = 0;
			// 
			// vectorEditing1
			// 
			this.vectorEditing1.Location = new System.Drawing.Point(7, 62);
			this.vectorEditing1.Name = "vectorEditing1";
			this.vectorEditing1.Size = new System.Drawing.Size(113, 21);
			this.vectorEditing1.TabIndex = 10;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(7, 47);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 13);
			this.label1.TabIndex = 11;
			this.label1.Text = "Skybox Scale";
			// 
			// SkyboxCreator
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.vectorEditing1);
			this.Controls.Add(this.groupBox1);
			this.Name = "SkyboxCreator";
			this.Size = new System.Drawing.Size(399, 315);
			this.Controls.SetChildIndex(this.groupBox1, 0);
			this.Controls.SetChildIndex(this.vectorEditing1, 0);
			this.Controls.SetChildIndex(this.label1, 0);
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
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);
			this.tabPage4.ResumeLayout(false);
			this.tabPage5.ResumeLayout(false);
			this.tabPage6.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
