/*
 * Stores a list of quads as an indexed geometry with four indices per quad and answers conversion,
 * containment, distance and intersection queries on it. Most queries treat every quad as two
 * triangles sharing a diagonal, corners (0,1,2) and (2,3,0), and the conversions to triangles and
 * indexed meshes use that same split. Count is derived from the length of CurrentIndices, and the
 * loops step through corners t*4 to t*4+3, read through GetVertex or GetPosition from the base
 * class. Segment, sphere and triangle distances instead pass all four corners to quad routines in
 * MathTools. RecalculateNormals rebuilds vertex normals by averaging face normals over every index
 * set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace VisiMath.Geometry
{   
    /// <summary>
    /// A List of Quads represented by Triangles with forced flat shading. Useful when every triangle uses a different color - for example in a cube.
    /// </summary>
    public class IndexedQuads : IndexedGeo, ISurfaceGeo, IGeoContainer<Quad>, IEnumerable<IGeometry>, IEnumerable
    {
        // needed this way to convert to MeshTri
        public override PrimitiveTypes MeshType
        {
            get
            {
                // This class reports IndexedQuads both here and as PreferredPrimitive, and this
                // value is what makes RecalculateNormals choose a face size of 4.
                return PrimitiveTypes.IndexedQuads;
            }
        }

        public override IGeometry GetCopy()
        {
            return new IndexedQuads(this);
        }

        public override int IndicesPerElement
        {
            get
            {
                // Four indices describe one quad; Count divides CurrentIndices.Length by the same
                // stride.
                return 4;
            }
        }

        public IndexedQuads(XmlReader reader) : base(reader)
        {
        }

        #region constructors
        /// <summary>
        /// Creates a copy
        /// </summary>
        /// <param name="copy"></param>
        public IndexedQuads(IndexedQuads copy)
            : base(copy)
        {
        }
        /// <summary>
        /// Used for fast creation in case vertex and index count are already known.
        /// </summary>
        /// <param name="vertexcount"></param>
        /// <param name="indexcount"></param>
        public IndexedQuads(int vertexcount, int indexcount)
            : base(vertexcount, indexcount)
        {
        }


        public IndexedQuads(int vertexcount, int indexsets, int[] indexcounts)
            : base(vertexcount, indexsets, indexcounts)
        {
        }

        public IndexedQuads(Type vertextype, int vertexcount, int indexcount)
            : base(vertextype, vertexcount, indexcount)
        {
        }

        public IndexedQuads(Type vertextype, int vertexcount, int indexsets, int[] indexcounts)
            : base(vertextype, vertexcount, indexsets, indexcounts)
        {
        }

        /// <summary>
        /// Used when vertices already exist and CurrentIndex needs to be filled as if function was created with Create(int indexcount)
        /// </summary>
        /// <param name="source"></param>
        /// <param name="indexcount"></param>
        public IndexedQuads(IVertexArray source, int indexcount)
            : base(source, indexcount)
        {
        }

        public IndexedQuads(IVertexArray source, int indexsets, int[] indexcounts)
            : base(source, indexsets, indexcounts)
        {
        }

        public IndexedQuads(IVertexArray source, int[] indices)
            : base(source, indices)
        {
        }

        public IndexedQuads(IVertexArray source, int[][] indices)
            : base(source, indices)
        {
        }
        #endregion

        /// <summary>
        /// Whether this is a primitive mesh, that's to say only made from line lists, triangles etc.
        /// </summary>
        public override bool IsPrimitive
        {
            get
            {
                return true;
            }
        }

        public override PrimitiveTypes PreferredPrimitive
        {
            get { return PrimitiveTypes.IndexedQuads; }
        }

        public override bool IsContainer
        {
            get { return true; }
        }


        #region conversions

        public override Point3DList ToPoints(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            return new Point3DList(VertexType, Vertices);
        }
        public override LineList ToLines(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            // Each quad becomes four separate edges with two vertices each, corners 0-1, 1-2, 2-3
            // and 3-0, so 3 quads give 24 line vertices and every corner is written once for each
            // of its two edges.
            IVertexArray lines = VertexFactory.CreateArray(VertexType, Count * 8);
            int c = 0;
            for (int t = 0; t < Count; t++)
            {
                // Each vertex is passed through CopyVertex with the requested VertexType, so the
                // line list can use a different vertex format than the quads.
                lines[c] = VertexFactory.CopyVertex(GetVertex(t * 4), VertexType);
                lines[c + 1] = VertexFactory.CopyVertex(GetVertex(t * 4 + 1), VertexType);

                lines[c + 2] = VertexFactory.CopyVertex(GetVertex(t * 4 + 1), VertexType);
                lines[c + 3] = VertexFactory.CopyVertex(GetVertex(t * 4 + 2), VertexType);

                lines[c + 4] = VertexFactory.CopyVertex(GetVertex(t * 4 + 2), VertexType);
                lines[c + 5] = VertexFactory.CopyVertex(GetVertex(t * 4 + 3), VertexType);

                lines[c + 6] = VertexFactory.CopyVertex(GetVertex(t * 4 + 3), VertexType);
                lines[c + 7] = VertexFactory.CopyVertex(GetVertex(t * 4), VertexType);

                c += 8;
            }
            return new LineList(lines);
        }
        public override TriangleList ToTriangles(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            // Six vertices per quad, triangle (0,1,2) then (2,3,0), both following the quad's
            // corner order; 2 quads give 12 vertices with no sharing between triangles.
            IVertexArray tris = VertexFactory.CreateArray(VertexType, 6 * Count);
            int c = 0;
            for (int t = 0; t < Count; t++)
            {
                tris[c] = VertexFactory.CopyVertex(GetVertex(t * 4), VertexType);
                tris[c + 1] = VertexFactory.CopyVertex(GetVertex(t * 4 + 1), VertexType);
                tris[c + 2] = VertexFactory.CopyVertex(GetVertex(t * 4 + 2), VertexType);

                tris[c + 3] = VertexFactory.CopyVertex(GetVertex(t * 4 + 2), VertexType);
                tris[c + 4] = VertexFactory.CopyVertex(GetVertex(t * 4 + 3), VertexType);
                tris[c + 5] = VertexFactory.CopyVertex(GetVertex(t * 4), VertexType);

                c += 6;
            }
            return new TriangleList(tris);
        }
        /// <summary>
        /// Unlike ToTriangles this keeps one vertex array, passed through CopyVertexArray into
        /// VertexType, and only rewrites the indices: quad indices [a,b,c,d] become [a,b,c,c,d,a],
        /// so 4,5,6,7 give 4,5,6,6,7,4. Only CurrentIndices is read, so other index sets are not
        /// carried over.
        /// </summary>
        public override IndexedMesh ToIndexedMesh(Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            IVertexArray array;
            VertexFactory.CopyVertexArray(VertexType, Vertices, out array);

            int[] ind = new int[Count * 6];
            int c = 0;
            for (int t = 0; t < Count; t++)
            {
                ind[c] = CurrentIndices[t * 4];
                ind[c + 1] = CurrentIndices[t * 4 + 1];
                ind[c + 2] = CurrentIndices[t * 4 + 2];

                ind[c + 3] = CurrentIndices[t * 4 + 2];
                ind[c + 4] = CurrentIndices[t * 4 + 3];
                ind[c + 5] = CurrentIndices[t * 4];


                c += 6;
            }

            return new IndexedMesh(array, ind);
        }

        #endregion


        public override float Distance(IGeometry obj)
        {
            // The call is handed to obj.DistanceQuads with this object as the argument, so the
            // computation is picked by the other geometry's type.
            return obj.DistanceQuads(this);
        }

        #region ISurface
        public override bool ContainsPosition(Vector3 pos)
        {
            // Returns true as soon as either triangle of any quad contains pos; with Count 0 the
            // loop is skipped and the result is false.
            for (int t = 0; t < Count; t++)
            {
                if (MathTools.PointInTriangle(GetPosition(t * 4), GetPosition(t * 4 + 1), GetPosition(t * 4 + 2), pos))
                    return true;
                if (MathTools.PointInTriangle(GetPosition(t * 4 + 2), GetPosition(t * 4 + 3), GetPosition(t * 4), pos))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// A hit only counts if it is nearer than the distance inters already holds, so the
        /// incoming value acts as a cut-off and several objects can be tested against one record;
        /// the result is true only when this object updated it.
        /// </summary>
        public override bool GetIntersectionInfo(Ray obj, ref IIntersectionInfo inters) 
        {
            float llDistance;
            Vector3 tmpVector;
            bool isIntersection = false;

            for (int t = 0; t < Count; t++)
            {
                if (MathTools.IntersectionRayTriangle(obj.Origin, obj.Direction, GetPosition(t*4), GetPosition(t*4 + 1), GetPosition(t*4 + 2), out llDistance, out tmpVector, false))
                {
                    if (llDistance < inters.Distance)
                    {
                        inters.Distance = llDistance;
                        inters.IntersectionPoint = tmpVector;
                        inters.GeoObject = this;
                        isIntersection = true;
                    }
                }
                if (MathTools.IntersectionRayTriangle(obj.Origin, obj.Direction, GetPosition(t * 4 + 2), GetPosition(t * 4 + 3), GetPosition(t * 4), out llDistance, out tmpVector, false))
                {
                    if (llDistance < inters.Distance)
                    {
                        inters.Distance = llDistance;
                        inters.IntersectionPoint = tmpVector;
                        inters.GeoObject = this;
                        isIntersection = true;
                    }
                }
            }
            return isIntersection;
        }
        public override bool GetIntersectionInfo(Ray obj, IntersectionList ilist)
        {
            return base.GetIntersectionInfo(obj, ilist);
        }
        /// <summary>
        /// returns nearest object distance or float.NaN if ray doesn't hit any (also for backward rays)
        /// </summary>
        /// <param name="ray"></param>
        /// <param name="frontOnly"></param>
        /// <returns></returns>
        public override float Distance(Ray ray, bool frontOnly = false)
        {
            // ret starts at float.MaxValue as a marker for no hit yet; a NaN distance makes
            // distance < ret false, so a miss never replaces it, and if nothing was hit the marker
            // becomes NaN at the end.
            float ret = float.MaxValue;
            for (int t = 0; t < Count; t++)
            {
                float distance = MathTools.DistanceRayTriangle(ray.Origin, ray.Direction, GetPosition(t * 4), GetPosition(t * 4 + 1), GetPosition(t * 4 + 2), frontOnly);
                if (distance != float.NaN)
                {
                    if (distance < ret)
                    {
                        ret = distance;
                    }
                }
                distance = MathTools.DistanceRayTriangle(ray.Origin, ray.Direction, GetPosition(t * 4 + 2), GetPosition(t * 4 + 3), GetPosition(t * 4 ), frontOnly);
                if (distance != float.NaN)
                {
                    if (distance < ret)
                    {
                        ret = distance;
                    }
                }
            }
            if (ret == float.MaxValue) return float.NaN;
            return ret;
        }

        public override float Distance(ref Vector3 pos)
        {
            // Same per-triangle minimum as the ray version, but without the final NaN mapping: an
            // empty quad list returns float.MaxValue.
            float ret = float.MaxValue;
            for (int t = 0; t < Count; t++)
            {
                float distance = MathTools.DistanceVectorTriangle(GetPosition(t * 4), GetPosition(t * 4 + 1), GetPosition(t * 4 + 2), pos);
                if (distance != float.NaN)
                {
                    if (distance < ret)
                    {
                        ret = distance;
                    }
                }
                distance = MathTools.DistanceVectorTriangle(GetPosition(t * 4 + 2), GetPosition(t * 4 + 3), GetPosition(t * 4), pos);
                if (distance != float.NaN)
                {
                    if (distance < ret)
                    {
                        ret = distance;
                    }
                }
            }
            return ret;
        }

        public override float DistanceLineSegment(ref Vector3 pos1, ref Vector3 pos2)
        {
            float ret = float.MaxValue;
            for (int t = 0; t < Count; t++)
            {
                // Here the whole quad goes to a quad routine instead of being split into
                // triangles; the minimum over all quads is returned, float.MaxValue when Count is
                // 0.
                float distance = MathTools.DistanceLineSegmentQuad(pos1, pos2, GetPosition(t * 4), GetPosition(t * 4 + 1), GetPosition(t * 4 + 2), GetPosition(t * 4 + 3));
                if (distance < ret)
                {
                    ret = distance;
                }
            }
            return ret;
        }

        public override float DistanceSphere(ref Vector3 center, float radius)
        {
            float ret = float.MaxValue;
            for (int t = 0; t < Count; t++)
            {
                // Same minimum over whole quads as DistanceLineSegment, measured against a sphere
                // of the given radius.
                float distance = MathTools.DistanceSphereQuad(center, radius, GetPosition(t * 4), GetPosition(t * 4 + 1), GetPosition(t * 4 + 2), GetPosition(t * 4 + 3));
                if (distance < ret)
                {
                    ret = distance;
                }
            }
            return ret;
        }

        public override float DistanceTriangle(ref Vector3 pos1, ref Vector3 pos2, ref Vector3 pos3)
        {
            float ret = float.MaxValue;
            for (int t = 0; t < Count; t++)
            {
                // Same minimum over whole quads, measured against the triangle pos1, pos2, pos3.
                float distance = MathTools.DistanceTriangleQuad(pos1, pos2, pos3, GetPosition(t * 4), GetPosition(t * 4 + 1), GetPosition(t * 4 + 2), GetPosition(t * 4 + 3));
                if (distance < ret)
                {
                    ret = distance;
                }
            }
            return ret;
        }


        /// <summary>
        /// The sweep is a capsule from the ray origin to maxdistance along the direction. fraction is a
        /// fraction of that length, so fraction 0.25 with maxdistance 8 gives 2. Returns -1, not NaN,
        /// when nothing is hit.
        /// </summary>
        public override float IntersectsMoving(float radius, Ray ray, float maxdistance)
        {
            // endp is the end of the capsule's axis, maxdistance along ray.Direction from the
            // origin.
            Vector3 endp = Vector3.MoveInDirection(ref ray.Origin, ref ray.Direction, maxdistance);
            float fraction;
            float ret = float.MaxValue;
            for (int t = 0; t < Count; t++)
            {
                Vector3 v1 = GetPosition(t * 4);
                Vector3 v2 = GetPosition(t * 4 + 1);
                Vector3 v3 = GetPosition(t * 4 + 2);
                float distance;
                // Both triangles of the quad are tested against the capsule; fraction places the
                // first contact along the segment from origin to endp and is turned into a
                // distance that is kept if it is the smallest so far.
                if (MathTools.IntersectionTriangleCapsule(ref v1, ref v2, ref v3, ref ray.Origin, ref endp, radius, out fraction))
                {
                    distance = fraction * maxdistance;
                    if (distance < ret)
                    {
                        ret = distance;
                    }
                }
                v1 = GetPosition(t * 4 + 2);
                v2 = GetPosition(t * 4 + 3);
                v3 = GetPosition(t * 4);
                if (MathTools.IntersectionTriangleCapsule(ref v1, ref v2, ref v3, ref ray.Origin, ref endp, radius, out fraction))
                {
                    distance = fraction * maxdistance;
                    if (distance < ret)
                    {
                        ret = distance;
                    }
                }
            }
            if (ret == float.MaxValue) return -1;
            return ret;
        }

        #endregion

        #region IGeoContainer

        public Quad this[int index]
        {
            get
            {
                // The getter builds a new four-vertex array whose type comes from Vertices[0], so
                // at least one vertex must exist, and fills it with corners index*4 to index*4+3;
                // index 2 reads corners 8 to 11.
                IVertexArray arr = VertexFactory.CreateArray(
                    Vertices[0].GetType(), 4);
                for (int t = 0; t < 4; t++)
                    arr[t] = GetVertex(index*4+t);
                return new Quad(arr);
            }
            set
            {
                for (int t = 0; t < 4; t++)
                {
                    // The setter writes the four vertices one by one through SetVertex to the same
                    // corner positions the getter reads.
                    SetVertex(index * 4 + t, value.Vertices[t]);
                }
            }
        }

        public int Count
        {
            // Integer division: 10 indices give 2 quads, and the last two indices lie outside
            // every loop bounded by Count.
            get { return CurrentIndices.Length / 4; }
        }

        public void Add(Quad geoobject)
        {
        }


        public IEnumerator<IGeometry> GetEnumerator()
        {
            return new GeoEnumerator<Quad>(this);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Vertices.GetEnumerator();
        }

        #endregion
        
        /// <summary>
        /// Calculates surface normals that can contain flat shaded faces properly. Turns smooth shading into flat shading!
        /// </summary>
        public void RecalculateNormals()
        {

            // Normals are stored per vertex, so the vertex format must have a normal before
            // anything is changed.
            if (!Vertices.Descriptor.HasNormal())
                throw new ArgumentException("Can't generate normals because vertex type doesn't contain normals!");
            int QuadSize;
            // MeshType sets how many indices form one face; this class reports IndexedQuads,
            // giving 4, and any other type throws.
            switch (MeshType)
            {
                case PrimitiveTypes.IndexedTriangles:
                    QuadSize = 3;
                    break;
                case PrimitiveTypes.IndexedQuads:
                    QuadSize = 4;
                    break;
                default:
                    throw new ArgumentException("Can't generate normals for other indexed type then IndexedQuads or IndexedTriangles", "MeshType");
            }



            int t = 0;
            // All normals are reset first because the face normals below are added onto whatever
            // the vertices already hold.
            for (; t < (Vertices.Count); t++)
            {
                IVertex vert = Vertices[t];
                vert.Normal = new Vector3(0);
                Vertices[t] = vert;
            }
            // each one counts how often was added to the normal. Then divide to normalize
            int[] count = new int[Vertices.Count];

            // Every index set is processed, not just CurrentIndices, so a vertex used by faces in
            // several sets averages all of them.
            t = 0;
            int q, j;
            Vector3 tn;
            int k;
            Vector3 a;
            for (; t < Indices.Length; t++)
            {
                q = 0;
                // Faces per set are Indices[t].Length / QuadSize; q jumps to each face's first
                // index, so leftover indices that do not fill a face are never read.
                for (j = 0; j < Indices[t].Length / QuadSize; j++)
                {
                    // The face normal comes from the first three corners only; a quad's fourth
                    // corner does not affect it and just receives the same normal.
                    tn = MathTools.CalcTriNormal(Vertices[Indices[t][q]].Position,
                        Vertices[Indices[t][q + 1]].Position, Vertices[Indices[t][q + 2]].Position, normalize: true);
                    k = 0;
                    for (; k < QuadSize; k++)
                    {
                        IVertex vert = Vertices[Indices[t][q + k]];
                        a = vert.Normal;
                        a.Add(tn);
                        vert.Normal = a;
                        // The changed vertex is stored back through the indexer rather than
                        // relying on Vertices[...] returning a reference.
                        Vertices[Indices[t][q + k]] = vert;
                        count[Indices[t][q + k]]++;
                    }
                    q += QuadSize;
                }
            }

            t = 0;
            for (; t < Vertices.Count; t++)
            {
                // A vertex used by no face has count 0 and keeps its zero normal.
                if (count[t] == 0) continue;
                a = Vertices[t].Normal;
                // Dividing by the face count averages the summed normals before normalizing: a
                // vertex shared by faces with normals (0,0,1) and (1,0,0) sums to (1,0,1), becomes
                // (0.5,0,0.5) and ends near (0.707,0,0.707).
                a.Divide(count[t]);
                a.Normalize();
                IVertex vert = Vertices[t];
                vert.Normal = a;
                Vertices[t] = vert;
            }
        }
    }
}
