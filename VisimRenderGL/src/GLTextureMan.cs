/*
 * Manages OpenGL textures. Load returns what the base lookup finds for a key. Otherwise it reads
 * the file through the engine's FileSystem, decodes it with System.Drawing, uploads it with
 * CreateTexture and registers the result under the key. Load reports failures on the debug console
 * and returns null instead of throwing.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using VisimBox.Renderer;
using VisimBox;
using OpenTK.Graphics.OpenGL;

namespace VisimRenderGL
{
    class GLTextureMan : TextureManager
    {
        public override void Add(string key, Texture value)
        {
            // Non-GL textures are refused with a debug message instead of an exception, so the
            // caller gets no error.
            if (!(value is GLTexture)) VisimBox.Console.DebugLine("Texture is not GL texture!");
            else base.Add(key, value);
        }
        public override Texture CreateTexture(Bitmap bmp, string name, bool alpha = false)
        {
            int ID = GL.GenTexture();

            // Bind the texture
            GL.BindTexture(TextureTarget.Texture2D, ID);
            // Lock the bitmap to its data
            BitmapData bmp_data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            // set texture data
            GL.TexImage2D(TextureTarget.Texture2D, 0, PixelInternalFormat.Rgba, bmp_data.Width, bmp_data.Height, 0, (global::OpenTK.Graphics.OpenGL.PixelFormat)(int)OpenTK.Graphics.OpenGL.PixelFormat.Bgra, PixelType.UnsignedByte, bmp_data.Scan0);
            // unlock the bitmap
            bmp.UnlockBits(bmp_data);

            // The bitmap was locked as 32bpp ARGB, whose bytes lie in memory as B, G, R, A on
            // little-endian machines, which is why the upload above names BGRA as the source
            // order.
            GLTexture tex = new GLTexture(ID, bmp.Width, bmp.Height, TextureFormat.ARGB, name, null);

            // Both filters are linear because the default minification filter expects mipmaps,
            // which are not built here, and would leave the texture incomplete; the parameters
            // apply to whatever texture is bound to Texture2D at this point.
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMagFilter, (int)TextureMagFilter.Linear);
            GL.TexParameter(TextureTarget.Texture2D, TextureParameterName.TextureMinFilter, (int)TextureMagFilter.Linear);

            return tex;
        }

        /// <summary>
        /// Loads a texture from file and adds it to manager
        /// </summary>
        public override Texture Load(string key, string filename)
        {
            // A texture the base Load already finds for this key is returned without touching the
            // file.
            Texture tex = base.Load(key, filename);
            if (tex != null) return tex;

            if (string.IsNullOrEmpty(filename))
            {
                VisimBox.Console.DebugLine("Texture Loader: cannot load file with no name!");
                return null;
            }

            System.IO.Stream stream;
            try
            {
                stream = Singleton<FileSystem>.Instance.GetFile(filename);
            }
            catch
            {
                VisimBox.Console.DebugLine("Texture loader: Can't find file " + filename);
                return null;
            }

            Bitmap bmp;
            try
            {
                // Decoding errors from Bitmap are caught and turned into a null result.
                bmp = new Bitmap(stream);
            }
            catch
            {
                VisimBox.Console.DebugLine("Texture loader: Texture loading failed: " + filename);
                return null;
            }
            if (bmp == null)
            {
                VisimBox.Console.DebugLine("Texture loader: Texture loading failed: " + filename);
                return null;
            }

            tex = CreateTexture(bmp, key);
            // The file name is kept on the texture, and the bitmap is released once GL holds its
            // own copy of the pixels.
            tex.FileName = filename;
            bmp.Dispose();
            base.Add(key, tex);
            return tex;
        }
    }
}
