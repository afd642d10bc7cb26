/*
 * Represents one segment by exactly two vertices and answers each geometric query by passing their
 * positions to MathTools. It also serves as a spatial index and as a two-vertex convex shape for
 * the collision code. The Contains family tests for contact, not enclosure: segments count at
 * exactly zero distance, spheres when the segment meets them, and boxes or other convex shapes go
 * to QuickTest.ConvexObjects. ContainsFully succeeds only for points and segments lying on this
 * one, and every volume case returns false. The ISpatialIndex dispatchers choose an overload by
 * runtime type and fall back to the convex test.
 */
using System;
using VisiMath.Collisions;
using System.Xml;
using static VisiMath.Collisions.CollisionSolver;

#region LineSegment3D
namespace VisiMath.Geometry {
    /// <summary>Represents a line segment, as an absolute geometry</summary>
	public class LineSegment3D : Geometry, ISpatialIndex, IConvexObject {
        #region Constructors

        public override IGeometry GetCopy()
        {
            return new LineSegment3D(Vertices[0], Vertices[1]);
        }

        /// <summary>Loads a line segment from a given XmlReader</summary>
        /// <param name="reader">XmlReader to read Data from</param>
        public LineSegment3D(XmlReader reader) { ReadXml(reader); }

        /// <summary>Creates a line segment with the given vertices</summary>
        /// <param name="first">first vertex</param>
        /// <param name="second">second vertex</param>
        public LineSegment3D(IVertex first, IVertex second)
				: base(first.GetType(), 2)
			{
				// The array was created with first's vertex type, and second is stored in it as
				// given.
				Vertices[0] = first;
				Vertices[1] = second;
			}

		/// <summary>Creates a line segment from the given positions</summary>
		/// <param name="first">Vector3 of first point</param>
		/// <param name="second">Vector3 of second point</param>
        public LineSegment3D(ref Vector3 first, ref Vector3 second)
				: base(typeof(PositionVertex), 2)
			{
				// Relies on the base constructor having filled both slots with vertices of the
				// given type; each is replaced by a new one of that type at its position, since a
				// write through the indexer would only change a copy.
				Vertices[0] = Vertices[0].CreateNew(first);
				Vertices[1] = Vertices[1].CreateNew(second);
			}
		#endregion

        public override bool IsPrimitive
        {
            get { return true; }
        }

        public override bool IsContainer
        {
            get { return false; }
        }

		/// <summary>Returns the distance to the point specified</summary>
        public override float Distance(ref Vector3 pos)
        {
            return MathTools.DistanceVectorLineSegment(Vertices[0].Position, Vertices[1].Position, pos);
        }

        public override float Distance(Ray ray, bool frontOnly = false)
        {
            return MathTools.DistanceRayToLineSegment(ray.Origin, ray.Direction, Vertices[0].Position, Vertices[1].Position, frontOnly);
        }

        /// <summary>Returns the distance to the line segment specified</summary>
        public override float DistanceLineSegment(ref Vector3 pos1, ref Vector3 pos2)
        {
            return MathTools.DistanceTwoLineSegments(Vertices[0].Position, Vertices[1].Position, pos1, pos2);
        }

        public override float DistanceSphere(ref Vector3 center, float radius)
        {
            return MathTools.DistanceLineSegmentSphere(Vertices[0].Position, Vertices[1].Position, center, radius);
        }

        public override float DistanceTriangle(ref Vector3 pos1, ref Vector3 pos2, ref Vector3 pos3)
        {
            // Copies to locals because ref arguments must be variables, and Position is reached
            // through the indexer.
            Vector3 vpos1 = Vertices[0].Position;
            Vector3 vpos2 = Vertices[1].Position;
            return MathTools.DistanceLineSegmentTriangle(ref vpos1, ref vpos2, ref pos1, ref pos2, ref pos3);
        }

        public override float Distance(IGeometry obj)
        {
            // Double dispatch: the other geometry is asked for its distance to this segment, so
            // each type supplies its own segment routine.
            return obj.DistanceLineSegment(this);
        }

        /// <summary>Returns true if the given Vector3 lies on this line</summary>
        public override bool ContainsPosition(Vector3 pos)
        {
            return MathTools.PointOnLineSegment(Vertices[0].Position, Vertices[1].Position, pos);
        }

