using System;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using VisimBox.Resources;

namespace VisimBox.Renderer.Render2D
{
    public class FontManager : AbstractResMan<Font>
    {
        public FontManager()
            : base()
        {
        }

        public Font GetDefault()
        {
            if (resources.ContainsKey("default")) return resources["default"];
            else
            {
                System.Drawing.Font f = new System.Drawing.Font("Courier", 15, FontStyle.Bold);
                // The key "default" is also taken by the first font added with that key by any
                // caller.
                return Add("default", f);
            }
        }

        /// <summary>
        /// Creates new Font resource and registers it with given key.
        /// </summary>
        /// <param name="key">Resource key</param>
        /// <param name="sysfont">System.Drawing.Font resource to be registered with ResMan</param>
        /// <returns>new font object</returns>
        public Font Add(string key, System.Drawing.Font sysfont)
        {
            // The wrapping Font is built from sysfont; the callers below dispose the system font
            // right after this, so the wrapper must not keep using it.
            Font res = new Font(sysfont);
            Add(key, res);
            return res;
        }

        /// <summary>
        /// Creates new Font resource automatically creating key based on font parameters.
        /// </summary>
        public Font Add(System.Drawing.Font sysfont)
        {
            // The key is built from the name and the pixel height, which is not the requested
            // size; GetUniqueName prevents a clash.
            string key = sysfont.Name + sysfont.Height.ToString();
            key = GetUniqueName(key);
            return Add(key, sysfont);
        }

        /// <summary>
        /// Adds new Font to resource manager with type name from default library
        /// </summary>
        public Font Add(string fontname, int size)
        {
            string key = fontname + size.ToString();
            // The cache key uses the requested size, while Add(Font) stores under name plus
            // height, so this lookup may not find fonts that were added earlier.
            if (resources.ContainsKey(key)) return resources[key];
            System.Drawing.Font font = new System.Drawing.Font(fontname, size);
            if (string.Equals(font.Name, fontname, StringComparison.OrdinalIgnoreCase) || !Singleton<FileSystem>.Instance.FileExists(fontname))
            {
                Font f = Add(font);
                font.Dispose();
                return f;
            }
            else
            {
                font.Dispose();
                return AddFromFile(fontname, size);
            }
        }

        /// <summary>
        /// Adds new font loaded from external font file to resource manager.
        /// </summary>
        /// <param name="fontfile">file containing font file</param>
        /// <param name="size">size of font to be used</param>
        public Font AddFromFile(string fontfile, int size)
        {
            string key = fontfile + size.ToString();
            if (resources.ContainsKey(key)) return resources[key];
            Stream stream = Singleton<FileSystem>.Instance.GetFile(fontfile);
            if (stream == null)
            {
                throw new ArgumentException("Font file not found!");
            }
            else
            {
                System.Drawing.Font font;
                // create font collection from given data
                PrivateFontCollection collection;
                byte[] buffer = new byte[stream.Length];
                stream.Read(buffer, 0, buffer.Length);
                // The buffer is pinned so the native font collection keeps a fixed address until
                // the wrapping font has been built.
                GCHandle pin = GCHandle.Alloc(buffer, GCHandleType.Pinned);
                try
                {
                    IntPtr ptr = Marshal.UnsafeAddrOfPinnedArrayElement(buffer, 0);
                    collection = new PrivateFontCollection();
                    collection.AddMemoryFont(ptr, buffer.Length);
                    // and create new font based on it
                    font = new System.Drawing.Font(collection.Families[0], size);
                }
                catch (Exception e)
                {
                    // Any GDI+ failure, including a file with no families, is reported as
                    // ArgumentException with the cause inside.
                    pin.Free();
                    throw new ArgumentException("Can't load font from file", e);
                }
                try
                {
                    // then just swap it with current Font
                    Font f = Add(key, font);
                    font.Dispose();
                    return f;
                }
                finally
                {
                    pin.Free();
                }
            }
        }
    }
}
