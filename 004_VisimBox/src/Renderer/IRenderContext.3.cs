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
    public interface IRenderContext : IDisposable 
    {
        /// <summary>
        /// One rendering instance that shares resources with its sibling contexts; all drawing goes
        /// through it.
        /// </summary>
        RenderContextSettings Settings { get; }
        IRenderer Renderer { get; }
        int CurrentFPS { get; }
        bool ShowFPS { get; set; }
        ICamera MainCamera { get; set; }
        Texture CurrentTexture { get; set; }
        /// <summary>
        /// Bit flags that control rendering.
        /// </summary>
        ulong RenderFlags { get; set; }


        /// <summary>
        /// Values set for debug drawing of one point and one line.
        /// </summary>
        Vector3 DebugPoint { get; set; }
        Vector3 DebugLine1 { get; set; }
        Vector3 DebugLine2 { get; set; }

        ICamera CreateDefaultCamera();

        Bitmap GetScreenShot();

        /// <summary>
        /// Null arguments leave the file name and image format to the implementation.
        /// </summary>
        void SaveScreenShot(string filename = null, string extension = null);

        event RendererEvent FrameStart;
        event RendererEvent FrameEnd;


        bool Fog { get; set; }
        ColorByte FogColor { get; set; }
        float FogDensity { get; set; }

        /// <summary>
        /// RenderFrame runs a whole frame; StartFrame and EndFrame bracket a frame that the caller
        /// draws by hand.
        /// </summary>
        void RenderFrame();

        void StartFrame();

        void EndFrame();

        void RenderNodes(Node scene);

        /// <summary>
        /// Queued items are drawn between StartRenderingQueue and FinishRenderQueue;
        /// ClearRenderingQueue drops them.
        /// </summary>
        void AddRenderItem(RenderBufferItem item);

        void ClearRenderingQueue();

        void StartRenderingQueue();

        void FinishRenderQueue();
        

        /// <summary>
        /// The ref overloads avoid copying the struct; they do the same job as the by-value ones.
        /// </summary>
        void SetColor(ColorByte col);
        void SetColor(ref ColorByte col);
        void SetColor(Color col);

        void SetTransformation(ref Matrix4 mat);
        void SetTransformation(Matrix4 mat);

        bool ZBufferUsing { get; set; }


        void DrawPoint3D(IVertex point);
        void DrawPoint3D(ref Vector3 vec);
        void DrawPoint3D(Vector3 vec);
        void DrawLine3D(IVertex first, IVertex second);
        void DrawLine3D(ref Vector3 first, ref Vector3 second);
        void DrawLine3D(Vector3 first, Vector3 second);
        void DrawTriangle3D(IVertex first, IVertex second, IVertex third);
        void DrawTriangle3D(ref Vector3 first, ref Vector3 second, ref Vector3 third);
        void DrawTriangle3D(Vector3 first, Vector3 second, Vector3 third);
        void DrawQuad3D(IVertex first, IVertex second, IVertex third, IVertex fourth);
        void DrawQuad3D(ref Vector3 first, ref Vector3 second, ref Vector3 third, ref Vector3 fourth);
        void DrawQuad3D(Vector3 first, Vector3 second, Vector3 third, Vector3 fourth);
        /// <summary>
        /// A count of 0 is the default argument, taken to mean the rest of the array from
        /// startindex.
        /// </summary>
        void RenderPoints(IVertexArray varray, int startindex = 0, int count = 0);
        void RenderLines(IVertexArray varray, int startindex = 0, int count = 0);
        void RenderLine(IVertexArray varray, int startindex = 0, int count = 0);
        void RenderTriangles(IVertexArray varray, int startindex = 0, int count = 0);
        void RenderQuads(IVertexArray varray, int startindex = 0, int count = 0);

        void RenderPoly(IVertexArray varray, int startindex = 0, int count = 0);
        /// <summary>
        /// This might be very slow!
        /// </summary>
        void RenderIndexedMesh(IVertexArray varray, int[] indices, PrimitiveTypes type, int startindex = 0, int count = 0);
        void RenderGeometry(Point3DList geo);
        void RenderGeometry(LineList geo);
        void RenderGeometry(PolyLine geo);
        void RenderGeometry(TriangleList geo);
        void RenderGeometry(QuadList geo);
        /// <summary>
        /// Indexed geometry can be drawn one subset at a time; subset 0 is the default.
        /// </summary>
        void RenderGeometry(IndexedGeo geo, int subset = 0);
        void RenderGeometry(IndexedMesh geo, int subset = 0);
        void RenderGeometry(IndexedQuads geo, int subset = 0);
        void RenderGeometry(IndexedLines geo, int subset = 0);
        void RenderGeometry(IGeometry geometry);

        void RenderVertexBuffer(IVertexBuffer vertices, PrimitiveTypes type, int startindex = 0, int count = 0);
        /// <summary>
        /// This might be very slow!
        /// </summary>
        void RenderIndexedMesh(IVertexBuffer vertices, int[] indices, PrimitiveTypes type, int startindex = 0, int count = 0);
        void RenderIndexedMesh(IVertexBuffer vertices, IIndexBuffer indices, PrimitiveTypes type, int startindex = 0, int count = 0);
        
        void DrawSkybox(ref SkyboxData skybox);

        /// <summary>
        /// Screen-space calls such as DrawPoint, DrawText, DrawImage and DrawSprites go between
        /// Start2DRender and Stop2DRender.
        /// </summary>
        void Start2DRender();
        void Stop2DRender();

        void DrawPoint(int x, int y);
        void DrawPoint(int x, int y, ColorByte Color);
        void DrawPoint(int x, int y, Color Color);

        void DrawLine(int x1, int y1, int x2, int y2);
        void DrawLine(int x1, int y1, int x2, int y2, ColorByte Color);
        void DrawLine(int x1, int y1, int x2, int y2, Color Color);

        void DrawRectangle(int x1, int y1, int width, int height);
        void DrawRectangle(int x1, int y1, int width, int height, ColorByte color);
        void DrawRectangle(int x1, int y1, int width, int height, Color color);
        void DrawRectangle(Rectangle rect);
        void DrawRectangle(Rectangle rect, ColorByte Color);
        void DrawRectangle(Rectangle rect, Color Color);

        void DrawFilledRectangle(int x1, int y1, int width, int height);
        void DrawFilledRectangle(int x1, int y1, int width, int height, ColorByte color);
        void DrawFilledRectangle(int x1, int y1, int width, int height, Color color);
        void DrawFilledRectangle(Rectangle rect);
        void DrawFilledRectangle(Rectangle rect, ColorByte Color);
        void DrawFilledRectangle(Rectangle rect, Color Color);

        /// <summary>
        /// Sets the font used by the DrawText overloads of this context.
        /// </summary>
        void ChangeFont(string fontname);
        void ChangeFont(Render2D.Font font);
        void DrawText(int x, int y, string text);
        void DrawText(int x, int y, string text, ColorByte color);
        void DrawText(int x, int y, string text, Color color);
        /// <summary>
        /// These overloads wrap and clip text to the given width and height, as Font.GetTextSprites
        /// does.
        /// </summary>
        void DrawText(int x, int y, int maxwidth, int maxheight, string text);
        void DrawText(int x, int y, int maxwidth, int maxheight, string text, ColorByte color);
        void DrawText(int x, int y, int maxwidth, int maxheight, string text, Color color);
        void DrawText(Rectangle rect, string text);
        void DrawText(Rectangle rect, string text, ColorByte color);
        void DrawText(Rectangle rect, string text, Color color);

        void DrawImage(int x, int y);
        void DrawImage(int x, int y, string texture);
        void DrawImage(int x, int y, Texture tex);
        void DrawImage(int x, int y, int width, int height);
        void DrawImage(int x, int y, int width, int height, string texture);
        void DrawImage(int x, int y, int width, int height, Texture tex);
        void DrawImage(Rectangle rect);
        void DrawImage(Rectangle rect, string texture);
        void DrawImage(Rectangle rect, Texture tex);

        /// <summary>
        /// The source rectangle is given in texture pixels; overloads without a width and height
        /// draw at the source size.
        /// </summary>
        void DrawImagePart(int x, int y, int sourcex, int sourcey, int sourcewidth, int sourceheight);
        void DrawImagePart(int x, int y, int sourcex, int sourcey, int sourcewidth, int sourceheight, string texture);
        void DrawImagePart(int x, int y, int sourcex, int sourcey, int sourcewidth, int sourceheight, Texture tex);
        void DrawImagePart(int x, int y, Rectangle source);
        void DrawImagePart(int x, int y, Rectangle source, string texture);
        void DrawImagePart(int x, int y, Rectangle source, Texture tex);
        void DrawImagePart(int x, int y, int width, int height, int sourcex, int sourcey, int sourcewidth, int sourceheight);
        void DrawImagePart(int x, int y, int width, int height, int sourcex, int sourcey, int sourcewidth, int sourceheight, string texture);
        void DrawImagePart(int x, int y, int width, int height, int sourcex, int sourcey, int sourcewidth, int sourceheight, Texture tex);
        void DrawImagePart(Rectangle target, Rectangle source);
        void DrawImagePart(Rectangle target, Rectangle source, string texture);
        void DrawImagePart(Rectangle target, Rectangle source, Texture tex);

        void DrawSprite(int x, int y, SpriteInfo sprite);
        void DrawSprite(int x, int y, ref SpriteInfo sprite);
        void DrawSprite(int x, int y, SpriteInfo sprite, string texture);
        void DrawSprite(int x, int y, SpriteInfo sprite, Texture tex);

        /// <summary>
        /// Sprites are placed relative to x,y, which is how Font.DrawText positions text laid out
        /// from 0,0.
        /// </summary>
        void DrawSprites(int x, int y, SpriteInfo[] sprites);
        void DrawSprites(int x, int y, SpriteInfo[] sprites, string texture);
        void DrawSprites(int x, int y, SpriteInfo[] sprites, Texture tex);
        void DrawSprites(int x, int y, SpriteBatch sprites);
        void DrawSprites(int x, int y, ref SpriteBatch sprites);
    }

}
