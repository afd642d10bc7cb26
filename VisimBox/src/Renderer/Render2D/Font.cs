using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Imaging;
using System.Collections.Generic;
using VisimBox;
using VisimBox.Resources;
using VisimBox.Renderer.Render2D;
using VisimBox.Renderer.RenderObjects;
using VisiMath;

namespace VisimBox.Renderer.Render2D
{
    /// <summary>
    /// This class represents a Visim 2D Font
    /// </summary>
    public class Font : IResource, IResourceConsumer
    {
        /// <summary>
        /// Texture that holds every rendered glyph in one row; the font adds itself as a reference
        /// on it and removes that reference in Clear.
        /// </summary>
        protected Texture _Texture;

        /// <summary>
        /// Maps each created character to its rectangle in the texture, in 0..1 texture
        /// coordinates; characters not in it draw nothing and measure as zero.
        /// </summary>
        protected Dictionary<char, FontLetter> Letters;

        /// <summary>
        /// The Name of the Font
        /// </summary>
        protected string _FileName;

        /// <summary>
        /// The Height of the Font
        /// </summary>
        int _Height;
        public int Height { get { return _Height; } set { _Height = value; } }

        /// <summary>
        /// the resources referencing us
        /// </summary>
        protected List<IResourceConsumer> Consumers = new List<IResourceConsumer>();

        /// <summary>
        /// We start empty.
        /// </summary>
        protected Font()
        {
        }

        /// <summary>
        /// Create a Visim Font from a physical font that is installed in Windows
        /// </summary>
        /// <param name="systemfont">the Windows Font object that contains the wanted font</param>
        public Font(System.Drawing.Font systemfont)
        {
            // Builds characters 32 through 127; the end index is exclusive, so 128 itself is not
            // included.
            CreateFromFont(systemfont, 32, 128);
        }

        /// <summary>
        /// Create a Visim Font from a physical font that is installed in Windows
        /// </summary>
        /// <param name="systemfont">the Windows Font object that contains the wanted font</param>
        /// <param name="characters">the characters we want to create</param>
        public Font(System.Drawing.Font systemfont, char[] characters)
        {
            CreateFromFont(systemfont, characters);
        }

        /// <summary>
        /// Create a Font by using a Windows Font. We write every character in the windows font into an bitmap,
        /// which we then use as an texture for our Visim font.
        /// </summary>
        /// <param name="systemfont">the windows font we wish to use</param>
        /// <param name="characters">the characters we want to create</param>
        public void CreateFromFont(System.Drawing.Font systemfont, char[] characters)
        {
            if (systemfont == null) throw new ArgumentNullException("systemfont");
            // Rebuilding releases the old texture and also tells every consumer of this font that
            // it is disposing, then clears the consumer list.
            if (_Texture != null) Dispose();

            string chrstr = new string(characters);
            Height = systemfont.Height;

            // Start with a 512-wide strip one font line tall, rounded by NearestTextureSize; if
            // the whole character string measures larger, the bitmap is recreated at the measured
            // size.
            int texwidth = 512;
            int texheight = Height;
            MathTools.NearestTextureSize(ref texwidth, ref texheight);

            Bitmap bitmap = new Bitmap(texwidth, texheight, PixelFormat.Format32bppArgb);
            Graphics g = Graphics.FromImage(bitmap);

            SizeF size = g.MeasureString(chrstr, systemfont);
            if (size.Width > texwidth || size.Height > texheight)
            {
                g.Dispose();
                bitmap.Dispose();

                // The measured size is truncated to whole pixels before rounding to a texture
                // size.
                texwidth = (int)size.Width;
                texheight = (int)size.Height;
                MathTools.NearestTextureSize(ref texwidth, ref texheight);
                bitmap = new Bitmap(texwidth, texheight, PixelFormat.Format32bppArgb);
                g = Graphics.FromImage(bitmap);
            }

            Brush b = new SolidBrush(Color.White);

            float left = 0, top = 0;

            RectangleF textarea = new RectangleF(new PointF(left, top), size);
            StringFormat stringformat = new StringFormat(StringFormat.GenericTypographic);
            CharacterRange[] charrange = new CharacterRange[1];
            charrange[0] = new CharacterRange(0, 1);

            // Only the first character of each measured string is a range, so
            // MeasureCharacterRanges always returns one region, read at indexranges[0].
            stringformat.FormatFlags = StringFormatFlags.NoClip;
            stringformat.SetMeasurableCharacterRanges(charrange);
			
            Letters = new Dictionary<char, FontLetter>(characters.Length);

            for (int x = 0; x < characters.Length; x++)
            {
                string chrstring = new string(characters[x], 1);
                size = g.MeasureString(chrstring, systemfont);
                Region[] indexranges = g.MeasureCharacterRanges(chrstring, systemfont, RectangleF.Empty, stringformat);

                g.DrawString(chrstring, systemfont, b, left, top);

                RectangleF boundingbox = indexranges[0].GetBounds(g);

                // Glyphs are packed 2 pixels tighter than GDI+ measures them, to trim padding; for
                // example, a 14-pixel measure advances 12 pixels, which is 12/512 of a 512-wide
                // texture.
                float imgwidth = (size.Width - 2) / (float)texwidth;
                if (characters[x] == ' ')
                {
                    // A space draws no pixels, so it gets a fixed width of 5 pixels instead of its
                    // measured width.
                    imgwidth = 5.0f / (float)texwidth;
                }
                // Each glyph covers one font line from top 0, as a share of the texture's rounded
                // height, so the Height-tall sprite shows it unscaled.
                float imgheight = (float)Height / (float)texheight;

                float imgleft = (float)left / (float)texwidth;
                float imgtop = 0;
                // Dictionary.Add throws if the same character appears twice in the array.
                Letters.Add(characters[x], new FontLetter(imgleft, imgtop, imgwidth, imgheight));

                left += size.Width;
                left -= 2;
            }

            b.Dispose();
            g.Dispose();

            // The texture name is made from the font name and the texture height, so two fonts
            // with the same name and height get the same name.
            string textureName = systemfont.Name + texheight.ToString();
            _Texture = Singleton<VisimEngine>.Instance.Renderer.TextureMan.Add(ref textureName, bitmap);
            // The reference is added before the null check, so a null texture fails on this call
            // before the check below runs.
            _Texture.AddReference(this);
            bitmap.Dispose();

            if (_Texture == null)
            {
                throw new Exception("CreateFont: Couldn't create texture!");
            }
        }

