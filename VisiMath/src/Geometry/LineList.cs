/*
 * Stores line segments as consecutive vertex pairs in one vertex array: segment i is vertices 2i
 * and 2i+1, and the constructors reject an odd vertex count. Distance, intersection and
 * containment queries loop over those pairs, keep the minimum or nearest result, and record hits
 * against the whole list. The IGeoContainer members expose the pairs as LineSegment3D objects
 * built on demand, and the conversions hand the same vertex array to a point list or another line
 * list.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using VisiMath.Collisions;
using System.Collections;

#region LineList
namespace VisiMath.Geometry
{
    /// <summary>Represents a List of LineSegments with the same VertexType.</summary>
    public class LineList : Geometry, IGeoContainer<LineSegment3D>
    {
        #region Constructors

        public override IGeometry GetCopy()
        {
            return new LineList(Vertices.GetCopy());
        }

        public LineList(XmlReader reader)
            : base(reader)
        {
        }

        /// <summary>
        /// Creates an empty LineList with space for the given number of Vertices
        /// </summary>
        public LineList(int count)
            : base(count)
        {
            // Checks the requested capacity itself before any vertex exists; e.g. 6 allows three
            // segments, while 5 throws.
            if (count % 2 != 0)
            {
                throw new ArgumentException("LineList - requires even number of vertices");
            }
        }

        /// <summary>creates a new LineList geometry with the given vertices</summary>
        /// <param name="source">The vertices making up this geometry</param>
        public LineList(IVertexArray source)
            : base(source)
        {
            if ((Vertices.Count % 2) != 0)
            {
                throw new ArgumentException("LineList - requires even number of vertices");
            }
        }

        public LineList(Type VertexType, IVertexArray source)
            : base(VertexType, source)
        {
            if ((Vertices.Count % 2) != 0)
            {
                throw new ArgumentException("LineList - requires even number of vertices");
            }
        }

        public LineList(Type VertexType, int count)
            : base(VertexType, count)
        {
            // Here the check reads the array the base constructor built for count, not the count
            // argument.
            if ((Vertices.Count % 2) != 0)
            {
                throw new ArgumentException("LineList - requires even number of vertices");
            }
        }
        #endregion

        public override bool IsPrimitive
        {
            get { return false; }
        }

        public override bool IsContainer
        {
            get { return true; }
        }

        /// <summary>Returns the smallest distance to the given point</summary>
        public override float Distance(ref Vector3 pos)
        {
            float dist = float.MaxValue;
            // Visits Vertices.Count / 2 pairs and keeps the smallest distance to any segment; a
            // list with no vertices returns float.MaxValue.
            for (int i = 0; i < (Vertices.Count / 2); i++)
            {
                Vector3 pos1 = Vertices[i * 2].Position;
                Vector3 pos2 = Vertices[(i * 2) + 1].Position;
                float test = MathTools.DistanceVectorLineSegment(ref pos1, ref pos2, ref pos);
                if (test < dist) dist = test;
            }
            return dist;
        }

        /// <summary>Returns the shortest distance to the given line</summary>
        public override float DistanceLineSegment(ref Vector3 pos1, ref Vector3 pos2)
        {
            // Same pair loop, measuring segment-to-segment distance against the given segment.
            float dist = float.MaxValue;
            for (int i = 0; i < (Vertices.Count / 2); i++)
            {
                Vector3 lin1 = Vertices[i * 2].Position;
                Vector3 lin2 = Vertices[(i * 2) + 1].Position;
                float test = MathTools.DistanceTwoLineSegments(ref lin1, ref lin2, ref pos1, ref pos2);
                if (test < dist) dist = test;
            }
            return dist;
        }

        public override float DistanceSphere(ref Vector3 center, float radius)
        {
            float dist = float.MaxValue;
            for (int i = 0; i < (Vertices.Count / 2); i++)
            {
                Vector3 lin1 = Vertices[i * 2].Position;
                Vector3 lin2 = Vertices[(i * 2) + 1].Position;
                float test = MathTools.DistanceLineSegmentSphere(ref lin1, ref lin2, ref center, radius);
                if (test < dist) dist = test;
            }
            return dist;
        }

        public override float DistanceTriangle(ref Vector3 pos1, ref Vector3 pos2, ref Vector3 pos3)
        {
            float dist = float.MaxValue;
            for (int i = 0; i < (Vertices.Count / 2); i++)
            {
                Vector3 lin1 = Vertices[i * 2].Position;
                Vector3 lin2 = Vertices[(i * 2) + 1].Position;
                float test = MathTools.DistanceLineSegmentTriangle(ref lin1, ref lin2, ref pos1, ref pos2, ref pos3);
                if (test < dist) dist = test;
            }
            return dist;
        }

        public override float Distance(Ray ray, bool frontOnly = false)
        {
            // Uses the ray's own segment-distance routine for each pair, passing frontOnly
            // through, and keeps the minimum.
            float dist = float.MaxValue;
            for (int i = 0; (i < Vertices.Count / 2); i++)
            {
                Vector3 pos1 = Vertices[i * 2].Position;
                Vector3 pos2 = Vertices[(i * 2) + 1].Position;
                float test = ray.DistanceToLineSegment(ref pos1, ref pos2, frontOnly);
                if (test != float.NaN)
                {
                    if (test < dist) dist = test;
                }
            }
            return dist;
        }

        /// <summary>Returns the smallest distance to the given geometry</summary>
        public override float Distance(IGeometry obj)
        {
            // Hands this whole list to the other geometry's line-list routine, so the other side
            // decides how the distance is computed.
            return obj.DistanceLines(this, 0, 0);
        }

        /// <summary>Returns true if the given point lies on one of the lines of this object</summary>
        public override bool ContainsPosition(Vector3 pos)
        {
            // Count is the number of pairs, so i runs over segments and i * 2 picks the first
            // vertex of each.
            for (int i = 0; i < Count; i++)
            {
                if (MathTools.PointOnLineSegment(Vertices[i * 2].Position, Vertices[(i * 2) + 1].Position, pos)) return true;
            }
            return false;
        }

        /// <summary>Intersects all lines in this list with a ray</summary>
        public override bool GetIntersectionInfo(Ray obj, ref IIntersectionInfo inters)
        {
            float t;
            Vector3 ip;
            bool found = false;
            for (int i = 0; i < Count; i++)
            {
                if (MathTools.IntersectionRayLineSegment(
                    obj.Origin, obj.Direction, Vertices[i * 2].Position, Vertices[(i * 2) + 1].Position, out t, out ip))
                {
                    // Only a hit closer than the distance already in inters is recorded, so one
                    // info object can be carried across several geometries to find the nearest.
                    // E.g. with inters.Distance 5 and segment hits at 7 and 3, only 3 is kept.
                    if (t < inters.Distance)
                    {
                        inters.Distance = t;
                        inters.IntersectionPoint = ip;
                        // The whole list, not the individual segment that was hit, becomes the hit
                        // object.
                        inters.GeoObject = this;
                        found = true;
                    }
                }
            }
            return found;
        }

        /// <summary>Intersects a Ray moving along a Cylinder with this LineList</summary>
        /// <param name="radius">Radius of the Cylinder</param>
        /// <param name="ray">Ray along which it has to move</param>
        /// <param name="maxdistance">Maximum distance it may travel</param>
        /// <returns>Distance to travel, -1 if no intersection occured</returns>
        public override float IntersectsMoving(float radius, Ray ray, float maxdistance)
        {
            // The swept volume is a capsule of the given radius running from the ray origin to
            // this end point.
            Vector3 endray = Vector3.MoveInDirection(ref ray.Origin, ref ray.Direction, maxdistance);
            float fraction;
            float minfract = float.MaxValue;
            for (int i = 0; i < Count; i++)
            {
                Vector3 localp1 = GetPosition(i * 2);
                Vector3 localp2 = GetPosition(i * 2 + 1);
               
                if (MathTools.IntersectionSegmentCapsule(ref localp1, ref localp2, ref ray.Origin, ref endray, radius, out fraction))
                {
                    // The capsule test yields a fraction of the sweep, which is scaled here to a
                    // distance: fraction 0.25 with maxdistance 10 gives 2.5.
                    float realfract = fraction * maxdistance;
                    minfract = MathTools.Min(minfract, realfract);
                }
            }
            // If float.MaxValue is still left, no segment was hit, and that is reported as -1.
            if (minfract == float.MaxValue)
                return -1;
            else
                return minfract;
        }

        public override PrimitiveTypes PreferredPrimitive
        {
            get { return PrimitiveTypes.LineList; }
        }

        /// <summary>
        /// The vertex array keeps its layout, so each segment contributes both endpoints and points
        /// shared by two segments appear twice.
        /// </summary>
        public override Point3DList ToPoints(Type vertextype, float quality = 0, int vertexlimit = 0)
        {
            //convert directly to Point3DList
            return new Point3DList(vertextype, Vertices);
        }

        public override LineList ToLines(Type vertextype, float quality = 0, int vertexlimit = 0)
        {
            // When the vertex type already matches, this same object is returned rather than a
            // copy, so changes to the result change this list.
            if (vertextype == PreferredVertexType) 
                return this;
            else 
                return new LineList(vertextype, Vertices);
        }

        public override TriangleList ToTriangles(Type vertextype, float quality = 0, int vertexlimit = 0)
        {
            // No triangles are built from lines; callers get null here and from ToIndexedMesh.
            return null;
        }

        public override IndexedMesh ToIndexedMesh(Type vertextype, float quality = 0, int vertexlimit = 0)
        {
            return null;
        }

        #region IGeoContainer methods

        /// <summary>Returns pair i of this LineList</summary>
        public LineSegment3D this[int index]
        {
            get
            {
                // Builds a new segment from pair index every time it is read; there is no range
                // check beyond the vertex array's own.
                return new LineSegment3D(Vertices[index * 2], Vertices[index * 2 + 1]);
            }
            set
            {
                // Writes the segment's two vertices into slots 2i and 2i+1; pairs share no slots,
                // so other segments are untouched.
                Vertices[index * 2] = value.Vertices[0];
                Vertices[index * 2 + 1] = value.Vertices[1];
            }
        }

        public int Count
        {
            // Integer half of the vertex count; because the constructors keep the count even, no
            // vertex is left over.
            get { return Vertices.Count / 2; }
        }

        public void Add(LineSegment3D geoobject)
        {
        }

        public IEnumerator<IGeometry> GetEnumerator()
        {
            // Yields LineSegment3D objects that the indexer builds fresh at each step.
            return new GeoEnumerator<LineSegment3D>(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic path walks the raw vertices instead, giving two items per segment.
            return Vertices.GetEnumerator();
        }
        #endregion
    }

}

#endregion
