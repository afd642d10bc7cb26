/*
 * Stores a triangle mesh as a vertex array plus one or more index sets, where each run of three
 * indices forms a triangle, and answers geometric queries by looping over those triangles. Count,
 * the indexer and the queries use the current index set and fetch triangle i through GetPosition
 * or GetVertex at i*3, i*3+1 and i*3+2. Distance queries keep the smallest per-triangle result,
 * and ray queries keep the nearest hit. Normal generation instead walks every set in Indices.
 * Conversions to point, line, triangle or other vertex-type forms go through VertexFactory, and
 * several skip the conversion when the requested type is PreferredVertexType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace VisiMath.Geometry
{
    /// <summary>
    /// Indexed trianglemesh
    /// </summary>
	public class IndexedMesh : IndexedGeo, ISurfaceGeo, IGeoContainer<Triangle>
	{
        /// <summary>
        /// Three indices make one element, matching the i*3 addressing used throughout this class.
        /// </summary>
        public override int IndicesPerElement
        {
            get { return 3; }
        }

        /// <summary>
        /// The copy is built by the IndexedMesh copy constructor, so a subclass that does not
        /// override GetCopy yields a plain IndexedMesh.
        /// </summary>
        public override IGeometry GetCopy()
        {
            return new IndexedMesh(this);
        }

		public IndexedMesh(IndexedMesh copy)
			: base(copy)
		{
		}

        public IndexedMesh(System.Xml.XmlReader reader)
            : base(reader)
        { }

		public IndexedMesh(int vertexcount, int indexcount)
			: base(vertexcount,indexcount)
		{
		}

        public IndexedMesh(int vertexcount, int indexsets, int[] indexcounts)
            : base(vertexcount, indexsets, indexcounts)
        {
        }

        public IndexedMesh(Type vertextype, int vertexcount, int indexcount)
            : base(vertextype, vertexcount, indexcount)
        {
        }

        public IndexedMesh(Type vertextype,int vertexcount, int indexsets, int[] indexcounts)
            : base(vertextype, vertexcount, indexsets, indexcounts)
        {
        }

        public IndexedMesh(IVertexArray source, int indexcount)
            : base(source, indexcount)
        {
        }

        public IndexedMesh(IVertexArray source, int indexsets, int[] indexcounts)
            : base(source, indexsets, indexcounts)
        {
        }

        public IndexedMesh(IVertexArray source, int[] indices)
            : base(source, indices)
        {
        }

        public IndexedMesh(IVertexArray source, int[][] indices)
            : base(source, indices)
        {
        }

        public void RecalculateNormals()
        {
            // A vertex type without a normal slot cannot store the result, so the method throws
            // before touching anything.
            if (!Vertices.Descriptor.HasNormal()) throw new ArgumentException("Can't generate normals because vertex type doesn't contain normals!");

            int VerticesPerFace;
            // MeshType decides how many indices one face spans. In this class it reports
            // IndexedTriangles, so faces are 3 indices long unless a subclass reports
            // IndexedQuads.
            switch (MeshType)
            {
                case PrimitiveTypes.IndexedTriangles:
                    VerticesPerFace = 3;
                    break;
                case PrimitiveTypes.IndexedQuads:
                    VerticesPerFace = 4;
                    break;
                default:
                    throw new ArgumentException("Can't generate normals for other indexed type then IndexedQuads or IndexedTriangles", "MeshType");
            }
            //zero normals
            for (int i = 0; i < Vertices.Count; i++)
            {
                // Normals are summed below, so each is zeroed first. The vertex is read, changed
                // and stored back through the indexer, so the change reaches the array whether or
                // not the indexer returns a copy.
                IVertex vert = Vertices[i];
                vert.Normal = new Vector3(0);
                Vertices[i] = vert;
            }

            //cache for each vertex - how many time its normals have been added
            int[] indexcounts = new int[Vertices.Count];
            for (int s = 0; s < Indices.Length; s++)
            {
                int i = 0;
                // Integer division drops leftover indices: a set of 7 triangle indices gives 2
                // faces, and index 6 is ignored.
                for (int f = 0; f < Indices[s].Length / VerticesPerFace; f++)
                {
                    // The face normal comes from the first three vertices only, so for a quad the
                    // fourth corner does not affect it but still receives the normal.
                    Vector3 norm = MathTools.CalcTriNormal(Vertices[Indices[s][i]].Position, Vertices[Indices[s][i + 1]].Position, Vertices[Indices[s][i + 2]].Position, true);
                    for (int v = 0; v < VerticesPerFace; v++)
                    {
                        IVertex vert = Vertices[Indices[s][i + v]];
                        Vector3 tempnorm = vert.Normal;
                        tempnorm.Add(norm);
                        vert.Normal = tempnorm;
                        Vertices[Indices[s][i + v]] = vert;
                        // Counts how many faces touched the vertex; this is the divisor for the
                        // averaging below.
                        indexcounts[Indices[s][i + v]]++;
                    }
                    i += VerticesPerFace;
                }
            }

            //now average normals

            for (int i = 0; i < Vertices.Count; i++)
            {
                // Vertices used by no face have a count of zero here and keep the zero normal.
                if (indexcounts[i] == 0) continue;
                // Example: a vertex shared by faces with normals (0,0,1) and (1,0,0) sums to
                // (1,0,1), divides to (0.5,0,0.5) and normalizes to about (0.707,0,0.707).
                Vector3 norm = Vertices[i].Normal;
                norm.Divide(indexcounts[i]);
                norm.Normalize();
                IVertex vert = Vertices[i];
                vert.Normal = norm;
                Vertices[i] = vert;
            }
        }

        /// <summary>
        /// Returns one normal per face, grouped by index set, so rval[s][f] belongs to face f of
        /// Indices[s]. Each normal comes from that face's first three vertices, as in
        /// RecalculateNormals, and vertex data is not changed. The method still throws when the
        /// vertex type has no normal slot.
        /// </summary>
        public Vector3[][] GenerateNormalsFaces()
        {
            if (!Vertices.Descriptor.HasNormal()) throw new ArgumentException("Can't generate normals because vertex type doesn't contain normals!");
            Vector3[][] rval = new Vector3[Indices.Length][];

            int VerticesPerFace;
            switch (MeshType)
            {
                case PrimitiveTypes.IndexedTriangles:
                    VerticesPerFace = 3;
                    break;
                case PrimitiveTypes.IndexedQuads:
                    VerticesPerFace = 4;
                    break;
                default:
                    throw new ArgumentException("Can't generate normals for other indexed type then IndexedQuads or IndexedTriangles", "MeshType");
            }

            for (int s = 0; s < Indices.Length; s++)
            {
                rval[s] = new Vector3[Indices[s].Length / VerticesPerFace];
                int i = 0;
                for (int f = 0; f < Indices[s].Length / VerticesPerFace; f++)
                {
                    rval[s][f] = MathTools.CalcTriNormal(Vertices[Indices[s][i]].Position, Vertices[Indices[s][i + 1]].Position, Vertices[Indices[s][i + 2]].Position, true);
                    i += VerticesPerFace;
                }
            }
            return rval;
        }

        #region ISurfaceGeo Members

        public override bool IsPrimitive
        {
            get { return true; }
        }

        public override PrimitiveTypes PreferredPrimitive
        {
            get { return PrimitiveTypes.IndexedTriangles; }
        }

        public override bool IsContainer
        {
            get { return true; }
        }

        /// <summary>
        /// Works from the vertex array, not the indices, so each stored vertex appears once however
        /// many triangles use it.
        /// </summary>
        public override Point3DList ToPoints(System.Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            if (VertexType == PreferredVertexType)
                return new Point3DList(Vertices);
            else
                return new Point3DList(VertexType, Vertices);
        }

        public override LineList ToLines(System.Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            // Each triangle becomes the three segments a–b, b–c and c–a, six vertices in all, so
            // two triangles fill twelve slots. Vertices are always copied with CopyVertex, even
            // when the type matches.
            IVertexArray varray = VertexFactory.CreateArray(VertexType, ((CurrentIndices.Length / 3) * 6));
            int idx = 0;
            for (int ctr = 0; ctr < Count; ctr++)
            {
                varray[idx] = VertexFactory.CopyVertex(GetVertex(ctr * 3), VertexType);
                varray[idx + 1] = VertexFactory.CopyVertex(GetVertex(ctr * 3 + 1), VertexType);
                varray[idx + 2] = VertexFactory.CopyVertex(GetVertex(ctr * 3 + 1), VertexType);
                varray[idx + 3] = VertexFactory.CopyVertex(GetVertex(ctr * 3 + 2), VertexType);
                varray[idx + 4] = VertexFactory.CopyVertex(GetVertex(ctr * 3 + 2), VertexType);
                varray[idx + 5] = VertexFactory.CopyVertex(GetVertex(ctr * 3), VertexType);
                idx += 6;
            }
            return new LineList(varray);
        }

        public override TriangleList ToTriangles(System.Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            // Expands the indexing into one output vertex per current index, so shared vertices
            // are repeated. GetVertex's result is stored directly when the type matches and
            // converted otherwise.
            IVertexArray varray = VertexFactory.CreateArray(VertexType, CurrentIndices.Length);
            for (int i = 0; i < CurrentIndices.Length; i++)
            {
                if (VertexType == PreferredVertexType)
                    varray[i] = GetVertex(i);
                else
                    varray[i] = VertexFactory.CopyVertex(GetVertex(i), VertexType);
            }
            return new TriangleList(varray);
        }

        public override IndexedMesh ToIndexedMesh(System.Type VertexType, float quality = 0, int vertexlimit = 0)
        {
            // With a matching type the mesh itself is returned, so changes to the result change
            // this mesh. Otherwise the vertex array is converted and the same Indices are passed
            // to the new mesh.
            if (VertexType == PreferredVertexType)
                return this;
            else
            {
                IVertexArray varray;
                VertexFactory.CopyVertexArray(VertexType, Vertices, out varray);
                return new IndexedMesh(varray, Indices);
            }
        }

        public override float Distance(IGeometry obj)
        {
            // Lets obj measure against this mesh through its DistanceTriangles method.
            return obj.DistanceTriangles(this, 0, 0);
        }

        public override bool ContainsPosition(Vector3 pos)
        {
            // Returns true as soon as PointInTriangle accepts pos for any triangle; an empty mesh
            // gives false.
            for (int i = 0; i < Count; i++)
            {
                if (MathTools.PointInTriangle(GetPosition(i * 3), GetPosition(i * 3 + 1), GetPosition(i * 3 + 2), pos)) return true;
            }
            return false;
        }
        
        public override bool GetIntersectionInfo(Ray obj, ref IIntersectionInfo inters)
        {
            float distance;
            Vector3 hit;
            bool rval = false;
            for (int i = 0; i < Count; i++)
            {
                if (MathTools.IntersectionRayTriangle(obj.Origin, obj.Direction, GetPosition(i * 3), GetPosition(i * 3 + 1), GetPosition(i * 3 + 2), out distance, out hit, false))
                {
                    // inters.Distance holds the best distance found so far, so only hits nearer
                    // than it are taken, and the result is true only if this mesh improved it.
                    // With inters.Distance 10 and hits at 7 and then 4, the record ends at 4.
                    if (distance < inters.Distance)
                    {
                        inters.Distance = distance;
                        inters.IntersectionPoint = hit;
                        inters.GeoObject = this;
                        rval = true;
                    }
                }
            }
            return rval;
        }
        
        public override bool GetIntersectionInfo(Ray obj, IntersectionList ilist)
        {
            return base.GetIntersectionInfo(obj, ilist);
        }

        public override float Distance(Ray ray, bool frontOnly = false)
        {
            float lowest = float.MaxValue;
            for (int i = 0; i < Count; i++)
            {
                float distance = MathTools.DistanceRayTriangle(ray.Origin, ray.Direction, GetPosition(i * 3), GetPosition(i * 3 + 1), GetPosition(i * 3 + 2), frontOnly);
                if (distance != float.NaN)
                {
                    if (distance < lowest)
                    {
                        lowest = distance;
                    }
                }
            }
            // lowest stays float.MaxValue when no triangle returned a smaller number, including
            // when every result was NaN, since NaN < lowest is false; that case is reported as
            // NaN.
            if (lowest == float.MaxValue) return float.NaN;
            return lowest;
        }

        public override float Distance(ref Vector3 pos)
        {
            float lowest = float.MaxValue;
            for (int i = 0; i < Count; i++)
            {
                float distance = MathTools.DistanceVectorTriangle(GetPosition(i * 3), GetPosition(i * 3 + 1), GetPosition(i * 3 + 2), pos);
                if (distance != float.NaN)
                {
                    if (distance < lowest)
                    {
                        lowest = distance;
                    }
                }
            }

            // Unlike Distance(Ray), an empty mesh here returns float.MaxValue, not NaN; the same
            // holds for the segment, triangle and sphere distances below.
            return lowest;
        }

        public override float DistanceLineSegment(ref Vector3 pos1,ref Vector3 pos2)
        {
            float lowest = float.MaxValue;
            for (int i = 0; i < Count; i++)
            {
                float distance = MathTools.DistanceLineSegmentTriangle(pos1, pos2, GetPosition(i * 3), GetPosition(i * 3 + 1), GetPosition(i * 3 + 2));
                if (distance != float.NaN)
                {
                    if (distance < lowest)
                    {
                        lowest = distance;
                    }
                }
            }
            return lowest;
        }

        public override float DistanceTriangle(ref Vector3 pos1, ref Vector3 pos2,ref Vector3 pos3)
        {
            float lowest = float.MaxValue;
            for (int i = 0; i < Count; i++)
            {
                float distance = MathTools.DistanceTwoTriangles(pos1,pos2,pos3, GetPosition(i * 3), GetPosition(i * 3 + 1), GetPosition(i * 3 + 2));
                if (distance != float.NaN)
                {
                    if (distance < lowest)
                    {
                        lowest = distance;
                    }
                }
            }
            return lowest;
        }

        public override float DistanceSphere(ref Vector3 center,float radius)
        {
            float lowest = float.MaxValue;
            for (int i = 0; i < Count; i++)
            {
                float distance = MathTools.DistanceSphereTriangle(center, radius, GetPosition(i * 3), GetPosition(i * 3 + 1), GetPosition(i * 3 + 2));
                if (distance != float.NaN)
                {
                    if (distance < lowest)
                    {
                        lowest = distance;
                    }
                }
            }
            return lowest;
        }

        public override float IntersectsMoving(float radius, Ray ray, float maxdistance)
        {
            // end is the far point of the sweep, maxdistance along the ray, and each triangle is
            // tested against the capsule of the given radius between Origin and end.
            Vector3 end = Vector3.MoveInDirection(ref ray.Origin, ref ray.Direction,maxdistance);
            float fraction;
            float nearest = float.MaxValue;
            for (int i = 0; i < Count; i++)
            {
                Vector3 a = GetPosition(i * 3);
                Vector3 b = GetPosition(i * 3 + 1);
                Vector3 c = GetPosition(i * 3 + 2);
                if (MathTools.IntersectionTriangleCapsule(ref a,ref b,ref c, ref ray.Origin,ref end, radius, out fraction))
                {
                    // fraction is the part of the swept segment; times maxdistance it gives the
                    // distance travelled. For example 0.25 × 40 = 10.
                    float travel = fraction * maxdistance;
                    nearest = MathTools.Min(nearest, travel);
                }
            }
            // -1 means no triangle was touched within maxdistance; otherwise the smallest travel
            // over all triangles is returned.
            if (nearest == float.MaxValue)
                return -1;
            
            return nearest;
        }

        #endregion

        #region IEnumerable<Triangle> Members

        public Triangle this[int index]
        {
            get
            {
                // The getter builds a new three-vertex Triangle in the vertex type of Vertices[0],
                // so editing the returned triangle does not change the mesh. The setter writes the
                // three vertices back through SetVertex.
                IVertexArray varray = VertexFactory.CreateArray(Vertices[0].GetType(),3);
                varray[0] = GetVertex(index * 3);
                varray[1] = GetVertex(index * 3 + 1);
                varray[2] = GetVertex(index * 3 + 2);
                return new Triangle(varray);
            }
            set
            {
                for (int i = 0; i < 3; i++)
                {
                    SetVertex(index * 3 + i, value.Vertices[i]);
                }
            }
        }

        public int Count
        {
            // Only whole triangles count, so 8 indices give 2.
            get { return CurrentIndices.Length / 3; }
        }

        public void Add(Triangle geoobject)
        {
        }

        #endregion

        #region IEnumerable<IGeometry> Members

        public System.Collections.Generic.IEnumerator<IGeometry> GetEnumerator()
        {
            return new GeoEnumerator<Triangle>(this);
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator walks Vertices, while the generic one returns a
            // GeoEnumerator<Triangle> over this mesh.
            return Vertices.GetEnumerator();
        }

        #endregion

        public override PrimitiveTypes MeshType
        {
            get { return PrimitiveTypes.IndexedTriangles; }
        }
    }
}
