/*
 * Builds the four corners of a sprite quad, pairing a screen rectangle with a texture rectangle
 * corner by corner in the order (x, y), (x + w, y), (x + w, y + h), (x, y + h). For tx 10 and
 * width 32, the x positions run from 10 to 42.
 */
using VisiMath;
using VisimBox.Resources;

namespace VisimBox.Renderer.Render2D
{
    public struct SpriteInfo
    {
        public Vertex2D[] Vertices;

        public SpriteInfo(int tx, int ty, int width, int height, float sx, float sy, float swidth,
            float sheight)
        {
            Vertices = new Vertex2D[4];
            Vertices[0].Pos = new Vector2(tx, ty);
            Vertices[1].Pos = new Vector2(tx + width, ty);
            Vertices[2].Pos = new Vector2(tx + width, ty + height);
            Vertices[3].Pos = new Vector2(tx, ty + height);
            Vertices[0].Tex = new Vector2(sx, sy);
            Vertices[1].Tex = new Vector2(sx + swidth, sy);
            Vertices[2].Tex = new Vector2(sx + swidth, sy + sheight);
            Vertices[3].Tex = new Vector2(sx, sy + sheight);
        }
    }
}
