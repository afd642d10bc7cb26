using System;
using System.Runtime.InteropServices;

namespace VisiMath
{
    /// <summary>
    /// Scalar helpers and geometric distance and intersection routines.
    /// Distances are plain (not squared) and shape-to-shape distances are 0 when the shapes touch.
    /// Ray tests give float.NaN on a miss; the out parameters of Intersection* tests are only
    /// meaningful when the test returns true. Quads are split into the triangles 1-2-3 and 3-4-1.
    /// </summary>
    public static class MathTools
    {
        #region Constants
        public const float Pi = (float)Math.PI;
        public const float DoublePi = (float)(Math.PI * 2.0);
        public const float HalfPi = (float)(Math.PI / 2.0);
        public const float QuarterPi = (float)(Math.PI / 4.0);
        /// <summary>
        /// Tolerance for near-zero tests.
        /// </summary>
        public const float Epsilon = 0.000001f;
        #endregion

        #region Scalar functions
        public static float Abs(float val)
        {
            return Math.Abs(val);
        }
        public static float Sqrt(float val)
        {
            return (float)Math.Sqrt(val);
        }
        public static float Sin(float angle)
        {
            return (float)Math.Sin(angle);
        }
        public static float Cos(float angle)
        {
            return (float)Math.Cos(angle);
        }
        public static float Pow(float x, float y)
        {
            return (float)Math.Pow(x, y);
        }
        /// <summary>
        /// Largest whole number not above val, e.g. -0.5 gives -1.
        /// </summary>
        public static float Floor(float val)
        {
            return (float)Math.Floor(val);
        }
        /// <summary>
        /// val minus its floor, in [0,1): 2.25 gives 0.25 and -0.25 gives 0.75.
        /// </summary>
        public static float FractionalPart(float val)
        {
            return val - (float)Math.Floor(val);
        }

        [StructLayout(LayoutKind.Explicit)]
        private struct FloatIntUnion
        {
            [FieldOffset(0)] public float f;
            [FieldOffset(0)] public int i;
        }
        /// <summary>
        /// Estimated 1/sqrt(val): the bit-level first guess refined by one Newton step (error below
        /// 0.2%). Zero gives a huge finite number rather than infinity.
        /// </summary>
        public static float InverseSqrFast(float val)
        {
            FloatIntUnion u = new FloatIntUnion();
            u.f = val;
            u.i = 0x5f3759df - (u.i >> 1);
            return u.f * (1.5f - 0.5f * val * u.f * u.f);
        }
        public static bool IsAlmostZero(float val)
        {
            return Math.Abs(val) < Epsilon;
        }
        public static bool AlmostEqual(float a, float b, float epsilon)
        {
            return Math.Abs(a - b) <= epsilon;
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }
        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }
        /// <summary>
        /// Largest of the three components.
        /// </summary>
        public static float Max(Vector3 v)
        {
            return Max(v.X, Max(v.Y, v.Z));
        }
        /// <summary>
        /// Componentwise minimum.
        /// </summary>
        public static Vector3 Min(ref Vector3 a, ref Vector3 b)
        {
            return new Vector3(Min(a.X, b.X), Min(a.Y, b.Y), Min(a.Z, b.Z));
        }
        /// <summary>
        /// Componentwise maximum.
        /// </summary>
        public static Vector3 Max(ref Vector3 a, ref Vector3 b)
        {
            return new Vector3(Max(a.X, b.X), Max(a.Y, b.Y), Max(a.Z, b.Z));
        }

        /// <summary>
        /// Clamps val into [min, max]; min is tested first.
        /// </summary>
        public static float Clamp(float val, float min, float max)
        {
            if (val < min) return min;
            if (val > max) return max;
            return val;
        }
        public static int Clamp(int val, int min, int max)
        {
            if (val < min) return min;
            if (val > max) return max;
            return val;
        }
        public static void Clamp(ref float val, float min, float max)
        {
            if (val < min) val = min;
            else if (val > max) val = max;
        }
        public static float ClampMin(float val, float min)
        {
            return val < min ? min : val;
        }
        public static int ClampMin(int val, int min)
        {
            return val < min ? min : val;
        }
        public static void ClampMin(ref float val, float min)
        {
            if (val < min) val = min;
        }
        public static float ClampMax(float val, float max)
        {
            return val > max ? max : val;
        }
        public static int ClampMax(int val, int max)
        {
            return val > max ? max : val;
        }
        /// <summary>
        /// Wraps an angle in radians into [0, 2PI): -HalfPi gives 1.5 PI, 5 PI gives PI.
        /// </summary>
        public static float ClampRotation(float angle)
        {
            angle = angle % DoublePi;
            if (angle < 0) angle += DoublePi;
            return angle;
        }