        /// <summary>
        /// Create a Visim Font from a physical font that is installed in Windows
        /// </summary>
        /// <param name="systemfont">the Windows Font object that contains the wanted font</param>
        /// <param name="start">the first character index</param>
        /// <param name="end">the last character index</param>
        public void CreateFromFont(System.Drawing.Font systemfont, int start = 32, int end = 128)
        {
            // End is exclusive; if end is less than start, the negative length throws.
            char[] characters = new char[end - start];
            for (int i = 0; i < characters.Length; i++)
            {
                characters[i] = (char)(start + i);
            }
            CreateFromFont(systemfont, characters);
        }

        /// <summary>
        /// Produces one slot per input character; characters missing from the font leave default
        /// entries in the array and do not move x forward.
        /// </summary>
        public SpriteInfo[] GetTextSprites(int x, int y, string str)
        {
            SpriteInfo[] sprites = new SpriteInfo[str.Length];

            for (int i = 0; i < str.Length; i++)
            {
                FontLetter letter;
                if (Letters.TryGetValue(str[i], out letter))
                {
                    int lettersize = LetterWidth(str[i]);
                    // The sprite is LetterWidth wide on screen, which is about 1.1 times its width
                    // in the texture.
                    sprites[i] = new SpriteInfo(x, y,
                        lettersize, Height,
                        letter.TexturePosition.Left,
                        letter.TexturePosition.Top,
                        letter.TexturePosition.Width,
                        letter.TexturePosition.Height);

                    x += lettersize;
                }
            }
            return sprites;
        }

        /// <summary>
        /// Lays out text with the origin at 0,0; maxwidth or maxheight of 0 means no limit on that
        /// axis. Layout stops once a new line would start below maxheight.
        /// </summary>
        public SpriteBatch GetTextSprites(string str, int maxwidth = 0, int maxheight = 0)
        {
            int cx = 0, cy = 0;

            int i = 0;
            List<SpriteInfo> sprites = new List<SpriteInfo>(str.Length);
            while (i < str.Length)
            {
                //check for newline
                if (str[i] == '\n')
                {
                    cx = 0;
                    cy += Height;
                    i++;
                    if (maxheight != 0 && cy > maxheight)
                        break;
                    continue;
                }

                // The chunk taken here is the rest of the current line, cut at the next newline.
                string line = str.Substring(i);
                int index = line.IndexOf('\n');
                if (index != -1)
                {
                    line = line.Substring(0, index);
                }

                //create lines based on words or maxwidth
                index = line.IndexOf(' ');
                // A chunk is one word plus its trailing space; the whole line is used when its
                // only space is the last character.
                if (index != -1 && index != line.Length - 1) line = line.Substring(0, index + 1);

                int lineH = GetLineWidth(line);
                // Wraps before a word that would pass maxwidth. A word wider than maxwidth on its
                // own is still placed, and overflows.
                if (maxwidth != 0 && lineH + cx > maxwidth)
                {
                    cx = 0;
                    cy += Height;
                    if (maxheight != 0 && cy > maxheight)
                        break;
                }

                sprites.AddRange(GetTextSprites(cx, cy, line));
                
                cx += lineH;

                // Advancing by the chunk length keeps the index aligned with the source text, so
                // every character is consumed exactly once.
                i += line.Length;
            }

            List<Vertex2D> spritesList = new List<Vertex2D>(sprites.Count * 4);

            foreach (SpriteInfo sprite in sprites)
            {
                spritesList.AddRange(sprite.Vertices);
            }

            SpriteBatch spritebatch = new VisimBox.Renderer.Render2D.SpriteBatch(_Texture, sprites);

            return spritebatch;
        }

