using VisiMath.Geometry;

namespace VisiMath.Collisions
{
    /// <summary>
    /// Volume by which an object is filed in a spatial structure, with overlap (Contains) and full
    /// containment (ContainsFully) tests against the other index shapes.
    /// </summary>
    public interface ISpatialIndex
    {
        AABox AsBox { get; }
        Sphere AsSphere { get; }
        Vector3 AsPoint { get; }

        /// <summary>
        /// True when this index and index overlap at all.
        /// </summary>
        bool Contains(ref ISpatialIndex index);
        bool Contains(Vector3 index);
        bool Contains(ref Vector3 index);
        bool Contains(Point3D index);
        bool ContainsLine(Vector3 line1, Vector3 line2);
        bool ContainsLine(ref Vector3 line1, ref Vector3 line2);
        bool Contains(LineSegment3D line);
        bool Contains(Vector3 center, float radius);
        bool Contains(ref Vector3 center, float radius);
        bool Contains(Sphere sphere);
        bool ContainsBox(Vector3 min, Vector3 max);
        bool ContainsBox(ref Vector3 min, ref Vector3 max);
        bool Contains(AABox box);
        bool Contains(IConvexObject convex);

        /// <summary>
        /// True when index lies wholly inside this index.
        /// </summary>
        bool ContainsFully(ref ISpatialIndex index);
        bool ContainsFullyLine(Vector3 line1, Vector3 line2);
        bool ContainsFullyLine(ref Vector3 line1, ref Vector3 line2);
        bool ContainsFully(LineSegment3D line);
        bool ContainsFully(Vector3 center, float radius);
        bool ContainsFully(ref Vector3 center, float radius);
        bool ContainsFully(Sphere sphere);
        bool ContainsFullyBox(Vector3 min, Vector3 max);
        bool ContainsFullyBox(ref Vector3 min, ref Vector3 max);
        bool ContainsFully(AABox box);
        bool ContainsFully(IConvexObject convex);
    }

    /// <summary>
    /// Object that can be filed in a spatial structure: it has a spatial index, a collision group
    /// mask and the cell it is filed in.
    /// </summary>
    public interface ISpatialyIndexable
    {
        ISpatialIndex SpatialIndex { get; set; }

        /// <summary>
        /// Bit mask; queries take objects whose group shares a bit with the query mask.
        /// </summary>
        ulong CollisionGroup { get; }

        /// <summary>
        /// The cell holding the object, set by the cell when the object is added.
        /// </summary>
        object Cell { get; set; }
    }
}
