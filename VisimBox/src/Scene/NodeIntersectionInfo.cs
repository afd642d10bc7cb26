using VisiMath;
using VisiMath.Geometry;
using VisimBox.Renderer.RenderObjects;

namespace VisimBox.Scene
{
    /// <summary>
    /// Intersection data structure
    /// </summary>
    public struct NodeIntersectionInfo : IIntersectionInfo
    {
        /// <summary>
        /// Distance to intersection point on ray
        /// </summary>
        public float Distance { get; set; }

        /// <summary>
        /// Geometry that was intersected
        /// </summary>
        public IGeometry GeoObject { get; set; }

        /// <summary>
        /// Intersection point on geometry
        /// </summary>
        public Vector3 IntersectionPoint { get; set; }

        /// <summary>
        /// Node that was intersected by the picking ray
        /// </summary>
        public Node NodeObject { get; set; }

        /// <summary>
        /// The ray that produced this hit, kept so it can be compared against later.
        /// </summary>
        public Ray PickingRay { get; set; }

        /// <summary>
        /// Starts as "no hit": the distance is at its maximum so that any real hit is nearer and
        /// replaces it.
        /// </summary>
        public static NodeIntersectionInfo CreateNew(Ray ray)
        {
            NodeIntersectionInfo ii = new NodeIntersectionInfo();
            ii.Distance = float.MaxValue;
            ii.GeoObject = null;
            ii.IntersectionPoint = Vector3.Invalid;
            ii.NodeObject = null;
            ii.PickingRay = ray;
            return ii;
        }
    }
}
