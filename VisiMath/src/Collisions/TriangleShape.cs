using VisiMath.Geometry;

namespace VisiMath.Collisions
{
    /// <summary>
    /// Triangle as a convex object for the GJK/EPA solver.
    /// </summary>
    public class TriangleShape : IConvexObject
    {
        Vector3[] Points = new Vector3[3];

        public TriangleShape(ref Vector3 p1, ref Vector3 p2, ref Vector3 p3)
        {
            Points[0] = p1;
            Points[1] = p2;
            Points[2] = p3;
        }

        public int VertexCount
        {
            get { return 3; }
        }

        public void GetVertex(int index, out Vector3 vertex)
        {
            vertex = Points[index];
        }

        /// <summary>
        /// The corner with the largest dot product with direction; on a tie the first such corner.
        /// </summary>
        public void GetLocalSupportingVertex(ref Vector3 direction, out Vector3 vertex)
        {
            vertex = Points[0];
            float best = Points[0].Dot(ref direction);
            for (int i = 1; i < 3; i++)
            {
                float dot = Points[i].Dot(ref direction);
                if (dot > best)
                {
                    best = dot;
                    vertex = Points[i];
                }
            }
        }

        public bool ContainsPosition(Vector3 pos)
        {
            return MathTools.PointInTriangle(Points[0], Points[1], Points[2], pos);
        }
    }
}