        public static void Swap<T>(ref T a, ref T b)
        {
            T tmp = a;
            a = b;
            b = tmp;
        }
        /// <summary>
        /// Power of two nearest to val (ties go up): 200 gives 256, 150 gives 128. Values below 2 give 1.
        /// </summary>
        public static int NearestPower2(int val)
        {
            int upper = 1;
            while (upper < val) upper <<= 1;
            int lower = upper >> 1;
            if (lower > 0 && val - lower < upper - val) return lower;
            return upper;
        }
        /// <summary>
        /// Rounds both sizes up to a power of two, so that a texture of that size holds the
        /// requested area: 512 x 20 gives 512 x 32.
        /// </summary>
        public static void NearestTextureSize(ref int width, ref int height)
        {
            int w = 1;
            while (w < width) w <<= 1;
            int h = 1;
            while (h < height) h <<= 1;
            width = w;
            height = h;
        }

        public static float DegToRad(float degrees)
        {
            return degrees * (Pi / 180.0f);
        }
        /// <summary>
        /// Converts to radians; with clampRotation set the result is wrapped into [0, 2PI) by
        /// ClampRotation.
        /// </summary>
        public static float DegToRad(float degrees, bool clampRotation)
        {
            float rad = DegToRad(degrees);
            if (clampRotation) rad = ClampRotation(rad);
            return rad;
        }
        /// <summary>
        /// Converts all three components from degrees to radians in place.
        /// </summary>
        public static void DegToRad(ref Vector3 angles)
        {
            angles.X = DegToRad(angles.X);
            angles.Y = DegToRad(angles.Y);
            angles.Z = DegToRad(angles.Z);
        }
        public static float RadToDeg(float radians)
        {
            return radians * (180.0f / Pi);
        }
        /// <summary>
        /// Converts all three components from radians to degrees in place.
        /// </summary>
        public static void RadToDeg(ref Vector3 angles)
        {
            angles.X = RadToDeg(angles.X);
            angles.Y = RadToDeg(angles.Y);
            angles.Z = RadToDeg(angles.Z);
        }

        /// <summary>
        /// Blends a (t = 0) to b (t = 1) with the cubic s-curve 3t^2 - 2t^3, which has zero slope at
        /// both ends, so noise built from it is smooth across lattice points.
        /// </summary>
        public static float Interp(float t, float a, float b)
        {
            float s = t * t * (3.0f - 2.0f * t);
            return a + s * (b - a);
        }
        /// <summary>
        /// Interp over a unit square; gXY is the value at corner (X, Y).
        /// </summary>
        public static float BicubInterp(float dx, float dy, float g00, float g10, float g01, float g11)
        {
            return Interp(dy, Interp(dx, g00, g10), Interp(dx, g01, g11));
        }
        /// <summary>
        /// Interp over a unit cube; gXYZ is the value at corner (X, Y, Z).
        /// </summary>
        public static float TricubInterp(float dx, float dy, float dz,
            float g000, float g100, float g010, float g110, float g001, float g101, float g011, float g111)
        {
            return Interp(dz, BicubInterp(dx, dy, g000, g100, g010, g110), BicubInterp(dx, dy, g001, g101, g011, g111));
        }
        #endregion

        #region Normals and containment
        /// <summary>
        /// Normal (p2 - p1) x (p3 - p1): counter-clockwise corners seen from the side it points to.
        /// Its length is twice the triangle area unless normalize is set.
        /// </summary>
        public static Vector3 CalcTriNormal(ref Vector3 p1, ref Vector3 p2, ref Vector3 p3, bool normalize = false)
        {
            Vector3 e1 = p2 - p1;
            Vector3 e2 = p3 - p1;
            Vector3 n = e1.Cross(ref e2);
            if (normalize) n.Normalize();
            return n;
        }
        public static Vector3 CalcTriNormal(Vector3 p1, Vector3 p2, Vector3 p3, bool normalize = false)
        {
            return CalcTriNormal(ref p1, ref p2, ref p3, normalize);
        }

        /// <summary>
        /// True when p lies on the triangle (within Epsilon).
        /// </summary>
        public static bool PointInTriangle(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p)
        {
            return DistanceVectorTriangle(ref p1, ref p2, ref p3, ref p) <= Epsilon;
        }
        /// <summary>
        /// True when p lies on the segment l1-l2 (within Epsilon). The point is the last argument.
        /// </summary>
        public static bool PointOnLineSegment(Vector3 l1, Vector3 l2, Vector3 p)
        {
            return DistanceVectorLineSegment(ref l1, ref l2, ref p) <= Epsilon;
        }
        /// <summary>
        /// True when p lies on the segment l1-l2 (within Epsilon). The point is the first argument.
        /// </summary>
        public static bool PointOnLineSegment(ref Vector3 p, ref Vector3 l1, ref Vector3 l2)
        {
            return DistanceVectorLineSegment(ref l1, ref l2, ref p) <= Epsilon;
        }
        /// <summary>
        /// True when the cube [corner, corner + size] holds the whole box [min, max] (faces included).
        /// </summary>
        public static bool ContainsFully(ref Vector3 corner, float size, ref Vector3 min, ref Vector3 max)
        {
            return min.X >= corner.X && min.Y >= corner.Y && min.Z >= corner.Z &&
                max.X <= corner.X + size && max.Y <= corner.Y + size && max.Z <= corner.Z + size;
        }
        /// <summary>
        /// True when the sphere overlaps or touches the box [min, max].
        /// </summary>
        public static bool Intersects(ref Vector3 center, float radius, ref Vector3 min, ref Vector3 max)
        {
            float d2 = 0;
            for (int i = 0; i < 3; i++)
            {
                float v = center[i];
                if (v < min[i]) d2 += (min[i] - v) * (min[i] - v);
                else if (v > max[i]) d2 += (v - max[i]) * (v - max[i]);
            }
            return d2 <= radius * radius;
        }
        /// <summary>
        /// True when the sphere overlaps or touches the cube [corner, corner + size].
        /// </summary>
        public static bool Intersects(ref Vector3 center, float radius, ref Vector3 corner, float size)
        {
            Vector3 max = new Vector3(corner.X + size, corner.Y + size, corner.Z + size);
            return Intersects(ref center, radius, ref corner, ref max);
        }
        #endregion

