/*
 * Represents a single position as a geometry, a spatial-index entry and a convex object, all
 * backed by the one vertex in slot 0 of the inherited vertex array. Most geometry queries hand
 * that position to the other object (obj.Distance, obj.ContainsPosition) or to MathTools
 * point-versus-shape routines, so the point holds almost no distance logic of its own.
 * Spatial-index containment treats the point as having no size: Contains asks whether the point
 * lies inside the other shape, while ContainsFully can only succeed against an identical point.
 * The convex-object members report that single vertex for every direction and every index.
 */
using System;
using System.Linq;
using System.Xml;
using VisiMath.Collisions;

namespace VisiMath.Geometry
{
    public class Point3D : Geometry, ISpatialIndex, IConvexObject
    {
        public Point3D(XmlReader reader)
            : base(reader)
        {
        }

        /// <summary>
        /// Stores the given vertex in the single slot; the base array is sized for one vertex of
        /// type Vertex.
        /// </summary>
        public Point3D(IVertex vertex)
            : base(typeof(Vertex), 1)
        {
            Vertices[0] = vertex;
        }
        public override IGeometry GetCopy()
        {
            return new Point3D(Vertices[0]);
        }
        /// <summary>
        /// Wraps the position in a PositionVertex, so a caller with only a location needs no full
        /// vertex; the base array is sized for one PositionVertex.
        /// </summary>
        public Point3D(Vector3 pos)
            : base(typeof(PositionVertex), 1)
        {
            PositionVertex pv = new PositionVertex(pos);
            Vertices[0] = pv;
        }
        public override bool IsPrimitive
        {
            get { return true; }
        }
        public override Vector3 Center
        {
            get
            {
                return Vertices[0].Position;
            }
        }
        public override PrimitiveTypes PreferredPrimitive
        {
            get { return PrimitiveTypes.PointList; }
        }
        /// <summary>
        /// Only point primitives are possible: Point returns this same object, PointList wraps the
        /// one vertex in a list of the requested vertex type, and every other primitive type yields
        /// null, which callers must check.
        /// </summary>
        public override IGeometry ConvertToPrimitive(Type VertexType, PrimitiveTypes primType, float quality = 0, int vertexlimit = 0)
        {
            switch (primType)
            {
                case PrimitiveTypes.Point:
                    return this;
                case PrimitiveTypes.PointList:
                    return new Point3DList(VertexType, Vertices);
                default:
                    return null;
            }
        }
        public override bool IsContainer
        {
            get
            {
                return false;
            }
        }

        public override Point3DList ToPoints(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            return new Point3DList(VertexType, Vertices);
        }

        /// <summary>
        /// A point has no edges, faces or mesh form, so this conversion and the triangle and mesh
        /// conversions below return null instead of an empty container.
        /// </summary>
        public override LineList ToLines(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            return null;
        }

        public override TriangleList ToTriangles(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            return null;
        }

        public override IndexedMesh ToIndexedMesh(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            return null;
        }
        // IGeometry
        public override float Distance(IGeometry obj)
        {
            // Double dispatch: the other geometry measures its own distance to this position, so
            // each shape only has to know how far it is from a vector.
            return obj.Distance(Vertices[0].Position);
        }
        public override float DistanceLineSegment(ref Vector3 pos1, ref Vector3 pos2)
        {
            Vector3 p0 = Vertices[0].Position;
            return MathTools.DistanceVectorLineSegment(ref pos1, ref pos2, ref p0);
        }
        public override float DistanceSphere(ref Vector3 center, float radius)
        {
            Vector3 p0 = Vertices[0].Position;
            return MathTools.DistanceVectorSphere(ref center, radius, ref p0);
        }
        public override float DistanceTriangle(ref Vector3 pos1, ref Vector3 pos2, ref Vector3 pos3)
        {
            Vector3 p0 = Vertices[0].Position;
            return MathTools.DistanceVectorTriangle(ref pos1, ref pos2, ref pos3, ref p0);
        }
        public override bool Intersects(IGeometry obj)
        {
            // Counts as an intersection only when the other geometry contains this exact position.
            return obj.ContainsPosition(Vertices[0].Position);
        }
        public override bool ContainsPosition(Vector3 pos)
        {
            // Exact float equality with no tolerance, so a position that differs only by rounding
            // error is not contained.
            if (pos == Vertices[0].Position)
                return true;
            return false;
        }
        public override Vector3 IntersectionPoint(IGeometry obj)
        {
            if (obj.ContainsPosition(Vertices[0].Position))
                return Vertices[0].Position;
            // A vector with NaN components signals that there is no intersection; callers must
            // test for NaN, because a zero vector is a valid hit.
            Vector3 zero = new Vector3(float.NaN);
            return zero;
        }

