using System;
using System.Linq;
using VisiMath.Geometry;

namespace VisiMath.Collisions
{
    /// <summary>
    /// This class collects all the static methods needed to quickly test two objects for collisions.
    /// </summary>
    public static class CollisionSolver
    {
        /// <summary>
        /// A single solver instance is shared by every static helper in this class.
        /// </summary>
        static GJK_EPASolver solver = new GJK_EPASolver();

        /// <summary>
        /// Distance tests for various shapes - these are parsed to the <code>CollisionSolver</code> to compute distances between different shapes
        /// </summary>
        public static class Distances
        {
            public static float OOBoxLineSegment(OOBox box, ref Vector3 p1, ref Vector3 p2)
            {
                // One identity matrix serves both shapes, so the box and the segment are compared
                // in the coordinates they were given in.
                Matrix4 mat = Matrix4.Identitity;
                LineSegment3D segment = new LineSegment3D(ref p1, ref p2);
                return solver.ClosestDistance(box, ref mat, segment, ref mat);
            }

            public static float OOBoxTriangle(OOBox box, ref Vector3 p1, ref Vector3 p2, ref Vector3 p3)
            {
                Matrix4 mat = Matrix4.Identitity;
                // The triangle is built from the three corners as given and shares the identity
                // transform with the box.
                TriangleShape triangle = new TriangleShape(ref p1, ref p2, ref p3);
                return solver.ClosestDistance(box, ref mat, triangle, ref mat);
            }
        }
        #region CLOSEST POINTS

        /// <summary>
        /// Closest point tests for various shapes - these are parsed to the <code>CollisionSolver</code> to compute closest points between different shapes
        /// </summary>
        public static class ClosestPoint
        {
            /// <summary>
            /// Finds the closest point on the quad from a line through and an origin in the direction normal
            /// </summary>
            public static void LineQuad(ref Vector3 origin, ref Vector3 normal, Vector3[] quad, out Vector3 onQuad, out float t)
            {
                float dist = float.MaxValue;
                int q = 0;

                for (int i = 0; i < 4; i++)
                {
                    Vector3 v = quad[i];
                    v.Substract(ref origin);

                    float d = normal.Dot(ref v);
                    // Keeps the corner with the smallest projection onto normal, measured from
                    // origin. Corners at equal projection keep the lowest index because the test
                    // is strict.
                    if (d < dist)
                    {
                        dist = d;
                        q = i;
                    }
                }

                t = dist;
                onQuad = quad[q];

            }

            /// <summary>
            /// Closest point test between box and line
            /// </summary>
            public static void LineOOBox(ref Vector3 origin, ref Vector3 normal, OOBox box, out Vector3 onbox, out float t)
            {
                Vector3[] quad = box.GetQuads();
                float dist = float.MaxValue;
                t = 0;
                onbox = new Vector3();

                for (int i = 0; i < 6; i++)
                {
                    Vector3[] points = new Vector3[4];
                    // Each face takes four entries of the array from GetQuads, from index i * 4.
                    points[0] = quad[i * 4];
                    points[1] = quad[i * 4 + 1];
                    points[2] = quad[i * 4 + 2];
                    points[3] = quad[i * 4 + 3];

                    Vector3 onq; float d;
                    LineQuad(ref origin, ref normal, points, out onq, out d);
                    // The point on the line at parameter d is compared with the face's chosen
                    // corner. The face whose corner lies closest to the line wins.
                    Vector3 tp = origin;
                    tp.AddScaled(ref normal, d);
                    float td = tp.Distance(ref onq);
                    if (td < dist)
                    {
                        dist = td;
                        onbox = onq;
                        t = d;
                    }
                }
            }

            public static void LineSegmentOOBox(ref Vector3 origin, ref Vector3 target, OOBox box, out Vector3 onbox, out Vector3 online)
            {
                float t;
                // The direction is made unit length, so t is a distance along the segment, which
                // is fulldist long.
                Vector3 normal = Vector3.Substract(ref target, ref origin);
                float fulldist = normal.Length;
                normal.Divide(fulldist);

                LineOOBox(ref origin, ref normal, box, out onbox, out t);
                // Clamping t to 0..fulldist keeps the reported point within the segment.
                MathTools.Clamp(ref t, 0, fulldist);

                online = origin;
                online.AddScaled(ref normal, t);
            }
        }
        #endregion


        #region INTERSECTION POINTS
        /// <summary>
        /// Tests for intersection point of line
        /// </summary>
        public static class LineTest
        {
            public static float LineOOBox(ref Vector3 origin, ref Vector3 normal, OOBox box)
            {
                Vector3[] quad = box.GetQuads();
                float t;
                Vector3 ip;
                // NaN marks "no hit yet", so the first valid t is taken as is and later ones
                // through Min. If no triangle is hit, NaN is returned rather than a distance.
                float t1 = float.NaN;

                for (int i = 0; i < 6; i++)
                {
                    // Each face is tested as two triangles, corners 0,1,2 and then 2,3,0, so both
                    // halves of the quad are covered. Faces are read with a stride of 4 entries in
                    // the array from GetQuads.
                    if (MathTools.IntersectionRayTriangle(ref origin, ref normal,
                        ref quad[i * 4], ref quad[i * 4 + 1], ref quad[i * 4 + 2], out t, out ip, false))
                    {
                        if (!float.IsNaN(t))
                        {
                            if (float.IsNaN(t1)) t1 = t;
                            else t1 = MathTools.Min(t, t1);
                        }
                    }

                    if (MathTools.IntersectionRayTriangle(ref origin, ref normal,
                        ref quad[i * 4 + 2], ref quad[i * 4 + 3], ref quad[i * 4], out t, out ip, false))
                    {
                        if (!float.IsNaN(t))
                        {
                            if (float.IsNaN(t1)) t1 = t;
                            else t1 = MathTools.Min(t, t1);
                        }
                    }
                }

                return t1;
            }
        }
        #endregion

