namespace SymeNia.ObjectCreation
{
    /// <summary>
    /// What physical part a created object gets, and whether it is also drawn.
    /// </summary>
    public enum PhysBodyType
    {
        /// <summary>
        /// No physics, only the visible mesh
        /// </summary>
        None,
        /// <summary>
        /// Rigid body without a visible mesh
        /// </summary>
        Rigid,
        /// <summary>
        /// Rigid body with a visible mesh
        /// </summary>
        RigidVisual,
        /// <summary>
        /// Static collision without a visible mesh
        /// </summary>
        Static,
        /// <summary>
        /// Static collision with a visible mesh
        /// </summary>
        StaticVisual
    }
}