        public override bool GetIntersectionInfo(Ray obj, ref IIntersectionInfo inters)
        {
            Vector3 p0 = Vertices[0].Position;
            // The ray's distance to the point is taken with front-only set, and only an exact zero
            // means the ray passes through the point, so near misses never count.
            float result = obj.Distance(p0, true);
            if (result == 0)
            {
                float distance = obj.Origin.Distance(ref p0);
                // inters carries the nearest hit found so far; this point replaces it only when it
                // is closer to the ray origin, so the caller must preset inters.Distance, for
                // example to a large value, before the first test.
                if (distance < inters.Distance)
                {
                    inters.Distance = distance;
                    inters.GeoObject = this;
                    inters.IntersectionPoint = p0;
                    return true;
                }
            }
            return false;
        }

        public override float IntersectsMoving(float radius, Ray ray, float maxdistance)
        {
            float time;
            // The moving sphere sweeps from the ray origin to target, which lies maxdistance along
            // the ray direction; the sweep is measured as a segment against the point.
            Vector3 target = Vector3.MoveInDirection(ref ray.Origin, ref ray.Direction, maxdistance);
            Vector3 p0 = Vertices[0].Position;
            float dist = MathTools.DistanceVectorLineSegment(ref ray.Origin, ref target, ref p0, out time);
            // A distance exactly equal to the radius counts as a miss, so touching contact returns
            // -1.
            if (dist >= radius)
                return -1;
            // time is scaled by maxdistance into a distance along the ray: a time of 0.3 with
            // maxdistance 10 yields 3.
            return time * maxdistance;

        }
        // End IGeometry
        // ISpatialIndex
        #region ISpatialIndex Members

        public AABox AsBox
        {
            // A box whose min and max are both the point, giving zero extent on every axis.
            get { return new AABox(GetPosition(0), GetPosition(0)); }
        }

        public Sphere AsSphere
        {
            get { return new Sphere(GetPosition(0), 0); }
        }

        public Vector3 AsPoint
        {
            get { return GetPosition(0); }
        }

        public bool Contains(ref ISpatialIndex index)
        {
            // Dispatches on the runtime type in a fixed order: box, sphere, point, line segment;
            // any other index goes to the convex-object overload, and the explicit cast there
            // throws InvalidCastException if the index is not an IConvexObject.
            AABox ab = index as AABox;
            if (ab != null)
                return Contains(ab);
            ISpatialIndex si = (ISpatialIndex)index;
            Sphere sphere = si as Sphere;
            if (sphere != null)
                return Contains(sphere);
            Point3D p3 = si as Point3D;
            if (p3 != null)
                return Contains(p3);
            LineSegment3D line = si as LineSegment3D;
            if (line != null)
                return Contains(line);

            return Contains((IConvexObject)index);
        }

