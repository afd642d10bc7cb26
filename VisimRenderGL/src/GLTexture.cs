/*
 * Wraps an existing OpenGL texture name together with its size, format and names, and lets the
 * renderer bind it, delete it or read it back as a bitmap.
 */
using System;
using VisimBox.Renderer;
using OpenTK.Graphics.OpenGL;
using System.Drawing;
using System.Drawing.Imaging;

namespace VisimRenderGL
{
    class GLTexture: Texture
    {
		/// <summary>
		/// The GL texture name this object owns; Dispose deletes it and then sets the field to -1.
		/// </summary>
		public int GLID;
		public GLTexture(int id, int width, int height, TextureFormat tf, string name, string filename):
			base()
		{
			GLID = id;
			_width = width;
			_height = height;
			_name = name;
			_filename = filename;
			_format = tf;
		}
		public override int InternalID
        {
            get { return GLID; }
		}
		
		public override void Dispose()
		{
			base.Dispose();
			GL.DeleteTexture(GLID);
			GLID = -1; // for safety
		}
		#region Work with renderer		
		public override void Activate(IRenderContext rc)
		{
			rc.CurrentTexture = this;
			// The view's quality may ask for no textures in 3D; 2D images and text keep theirs.
			if (rc.ViewQual.Texturing == TexturingType.No && !((GLRenderContext)rc)._IS2D) {
				GL.Disable(EnableCap.Texture2D);
				return;
			}
			GL.Enable(EnableCap.Texture2D);
			GL.BindTexture(TextureTarget.Texture2D, GLID);
			// Blending follows the texture's alpha, so activating a texture also changes the blend
			// state for everything drawn after it.
			if (HasAlpha)
                GL.Enable(EnableCap.Blend);
			else GL.Disable(EnableCap.Blend);
		}
		#endregion
		#region Direct accessors
		public override Bitmap GetBitmap()
		{
			// Only ARGB, the format GLTextureMan records, can be read into a 32-bit bitmap; other
			// formats return null.
			if (_format != TextureFormat.ARGB) {
				VisimBox.Console.DebugLine("Unsupported type of texture format!");
				return null;
			}
			GL.BindTexture(TextureTarget.Texture2D, GLID);
			Bitmap bitmap = new Bitmap(Width, Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
					ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			// Level 0 is read as BGRA bytes, which matches the in-memory byte order of a 32-bit
			// ARGB bitmap on little-endian machines, so the pixels copy straight into the locked
			// bits.
			GL.GetTexImage(TextureTarget.Texture2D, 0, OpenTK.Graphics.OpenGL.PixelFormat.Bgra,
					OpenTK.Graphics.OpenGL.PixelType.UnsignedByte, data.Scan0);
			bitmap.UnlockBits(data);
			return bitmap;
		}
		#endregion
    }
}
