/*
 * Holds where one glyph sits within a font texture, as a float rectangle.
 */
namespace VisimBox.Renderer.Render2D
{
    using System.Drawing;

    public struct FontLetter
    {
        public RectangleF TexturePosition;

        public FontLetter(float x, float y, float width, float height)
        {
            TexturePosition = new RectangleF(x, y, width, height);
        }
    }
}