        /// <summary>Intersects this line segment with a ray</summary>
        /// <param name="obj">ray to test with this line</param>
        /// <param name="inters">IntersectionInfo of the closest found intersection point</param>
        /// <returns>true, if ray and line do intersect.</returns>
        public override bool GetIntersectionInfo(Ray obj, ref IIntersectionInfo inters)
        {
            float t;
            Vector3 ip;
            // Returns true only when the ray hits and the hit is closer than inters.Distance; a
            // farther hit leaves inters untouched and returns false, just as a miss does.
            if (MathTools.IntersectionRayLineSegment(obj.Origin, obj.Direction, Vertices[0].Position, Vertices[1].Position, out t, out ip))
            {
                if (t < inters.Distance)
                {
                    inters.Distance = t;
                    inters.IntersectionPoint = ip;
                    inters.GeoObject = this;
                    return true;
                }
            }
            return false;
        }

        public override float IntersectsMoving(float radius, Ray ray, float maxdistance)
        {
            // The end of the sweep is computed from the ray origin, direction and maxdistance, and
            // the capsule of the given radius along that path is tested against this segment.
            Vector3 endray = Vector3.MoveInDirection(ref ray.Origin, ref ray.Direction, maxdistance);
            float fraction;
            Vector3 localp1 = Vertices[0].Position;
            Vector3 localp2 = Vertices[1].Position;
            // The test's fraction of the sweep becomes a distance: fraction 0.5 with maxdistance 8
            // gives 4. A miss gives -1.
            if (!MathTools.IntersectionSegmentCapsule(ref localp1, ref localp2, ref ray.Origin, ref endray, radius, out fraction))
                return -1;
            else return fraction * maxdistance;
        }

        public override PrimitiveTypes PreferredPrimitive
        {
            get { return PrimitiveTypes.LineList; }
        }

        /// <summary>
        /// Both conversions give the same two vertices in the requested type: one point each here,
        /// or a single pair in ToLines.
        /// </summary>
        public override Point3DList ToPoints(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            return new Point3DList(VertexType, Vertices);
        }

        public override LineList ToLines(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            return new LineList(VertexType, Vertices);
        }

        public override TriangleList ToTriangles(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            // Returns null: a segment yields no triangle data, and ToIndexedMesh behaves the same
            // way.
            return null;
        }

        public override IndexedMesh ToIndexedMesh(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            return null;
        }

        #region Practical IGeometry methods
        public AABox AsBox
        {
            get
            {
                // The component-wise min and max of the endpoints form the box; e.g. (1,5,0) and
                // (3,2,4) give min (1,2,0) and max (3,5,4).
                Vector3 pos0 = GetPosition(0);
                Vector3 pos1 = GetPosition(1);
                return new AABox(MathTools.Min(ref pos0, ref pos1), MathTools.Max(ref pos0, ref pos1));
            }
        }

        /// <summary>
        /// The radius passed is half the length: a segment of length 4 gives 2.
        /// </summary>
        public Sphere AsSphere
        {
            get
            {
                // The segment length is the square root of LengthSquared of the endpoint
                // difference, and the sphere is centred on the base class's Center.
                Vector3 diff = GetPosition(0) - GetPosition(1);
                return new Sphere(this.Center, 0.5f * (float)Math.Sqrt(diff.LengthSquared));
            }
        }

        public Vector3 AsPoint
        {
            get { return this.Center; }
        }
        #endregion

        #region ISpatialIndex methods

        /// <summary>
        /// Optimized solver dispatcher
        /// </summary>
        public bool Contains(ref ISpatialIndex index)
        {
            // Tries box, sphere, point and segment in that order, then casts to IConvexObject;
            // that cast throws InvalidCastException for an index that is none of these. The ref
            // parameter is never reassigned.
            AABox box = index as AABox;
            if (box != null)
                return Contains(box);
            Sphere sphere = index as Sphere;
            if (sphere != null)
                return Contains(sphere);
            Point3D point = index as Point3D;
            if (point != null)
                return Contains(point);
            LineSegment3D line = index as LineSegment3D;
            if (line != null)
                return Contains(line);

            return Contains((IConvexObject)index);
        }

        public bool Contains(Vector3 index)
        {
            return Contains(ref index);
        }

        public bool Contains(ref Vector3 index)
        {
            return ContainsPosition(index);
        }

        /// <summary>
        /// A point is tested by its only position, GetPosition(0).
        /// </summary>
        public bool Contains(Point3D index)
        {
            return Contains(index.GetPosition(0));
        }

        public bool ContainsLine(Vector3 line1, Vector3 line2)
        {
            // True only when the float distance is exactly 0, meaning the two segments touch or
            // cross; no tolerance is applied.
            return MathTools.DistanceTwoLineSegments(GetPosition(0), GetPosition(1), line1, line2) == 0f;
        }

        public bool ContainsLine(ref Vector3 line1, ref Vector3 line2)
        {
            return MathTools.DistanceTwoLineSegments(GetPosition(0), GetPosition(1), line1, line2) == 0f;
        }