        #region Point distances
        /// <summary>
        /// Signed distance (p - point) . normal of p from the plane through point; it is measured in
        /// units of |normal|, so only its sign counts when normal is not unit length.
        /// </summary>
        public static float DistanceVectorPlane(ref Vector3 point, ref Vector3 normal, ref Vector3 p)
        {
            return (p.X - point.X) * normal.X + (p.Y - point.Y) * normal.Y + (p.Z - point.Z) * normal.Z;
        }
        /// <summary>
        /// Distance from p to the sphere's surface, 0 when p is inside.
        /// </summary>
        public static float DistanceVectorSphere(ref Vector3 center, float radius, ref Vector3 p)
        {
            return ClampMin(center.Distance(ref p) - radius, 0);
        }

        /// <summary>
        /// Distance from p to the segment l1-l2; t is the fraction 0..1 of the closest point from l1 to l2.
        /// </summary>
        public static float DistanceVectorLineSegment(ref Vector3 l1, ref Vector3 l2, ref Vector3 p, out float t)
        {
            Vector3 ab = l2 - l1;
            float len2 = ab.LengthSquared;
            t = 0;
            if (len2 > 0)
            {
                t = Clamp((p - l1).Dot(ref ab) / len2, 0, 1);
            }
            Vector3 closest = l1 + ab * t;
            return closest.Distance(ref p);
        }
        public static float DistanceVectorLineSegment(ref Vector3 l1, ref Vector3 l2, ref Vector3 p)
        {
            float t;
            return DistanceVectorLineSegment(ref l1, ref l2, ref p, out t);
        }
        public static float DistanceVectorLineSegment(Vector3 l1, Vector3 l2, Vector3 p)
        {
            float t;
            return DistanceVectorLineSegment(ref l1, ref l2, ref p, out t);
        }

        /// <summary>
        /// Point of the triangle a-b-c closest to p (Voronoi regions of corners, edges and face).
        /// </summary>
        internal static Vector3 ClosestPointTriangle(ref Vector3 a, ref Vector3 b, ref Vector3 c, ref Vector3 p)
        {
            Vector3 ab = b - a;
            Vector3 ac = c - a;
            Vector3 ap = p - a;
            float d1 = ab.Dot(ref ap);
            float d2 = ac.Dot(ref ap);
            if (d1 <= 0 && d2 <= 0) return a;

            Vector3 bp = p - b;
            float d3 = ab.Dot(ref bp);
            float d4 = ac.Dot(ref bp);
            if (d3 >= 0 && d4 <= d3) return b;

            float vc = d1 * d4 - d3 * d2;
            if (vc <= 0 && d1 >= 0 && d3 <= 0)
                return a + ab * (d1 / (d1 - d3));

            Vector3 cp = p - c;
            float d5 = ab.Dot(ref cp);
            float d6 = ac.Dot(ref cp);
            if (d6 >= 0 && d5 <= d6) return c;

            float vb = d5 * d2 - d1 * d6;
            if (vb <= 0 && d2 >= 0 && d6 <= 0)
                return a + ac * (d2 / (d2 - d6));

            float va = d3 * d6 - d5 * d4;
            if (va <= 0 && (d4 - d3) >= 0 && (d5 - d6) >= 0)
                return b + (c - b) * ((d4 - d3) / ((d4 - d3) + (d5 - d6)));

            float denom = 1.0f / (va + vb + vc);
            return a + ab * (vb * denom) + ac * (vc * denom);
        }
        /// <summary>
        /// Distance from p to the nearest point of the triangle, 0 when p lies on it.
        /// </summary>
        public static float DistanceVectorTriangle(ref Vector3 p1, ref Vector3 p2, ref Vector3 p3, ref Vector3 p)
        {
            Vector3 closest = ClosestPointTriangle(ref p1, ref p2, ref p3, ref p);
            return closest.Distance(ref p);
        }
        public static float DistanceVectorTriangle(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p)
        {
            return DistanceVectorTriangle(ref p1, ref p2, ref p3, ref p);
        }
        public static float DistanceVectorQuad(Vector3 q1, Vector3 q2, Vector3 q3, Vector3 q4, Vector3 p)
        {
            return Min(DistanceVectorTriangle(ref q1, ref q2, ref q3, ref p), DistanceVectorTriangle(ref q3, ref q4, ref q1, ref p));
        }
        #endregion

