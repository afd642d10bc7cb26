/*
 * Treats each vertex of the underlying Geometry vertex array as one standalone point. Every
 * distance query scans all vertices and keeps the smallest result, using float.MaxValue as the
 * "nothing yet" value. Ray queries count a point only when the front-only ray distance to it is
 * exactly zero. Conversions to lines, triangles or meshes return null because points carry no
 * connectivity. The container members expose each vertex as a Point3D through the indexer and a
 * GeoEnumerator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace VisiMath.Geometry
{
    /// <summary>
    /// Each vertex is one point, so Count equals the vertex count.
    /// </summary>
    public class Point3DList : Geometry, IGeoContainer<Point3D>
    {
        public override IGeometry GetCopy()
        {
            return new Point3DList(Vertices.GetCopy());
        }

        public Point3DList(XmlReader reader)
            : base(reader)
        {
        }

        /// <summary>
        /// Count here is the number of points and equals the vertex count, unlike QuadList, which
        /// multiplies its count by four.
        /// </summary>
        public Point3DList(int count)
            : base(count)
        {
        }
        public Point3DList(IVertexArray source)
            : base(source)
        {
        }
        /// <summary>
        /// Point3D.ToPoints, Point3D.ConvertToPrimitive and ToPoints below use this form to build a
        /// list in a requested vertex type.
        /// </summary>
        public Point3DList(Type VertexType, IVertexArray source)
            : base(VertexType, source)
        {
        }
        public Point3DList(Type VertexType, int count)
            : base(VertexType, count)
        {
        }
        public override bool IsPrimitive
        {
            get { return true; }
        }
        public override PrimitiveTypes PreferredPrimitive
        {
            get { return PrimitiveTypes.PointList; }
        }
        /// <summary>
        /// The list reports itself as both a primitive and a container, so callers may treat it as
        /// one drawable point list or as a collection of Point3D items.
        /// </summary>
        public override bool IsContainer
        {
            get
            {
                return true;
            }
        }

        public override Point3DList ToPoints(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            // When no conversion is needed, the same instance is returned, not a copy.
            if (VertexType == PreferredVertexType)
                return this;
            return new Point3DList(VertexType, Vertices);
        }

        /// <summary>
        /// Points have no edges or faces, so this method, ToTriangles and ToIndexedMesh return
        /// null, and callers must check for it.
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
            // An empty list returns float.MaxValue.
            float min = float.MaxValue, dist;
            // Asks obj for its distance to each point and keeps the minimum; for example, points
            // at 3 and 5 from obj give 3.
            foreach (IVertex pos in Vertices)
            {
                dist = obj.Distance(pos.Position);
                if (dist < min)
                    min = dist;
            }
            return min;
        }

        public override float Distance(Ray ray, bool frontOnly = false)
        {
            float mindist = float.MaxValue, dist;
            foreach (IVertex pos in Vertices)
            {
                // frontOnly is passed through unchanged, so with frontOnly set, points behind the
                // ray origin are measured the way Ray.Distance treats them.
                dist = ray.Distance(pos.Position, frontOnly);
                if (!(dist == float.NaN))
                {
                    if (dist < mindist)
                    {
                        mindist = dist;
                    }
                }
            }
            // A list with no measurable point returns NaN.
            if (mindist == float.MaxValue)
                return float.NaN;
            return mindist;
        }
        public override float Distance(ref Vector3 pos)
        {
            float min = float.MaxValue, dist;
            foreach (IVertex vert in Vertices)
            {
                // Squared distances are compared and only the smallest is rooted, so a list of
                // points costs only one Sqrt.
                dist = vert.Position.DistanceSquared(ref pos);
                // For example, squared distances 9 and 25 keep 9, and the square root gives 3.
                if (dist < min)
                    min = dist;
            }
            // An empty list keeps float.MaxValue rather than taking its square root.
            if (min == float.MaxValue)
                return float.MaxValue;
            return MathTools.Sqrt(min);
        }
        public override float DistanceLineSegment(ref Vector3 pos1, ref Vector3 pos2)
        {
            float min = float.MaxValue, dist;
            foreach (IVertex pos in Vertices)
            {
                // Like DistanceSphere and DistanceTriangle, an empty list returns float.MaxValue
                // here rather than NaN.
                dist = MathTools.DistanceVectorLineSegment(pos1, pos2, pos.Position);
                if (dist < min)
                    min = dist;
            }
            return min;
        }
        public override float DistanceSphere(ref Vector3 center, float radius)
        {
            float min = float.MaxValue;
            Vector3 v; float dist;
            foreach (IVertex pos in Vertices)
            {
                // The position is copied into a local because a property cannot be passed by ref.
                v = pos.Position;
                dist = MathTools.DistanceVectorSphere(ref center, radius, ref v);
                if (dist < min)
                    min = dist;
            }
            return min;
        }
        public override float DistanceTriangle(ref Vector3 pos1, ref Vector3 pos2, ref Vector3 pos3)
        {
            float min = float.MaxValue;
            Vector3 v;
            float dist;
            foreach (IVertex pos in Vertices)
            {
                v = pos.Position;
                dist = MathTools.DistanceVectorTriangle(ref pos1, ref pos2, ref pos3, ref v);
                if (dist < min)
                    min = dist;
            }
            return min;
        }
        /// <summary>
        /// Returns at the first matching point, so the cost depends on where in the vertex order a
        /// touching point sits.
        /// </summary>
        public override bool Intersects(IGeometry obj)
        {
            foreach (IVertex pos in Vertices)
            {
                // Exact-zero distance is the test, so only points lying on obj count.
                if (obj.Distance(pos.Position) == 0)
                    return true;
            }
            return false;
        }
        public override bool ContainsPosition(Vector3 pos)
        {
            foreach (IVertex p in Vertices)
            {
                if (p.Position == pos)
                    return true;
            }
            return false;
        }
        public override Vector3 IntersectionPoint(IGeometry obj)
        {
            foreach (IVertex p in Vertices)
            {
                // The first point in vertex order that obj contains is returned, which need not be
                // the one nearest to anything.
                if (obj.ContainsPosition(p.Position))
                    return p.Position;
            }
            // Vector3.Invalid is returned when no point lies in obj.
            return Vector3.Invalid;
        }

        public override bool GetIntersectionInfo(Ray obj, ref IIntersectionInfo inters)
        {
            // Checks every point and keeps the nearest one that beats inters.Distance.
            bool found = false;
            foreach (IVertex pos in Vertices)
            {
                Vector3 v = pos.Position;
                // The front-only distance must be exactly zero, so a point that is off the ray
                // line by rounding error is missed.
                float result = obj.Distance(v, true);
                if (result == 0)
                {
                    // The hit distance is measured from the ray origin to the point, and the
                    // caller's inters.Distance acts as an upper bound; starting it at
                    // float.MaxValue accepts any hit.
                    float distance = obj.Origin.Distance(ref v);
                    if (distance < inters.Distance)
                    {
                        inters.Distance = distance;
                        inters.GeoObject = this;
                        inters.IntersectionPoint = v;
                        found = true;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Unlike the ref overload, this one applies no nearest filter, so ilist gets one entry per
        /// zero-distance point, in vertex order.
        /// </summary>
        public override bool GetIntersectionInfo(Ray obj, IntersectionList ilist)
        {
            // A new info object is created for every hit and added to ilist.
            IIntersectionInfo inters;
            bool intersects = false;

            foreach (IVertex pos in Vertices)
            {
                Vector3 v = pos.Position;
                float result = obj.Distance(v, true);
                if (result == 0)
                {
                    float distance = obj.Origin.Distance(ref v);
                    inters = (IIntersectionInfo)IntersectionInfo.CreateNew();
                    inters.Distance = distance;
                    inters.GeoObject = this;
                    inters.IntersectionPoint = v;
                    ilist.Add(inters);
                    intersects = true;
                }
            }
            return intersects;
        }

        public override float IntersectsMoving(float radius, Ray ray, float maxdistance)
        {
            float time; float nearest = float.MaxValue;
            Vector3 target = Vector3.MoveInDirection(ref ray.Origin, ref ray.Direction, maxdistance);
            for (int i = 0; i < Vertices.Count; i++)
            {
                Vector3 p0 = Vertices[i].Position;
                // For example, with radius 1, a point passed at distance 0.5 with time 0.4 and
                // maxdistance 10 gives a contact at 4.
                float dist = MathTools.DistanceVectorLineSegment(ref ray.Origin, ref target, ref p0, out time);
                // The earliest contact along the sweep wins, scaled from fraction to distance like
                // in Point3D.
                if (dist < radius)
                {
                    float actdist = time * maxdistance;
                    nearest = MathTools.Min(nearest, actdist);
                }
            }
            // -1 means that no point came within radius during the sweep.
            if (nearest == float.MaxValue)
                return -1;
            return nearest;
        }
        // End IGeometry
        // IGeoContainer
        #region IGeoContainer Members

        public Point3D this[int index]
        {
            // Wraps the stored vertex in a new Point3D, so the returned object does not sit over
            // this list's array.
            get { return new Point3D(Vertices[index]); }
            // Only the first vertex of value is stored into slot index; the Point3D object itself
            // is not kept.
            set { Vertices[index] = value.Vertices[0]; }
        }

        public int Count
        {
            get { return Vertices.Count; }
        }

        public void Add(Point3D geoobject)
        {
        }

        public IEnumerator<IGeometry> GetEnumerator()
        {
            // The generic enumerator walks the list through the indexer as Point3D items.
            return new GeoEnumerator<Point3D>(this);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator yields the raw vertices, not Point3D objects, so the two
            // foreach forms see different element types.
            return Vertices.GetEnumerator();
        }

        #endregion
    }
}
