/*
 * Stores a list of quads in one flat vertex array, four consecutive vertices per quad, and derives
 * Count as the vertex count divided by four. Each quad is handled as two triangles, (0,1,2) and
 * (2,3,0), and that same split drives point containment, ray tests, swept-sphere tests, triangle
 * output and the indexed mesh. Point, segment, sphere and triangle distances go through MathTools
 * quad routines instead and keep the smallest result over all quads. Ray hits are folded into a
 * nearest-hit record that the caller supplies, and the indexer exposes each quad as a Quad built
 * over the shared vertex array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace VisiMath.Geometry
{
    public class QuadList : Geometry, ISurfaceGeo, IGeoContainer<Quad>
    {
        public override IGeometry GetCopy()
        {
            return new QuadList(Vertices.GetCopy());
        }

        public QuadList(XmlReader reader)
            : base(reader)
        {
        }
        public QuadList(IVertexArray source)
            : base(source)
        {
            // Rejects any array whose length is not a multiple of four, since each quad needs
            // exactly four vertices: 10 vertices throw, while 12 give three quads.
            if ((source.Count % 4) != 0) throw new ArgumentException("QuadList requires source array with tripplets of vertices for each triangle!");
        }
        /// <summary>
        /// count is in quads, so the base array gets count * 4 vertices; the typed overload below
        /// does the same.
        /// </summary>
        public QuadList(int count)
            : base(count * 4)
        {
        }
        public QuadList(Type vertextype, int count)
            : base(vertextype, count * 4)
        {
        }
        public override bool IsPrimitive
        {
            get { return true; }
        }
        public override PrimitiveTypes PreferredPrimitive
        {
            get { return PrimitiveTypes.QuadList; }
        }
        public override bool IsContainer
        {
            get
            {
                return true;
            }
        }

        public override Point3DList ToPoints(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            return new Point3DList(VertexType, Vertices);
        }

        public override LineList ToLines(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            // Each quad becomes four edge segments of two vertices each, hence Count * 8 slots
            // holding 0-1, 1-2, 2-3 and 3-0, which closes the outline.
            IVertexArray la = VertexFactory.CreateArray(VertexType, Count * 8);
            int li = 0;
            for (int i = 0; i < Count; i++)
            {
                // li advances by eight per quad, so quad 1 fills slots 8 to 15.
                la[li] = VertexFactory.CopyVertex(Vertices[i * 4], VertexType);
                la[li + 1] = VertexFactory.CopyVertex(Vertices[i * 4 + 1], VertexType);
                la[li + 2] = VertexFactory.CopyVertex(Vertices[i * 4 + 1], VertexType);
                la[li + 3] = VertexFactory.CopyVertex(Vertices[i * 4 + 2], VertexType);
                la[li + 4] = VertexFactory.CopyVertex(Vertices[i * 4 + 2], VertexType);
                la[li + 5] = VertexFactory.CopyVertex(Vertices[i * 4 + 3], VertexType);
                la[li + 6] = VertexFactory.CopyVertex(Vertices[i * 4 + 3], VertexType);
                la[li + 7] = VertexFactory.CopyVertex(Vertices[i * 4], VertexType);
                li += 8;
            }
            return new LineList(la);
        }

        public override TriangleList ToTriangles(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            // Each quad splits into triangles (0,1,2) and (2,3,0), six vertices per quad; with
            // Count 2, the second quad's vertices 4 to 7 land in slots 6 to 11 as 4,5,6,6,7,4.
            IVertexArray la = VertexFactory.CreateArray(VertexType, 6 * Count);
            int li = 0;
            for (int i = 0; i < Count; i++)
            {
                la[li] = VertexFactory.CopyVertex(Vertices[i * 4], VertexType);
                la[li + 1] = VertexFactory.CopyVertex(Vertices[i * 4 + 1], VertexType);
                la[li + 2] = VertexFactory.CopyVertex(Vertices[i * 4 + 2], VertexType);
                la[li + 3] = VertexFactory.CopyVertex(Vertices[i * 4 + 2], VertexType);
                la[li + 4] = VertexFactory.CopyVertex(Vertices[i * 4 + 3], VertexType);
                la[li + 5] = VertexFactory.CopyVertex(Vertices[i * 4], VertexType);
                li += 6;
            }
            return new TriangleList(la);
        }

        public override IndexedMesh ToIndexedMesh(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            IVertexArray la = VertexFactory.CreateArray(VertexType, 6 * Count);
            // Vertices are duplicated exactly as in ToTriangles and the index array is the
            // identity 0 to 6*Count-1, so no two triangles share a vertex in the mesh.
            int[] li = new int[6 * Count];
            int index = 0;
            for (int i = 0; i < Count; i++)
            {
                la[index] = VertexFactory.CopyVertex(Vertices[i * 4], VertexType);
                la[index + 1] = VertexFactory.CopyVertex(Vertices[i * 4 + 1], VertexType);
                la[index + 2] = VertexFactory.CopyVertex(Vertices[i * 4 + 2], VertexType);
                la[index + 3] = VertexFactory.CopyVertex(Vertices[i * 4 + 2], VertexType);
                la[index + 4] = VertexFactory.CopyVertex(Vertices[i * 4 + 3], VertexType);
                la[index + 5] = VertexFactory.CopyVertex(Vertices[i * 4], VertexType);
                for (int j = 0; j < 6; j++)
                    li[index + j] = index + j;
                index += 6;
            }
            return new IndexedMesh(la, li);
        }
        // IGeometry
        public override float Distance(IGeometry obj)
        {
            // Double dispatch: the other geometry computes its distance to this quad list through
            // its own DistanceQuads.
            return obj.DistanceQuads(this, 0, 0);
        }
        public override bool ContainsPosition(Vector3 pos)
        {
            for (int index = 0; index < Count; index++)
            {
                // Tests both triangles of the quad using the same split as ToTriangles; the first
                // hit returns true without checking the remaining quads.
                if (MathTools.PointInTriangle(Vertices[index * 4].Position, Vertices[index * 4 + 1].Position, Vertices[index * 4 + 2].Position, pos))
                    return true;
                if (MathTools.PointInTriangle(Vertices[index * 4 + 2].Position, Vertices[index * 4 + 3].Position, Vertices[index * 4].Position, pos))
                    return true;
            }
            return false;
        }
        public override bool GetIntersectionInfo(Ray obj, ref IIntersectionInfo inters)
        {
            float dist;
            Vector3 ipoint;
            bool found = false;
            for (int index = 0; index < Count; index++)
            {
                // A triangle hit replaces the record only when it is nearer than inters.Distance,
                // so the nearest hit across all quads and any earlier objects wins; found reports
                // whether this list changed the record.
                if (MathTools.IntersectionRayTriangle(obj.Origin, obj.Direction, Vertices[index * 4].Position,
                    Vertices[index * 4 + 1].Position, Vertices[index * 4 + 2].Position, out dist,
                    out ipoint, false))
                {
                    if (dist < inters.Distance)
                    {
                        inters.Distance = dist;
                        inters.IntersectionPoint = ipoint;
                        inters.GeoObject = this;
                        found = true;
                    }
                }
                if (MathTools.IntersectionRayTriangle(obj.Origin, obj.Direction, Vertices[index * 4 + 2].Position,
                    Vertices[index * 4 + 3].Position, Vertices[index * 4].Position, out dist,
                    out ipoint, false))
                {
                    if (dist < inters.Distance)
                    {
                        inters.Distance = dist;
                        inters.IntersectionPoint = ipoint;
                        inters.GeoObject = this;
                        found = true;
                    }
                }
            }
            return found;
        }

        public override bool GetIntersectionInfo(Ray obj, IntersectionList ilist)
        {
            return base.GetIntersectionInfo(obj, ilist);
        }


        public override float Distance(Ray ray, bool frontOnly = false)
        {
            // mindist stays at float.MaxValue only if no triangle produced a distance, and that
            // case is reported as NaN.
            float mindist = float.MaxValue;
            for (int i = 0; i < Count; i++)
            {
                float dist = MathTools.DistanceRayTriangle(ray.Origin, ray.Direction, Vertices[i * 4].Position, Vertices[i * 4 + 1].Position, Vertices[i * 4 + 2].Position, frontOnly);
                if (!(dist == float.NaN))
                {
                    // A NaN distance fails this comparison, so a missed triangle never lowers the
                    // minimum.
                    if (dist < mindist)
                    {
                        mindist = dist;
                    }
                }
                dist = MathTools.DistanceRayTriangle(ray.Origin, ray.Direction, Vertices[i * 4 + 2].Position, Vertices[i * 4 + 3].Position, Vertices[i * 4].Position, frontOnly);
                if (!(dist == float.NaN))
                {
                    if (dist < mindist)
                    {
                        mindist = dist;
                    }
                }
            }
            if (mindist == float.MaxValue)
                return float.NaN;
            return mindist;
        }
        public override float Distance(ref Vector3 pos)
        {
            // maxdist holds the smallest distance found so far; with no quads it stays
            // float.MaxValue, and that value is returned.
            float dist, maxdist = float.MaxValue;
            for (int index = 0; index < Count; index++)
            {
                dist = MathTools.DistanceVectorQuad(GetPosition(index * 4), GetPosition(index * 4 + 1), GetPosition(index * 4 + 2), GetPosition(index * 4 + 3), pos);
                if (dist < maxdist)
                {
                    maxdist = dist;
                }
            }
            return maxdist;
        }
        public override float DistanceLineSegment(ref Vector3 pos1, ref Vector3 pos2)
        {
            // Same minimum search as the point distance, with the segment tested against each
            // whole quad rather than its two triangles.
            float dist, maxdist = float.MaxValue;
            for (int index = 0; index < Count; index++)
            {
                dist = MathTools.DistanceLineSegmentQuad(pos1, pos2, GetPosition(index * 4), GetPosition(index * 4 + 1), GetPosition(index * 4 + 2), GetPosition(index * 4 + 3));
                if (dist < maxdist)
                {
                    maxdist = dist;
                }
            }
            return maxdist;
        }
        public override float DistanceSphere(ref Vector3 center, float radius)
        {
            // Same minimum search, with the sphere's center and radius tested against each quad.
            float dist, maxdist = float.MaxValue;
            for (int index = 0; index < Count; index++)
            {
                dist = MathTools.DistanceSphereQuad(center, radius, GetPosition(index * 4), GetPosition(index * 4 + 1), GetPosition(index * 4 + 2), GetPosition(index * 4 + 3));
                if (dist < maxdist)
                {
                    maxdist = dist;
                }
            }
            return maxdist;
        }
        public override float DistanceTriangle(ref Vector3 pos1, ref Vector3 pos2, ref Vector3 pos3)
        {
            // Same minimum search, with the given triangle tested against each quad.
            float dist, maxdist = float.MaxValue;
            for (int index = 0; index < Count; index++)
            {
                dist = MathTools.DistanceTriangleQuad(pos1, pos2, pos3, GetPosition(index * 4), GetPosition(index * 4 + 1), GetPosition(index * 4 + 2), GetPosition(index * 4 + 3));
                if (dist < maxdist)
                {
                    maxdist = dist;
                }
            }
            return maxdist;
        }
        public override float IntersectsMoving(float radius, Ray ray, float maxdistance)
        {
            // The moving sphere is treated as a capsule of the given radius from the ray origin to
            // target, maxdistance along the direction, and tested against both triangles of every
            // quad.
            Vector3 target = Vector3.MoveInDirection(ref ray.Origin, ref ray.Direction, maxdistance);
            float time; float nearest = float.MaxValue;
            for (int i = 0; i < Count; i++)
            {
                Vector3 t1 = GetPosition(i * 4);
                Vector3 t2 = GetPosition(i * 4 + 1);
                Vector3 t3 = GetPosition(i * 4 + 2);
                if (MathTools.IntersectionTriangleCapsule(ref t1, ref t2, ref t3, ref ray.Origin, ref target, radius, out time))
                {
                    // time is scaled by maxdistance into a distance along the ray, so 0.25 with
                    // maxdistance 8 gives 2; only the smallest value over all triangles is kept.
                    float dist1 = time * maxdistance;
                    nearest = MathTools.Min(nearest, dist1);
                }
                t1 = GetPosition(i * 4 + 2);
                t2 = GetPosition(i * 4 + 3);
                t3 = GetPosition(i * 4);
                if (MathTools.IntersectionTriangleCapsule(ref t1, ref t2, ref t3, ref ray.Origin, ref target, radius, out time))
                {
                    float dist1 = time * maxdistance;
                    nearest = MathTools.Min(nearest, dist1);
                }
            }
            // -1 means no triangle touched the capsule.
            if (nearest == float.MaxValue)
                return -1;
            return nearest;
        }
        // IGeoContainer
        #region IGeoContainer Members

        public Quad this[int index]
        {
            get
            {
                // Builds a Quad over the shared vertex array starting at vertex index*4, so index
                // 2 covers vertices 8 to 11.
                return new Quad(Vertices, index * 4);
            }
            set
            {
                // Copies the four vertices of value into slots index*4 to index*4+3, replacing
                // that quad's corners.
                for(int i=0; i<4; i++)
                    Vertices[index * 4 + i] = value.Vertices[i];
            }
        }

        public int Count
        {
            // Integer division, so trailing vertices that do not fill a whole quad are not
            // counted.
            get { return Vertices.Count / 4; }
        }

        public void Add(Quad geoobject)
        {
        }

        public IEnumerator<IGeometry> GetEnumerator()
        {
            return new GeoEnumerator<Quad>(this);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Vertices.GetEnumerator();
        }

        public void RecalculateNormals()
        {
            for(int i=0; i<Count; i++)
            {
                // Flat shading: the normal of triangle (0,1,2) is applied to all four corners, so
                // for a non-planar quad the second triangle's own normal is not used.
                Vector3 normal  = MathTools.CalcTriNormal(Vertices[i * 4].Position, Vertices[i * 4 + 1].Position, Vertices[i * 4 + 2].Position, true);
                for (int j = 0; j < 4; j++)
                {
                    // Each vertex is read, changed and written back, so the new normal reaches the
                    // array even when the indexer returns a copy of the vertex.
                    IVertex v = Vertices[i * 4 + j];
                    v.Normal = normal;
                    Vertices[i * 4 + j] = v;
                }
            }
        }
        #endregion
    }
}