        public bool Contains(Vector3 index)
        {
            return GetPosition(0) == index;
        }
        public bool Contains(ref Vector3 index)
        {
            return GetPosition(0) == index;
        }
        public bool Contains(Point3D index)
        {
            return GetPosition(0) == index.GetPosition(0);
        }
        public bool ContainsLine(Vector3 line1, Vector3 line2)
        {
            // The point is passed last here but first in the ref overload below, matching the two
            // MathTools signatures each calls.
            return MathTools.PointOnLineSegment(line1, line2, GetPosition(0));
        }
        public bool ContainsLine(ref Vector3 line1, ref Vector3 line2)
        {
            Vector3 v = GetPosition(0);
            return MathTools.PointOnLineSegment(ref v, ref line1, ref line2);
        }
        public bool Contains(LineSegment3D line)
        {
            return ContainsLine(line.GetPosition(0), line.GetPosition(1));
        }
        public bool Contains(Vector3 center, float radius)
        {
            // Compares squared distances to avoid a square root, and the boundary counts as
            // inside: point (3,4,0), center at the origin and radius 5 give 25 <= 25, so true.
            if (GetPosition(0).DistanceSquared(ref center) <= radius * radius)
                return true;
            return false;
        }

        public bool Contains(ref Vector3 center, float radius)
        {
            if (GetPosition(0).DistanceSquared(ref center) <= radius * radius)
                return true;
            return false;
        }

        public bool Contains(Sphere sphere)
        {
            return sphere.ContainsPosition(GetPosition(0));
        }

        public bool ContainsBox(Vector3 min, Vector3 max)
        {
            return ContainsBox(ref min, ref max);
        }
        public bool ContainsBox(ref Vector3 min, ref Vector3 max)
        {
            Vector3 v = GetPosition(0);
            // Inclusive range check on x, y and z through the vector indexer; an axis where min
            // exceeds max can never pass, so such a box contains nothing.
            for (int i = 0; i < 3; i++)
            {
                if (v[i] < min[i] || v[i] > max[i])
                    return false;
            }
            return true;
        }

        public bool Contains(AABox box)
        {
            return box.Contains(GetPosition(0));
        }

        public bool Contains(IConvexObject convex)
        {
            return convex.ContainsPosition(GetPosition(0));
        }

        public bool ContainsFully(ref ISpatialIndex index)
        {
            // A point can only fully contain another point at exactly the same position; every
            // other shape has extent, which is why the remaining ContainsFully overloads all
            // return false.
            Point3D p3 = index as Point3D;
            if (p3 != null)
                return GetPosition(0) == p3.GetPosition(0);
            return false;
        }

        public bool ContainsFullyLine(Vector3 line1, Vector3 line2)
        {
            return false;
        }
        public bool ContainsFullyLine(ref Vector3 line1, ref Vector3 line2)
        {
            return false;
        }

        public bool ContainsFully(LineSegment3D line)
        {
            return false;
        }

        public bool ContainsFully(Vector3 center, float radius)
        {
            return ContainsFully(ref center, radius);
        }

        public bool ContainsFully(ref Vector3 center, float radius)
        {
            return false;
        }

        public bool ContainsFully(Sphere sphere)
        {
            return false;
        }

        public bool ContainsFullyBox(Vector3 min, Vector3 max)
        {
            return false;
        }
        public bool ContainsFullyBox(ref Vector3 min, ref Vector3 max)
        {
            return false;
        }

        public bool ContainsFully(AABox box)
        {
            return false;
        }

        public bool ContainsFully(IConvexObject convex)
        {
            return false;
        }

        #endregion
        // IConvexObject
        #region IConvexObject Members

        public void GetLocalSupportingVertex(ref Vector3 direction, out Vector3 vertex)
        {
            // The shape has one vertex, so every direction has the same supporting vertex and
            // direction is ignored.
            vertex = Vertices[0].Position;
        }

        public ConvexObjectType BaseType
        {
            get { return ConvexObjectType.Explicit; }
        }

        public int VertexCount
        {
            get { return 1; }
        }

        public void GetVertex(int index, out Vector3 vertex)
        {
            // index is ignored; any index yields the single vertex, which agrees with VertexCount
            // returning 1.
            vertex = Vertices[0].Position;
        }

        #endregion
}
}
