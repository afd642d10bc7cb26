using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

using VisiMath;
using VisiMath.Geometry;

using VisimBox.Renderer;
using VisimBox.Renderer.RenderObjects;
using VisimBox.Renderer.Render2D;
using VisimBox.Scene;

namespace VisimBox.Renderer
{
    /// <summary>
    /// A Renderer Context represents an actuall rendering engine instance. Each instance can
    /// create new instances and all instances share the resources. The Renderer Context is the 
    /// actuall construct used to display everything.
    /// </summary>
    public partial interface IRenderContext
    {
        void DrawImage(int x, int y);
        void DrawImage(int x, int y, int width, int height);
        void DrawSprite(int x, int y, ref SpriteInfo sprite);
    }

}