        #region Shape distances
        /// <summary>
        /// Gap between the two sphere surfaces, 0 when they overlap.
        /// </summary>
        public static float DistanceTwoSpheres(ref Vector3 center1, float radius1, ref Vector3 center2, float radius2)
        {
            return ClampMin(center1.Distance(ref center2) - radius1 - radius2, 0);
        }

        /// <summary>
        /// Distance between segments a1-a2 and b1-b2; s and t are the fractions 0..1 of the closest
        /// points along each.
        /// </summary>
        public static float DistanceTwoLineSegments(ref Vector3 a1, ref Vector3 a2, ref Vector3 b1, ref Vector3 b2, out float s, out float t)
        {
            Vector3 d1 = a2 - a1;
            Vector3 d2 = b2 - b1;
            Vector3 r = a1 - b1;
            float a = d1.Dot(ref d1);
            float e = d2.Dot(ref d2);
            float f = d2.Dot(ref r);

            if (a <= Epsilon && e <= Epsilon)
            {
                // both segments are points
                s = t = 0;
            }
            else if (a <= Epsilon)
            {
                s = 0;
                t = Clamp(f / e, 0, 1);
            }
            else
            {
                float c = d1.Dot(ref r);
                if (e <= Epsilon)
                {
                    t = 0;
                    s = Clamp(-c / a, 0, 1);
                }
                else
                {
                    float b = d1.Dot(ref d2);
                    float denom = a * e - b * b;
                    // parallel segments: any s works, 0 is taken
                    s = denom != 0 ? Clamp((b * f - c * e) / denom, 0, 1) : 0;
                    t = (b * s + f) / e;
                    if (t < 0)
                    {
                        t = 0;
                        s = Clamp(-c / a, 0, 1);
                    }
                    else if (t > 1)
                    {
                        t = 1;
                        s = Clamp((b - c) / a, 0, 1);
                    }
                }
            }
            Vector3 c1 = a1 + d1 * s;
            Vector3 c2 = b1 + d2 * t;
            return c1.Distance(ref c2);
        }
        public static float DistanceTwoLineSegments(ref Vector3 a1, ref Vector3 a2, ref Vector3 b1, ref Vector3 b2)
        {
            float s, t;
            return DistanceTwoLineSegments(ref a1, ref a2, ref b1, ref b2, out s, out t);
        }
        public static float DistanceTwoLineSegments(Vector3 a1, Vector3 a2, Vector3 b1, Vector3 b2)
        {
            float s, t;
            return DistanceTwoLineSegments(ref a1, ref a2, ref b1, ref b2, out s, out t);
        }

        /// <summary>
        /// Distance from the segment to the sphere's surface, 0 when they overlap.
        /// </summary>
        public static float DistanceLineSegmentSphere(ref Vector3 l1, ref Vector3 l2, ref Vector3 center, float radius)
        {
            return ClampMin(DistanceVectorLineSegment(ref l1, ref l2, ref center) - radius, 0);
        }
        public static float DistanceLineSegmentSphere(Vector3 l1, Vector3 l2, Vector3 center, float radius)
        {
            return DistanceLineSegmentSphere(ref l1, ref l2, ref center, radius);
        }

        /// <summary>
        /// Distance between segment l1-l2 and the triangle, 0 when the segment crosses or touches it.
        /// </summary>
        public static float DistanceLineSegmentTriangle(ref Vector3 l1, ref Vector3 l2, ref Vector3 p1, ref Vector3 p2, ref Vector3 p3)
        {
            Vector3 dir = l2 - l1;
            float t;
            if (RayTriangle(ref l1, ref dir, ref p1, ref p2, ref p3, false, out t) && t <= 1)
                return 0;
            // Otherwise the closest pair has an end of the segment or a point on a triangle edge.
            float dist = DistanceVectorTriangle(ref p1, ref p2, ref p3, ref l1);
            dist = Min(dist, DistanceVectorTriangle(ref p1, ref p2, ref p3, ref l2));
            dist = Min(dist, DistanceTwoLineSegments(ref l1, ref l2, ref p1, ref p2));
            dist = Min(dist, DistanceTwoLineSegments(ref l1, ref l2, ref p2, ref p3));
            dist = Min(dist, DistanceTwoLineSegments(ref l1, ref l2, ref p3, ref p1));
            return dist;
        }
        public static float DistanceLineSegmentTriangle(Vector3 l1, Vector3 l2, Vector3 p1, Vector3 p2, Vector3 p3)
        {
            return DistanceLineSegmentTriangle(ref l1, ref l2, ref p1, ref p2, ref p3);
        }
        public static float DistanceLineSegmentQuad(ref Vector3 l1, ref Vector3 l2, ref Vector3 q1, ref Vector3 q2, ref Vector3 q3, ref Vector3 q4)
        {
            return Min(DistanceLineSegmentTriangle(ref l1, ref l2, ref q1, ref q2, ref q3),
                DistanceLineSegmentTriangle(ref l1, ref l2, ref q3, ref q4, ref q1));
        }
        public static float DistanceLineSegmentQuad(Vector3 l1, Vector3 l2, Vector3 q1, Vector3 q2, Vector3 q3, Vector3 q4)
        {
            return DistanceLineSegmentQuad(ref l1, ref l2, ref q1, ref q2, ref q3, ref q4);
        }

