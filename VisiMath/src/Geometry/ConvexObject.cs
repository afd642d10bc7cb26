namespace VisiMath.Geometry
{
    /// <summary>
    /// Explicit convex objects are spanned by their vertices; implicit ones (sphere, cylinder) are
    /// given by a formula and have no vertex list.
    /// </summary>
    public enum ConvexObjectType
    {
        Explicit,
        Implicit
    }

    /// <summary>
    /// Convex shape as seen by the GJK/EPA solver, given by its supporting vertices.
    /// </summary>
    public interface IConvexObject
    {
        /// <summary>
        /// Number of vertices of an explicit object.
        /// </summary>
        int VertexCount { get; }

        void GetVertex(int index, out Vector3 vertex);

        /// <summary>
        /// The point of the object farthest along direction, in the object's own coordinates.
        /// </summary>
        void GetLocalSupportingVertex(ref Vector3 direction, out Vector3 vertex);

        bool ContainsPosition(Vector3 pos);
    }
}
