using VisiMath.Geometry;

namespace VisiMath.Collisions
{
    /// <summary>
    /// Axis aligned plane divider that will divide the space into two portions along one axis.
    /// </summary>
    public class AlignedPlaneDivider : BaseSpatialDivider
    {
        /// <summary>
        /// Axis is an index from 0 to 2 into Vector3. Negative selects the side below Position as
        /// the owned portion.
        /// </summary>
        int Axis;
        float Position;
        bool Negative;

        /// <summary>
        /// Create a new plane divider.
        /// </summary>
        /// <param name="axis">Axis of the divider - must lie between 0 and 2. X = 0, Y = 1,  Z = 2.</param>
        /// <param name="position">Position on the axis of the divider.</param>
        /// <param name="sign">Positive numbers if the positive portion (X, Y or Z for 0, 1 and 2) will
        /// also be considered alive. Any negative number == negative portion will also be alive for the divider.</param>
        public AlignedPlaneDivider(int axis, float position, float sign)
        {
            if (Axis < 0 || Axis > 2) throw new System.ArgumentException("Wrong axis specified for AlignedPlaneDivider");
            Axis = axis;
            // A sign of zero selects the positive side.
            if (sign < 0) Negative = true;
            else Negative = false;
            Position = position;
        }

        /// <summary>
        /// Is the box fully inside of our divider plane?
        /// </summary>
        /// <param name="box">The box.</param>
        public override bool IsFullyInside(AABox box)
        {
            if (Negative)
            {
                // The owned side is the negative one, so the box must lie entirely at or below
                // Position.
                if (box.Minimum[Axis] > Position || box.Maximum[Axis] > Position) return false; 
            }
            else
            {
                if (box.Minimum[Axis] < Position || box.Maximum[Axis] < Position) return false;
            }
            return true;
        }

        /// <summary>
        /// Is the box inside of our divider plane?
        /// </summary>
        /// <param name="box">The box.</param>
        public override bool IsInside(AABox box)
        {
            if (Negative)
            {
                if (box.Minimum[Axis] < Position || box.Maximum[Axis] < Position) return true; 
            }
            else
            {
                // Any part above Position counts. A box whose top face sits exactly on the plane
                // does not.
                if (box.Minimum[Axis] > Position || box.Maximum[Axis] > Position) return true;
            }
            return false;
        }

        /// <summary>
        /// Is the sphere fully inside of our divider plane?
        /// </summary>
        /// <param name="sph">The sphere.</param>
        public override bool IsFullyInside(Sphere sph)
        {
            if (Negative) 
            {
                // For the negative side, the sphere's highest point on the axis must not pass the
                // plane.
                if (sph.Center[Axis] + sph.Radius > Position) return false;
            }
            else
            {
                if (sph.Center[Axis] - sph.Radius < Position) return false;
            }
            return true;
        }

        /// <summary>
        /// Does sphere stick out of the divider plane (either in positive or negative space).
        /// </summary>
        /// <param name="sph">The sphere.</param>
        public override bool IsInside(Sphere sph)
        {
            if (Negative)
            {
                if (sph.Center[Axis] - sph.Radius < Position) return true;
            }
            else 
            {
                if (sph.Center[Axis] + sph.Radius > Position) return true;
            }
            return false;
        }

        /// <summary>
        /// Is the point on the divider (either positive or negative space).
        /// </summary>
        /// <param name="point">The point.</param>
        public override bool IsInside(Vector3 point)
        {
            if (Negative)
            {
                // Points exactly on the plane belong to both sides.
                if (point[Axis] > Position) return false;
            }
            else
            {
                if (point[Axis] < Position) return false;
            }
            return true;
        }

        /// <summary>
        /// Fully inside of the divider?
        /// </summary>
        public override bool IsFullyInside(IConvexObject convex)
        {
            int total = convex.VertexCount;
            for (int i = 0; i < total; i++)
            {
                Vector3 v;
                convex.GetVertex(i, out v);
                if (Negative)
                {
                    // Unlike the point test, vertices on the plane do not count as fully inside.
                    if (v[Axis] >= Position) return false;
                }
                else if (v[Axis] <= Position) return false;
            }
            return true;
        }

        /// <summary>
        /// Inside of the divider?
        /// </summary>
        public override bool IsInside(IConvexObject convex)
        {
            int total = convex.VertexCount;
            for (int i = 0; i < total; i++)
            {
                Vector3 v;
                convex.GetVertex(i, out v);
                if (Negative)
                {
                    if (v[Axis] <= Position) return true;
                }
                else if (v[Axis] >= Position) return true;
            }
            return false;
        }
    }
}