        /// <summary>
        /// Distance from the triangle to the sphere's surface, 0 when they overlap.
        /// </summary>
        public static float DistanceSphereTriangle(ref Vector3 center, float radius, ref Vector3 p1, ref Vector3 p2, ref Vector3 p3)
        {
            return ClampMin(DistanceVectorTriangle(ref p1, ref p2, ref p3, ref center) - radius, 0);
        }
        public static float DistanceSphereTriangle(Vector3 center, float radius, Vector3 p1, Vector3 p2, Vector3 p3)
        {
            return DistanceSphereTriangle(ref center, radius, ref p1, ref p2, ref p3);
        }
        public static float DistanceSphereQuad(Vector3 center, float radius, Vector3 q1, Vector3 q2, Vector3 q3, Vector3 q4)
        {
            return ClampMin(DistanceVectorQuad(q1, q2, q3, q4, center) - radius, 0);
        }

        /// <summary>
        /// Distance between two triangles, 0 when they cross or touch: the closest pair always has
        /// a point on an edge of one of them.
        /// </summary>
        public static float DistanceTwoTriangles(Vector3 a1, Vector3 a2, Vector3 a3, Vector3 b1, Vector3 b2, Vector3 b3)
        {
            float dist = DistanceLineSegmentTriangle(ref a1, ref a2, ref b1, ref b2, ref b3);
            dist = Min(dist, DistanceLineSegmentTriangle(ref a2, ref a3, ref b1, ref b2, ref b3));
            dist = Min(dist, DistanceLineSegmentTriangle(ref a3, ref a1, ref b1, ref b2, ref b3));
            dist = Min(dist, DistanceLineSegmentTriangle(ref b1, ref b2, ref a1, ref a2, ref a3));
            dist = Min(dist, DistanceLineSegmentTriangle(ref b2, ref b3, ref a1, ref a2, ref a3));
            dist = Min(dist, DistanceLineSegmentTriangle(ref b3, ref b1, ref a1, ref a2, ref a3));
            return dist;
        }
        public static float DistanceTriangleQuad(ref Vector3 p1, ref Vector3 p2, ref Vector3 p3, ref Vector3 q1, ref Vector3 q2, ref Vector3 q3, ref Vector3 q4)
        {
            return Min(DistanceTwoTriangles(p1, p2, p3, q1, q2, q3), DistanceTwoTriangles(p1, p2, p3, q3, q4, q1));
        }
        public static float DistanceTriangleQuad(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 q1, Vector3 q2, Vector3 q3, Vector3 q4)
        {
            return DistanceTriangleQuad(ref p1, ref p2, ref p3, ref q1, ref q2, ref q3, ref q4);
        }
        #endregion

        #region Rays
        /// <summary>
        /// Ray (origin + t * dir, t >= 0) against triangle. Front faces are those whose CalcTriNormal
        /// points towards the ray's origin; with frontOnly set, back faces are misses. t is in units
        /// of |dir|.
        /// </summary>
        private static bool RayTriangle(ref Vector3 origin, ref Vector3 dir, ref Vector3 p1, ref Vector3 p2, ref Vector3 p3, bool frontOnly, out float t)
        {
            t = float.NaN;
            Vector3 e1 = p2 - p1;
            Vector3 e2 = p3 - p1;
            Vector3 pvec = dir.Cross(ref e2);
            float det = e1.Dot(ref pvec);
            // det = -dir . normal, positive when the ray hits the front face
            if (frontOnly)
            {
                if (det < Epsilon) return false;
            }
            else if (Math.Abs(det) < Epsilon) return false;

            float invDet = 1.0f / det;
            Vector3 tvec = origin - p1;
            float u = tvec.Dot(ref pvec) * invDet;
            if (u < 0 || u > 1) return false;
            Vector3 qvec = tvec.Cross(ref e1);
            float v = dir.Dot(ref qvec) * invDet;
            if (v < 0 || u + v > 1) return false;
            float tt = e2.Dot(ref qvec) * invDet;
            if (tt < 0) return false;
            t = tt;
            return true;
        }
        /// <summary>
        /// Distance along the ray to the triangle (in units of |dir|), float.NaN on a miss, for hits
        /// behind the origin, and for back faces when frontOnly is set.
        /// </summary>
        public static float DistanceRayTriangle(Vector3 origin, Vector3 dir, Vector3 p1, Vector3 p2, Vector3 p3, bool frontOnly)
        {
            float t;
            RayTriangle(ref origin, ref dir, ref p1, ref p2, ref p3, frontOnly, out t);
            return t;
        }
        /// <summary>
        /// Nearest of the two triangle hits of the quad, float.NaN when both miss.
        /// </summary>
        public static float DistanceRayQuad(ref Vector3 origin, ref Vector3 dir, ref Vector3 q1, ref Vector3 q2, ref Vector3 q3, ref Vector3 q4, bool frontOnly)
        {
            float t1, t2;
            bool hit1 = RayTriangle(ref origin, ref dir, ref q1, ref q2, ref q3, frontOnly, out t1);
            bool hit2 = RayTriangle(ref origin, ref dir, ref q3, ref q4, ref q1, frontOnly, out t2);
            if (hit1 && hit2) return Min(t1, t2);
            if (hit1) return t1;
            return t2;
        }

