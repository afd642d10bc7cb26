using System;

namespace VisimBox.Physics
{
    /// <summary>
    /// The Type of the Collision
    /// </summary>
    public enum StaticCollisionType
    {
        /// <summary>
        /// The collision type is unknown
        /// </summary>
        Unknown,
        /// <summary>
        /// The collision type is explicit and represented as a convex hull<para/>
        /// its created by a list of points from which a convex body is computed
        /// </summary>
        ExplicitConvex,
        /// <summary>
        /// The collision type is implicit and represented as a convex hull<para/>
        /// its created by a single convex geometry object
        /// </summary>
        ImplicitConvex,
        /// <summary>
        /// Compound forms built from several explicit or implicit convex shapes.
        /// </summary>
        ListOfExplicit,
        ListOfImplicit,
        /// <summary>
        /// Arbitrary triangles, with no convexity implied.
        /// </summary>
        PolygonSoup
    }
}
