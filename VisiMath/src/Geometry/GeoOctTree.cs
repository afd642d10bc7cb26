namespace VisiMath.Geometry
{
    /// <summary>
    /// Owner of a triangle octree. The nodes move TopNode up to a new root whenever the tree grows.
    /// </summary>
    public interface GeoOctTree
    {
        GeoOctTreeNode TopNode { get; set; }
    }

    /// <summary>
    /// Triangle stored in the octree for collision queries: three corners, the unit face normal
    /// (from the winding order 0, 1, 2) and user data handed on with each contact.
    /// </summary>
    public struct ColTriangle
    {
        public Vector3[] Points;
        public Vector3 Normal;
        public object UserData;

        public void Construct(ref Vector3 p1, ref Vector3 p2, ref Vector3 p3)
        {
            Points = new Vector3[] { p1, p2, p3 };
            Normal = MathTools.CalcTriNormal(ref p1, ref p2, ref p3, true);
        }

        /// <summary>
        /// True when the sphere reaches the triangle; pos is then the closest point of the
        /// triangle to the centre and pen how far the sphere reaches past it (radius less that
        /// distance).
        /// </summary>
        public bool IntersectionSphere(ref Vector3 center, float radius, out Vector3 pos, out float pen)
        {
            pos = MathTools.ClosestPointTriangle(ref Points[0], ref Points[1], ref Points[2], ref center);
            float dist2 = pos.DistanceSquared(ref center);
            if (dist2 > radius * radius)
            {
                pen = 0;
                return false;
            }
            pen = radius - MathTools.Sqrt(dist2);
            return true;
        }

        /// <summary>
        /// Ray parameter t of the hit (origin + t*direction, so a distance for a unit direction),
        /// from either side of the triangle; float.PositiveInfinity when the ray misses or the
        /// triangle lies behind the origin.
        /// </summary>
        public float RayIntersection(ref Vector3 origin, ref Vector3 direction)
        {
            Vector3 e1 = Points[1] - Points[0];
            Vector3 e2 = Points[2] - Points[0];
            Vector3 pvec = direction.Cross(ref e2);
            float det = e1.Dot(ref pvec);
            if (det == 0)
                return float.PositiveInfinity;
            float invdet = 1.0f / det;
            Vector3 tvec = origin - Points[0];
            float u = tvec.Dot(ref pvec) * invdet;
            if (u < 0 || u > 1)
                return float.PositiveInfinity;
            Vector3 qvec = tvec.Cross(ref e1);
            float v = direction.Dot(ref qvec) * invdet;
            if (v < 0 || u + v > 1)
                return float.PositiveInfinity;
            float t = e2.Dot(ref qvec) * invdet;
            if (t < 0)
                return float.PositiveInfinity;
            return t;
        }
    }
}