        /// <summary>
        /// Closest points of the infinite line origin + s * dir and the segment a + t * (b - a),
        /// t in 0..1.
        /// </summary>
        private static void ClosestLineSegment(ref Vector3 origin, ref Vector3 dir, ref Vector3 a, ref Vector3 b, out float s, out float t)
        {
            Vector3 e = b - a;
            Vector3 r = origin - a;
            float dd = dir.Dot(ref dir);
            float ee = e.Dot(ref e);
            float de = dir.Dot(ref e);
            float dr = dir.Dot(ref r);
            float er = e.Dot(ref r);
            float denom = dd * ee - de * de;
            t = denom != 0 ? Clamp((dd * er - de * dr) / denom, 0, 1) : 0;
            s = (t * de - dr) / dd;
        }
        /// <summary>
        /// Distance between the ray and segment l1-l2; t is the fraction 0..1 of the closest point
        /// on the segment. When that closest approach lies behind the origin, frontOnly gives
        /// float.NaN (t NaN too); otherwise the origin itself is measured, as Ray.Distance does for
        /// points.
        /// </summary>
        public static float DistanceRayToLineSegment(ref Vector3 origin, ref Vector3 dir, ref Vector3 l1, ref Vector3 l2, out float t, bool frontOnly)
        {
            float s;
            ClosestLineSegment(ref origin, ref dir, ref l1, ref l2, out s, out t);
            if (s < 0)
            {
                if (frontOnly)
                {
                    t = float.NaN;
                    return float.NaN;
                }
                return DistanceVectorLineSegment(ref l1, ref l2, ref origin, out t);
            }
            Vector3 onRay = origin + dir * s;
            Vector3 onSegment = l1 + (l2 - l1) * t;
            return onRay.Distance(ref onSegment);
        }
        public static float DistanceRayToLineSegment(ref Vector3 origin, ref Vector3 dir, ref Vector3 l1, ref Vector3 l2, bool frontOnly)
        {
            float t;
            return DistanceRayToLineSegment(ref origin, ref dir, ref l1, ref l2, out t, frontOnly);
        }
        public static float DistanceRayToLineSegment(Vector3 origin, Vector3 dir, Vector3 l1, Vector3 l2, bool frontOnly)
        {
            float t;
            return DistanceRayToLineSegment(ref origin, ref dir, ref l1, ref l2, out t, frontOnly);
        }

        /// <summary>
        /// Closest points of the two half-lines o1 + s * d1 and o2 + t * d2 (s, t >= 0). Returns
        /// false when the closest points of the infinite lines lie behind an origin; s and t then
        /// hold the closest points with both parameters clamped to 0 or more.
        /// </summary>
        private static bool ClosestTwoRays(ref Vector3 o1, ref Vector3 d1, ref Vector3 o2, ref Vector3 d2, out float s, out float t)
        {
            Vector3 r = o1 - o2;
            float a = d1.Dot(ref d1);
            float e = d2.Dot(ref d2);
            float b = d1.Dot(ref d2);
            float c = d1.Dot(ref r);
            float f = d2.Dot(ref r);
            float denom = a * e - b * b;
            if (denom != 0)
            {
                s = (b * f - c * e) / denom;
                t = (a * f - b * c) / denom;
            }
            else
            {
                // parallel: keep o1 and take its projection on the other line
                s = 0;
                t = f / e;
            }
            if (s >= 0 && t >= 0) return true;

            // The minimum lies on the edge s = 0 or t = 0 of the quadrant; take the better one.
            float t0 = ClampMin(f / e, 0);
            float s0 = ClampMin(-c / a, 0);
            Vector3 pa = o2 + d2 * t0;
            Vector3 pb = o1 + d1 * s0;
            if (o1.DistanceSquared(ref pa) <= o2.DistanceSquared(ref pb))
            {
                s = 0;
                t = t0;
            }
            else
            {
                s = s0;
                t = 0;
            }
            return false;
        }
        /// <summary>
        /// Distance between two rays; t is the parameter of the closest point along the first ray.
        /// When the closest approach of the lines lies behind either origin, frontOnly gives
        /// float.NaN; otherwise the rays are measured as half-lines.
        /// </summary>
        public static float DistanceTwoRays(ref Vector3 o1, ref Vector3 d1, ref Vector3 o2, ref Vector3 d2, out float t, bool frontOnly)
        {
            float t2;
            if (!ClosestTwoRays(ref o1, ref d1, ref o2, ref d2, out t, out t2) && frontOnly)
            {
                t = float.NaN;
                return float.NaN;
            }
            Vector3 c1 = o1 + d1 * t;
            Vector3 c2 = o2 + d2 * t2;
            return c1.Distance(ref c2);
        }
        public static float DistanceTwoRays(ref Vector3 o1, ref Vector3 d1, ref Vector3 o2, ref Vector3 d2, bool frontOnly)
        {
            float t;
            return DistanceTwoRays(ref o1, ref d1, ref o2, ref d2, out t, frontOnly);
        }
        #endregion

