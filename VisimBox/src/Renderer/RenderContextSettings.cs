/*
 * Holds the window and buffer options a render context is created from. The parameterless
 * constructor sets up a 640 by 480 resizable window with a black background that is cleared. The
 * size constructor replaces a zero width or height with those defaults, and the window constructor
 * takes its size from an existing IRenderWindow. BPP, UseZbuffer and ZbufferBits have no setters,
 * so every constructor leaves them at 0, true and 0.
 */
using VisiMath;
using System.Drawing;

namespace VisimBox.Renderer
{
    /// <summary>
    /// Provides settings for initializing a render context.
    /// </summary>
    public class RenderContextSettings
    {
        public IRenderWindow Window
        {
            get
            {
                return irw;
            }
        }
        public int BPP
        {
            get
            {
                return bpp;
            }
        }
        public bool UseZbuffer
        {
            get
            {
                return useZ;
            }
        }
        public int ZbufferBits
        {
            get
            {
                return zBits;
            }
        }
        public string WindowTitle { get; set; }
        public bool FullScreen { get; set; }
        public bool FullScreenSwitch { get; set; }
        public bool Resizable { get; set; }
        public bool KeepAspectRatio { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public ColorByte BackgroundColor
        {
            get
            {
                return backcol;
            }
            set
            {
                backcol = value;
            }
        }
        public bool ClearBackground { get; set; }
        public int MinWidth { get; set; }
        public int MaxWidth { get; set; }
        public int MinHeight { get; set; }
        public int MaxHeight { get; set; }

        /// <summary>
        /// If NOT null, context creation is done by the given IRW.
        /// </summary>
        IRenderWindow irw;
        /// <summary>
        /// Bits per pixel
        /// </summary>
        int bpp;
        bool useZ;
        int zBits;
        ColorByte backcol;

        #region Constructors

        public RenderContextSettings()
        {
            irw = null;
            bpp = 0;
            useZ = true;
            zBits = 0;

            WindowTitle = "VISIMBOX Render Window";
            FullScreen = false;
            FullScreenSwitch = true;
            Resizable = true;
            KeepAspectRatio = false;
            Width = 640;
            Height = 480;
            MinWidth = 0;
            MinHeight = 0;
            MaxWidth = 0;
            MaxHeight = 0;
            BackgroundColor = ColorByte.Black;
            ClearBackground = true;
        }
        public RenderContextSettings(int width, int height)
            : this()
        {
            // Each zero is replaced on its own, so (0, 600) gives 640 by 600; negative values are
            // kept as given.
            if (width == 0)
                width = 640;
            if (height == 0)
                height = 480;

            Width = width;
            Height = height;
        }
        /// <summary>
        /// win must not be null, since its properties are read below. This constructor sets the
        /// title to an empty string instead of the default window title.
        /// </summary>
        public RenderContextSettings(IRenderWindow win)
            : this()
        {
            irw = win;
            bpp = 0;
            useZ = true;
            zBits = 0;

            BackgroundColor = ColorByte.Black;
            ClearBackground = true;

            WindowTitle = "";
            FullScreen = false;
            FullScreenSwitch = true;
            Resizable = true;
            KeepAspectRatio = false;

            Rectangle r = win.ClientRectangle;
            // The size comes from the window's Width and Height, not from its client rectangle.
            Width = win.Width;
            Height = win.Height;

            MinWidth = 0;
            MinHeight = 0;
            MaxWidth = 0;
            MaxHeight = 0;
        }

        /// <summary>
        /// Only the window reference changes; Width and Height keep the values set at construction.
        /// </summary>
        public void SetIRW(IRenderWindow newwin)
        {
            irw = newwin;
        }

        #endregion
    }
}
