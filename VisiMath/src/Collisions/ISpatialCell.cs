namespace VisiMath.Collisions
{
    /// <summary>
    /// Region of space holding indexable objects.
    /// </summary>
    public interface ISpatialCell<TObject> where TObject : ISpatialyIndexable
    {
        ISpatialIndex Index { get; }

        bool ContainsFully(ref ISpatialIndex index);

        int GetObjectCount(ulong CollisionGroup = ulong.MaxValue);
        int GetObjectCount(ref ISpatialIndex index, ulong CollisionGroup = ulong.MaxValue);

        /// <summary>
        /// With force the object is stored in this cell; otherwise in the cell that fits its
        /// spatial index.
        /// </summary>
        void AddObject(TObject obj, bool force = false);
        void AddObject(TObject obj, ref ISpatialIndex index, bool force = false);
        bool RemoveObject(TObject obj);

        /// <summary>
        /// Gives the object a new index and returns the cell that holds it afterwards.
        /// </summary>
        ISpatialCell<TObject> MoveObject(TObject obj, ref ISpatialIndex newindex);
    }

    /// <summary>
    /// Spatial cell divided into sub-cells.
    /// </summary>
    public interface IHierarchicalSpatialCell<TObject> : ISpatialCell<TObject> where TObject : ISpatialyIndexable
    {
        /// <summary>
        /// Number of sub-cells at every depth below this one.
        /// </summary>
        int TotalSubNodeCount { get; }

        /// <summary>
        /// Deepest sub-cell that fully contains index, or null.
        /// </summary>
        ISpatialCell<TObject> GetSubNode(ref ISpatialIndex index);
    }

    /// <summary>
    /// Passage between two spatial cells.
    /// </summary>
    public interface ISpatialPortal<TObject> where TObject : ISpatialyIndexable
    {
    }

    /// <summary>
    /// Divides space into an inside and an outside portion; BaseSpatialDivider holds the tests.
    /// </summary>
    public interface ISpatialDivider
    {
    }
}