        #region Intersections
        /// <summary>
        /// Slab test of the ray against the box [min, max]. dist is the entry parameter along the
        /// ray (0 when the origin is inside) and point the entry point.
        /// </summary>
        public static bool IntersectionRayAABox(ref Vector3 origin, ref Vector3 dir, ref Vector3 min, ref Vector3 max, out float dist, out Vector3 point)
        {
            float tmin = 0;
            float tmax = float.MaxValue;
            dist = float.NaN;
            point = Vector3.Invalid;
            for (int i = 0; i < 3; i++)
            {
                float o = origin[i];
                float d = dir[i];
                if (Math.Abs(d) < Epsilon)
                {
                    // parallel to this slab: a miss unless the origin lies within it
                    if (o < min[i] || o > max[i]) return false;
                }
                else
                {
                    float ood = 1.0f / d;
                    float t1 = (min[i] - o) * ood;
                    float t2 = (max[i] - o) * ood;
                    if (t1 > t2) Swap(ref t1, ref t2);
                    if (t1 > tmin) tmin = t1;
                    if (t2 < tmax) tmax = t2;
                    if (tmin > tmax) return false;
                }
            }
            dist = tmin;
            point = origin + dir * tmin;
            return true;
        }

        /// <summary>
        /// True when the ray meets segment l1-l2 (closer than Epsilon). dist is the parameter along
        /// the ray, point the meeting point on the segment.
        /// </summary>
        public static bool IntersectionRayLineSegment(Vector3 origin, Vector3 dir, Vector3 l1, Vector3 l2, out float dist, out Vector3 point)
        {
            float s, t;
            ClosestLineSegment(ref origin, ref dir, ref l1, ref l2, out s, out t);
            Vector3 onRay = origin + dir * s;
            Vector3 onSegment = l1 + (l2 - l1) * t;
            if (s >= 0 && onRay.Distance(ref onSegment) <= Epsilon)
            {
                dist = s;
                point = onSegment;
                return true;
            }
            dist = float.NaN;
            point = Vector3.Invalid;
            return false;
        }

        /// <summary>
        /// Ray against triangle. dist is the parameter along the ray (the distance for a unit
        /// direction) and point the hit point; with frontOnly set, back faces are misses.
        /// </summary>
        public static bool IntersectionRayTriangle(ref Vector3 origin, ref Vector3 dir, ref Vector3 p1, ref Vector3 p2, ref Vector3 p3, out float dist, out Vector3 point, bool frontOnly)
        {
            if (RayTriangle(ref origin, ref dir, ref p1, ref p2, ref p3, frontOnly, out dist))
            {
                point = origin + dir * dist;
                return true;
            }
            point = Vector3.Invalid;
            return false;
        }
        public static bool IntersectionRayTriangle(Vector3 origin, Vector3 dir, Vector3 p1, Vector3 p2, Vector3 p3, out float dist, out Vector3 point, bool frontOnly = false)
        {
            return IntersectionRayTriangle(ref origin, ref dir, ref p1, ref p2, ref p3, out dist, out point, frontOnly);
        }

        /// <summary>
        /// True when two rays meet (closer than Epsilon, ahead of both origins). dist is the
        /// parameter along the first ray and point the meeting point on it.
        /// </summary>
        public static bool IntersectionTwoRays(ref Vector3 o1, ref Vector3 d1, ref Vector3 o2, ref Vector3 d2, out float dist, out Vector3 point)
        {
            float s, t;
            if (ClosestTwoRays(ref o1, ref d1, ref o2, ref d2, out s, out t))
            {
                Vector3 c1 = o1 + d1 * s;
                Vector3 c2 = o2 + d2 * t;
                if (c1.Distance(ref c2) <= Epsilon)
                {
                    dist = s;
                    point = c1;
                    return true;
                }
            }
            dist = float.NaN;
            point = Vector3.Invalid;
            return false;
        }

