using VisiMath.Geometry;

namespace VisiMath.Collisions
{
    /// <summary>
    /// A spatial divider for a planar quad.
    /// </summary>
    public class QuadSpatialDivider : PlanarDivider
    {
        Vector3 Corner1, Corner2, Corner3, Corner4;

        /// <summary>
        /// Create a planar divider quad from vertices specified sequentially. They must ve counter-clockwise oriented.
        /// </summary>
        public QuadSpatialDivider(Vector3 pos1, Vector3 pos2, Vector3 pos3, Vector3 pos4)
            : base(pos1, pos2, pos3)
        {
            Corner1 = pos1;
            Corner2 = pos2;
            Corner3 = pos3;
            Corner4 = pos4;
        }

        /// <summary>
        /// Did the object move through us? If it did, then report true.
        /// </summary>
        /// <param name="startpos">The start position.</param>
        /// <param name="endpos">The end position.</param>
        public override bool MovedThrough(ref ISpatialIndex startpos, ref ISpatialIndex endpos)
        {
            // The cheap half-space test runs first. The quad itself is only tested when the object
            // passed from one side to the other.
            if (!base.MovedThrough(ref startpos, ref endpos)) return false;
            else
            {
                Sphere sa = startpos.AsSphere;
                Sphere sb = endpos.AsSphere;
                Vector3 ap = sa.Center;
                Vector3 bp = sb.Center;
                // The motion is treated as a capsule between the two bounding sphere centers,
                // using the larger of the two radii.
                float radius = MathTools.Max(sa.Radius, sb.Radius);
                float ret_dist;
                // The quad is split into triangles 1-2-3 and 3-4-1, which assumes the four corners
                // are planar and convex in the given order.
                if (MathTools.IntersectionTriangleCapsule(ref Corner1, ref Corner2, ref Corner3, ref ap, ref bp, radius, out ret_dist)) return true;
                else if (MathTools.IntersectionTriangleCapsule(ref Corner3, ref Corner4, ref Corner1, ref ap, ref bp, radius, out ret_dist)) return true;
                else return false;
            }
        }
    }
}
