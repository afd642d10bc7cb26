using VisiMath.Geometry;

namespace VisiMath.Collisions
{
    /// <summary>
    /// Planar divider, which garantees that everything it encloses will not be crossing a plane.
    /// </summary>
    public class PlanarDivider : BaseSpatialDivider
    {
        /// <summary>
        /// The owned side is where the dot product of Normal and the point, minus Distance, is at
        /// most 0. That is the side opposite the normal.
        /// </summary>
        Vector3 Normal;
        float Distance;

        /// <summary>
        /// Create a planar divider. Normal will be normalized automatically.
        /// </summary>
        /// <param name="normal">The plane normal.</param>
        /// <param name="distance">Distance from origin.</param>
        public PlanarDivider(Vector3 normal, float distance)
        {
            // Normalizing keeps the signed distances below in world units, so they compare
            // directly with radii and extents.
            Normal = normal.NormalizedCopy();
            Distance = distance;
        }

        /// <summary>
        /// Create a planar divider from planar trinagle specified by its vertices.
        /// </summary>
        /// <param name="pos1">The pos1.</param>
        /// <param name="pos2">The pos2.</param>
        /// <param name="pos3">The pos3.</param>
        public PlanarDivider(Vector3 pos1, Vector3 pos2, Vector3 pos3)
        {
            Normal = MathTools.CalcTriNormal(ref pos1, ref pos2, ref pos3, true);
            // Setting Distance from pos1 puts pos1 exactly on the plane. Winding order decides the
            // normal and so which side is owned.
            Distance = Normal.Dot(ref pos1);
        }

        /// <summary>
        /// Is the box fully inside of the spatial divider?
        /// </summary>
        /// <param name="box">The box.</param>
        public override bool IsFullyInside(AABox box)
        {
            Vector3 c = box.Center;
            Vector3 h = box.HalfExtents;
            // This is the projection of the box's half extents onto the normal. For example,
            // h=(1,2,3) and normal (0,0.6,0.8) give 0+1.2+2.4=3.6.
            float val = h.X * MathTools.Abs(Normal.X) + h.Y * MathTools.Abs(Normal.Y) + h.Z * MathTools.Abs(Normal.Z);
            // The whole box lies strictly on the negative side when even its farthest corner falls
            // below the plane.
            if (Normal.Dot(ref c) - Distance < - val) return true;
            else return false;
        }

        /// <summary>
        /// Is the box inside of the spatial divider?
        /// </summary>
        /// <param name="box">The box.</param>
        public override bool IsInside(AABox box)
        {
            Vector3 c = box.Center;
            Vector3 h = box.HalfExtents;
            float val = h.X * MathTools.Abs(Normal.X) + h.Y * MathTools.Abs(Normal.Y) + h.Z * MathTools.Abs(Normal.Z);
            // The box touches or crosses the negative side when its nearest corner is at or below
            // the plane.
            if (Normal.Dot(ref c) - Distance <= val) return true;
            else return false;
        }

        /// <summary>
        /// Is sph fully inside bundle (to negative space)?
        /// </summary>
        public override bool IsFullyInside(Sphere sph)
        {
            if (sph._Center.Dot(ref Normal) - Distance < -sph.Radius) return true;
            else return false;
        }

        /// <summary>
        /// Is sph inside bundle (to negative space)?
        /// </summary>
        public override bool IsInside(Sphere sph)
        {
            if (sph._Center.Dot(ref Normal) - Distance <= sph.Radius) return true;
            else return false;
        }

        /// <summary>
        /// Is the point inside bundle (to negative space)?
        /// </summary>
        public override bool IsInside(Vector3 point)
        {
            if (point.Dot(ref Normal) - Distance <= 0.0f) return true;
            else return false;
        }

        /// <summary>
        /// Fully inside of the plane? With regards to the normal...
        /// </summary>
        public override bool IsFullyInside(IConvexObject convex)
        {
            int total = convex.VertexCount;
            for (int i = 0; i < total; i++)
            {
                Vector3 v;
                convex.GetVertex(i, out v);
                // Any vertex strictly on the normal side breaks full containment.
                if (v.Dot(ref Normal) - Distance > 0.0f) return false;
            }
            return true;
        }

        /// <summary>
        /// Inside of the plane? With regards to the normal...
        /// </summary>
        public override bool IsInside(IConvexObject convex)
        {
            int total = convex.VertexCount;
            for (int i = 0; i < total; i++)
            {
                Vector3 v;
                convex.GetVertex(i, out v);
                if (v.Dot(ref Normal) - Distance <= 0.0f) return true;
            }
            return false;
        }
    }
}
