/*
 * A 2D vertex holding two Vector2 fields, Pos and Tex.
 */
using VisiMath;

namespace VisimBox.Renderer.Render2D
{
    public struct Vertex2D
    {
        public Vector2 Pos;
        public Vector2 Tex;
    }
}
