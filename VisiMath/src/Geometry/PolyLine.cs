/*
 * Stores an open chain of N vertices in which each consecutive pair forms a segment, so there are
 * N-1 segments and every inner vertex is shared by two of them. Queries loop over those pairs,
 * keep the smallest distance or the nearest ray hit, and record hits against the whole polyline.
 * The IGeoContainer members expose segment i as a LineSegment3D over vertices i and i+1, and
 * ToLines expands the chain into the separate pairs a LineList expects.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using VisiMath.Collisions;
using System.Collections;

#region PolyLine
namespace VisiMath.Geometry
{
    /// <summary>Connected lines between a manifold of N points</summary>
    public class PolyLine : Geometry, IGeoContainer<LineSegment3D>
    {
        #region IGeoContainer methods

                /// <summary>Returns segment i of this PolyLine</summary>
                public LineSegment3D this[int index]
                {
                    get
                    {
                        // Each read builds a new segment from vertices index and index+1; valid
                        // indexes run from 0 to Count-1.
                        return new LineSegment3D(Vertices[index], Vertices[index+1]);
                    }
                    set
                    {
                        // Vertices are shared, so setting segment i also moves the end of segment
                        // i-1 and the start of segment i+1.
                        Vertices[index] = value.Vertices[0];
                        Vertices[index + 1] = value.Vertices[1];
                    }
                }

                public int Count
                {
                    // One less than the vertex count: 4 vertices give 3 segments.
                    get { return Vertices.Count - 1; }
                }

                public void Add(LineSegment3D geoobject)
                {
                }

        public IEnumerator<IGeometry> GetEnumerator()
        {
            // Yields segments that the indexer builds fresh at each step.
            return new GeoEnumerator<LineSegment3D>(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic path yields the vertices instead, one more item than Count.
            return Vertices.GetEnumerator();
        }
        #endregion

        public PolyLine(XmlReader reader)
            : base(reader)
        {
        }

        public PolyLine(IVertexArray varray)
            : base(varray)
        {
        }

        public override IGeometry GetCopy()
        {
            return new PolyLine(Vertices.GetCopy());
        }

        /// <summary>
        /// Reports itself as both a primitive and a container, whereas LineList reports only the
        /// container flag.
        /// </summary>
        public override bool IsPrimitive
        {
            get { return true; }
        }

        public override bool IsContainer
        {
            get { return true; }
        }

        public override float Distance(ref Vector3 pos)
        {
            float dist = float.MaxValue;
            // Each pass pairs vertex i with vertex i+1; with fewer than two vertices the loop
            // never runs and float.MaxValue is returned.
            for (int i = 0; i < Vertices.Count-1; i++ )
            {
                Vector3 pos1 = Vertices[i].Position;
                Vector3 pos2 = Vertices[i + 1].Position;
                float test = MathTools.DistanceVectorLineSegment(ref pos1, ref pos2, ref pos);
                if (test < dist) dist = test;
            }
            return dist;
        }

        public override float Distance(Ray ray, bool frontOnly = false)
        {
            float dist = float.MaxValue;
            for (int i=0; (i < Vertices.Count - 1);i++ )
            {
                Vector3 pos1 = Vertices[i].Position;
                Vector3 pos2 = Vertices[i + 1].Position;
                float test = ray.DistanceToLineSegment(ref pos1, ref pos2, frontOnly);
                if (test != float.NaN)
                {
                    if (test < dist) dist = test;
                }
            }
            return dist;
        }

        public override float Distance(IGeometry obj)
        {
            float dist = float.MaxValue;
            // Asks the other geometry for its distance to each segment, passing the endpoint
            // positions, and keeps the minimum.
            for (int i=0; i < Count; i++)
            {
                float test = obj.DistanceLineSegment(GetPosition(i), GetPosition(i + 1));
                if (test < dist) dist = test;
            }
            return dist;
        }

        public override float DistanceLineSegment(ref Vector3 pos1, ref Vector3 pos2)
        {
            float dist = float.MaxValue;
            for (int i = 0; i < Count; i++)
            {
                Vector3 lin1 = GetPosition(i);
                Vector3 lin2 = GetPosition(i + 1);
                float test = MathTools.DistanceTwoLineSegments(ref lin1, ref lin2, ref pos1, ref pos2);
                if (test < dist) dist = test;
            }
            return dist;
        }

        public override float DistanceSphere(ref Vector3 center, float radius)
        {
            float dist = float.MaxValue;
            for (int i = 0; i < Count; i++)
            {
                Vector3 lin1 = GetPosition(i);
                Vector3 lin2 = GetPosition(i + 1);
                float test = MathTools.DistanceLineSegmentSphere(ref lin1, ref lin2, ref center, radius);
                if (test < dist) dist = test;
            }
            return dist;
        }

        public override float DistanceTriangle(ref Vector3 pos1, ref Vector3 pos2, ref Vector3 pos3)
        {
            float dist = float.MaxValue;
            for (int i = 0; i < Count; i++)
            {
                Vector3 lin1 = GetPosition(i);
                Vector3 lin2 = GetPosition(i + 1);
                float test = MathTools.DistanceLineSegmentTriangle(ref lin1, ref lin2, ref pos1, ref pos2, ref pos3);
                if (test < dist) dist = test;
            }
            return dist;
        }

        /// <summary>Returns true if the given Vector3 lies on this line</summary>
        public override bool ContainsPosition(Vector3 pos)
        {
            for (int i = 0; i < Vertices.Count - 1; i++)
            {
                if (MathTools.PointOnLineSegment(Vertices[i].Position, Vertices[i + 1].Position, pos)) return true;
            }
            return false;
        }

        /// <summary>Intersects this line segment with a ray</summary>
        /// <param name="obj">ray to test with this line</param>
        /// <param name="inters">IntersectionInfo of the closest found intersection point</param>
        /// <returns>true, if ray and line do intersect.</returns>
        public override bool GetIntersectionInfo(Ray obj, ref IIntersectionInfo inters)
        {
            float t;
            Vector3 ip;
            bool found = false;
            for (int i = 0; i < Vertices.Count - 1; i++)
            {
                if (MathTools.IntersectionRayLineSegment(obj.Origin, obj.Direction, Vertices[i].Position, Vertices[i + 1].Position, out t, out ip))
                {
                    // Only hits closer than inters.Distance are recorded, so the result is the
                    // nearest across all segments and across earlier objects sharing inters. The
                    // polyline as a whole becomes the hit object.
                    if (t < inters.Distance)
                    {
                        inters.Distance = t;
                        inters.IntersectionPoint = ip;
                        inters.GeoObject = this;
                        found = true;
                    }
                }
            }
            return found;
        }

        public override float IntersectsMoving(float radius, Ray ray, float maxdistance)
        {
            // Same capsule sweep as in LineSegment3D, run once per segment. Each fraction is
            // multiplied by maxdistance, the smallest distance wins, and -1 is returned when
            // nothing is hit.
            Vector3 endray = Vector3.MoveInDirection(ref ray.Origin, ref ray.Direction, maxdistance);
            float fraction;
            float minfract = float.MaxValue;
            for (int i = 0; i < Vertices.Count - 1; i++)
            {
                Vector3 localp1 = Vertices[i].Position;
                Vector3 localp2 = Vertices[i + 1].Position;
                if (MathTools.IntersectionSegmentCapsule(ref localp1, ref localp2, ref ray.Origin, ref endray, radius, out fraction))
                {
                    float realfract = fraction * maxdistance;
                    minfract = MathTools.Min(minfract, realfract);
                }
            }
            if (minfract == float.MaxValue)
                return -1;
            else
                return minfract;
        }

        public override PrimitiveTypes PreferredPrimitive
        {
            get { return PrimitiveTypes.PolyLine; }
        }

        /// <summary>
        /// The vertices are passed as they are, so each shared vertex appears once, unlike in
        /// ToLines.
        /// </summary>
        public override Point3DList ToPoints(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            //convert directly to Point3DList
            return new Point3DList(VertexType, Vertices);
        }

        public override LineList ToLines(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            // Every segment needs its own pair, so N vertices become 2(N-1); e.g. A, B, C becomes
            // A, B, B, C.
            IVertexArray varray = VertexFactory.CreateArray(VertexType, (Vertices.Count - 1) * 2);
            int c = 0;
            for (int i = 0; i < Vertices.Count - 1; i++)
            {
                // CopyVertex converts each vertex to the requested type before it is placed in the
                // array.
                varray[c] = VertexFactory.CopyVertex(Vertices[i], VertexType);
                varray[c + 1] = VertexFactory.CopyVertex(Vertices[i + 1], VertexType);
                c += 2;
            }
            return new LineList(varray);
        }

        public override TriangleList ToTriangles(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            // Returns null: no triangles are built from a polyline, and ToIndexedMesh behaves the
            // same way.
            return null;
        }

        public override IndexedMesh ToIndexedMesh(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            return null;
        }
    }
}

#endregion
