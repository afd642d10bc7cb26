namespace SymeNia.ObjectCreation
{
    /// <summary>
    /// Bounding object a created object gets.
    /// </summary>
    public enum BoundingObjectType
    {
        /// <summary>
        /// No bounding object
        /// </summary>
        None,
        /// <summary>
        /// The shape that fits the object best
        /// </summary>
        BestFit,
        /// <summary>
        /// Bounding sphere
        /// </summary>
        Sphere,
        /// <summary>
        /// Axis aligned bounding box
        /// </summary>
        Box
    }
}