        /// <summary>
        /// Same zero-distance contact test as ContainsLine, using the other segment's two
        /// positions.
        /// </summary>
        public bool Contains(LineSegment3D line)
        {
            return MathTools.DistanceTwoLineSegments(GetPosition(0), GetPosition(1), line.GetPosition(0), line.GetPosition(1)) == 0f;
        }

        public bool Contains(Vector3 center, float radius)
        {
            Vector3 pos1 = GetPosition(0);
            Vector3 pos2 = GetPosition(1);
            float fraction;
            // True when the segment meets the sphere; the fraction output is discarded.
            return MathTools.IntersectionSegmentSphere(ref pos1, ref pos2, ref center, radius, out fraction);
        }

        public bool Contains(ref Vector3 center, float radius)
        {
            Vector3 pos1 = GetPosition(0);
            Vector3 pos2 = GetPosition(1);
            float fraction;
            return MathTools.IntersectionSegmentSphere(ref pos1, ref pos2, ref center, radius, out fraction);
        }

        public bool Contains(Sphere sphere)
        {
            Vector3 pos1 = GetPosition(0);
            Vector3 pos2 = GetPosition(1);
            float fraction;
            // The sphere's _Center is passed by ref, which the language allows only for a field or
            // other variable.
            return MathTools.IntersectionSegmentSphere(ref pos1, ref pos2, ref sphere._Center, sphere.Radius, out fraction);
        }

        public bool ContainsBox(Vector3 min, Vector3 max)
        {
            // Boxes built from two corners go through the same convex test as Contains(AABox).
            return Contains(new AABox(ref min, ref max));
        }

        public bool ContainsBox(ref Vector3 min, ref Vector3 max)
        {
            return Contains(new AABox(ref min, ref max));
        }

        public bool Contains(AABox box)
        {
            // Box contact is left to QuickTest.ConvexObjects, which receives this segment as a
            // two-vertex convex shape through the IConvexObject members below.
            return QuickTest.ConvexObjects(this, box);
        }

        public bool Contains(IConvexObject convex)
        {
            return QuickTest.ConvexObjects(this, convex);
        }

        public bool ContainsFully(ref ISpatialIndex index)
        {
            // Same dispatch order as Contains. Points reuse Contains, since a point touching the
            // segment lies wholly on it.
            AABox aa = index as AABox;
            if (aa != null)
                return ContainsFully(aa);
            Sphere sphere = index as Sphere;
            if (sphere != null)
                return ContainsFully(sphere);
            Point3D point = index as Point3D;
            if (point != null)
                return Contains(point);
            LineSegment3D line = index as LineSegment3D;
            if (line != null)
                return ContainsFully(line);

            return ContainsFully((IConvexObject)index);
        }

        public bool ContainsFullyLine(Vector3 line1, Vector3 line2)
        {
            return ContainsFullyLine(ref line1, ref line2);
        }

        public bool ContainsFullyLine(ref Vector3 line1, ref Vector3 line2)
        {
            // A segment is convex, so both ends of the other segment lying on this one puts all of
            // it on this one; e.g. (1,0,0)-(2,0,0) lies fully on (0,0,0)-(5,0,0).
            return (ContainsPosition(line1) && ContainsPosition(line2));
        }

        public bool ContainsFully(LineSegment3D line)
        {
            return ContainsFullyLine(line.GetPosition(0), line.GetPosition(1));
        }

        /// <summary>
        /// A segment has no volume, so it never reports fully holding a sphere, box or other convex
        /// shape; all seven overloads from here return false.
        /// </summary>
        public bool ContainsFully(Vector3 center, float radius)
        {
            return false;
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

        #region IConvexObject methods

        public ConvexObjectType BaseType
        {
            get { return ConvexObjectType.Explicit; }
        }

        /// <summary>The number of vertices of this object</summary>
        public int VertexCount
        {
            get { return 2; }
        }

        /// <summary>Retrieve the vertex at a given index</summary>
        public void GetVertex(int index, out Vector3 vertex)
        {
            // Index 0 or 1, passed straight to GetPosition.
            vertex = GetPosition(index);
        }

        /// <summary>
        /// Support point for the direction: the endpoint with the larger dot product. E.g. v0
        /// (0,0,0), v1 (2,0,0) and direction (1,0,0) give dots 0 and 2, so v1 is chosen. Ties also
        /// pick v1.
        /// </summary>
        public void GetLocalSupportingVertex(ref Vector3 direction, out Vector3 vertex)
        {
            Vector3 v0 = GetPosition(0);
            Vector3 v1 = GetPosition(1);

            float dot0 = v0.Dot(ref direction);
            float dot1 = v1.Dot(ref direction);

            if (dot0 > dot1)
                vertex = v0;
            else
                vertex = v1;
        }

        #endregion
    }
}

#endregion