        public void DrawText(IRenderContext rc, int x, int y, string text)
        {
            SpriteBatch spritelist = GetTextSprites(text);
            rc.DrawSprites(x, y, spritelist);
        }

        public void DrawText(IRenderContext rc, int x, int y, int maxwidth, int maxheight, string text)
        {
            SpriteBatch spritelist = GetTextSprites(text, maxwidth, maxheight);
            rc.DrawSprites(x, y, spritelist);
        }

        public int LetterWidth(char ch)
        {
            FontLetter letter;
            if (Letters.TryGetValue(ch, out letter))
            {
                // On-screen width is 1.1 times the glyph's pixel width in the texture, truncated;
                // for example, 0.02 of a 512-wide texture is 10.24 pixels, times 1.1 gives 11.
                return (int)(1.1f * letter.TexturePosition.Width * _Texture.Width);
            }
            return 0;
        }

        public int GetLineWidth(string str)
        {
            int result = 0;
            for (int i = 0; i < str.Length; i++)
            {
                result += LetterWidth(str[i]);
            }
            return result;
        }

        /// <summary>
        /// Returns the far corner of the text block starting at x,y, without wrapping: maxx is the
        /// widest line, and maxy adds one Height after the last line.
        /// </summary>
        public void GetTextArea(int x, int y, string str, out int maxx, out int maxy)
        {
            int startwidth = x;
            int width = x;
            int height = y;

            for (int i = 0; i < str.Length; i++)
            {
                if (str[i] == '\n')
                {
                    if (width > startwidth) startwidth = width;
                    width = x;
                    height += Height;
                    continue;
                }
                width += LetterWidth(str[i]);
            }

            if (width > startwidth) startwidth = width;

            maxx = startwidth;
            maxy = height + Height;
        }

        /// <summary>
        /// Every line gets a newline appended, including lines that already end with one from
        /// Repage, so source line breaks come out doubled.
        /// </summary>
        public string RepageToString(int width, string str)
        {
            List<string> lines = Repage(width, str);
            string result = "";

            foreach (string s in lines)
            {
                result += s + "\n";
            }

            return result;
        }

        /// <summary>
        /// Wraps text into lines of at most width pixels, at word boundaries; a single word wider
        /// than width stays whole. The list always starts with one empty line.
        /// </summary>
        public List<string> Repage(int width, string str)
        {
            List<string> lines = new List<string>();
            lines.Add("");
            int x = 0;

            for(int i = 0; i < str.Length;)
            {
                string line = str.Substring(i);
                int index = line.IndexOf('\n');
                if (index != -1)
                {
                    line = line.Substring(0, index);
                }

                int ii = 0;
                while (ii < line.Length)
                {
                    string nextword = line.Substring(ii);

                    index = nextword.IndexOf(' ');
                    if (index != -1) nextword = nextword.Substring(0, index + 1);

                    int nextwordwidth = GetLineWidth(nextword);
                    // Breaks before the word that would overflow; on the first line, an
                    // overflowing word still adds an empty line ahead of itself.
                    if(x + nextwordwidth > width)
                    {
                        //start new line
                        lines.Add("");
                        x = 0;
                    }
                    
                    x += nextwordwidth;
                    lines[lines.Count - 1] += nextword;

                    ii += nextword.Length;
                    i += nextword.Length;
                }
                // A source newline stays at the end of its line, and the next text starts a new
                // entry.
                if (i < str.Length && str[i] == '\n')
                {
                    lines[lines.Count - 1] += "\n";
                    lines.Add("");
                    i++;
                }

                if (i >= str.Length)
                    break;
            }

            return lines;
        }

