/*
 * Quality options for a view, exposed through IRenderContext.ViewQual; Shadows and Visibility
 * start at 0.
 */
namespace VisimBox.Renderer
{
    public class ViewQuality
    {
        public float Shadows;
        public float Visibility;
        public  bool WireFrame = false;
        public bool Colored = true;

        public bool ShowOutlines = false;

        public ShadingType Shading = ShadingType.PerVertex;
        public TexturingType Texturing = TexturingType.Advanced;
        public MaterialQuality Materials = MaterialQuality.Advanced;
    }
}