        /// <summary>
        /// Segment p1-p2 against the sphere; fraction is where along the segment (0..1) it first
        /// enters the sphere, 0 when p1 is inside.
        /// </summary>
        public static bool IntersectionSegmentSphere(ref Vector3 p1, ref Vector3 p2, ref Vector3 center, float radius, out float fraction)
        {
            fraction = float.NaN;
            Vector3 d = p2 - p1;
            Vector3 m = p1 - center;
            float c = m.Dot(ref m) - radius * radius;
            if (c <= 0)
            {
                fraction = 0;
                return true;
            }
            float a = d.Dot(ref d);
            float b = m.Dot(ref d);
            // outside and not moving towards the center
            if (a == 0 || b > 0) return false;
            float disc = b * b - a * c;
            if (disc < 0) return false;
            float t = (-b - (float)Math.Sqrt(disc)) / a;
            if (t > 1) return false;
            fraction = t;
            return true;
        }

        /// <summary>
        /// Sweeps a sphere of the given radius from capStart to capEnd (the capsule) against segment
        /// a-b. fraction is the part of the sweep (0..1) done when the sphere first touches the
        /// segment, 0 when it touches at the start.
        /// </summary>
        public static bool IntersectionSegmentCapsule(ref Vector3 a, ref Vector3 b, ref Vector3 capStart, ref Vector3 capEnd, float radius, out float fraction)
        {
            fraction = float.NaN;
            if (DistanceVectorLineSegment(ref a, ref b, ref capStart) <= radius)
            {
                fraction = 0;
                return true;
            }
            // The sphere centre moves along capStart-capEnd; it touches the segment when it enters
            // the capsule of the given radius around a-b: the side of the cylinder or an end sphere.
            float best = float.MaxValue;
            float t;
            if (IntersectionSegmentSphere(ref capStart, ref capEnd, ref a, radius, out t)) best = Min(best, t);
            if (IntersectionSegmentSphere(ref capStart, ref capEnd, ref b, radius, out t)) best = Min(best, t);

            Vector3 axis = b - a;
            float axis2 = axis.LengthSquared;
            if (axis2 > 0)
            {
                Vector3 v = capEnd - capStart;
                Vector3 w = capStart - a;
                // parts perpendicular to the axis
                Vector3 vp = v - axis * (v.Dot(ref axis) / axis2);
                Vector3 wp = w - axis * (w.Dot(ref axis) / axis2);
                float qa = vp.Dot(ref vp);
                float qb = wp.Dot(ref vp);
                float qc = wp.Dot(ref wp) - radius * radius;
                float disc = qb * qb - qa * qc;
                if (qa > 0 && disc >= 0)
                {
                    t = (-qb - (float)Math.Sqrt(disc)) / qa;
                    if (t >= 0 && t <= 1)
                    {
                        float along = (w + v * t).Dot(ref axis) / axis2;
                        if (along >= 0 && along <= 1) best = Min(best, t);
                    }
                }
            }
            if (best == float.MaxValue) return false;
            fraction = best;
            return true;
        }

        /// <summary>
        /// Sweeps a sphere of the given radius from capStart to capEnd (the capsule) against the
        /// triangle. fraction is the part of the sweep (0..1) done when the sphere first touches the
        /// triangle, 0 when it touches at the start.
        /// </summary>
        public static bool IntersectionTriangleCapsule(ref Vector3 p1, ref Vector3 p2, ref Vector3 p3, ref Vector3 capStart, ref Vector3 capEnd, float radius, out float fraction)
        {
            fraction = float.NaN;
            if (DistanceVectorTriangle(ref p1, ref p2, ref p3, ref capStart) <= radius)
            {
                fraction = 0;
                return true;
            }
            float best = float.MaxValue;
            float t;
            Vector3 v = capEnd - capStart;

            // Face contact: the point of the sphere nearest the plane moves along v and hits the
            // inside of the triangle.
            Vector3 n = CalcTriNormal(ref p1, ref p2, ref p3, true);
            if (n.LengthSquared > 0)
            {
                if (DistanceVectorPlane(ref p1, ref n, ref capStart) < 0) n.Invert();
                Vector3 lowest = capStart - n * radius;
                if (RayTriangle(ref lowest, ref v, ref p1, ref p2, ref p3, false, out t) && t <= 1) best = Min(best, t);
            }
            // Edge and corner contact.
            if (IntersectionSegmentCapsule(ref p1, ref p2, ref capStart, ref capEnd, radius, out t)) best = Min(best, t);
            if (IntersectionSegmentCapsule(ref p2, ref p3, ref capStart, ref capEnd, radius, out t)) best = Min(best, t);
            if (IntersectionSegmentCapsule(ref p3, ref p1, ref capStart, ref capEnd, radius, out t)) best = Min(best, t);

            if (best == float.MaxValue) return false;
            fraction = best;
            return true;
        }
        #endregion
    }
}