        /// <summary>
        /// Groups wrapped lines into pages of height pixels, one line break between lines: a page
        /// ends once its lines reach the height, for example 3 lines at Height 16 for a height of 40.
        /// </summary>
        public string[] Repage(int width, int height, string str)
        {
            List<string> lines = Repage(width, str);
            List<string> result = new List<string>();

            double y = 0;
            int ind = 0;
            result.Add("");
            for (int i = 0; i < lines.Count; i++)
            {
                if (result[ind].Length > 0 && !result[ind].EndsWith("\n")) result[ind] += "\n";
                result[ind] += lines[i];
                y += Height;
                // If the line count fills the last page exactly, the result ends with an empty
                // page.
                if (y >= height)
                {
                    y = 0;
                    ind++;
                    result.Add("");
                }
            }

            string[] res = new string[result.Count];

            for (int i = 0; i < result.Count; i++)
            {
                res[i] = result[i];
            }

            return res;
        }


        /// <summary>
        /// Flag to indicate wether object should the garbage collection process
        /// or not. This flag is to be seen as read only.
        /// </summary>
        bool _alwaysStay;
        public virtual bool AlwaysStay { get { return _alwaysStay; } set { _alwaysStay = value; } }

        /// <summary>
        /// The Resource Type of this object is always Font
        /// </summary>
        public ResourceType ResourceType { get { return ResourceType.Font; } }
        /// <summary>
        /// The usage of this type is static
        /// </summary>
        public ResourceUsage Usage { get { return ResourceUsage.Static; } }
        /// <summary>
        /// The Name of the Font
        /// </summary>
        public string FileName { get { return _FileName; } set { _FileName = value; } }

        /// <summary>
        /// Clear the font and the texture that is used by it
        /// </summary>
        public void Clear()
        {
            if (_Texture != null)
            {
                _Texture.RemoveReference(this);
                _Texture = null;
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            Clear();
            DisposeConsumers();
        }

        /// <summary>
        /// how many resources are referencing us?
        /// </summary>
		public int References { get { return Consumers.Count; } }
        /// <summary>
        /// how many missing references have we got?
        /// </summary>
		public int NullReferences
        {
            get
            {
                int cnt = 0;
                for (int i = 0; i < Consumers.Count; i++)
                {
                    if (Consumers[i] == null)
                        cnt++;
                }
                return cnt;
            }
        }

        /// <summary>
        /// a resource (child) tells us that it needs us (parent)
        /// </summary>
        public virtual void AddReference(IResourceConsumer consumer)
        {
            Consumers.Add(consumer);
        }

        /// <summary>
        /// a resource (child) tells us it doesn't need us as anylonger (parent)
        /// </summary>
        public virtual void RemoveReference(IResourceConsumer consumer)
        {
            Consumers.Remove(consumer);
        }

        /// <summary>
        /// we (the parent) want to replace all our (child) references wtih another resource
        /// </summary>
        public virtual bool ReplaceReferences(IResource newresource)
        {
            bool result = true;
            for (int i = 0; i < Consumers.Count; i++)
            {
                IResourceConsumer c = Consumers[i];
                if (c != null)
                {
                    bool replaced = c.ResourceReplaced(this, newresource);
                    if (replaced)
                    {
                        //remove from here!
                        RemoveReference(c);
                        i--;
                        //add to new
                        if (newresource != null)
                            newresource.AddReference(c);
                    }
                    else result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// Dispose all consumers
        /// </summary>
        protected virtual void DisposeConsumers()
        {
            for (int i = 0; i < Consumers.Count; i++)
            {
                if (Consumers[i] != null)
                {
                    // Consumers are notified before the list is cleared, so each one can still see
                    // this resource.
                    Consumers[i].ResourceDisposing(this);
                }
            }
            Consumers.Clear();
        }

        /// <summary>
        /// we (the referenced object) will be/have been disposed
        /// </summary>
        public void ResourceDisposing(IResource resource)
        {
            if (_Texture == null) return;

            // A disposing texture tears down the whole font, including its own consumers.
            if (resource as Texture == _Texture)
            {
                Console.DebugLine("Font" + FileName + " lost it's texture!");
                Dispose();
            }
        }

        /// <summary>
        /// we (the referenced object) have been reloaded 
        /// </summary>
        public bool ResourceReplaced(IResource original, IResource newresource)
        {
            // Accepts only a replacement for its own texture, and only with another Texture; it
            // returns false otherwise so the caller keeps the reference.
            if (original as Texture == _Texture)
            {
                Texture t = newresource as Texture;
                if (t == null)
                {
                    Console.DebugLine("Attempt to replace font texture with null or uncompatible resource type!");
                    return false;
                }
                else
                {
                    _Texture = t;
                    return true;
                }
            }
            else
            {
                Console.DebugLine("Font: ResourceReplaced callback with wrong data?");
                return false;
            }
        }
    }
}
