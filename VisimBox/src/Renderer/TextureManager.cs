/*
 * Abstract manager for named textures. Add makes the requested name unique, asks the subclass to
 * build a texture from a bitmap, and stores the result under that name. SetTexture looks a texture
 * up by name, or takes one directly, and activates it on a render context, supporting only channel
 * 0.
 */
namespace VisimBox.Renderer
{
    using System.Drawing;
    using System.Drawing.Imaging;
    using VisimBox.Resources;
    using VisiMath;

    public abstract class TextureManager : AbstractResMan<Texture>
    {
        /// <summary>
        /// name is passed by ref so the caller receives the final name when the requested one was
        /// already taken.
        /// </summary>
        public virtual Texture Add(ref string name, Bitmap bmp, bool alpha = false)
        {
            name = GetUniqueName(name);
            // The alpha argument is passed on to the subclass when the texture is created.
            var tex = CreateTexture(bmp, name, alpha);
            Add(name, tex);
            return tex;
        }

        #region public void SetTexture(string name, IRenderContext rc, int channel = 0)

        /// <summary>
        /// An unknown name only writes a debug line and returns; whatever texture was active stays
        /// active.
        /// </summary>
        public virtual void SetTexture(string name, IRenderContext rc, int channel = 0)
        {
            if (!resources.ContainsKey(name))
            {
                Console.DebugLine(string.Format("Texture {0} not found", name));
            }
            else SetTexture(this[name], rc, channel);
        }

        #endregion public void SetTexture(string name, IRenderContext rc, int channel = 0)

        #region public void SetTexture(Texture tex, IRenderContext rc, int channel = 0)

        /// <summary>
        /// Any channel other than 0 throws ArgumentException before the texture is touched.
        /// </summary>
        public virtual void SetTexture(Texture tex, IRenderContext rc, int channel = 0)
        {
            if (channel != 0)
            {
                throw new System.ArgumentException("SetTexture different channel is NOT supported");
            }
            tex.Activate(rc);
        }

        #endregion public void SetTexture(Texture tex, IRenderContext rc, int channel = 0)

        public abstract Texture CreateTexture(Bitmap bmp, string name, bool alpha = false);

        #region protected TextureManager()

        protected TextureManager()
        {
        }

        #endregion protected TextureManager()
    }
}
