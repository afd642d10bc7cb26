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

        /// <summary>
        /// True when this index and index overlap at all.
        /// </summary>
        bool Contains(ref ISpatialIndex index);

        /// <summary>
        /// True when index lies wholly inside this index.
        /// </summary>
        bool ContainsFully(ref ISpatialIndex index);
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
