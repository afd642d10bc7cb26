using System.Drawing;

namespace VisimBox.Renderer
{
    /// <summary>
    /// Viewport for view in main window
    /// </summary>
    public struct Viewport
    {
        /// <summary>
        /// Rendering context
        /// </summary>
        public IRenderContext Context;

        /// <summary>
        /// Bounds of the view on the main window
        /// </summary>
        public Rectangle Coordinates;

        /// <summary>
        /// Camera of the viewport
        /// </summary>
        public ICamera Camera;

        /// <summary>
        /// Quality of the view
        /// </summary>
        public ViewQuality ViewQual;

        /// <summary>
        /// Wether the viewport is active
        /// </summary>
        public bool Active;

        /// <summary>
        /// Initializes the viewport
        /// </summary>
        /// <param name="rencont">Rendering context</param>
        /// <param name="left">left side of view</param>
        /// <param name="top">top side of view</param>
        /// <param name="right">right side of view</param>
        /// <param name="bottom">bottom side of view</param>
        public Viewport(IRenderContext rencont,
            int left, int top, int right, int bottom)
        {
            Context = rencont;
            // Rectangle takes width and height, so they come from the edges: left 10, right 110
            // gives width 100. Edges given in swapped order yield a negative size.
            Coordinates = new Rectangle(left, top, right - left, bottom - top);
            // No camera is set yet; it must be assigned before the viewport is used for a view.
            Camera = null;
            // Every viewport gets its own default quality settings.
            ViewQual = new VisimBox.Renderer.ViewQuality();
            // New viewports start out active.
            Active = true;
        }

        /// <summary>
        /// Initializes the viewport
        /// </summary>
        /// <param name="rencont">Renderig context</param>
        /// <param name="coords">Coordinates of the view</param>
        public Viewport(IRenderContext rencont, Rectangle coords)
        {
            // The rectangle is kept as given, position and size, with no validation.
            Context = rencont;
            Coordinates = coords;
            Camera = null;
            ViewQual = new VisimBox.Renderer.ViewQuality();
            Active = true;
        }
    }
}
