using VisiMath.Geometry;

namespace VisiMath.Collisions
{
    /// <summary>
    /// Entity that can be inside or outside of any geometry. Contains basic tests that are performed
    /// by this divider.
    /// </summary>
    public abstract class BaseSpatialDivider : ISpatialDivider
    {
        #region ISpatialQuery Members

        /// <summary>
        /// This divider fully owns the geometry if it lies fully in its positive portion.
        /// </summary>
        /// <param name="box">The box.</param>
        public abstract bool IsFullyInside(AABox box);

        /// <summary>
        /// This divider owns partially the geometry if it lies at least partially in its positive
        /// portion.
        /// </summary>
        /// <param name="box">The box.</param>
        public abstract bool IsInside(AABox box);

        /// <summary>
        /// This divider fully owns the geometry if it lies fully in its positive portion.
        /// </summary>
        /// <param name="sph">The sph.</param>
        public abstract bool IsFullyInside(Sphere sph);

        /// <summary>
        /// This divider owns partially the geometry if it lies at least partially in its positive
        /// portion.
        /// </summary>
        /// <param name="sph">The sph.</param>
        public abstract bool IsInside(Sphere sph);

        /// <summary>
        /// This divider only owns the point if the point is inside of its portion.
        /// </summary>
        /// <param name="point">The point.</param>
        public abstract bool IsInside(Vector3 point);

        /// <summary>
        /// This divider fully owns the geometry if it lies fully in its positive portion.
        /// </summary>
        /// <param name="convex">The convex object.</param>
        public abstract bool IsFullyInside(IConvexObject convex);

        /// <summary>
        /// This divider owns partially the geometry if it lies at least partially in its positive
        /// portion.
        /// </summary>
        /// <param name="convex">The convex object.</param>
        public abstract bool IsInside(IConvexObject convex);

        /// <summary>
        /// This divider fully owns the geometry if it lies fully in its positive portion.
        /// </summary>
        /// <param name="index">The index.</param>
        public virtual bool IsFullyInside(ref ISpatialIndex index)
        {
            // Dispatch order matches AABox.ContainsFully. Unknown types are cast to IConvexObject
            // and throw if they are not one.
            AABox box = index as AABox;
            if (box != null) return IsFullyInside(box);
            else
            {
                Sphere sphere = index as Sphere;
                if (sphere != null) return IsFullyInside(sphere);
                else
                {
                    Point3D point = index as Point3D;
                    if (point != null) return IsInside(point.GetPosition(0));
                    else
                    {
                        LineSegment3D segment = index as LineSegment3D;
                        if (segment != null)
                        {
                            // Each region is a half-space, which is convex, so two inside
                            // endpoints put the whole segment inside.
                            return IsInside(segment.GetPosition(0)) && IsInside(segment.GetPosition(1));
                        }
                        else return IsFullyInside((IConvexObject)index);
                    }
                }
            }
        }

        /// <summary>
        /// This divider owns partially the geometry if it lies at least partially in its positive portion.
        /// </summary>
        /// <param name="index">The index.</param>
        public virtual bool IsInside(ref ISpatialIndex index)
        {
            AABox box = index as AABox;
            if (box != null) return IsInside(box);
            else
            {
                Sphere sphere = index as Sphere;
                if (sphere != null) return IsInside(sphere);
                else
                {
                    Point3D point = index as Point3D;
                    if (point != null) return IsInside(point.GetPosition(0));
                    else
                    {
                        LineSegment3D segment = index as LineSegment3D;
                        if (segment != null)
                        {
                            // One endpoint inside is enough for partial ownership.
                            return IsInside(segment.GetPosition(0)) || IsInside(segment.GetPosition(1));
                        }
                        else return IsInside((IConvexObject)index);
                    }
                }
            }
        }

        /// <summary>
        /// This divider must only check from startpos to endpos, where startpos is at least
        /// partially inside its portion and endpos is not fully inside its portion.
        /// </summary>
        /// <param name="startpos">The startpos.</param>
        /// <param name="endpos">The endpos.</param>
        public virtual bool MovedThrough(ref ISpatialIndex startpos, ref ISpatialIndex endpos)
        {
            // True when the start is at least partly inside and the end is not fully inside.
            // Subclasses narrow this further.
            if (IsInside(ref startpos) && !IsFullyInside(ref endpos)) return true;
            else return false;
        }
        #endregion
    }
}
