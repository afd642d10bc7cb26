/*
 * Carries the result of a geometry hit test (distance, hit geometry, hit point) and a list that
 * tracks which stored hit is nearest.
 */
using System.Collections.Generic;

namespace VisiMath.Geometry {
    public struct IntersectionInfo : IIntersectionInfo{
        float distance;
        IGeometry geo;
        Vector3 point;

        public float Distance { 
            get { return distance; }
            set { distance = value; }
        }
        public IGeometry GeoObject {
            get { return geo; }
            set { geo = value; }
        }
        public Vector3 IntersectionPoint {
            get { return point; }
            set { point = value; }
        }
        /// <summary>
        /// Starts as no hit: any real distance is below float.MaxValue, and the point is
        /// Vector3.Invalid.
        /// </summary>
        public static IntersectionInfo CreateNew() {
            return new IntersectionInfo { Distance = float.MaxValue, GeoObject = null, IntersectionPoint = Vector3.Invalid };
        }
    }

    public class IntersectionList {
        public List<IIntersectionInfo> Intersections;
        /// <summary>
        /// Index of the smallest Distance so far. Intersections must be assigned before Add is
        /// called.
        /// </summary>
        public int Closest;

        /// <summary>
        /// The first entry counts as closest by leaving Closest at its default 0; a later entry
        /// replaces it only when strictly nearer, so ties keep the earlier one.
        /// </summary>
        public void Add(IIntersectionInfo info) {
            if (Intersections.Count > 0) {
                if (info.Distance < Intersections[Closest].Distance)
                    Closest = Intersections.Count;
            } 
            Intersections.Add(info);
        }

    }
}
