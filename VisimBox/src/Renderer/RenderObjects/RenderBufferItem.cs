using System.Linq;
using VisiMath;

namespace VisimBox.Renderer.RenderObjects
{
    /// <summary>
    /// It's a good idea to use static object with global coordinates to feed the quere. (speed benefits?)
    /// </summary>
    public class RenderBufferItem
    {
        /// <summary>
        /// The object to render
        /// </summary>
        public IRenderable Item;

        /// <summary>
        /// Null means no material is activated and the lighting state is left as it was.
        /// </summary>
        public IRenderMaterial Material;

        /// <summary>
        /// Distance from object to camera
        /// </summary>
        public float CameraDistance;

        /// <summary>
        /// Material is alpha type?
        /// </summary>
        public bool Alpha;

        /// <summary>
        /// Transformation matrix to be applied
        /// </summary>
        public Matrix4 Trans;
        /// <summary>
        /// Is transformation valid?
        /// </summary>
        public bool TransValid;
    }
}
