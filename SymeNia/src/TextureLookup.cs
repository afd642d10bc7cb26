/*
 * Shows the textures the engine's texture manager knows about in a drop-down list and previews the
 * selected one in a picture box. Picking a list entry sets SelectedTexture, which looks up the
 * texture and shows its bitmap or a placeholder image. Import loads an image file through the
 * texture manager, rebuilds the list and selects the new entry; Refresh only rebuilds the list.
 * The control owns the preview bitmap and disposes it when it is replaced or when the control is
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SymeNia
{
    /// <summary>
    /// A combobox holding all available textures
    /// </summary>
    public class TextureLookup : System.Windows.Forms.UserControl
    {
        public TextureLookup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hidden from designer serialization, so the texture name is never written into form code
        /// and is only set at run time.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public String SelectedTexture
        {
            get
            {
                return _selTexture;
            }
            set
            {
                // In the designer the setter does nothing, so no engine lookup or image load runs
                // there.
                if (this.DesignMode)
                {
                    return;
                }

                // Releases the previous preview bitmap before a new image replaces it.
                if (BMP != null) BMP.Dispose();
                _selTexture = value;
                VisimBox.Renderer.TextureManager texMan = VisimBox.Singleton<VisimBox.VisimEngine>.Instance.Renderer.TextureMan;
                // A bitmap is shown only if the texture manager exists, the name is not null and
                // the manager contains it; otherwise the placeholder image is loaded from a
                // relative path.
                if (texMan != null && _selTexture != null && texMan.Contains(_selTexture))
                {
                    VisimBox.Renderer.Texture tex = texMan[_selTexture];
                    BMP = tex.GetBitmap();
                    pictureBox1.Image = BMP;
                }
                else
                    pictureBox1.Load("Textures/NoTexture.png");
            }
        }

        private void buttonFromDisk_Click(object sender, EventArgs e)
        {
            // Displays an OpenFileDialog so the user can select an Image.
            if (openFileDialogTexture.ShowDialog() == DialogResult.OK)
            {
                // The dialog returns an absolute path; the relative form is what gets passed to
                // Load and then used to select the new list entry.
                string s = VisimBox.Singleton<VisimBox.FileSystem>.Instance.GetRelativePath(openFileDialogTexture.FileName);
                VisimBox.Renderer.Texture tex = VisimBox.Singleton<VisimBox.VisimEngine>.Instance.Renderer.TextureMan.Load(s);
                if (tex == null)
                {
                    MessageBox.Show("Texture loading failed!");
                    return;
                }

                // The list is rebuilt first so the new texture is in it; selecting it then raises
                // SelectedIndexChanged, which runs TexChanged and updates the preview, provided
                // the texture's Name equals s.
                UpdateTextureCombo();
                comboBoxTextures.SelectedItem = s;
            }
        }

        private void TexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null when nothing is selected, which the SelectedTexture setter
            // turns into the placeholder image.
            String str = (String)this.comboBoxTextures.SelectedItem;
            SelectedTexture = str;
        }

        /// <summary>
        /// Update all available textures
        /// </summary>
        protected void UpdateTextureCombo()
        {
            VisimBox.Renderer.TextureManager texMan = VisimBox.Singleton<VisimBox.VisimEngine>.Instance.Renderer.TextureMan;
            this.comboBoxTextures.Items.Clear();
            foreach (KeyValuePair<String, VisimBox.Renderer.Texture> p in texMan)
            {
                // Entries are the textures' Name values, not the dictionary keys.
                comboBoxTextures.Items.Add(p.Value.Name);
            }
            // Restores the previous selection after Clear; if that name is no longer listed,
            // nothing is selected.
            this.comboBoxTextures.SelectedItem = _selTexture;
        }

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            UpdateTextureCombo();
        }

        // cleanup
        protected override void Dispose(bool disposing)
        {
            // The bitmap is created by this control and not by the designer container, so it is
            // released here.
            if (disposing && BMP != null)
            {
                BMP.Dispose();
                BMP = null;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component designer support
        
        private void InitializeComponent()
        {
            this.comboBoxTextures = new System.Windows.Forms.ComboBox();
            this.buttonFromDisk = new System.Windows.Forms.Button();
            this.openFileDialogTexture = new System.Windows.Forms.OpenFileDialog();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // comboBoxTextures
            // 
            this.comboBoxTextures.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
                        | AnchorStyles.Right)));
            this.comboBoxTextures.FormattingEnabled = true;
            this.comboBoxTextures.Location = new Point(4, 4);
            this.comboBoxTextures.Name = "comboBoxTextures";
            this.comboBoxTextures.Size = new Size(112, 21);
            this.comboBoxTextures.TabIndex = 0;
            this.comboBoxTextures.SelectedIndexChanged += new System.EventHandler(this.TexChanged);
            // 
            // buttonFromDisk
            // 
            this.buttonFromDisk.Location = new Point(68, 31);
            this.buttonFromDisk.Name = "buttonFromDisk";
            this.buttonFromDisk.Size = new Size(46, 23);
            this.buttonFromDisk.TabIndex = 1;
            this.buttonFromDisk.Text = "Import";
            this.buttonFromDisk.UseVisualStyleBackColor = true;
            this.buttonFromDisk.Click += new System.EventHandler(this.buttonFromDisk_Click);
            // 
            // openFileDialogTexture
            // 
            this.openFileDialogTexture.DefaultExt = "png";
            this.openFileDialogTexture.FileName = "texture.png";
            this.openFileDialogTexture.Filter = "All image files| *.bmp;*.png;*.gif;*.jpg|All files|*.*";
            this.openFileDialogTexture.RestoreDirectory = true;
            this.openFileDialogTexture.Title = "Import new texture";
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Location = new Point(8, 31);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new Size(54, 23);
            this.buttonRefresh.TabIndex = 3;
            this.buttonRefresh.Text = "Refresh";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox1.Location = new Point(4, 61);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(110, 99);
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            // 
            // TextureLookup
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.buttonFromDisk);
            this.Controls.Add(this.comboBoxTextures);
            this.Name = "TextureLookup";
            this.Size = new Size(119, 163);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region members

        private System.ComponentModel.IContainer components = null;

        private string _selTexture;
        /// <summary>
        /// The bitmap currently shown in pictureBox1, kept so it can be disposed later.
        /// </summary>
        private System.Drawing.Bitmap BMP;

        private System.Windows.Forms.ComboBox comboBoxTextures;
        private System.Windows.Forms.Button buttonFromDisk;
        private System.Windows.Forms.OpenFileDialog openFileDialogTexture;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.PictureBox pictureBox1;

        #endregion
    }
}