        #region QUICK TESTS

        /// <summary>
        /// Quick collision tests for identifying collision (without retrieving collision parameters)
        /// </summary>
        public static class QuickTest
        {
            public static bool ConvexObjects(IConvexObject obj1, IConvexObject obj2)
            {
                return solver.Collide(obj1, obj2);
            }

            public static bool SpatialIndices(ref ISpatialIndex ind1, ref ISpatialIndex ind2)
            {
                // Both spatial indices are cast directly to IConvexObject, so an index that does
                // not implement it throws InvalidCastException.
                return solver.Collide((IConvexObject)ind1, (IConvexObject)ind2);
            }

            public static bool Geometry(IGeometry obj1, ref Matrix4 mat1, IGeometry obj2, ref Matrix4 mat2)
            {
                IConvexObject i1 = obj1 as IConvexObject;
                IConvexObject i2 = obj2 as IConvexObject;
                // Pairs with only one convex shape are sent to ConvexGeneric with the convex shape
                // first, along with its matching matrix. Pairs with no convex shape report no
                // collision.
                if (i1 != null && i2 != null)
                {
                    return solver.Collide(i1, ref mat1, i2, ref mat2);
                }
                else if (i1 != null)
                {
                    return ConvexGeneric(i1, ref mat1, obj2, ref mat2);
                }
                else if (i2 != null)
                {
                    return ConvexGeneric(i2, ref mat2, obj1, ref mat1);
                }
                else return false;
            }

            public static bool ConvexGeneric(IConvexObject obj1, ref Matrix4 mat1, IGeometry obj2, ref Matrix4 mat2)
            {
                return false;
            }
        }
        #endregion

        #region COLLISION INFORMATION
        /// <summary>
        /// Collision tests for retrieving collision detection for various shapes (e.g. computing intersection of spheres, triangles, etc.)
        /// </summary>
        public static class Collision
        {
            public static bool Sphere(Sphere obj1, ref Matrix4 mat1, IGeometry obj2, ref Matrix4 mat2, ref CollisionInfo info)
            {
                Sphere s2 = obj2 as Sphere;
                if (s2 != null)
                {
                    // Only the translation part of each matrix moves the centres; rotation and
                    // scale in mat1 and mat2 are not applied to either sphere here.
                    Vector3 p1 = obj1.Center; p1.Add(mat1.Translation);
                    Vector3 p2 = obj2.Center; p2.Add(mat2.Translation);
                    float d2 = p1.DistanceSquared(ref p2);
                    // Radii are compared squared to avoid a square root when there is no contact.
                    // For radii 1 and 2, the spheres touch when the squared centre distance is at
                    // most 9.
                    float r = (obj1.Radius + s2.Radius) * (obj1.Radius + s2.Radius);
                    if (d2 > r) return false;
                    else
                    {
                        float d = MathTools.Sqrt(d2);
                        // The normal points from the second sphere toward the first, so it is
                        // relative to obj1 as passed in. Spheres at one centre take +X, across
                        // the up axis, so neither is pushed into what they rest on.
                        Vector3 cn = p1 - p2;
                        if (d2 == 0) cn = Vector3.UnitX;
                        else cn.Normalize();
                        info.ContactNormal = cn;
                        p1.AddScaled(cn, -obj1.Radius);
                        info.ContactPoint1 = p1;
                        p2.AddScaled(cn, s2.Radius);
                        info.ContactPoint2 = p2;
                        info.Penetration = obj1.Radius + s2.Radius - d;
                        return true;
                    }
                }

                else
                {
                    // This branch handles a non-sphere partner, so the sphere goes through the
                    // general convex solver with both transforms.
                    IConvexObject cobj1 = obj1;
                    IConvexObject cobj2 = obj2 as IConvexObject;
                    if (cobj1 != null && cobj2 != null)
                    {
                        if (!solver.Collide(cobj1, ref mat1, cobj2, ref mat2, ref info)) return false;
                        // The sphere's point of contact is known exactly, a radius from its centre
                        // against the normal; the solver finds it only to its tolerance.
                        Vector3 p1 = obj1.Center; p1.Add(mat1.Translation);
                        p1.AddScaled(info.ContactNormal, -obj1.Radius);
                        info.ContactPoint1 = p1;
                        return true;
                    }
                    else return false;
                }
            }

            public static bool Geometry(IGeometry obj1, ref Matrix4 mat1, IGeometry obj2, ref Matrix4 mat2, ref CollisionInfo info)
            {
                Sphere s1 = obj1 as Sphere;
                if (s1 != null)
                {
                    return Sphere(s1, ref mat1, obj2, ref mat2, ref info);
                }
                else
                {
                    s1 = obj2 as Sphere;
                    if (s1 != null)
                    {
                        // The arguments are swapped so the sphere is always the first shape;
                        // the normal and points are then turned back to refer to obj1.
                        if (!Sphere(s1, ref mat2, obj1, ref mat1, ref info)) return false;
                        info.ContactNormal = -info.ContactNormal;
                        MathTools.Swap(ref info.ContactPoint1, ref info.ContactPoint2);
                        return true;
                    }
                    else
                    {
                        IConvexObject c1 = obj1 as IConvexObject;
                        IConvexObject c2 = obj2 as IConvexObject;
                        if (c1 != null && c2 != null)
                        {
                            // Any pair where either shape is not an IConvexObject gets no
                            // collision info, and false is returned.
                            return solver.Collide(c1, ref mat1, c2, ref mat2, ref info);
                        }
                        else return false;
                    }
                }
            }
        }

        #endregion
    }
}
