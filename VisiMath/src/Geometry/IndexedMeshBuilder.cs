/*
 * Accumulates vertices and indices from several triangle lists or indexed meshes into one indexed
 * mesh. Each Add call converts the incoming vertex array to the builder's vertex type T when
 * needed and applies an optional transformation. It then appends the vertices to Vertices and
 * passes the source indices to AddIndices, which shifts them by the vertex count held before the
 * append. Indices holds one growable block per index set, a block number selects which set
 * receives the indices, and a negative number opens a new block. GetMesh turns the collected
 * vertices and blocks into arrays for a new IndexedMesh, and the builder's lists stay filled so
 * more pieces can still be added.
 */
using System;
using System.Collections.Generic;

namespace VisiMath.Geometry
{
    /// <summary>
    /// This helps building Indexed Meshes by precaching indices in a fast cache-like data structure.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class IndexedMeshBuilder<T> where T: IVertex
    {
        /// <summary>
        /// All vertices added so far, in order; each Add appends, so earlier pieces keep their
        /// positions and their already stored indices stay valid.
        /// </summary>
        protected VertexList<T> Vertices;
        /// <summary>
        /// One index list per block; block 0 is created in the constructor, so the default
        /// indexblock of 0 always has a target.
        /// </summary>
        protected List<List<int>> Indices;

        /// <summary>
        /// Initial capacity for the empty blocks that AddIndices creates when a requested block
        /// number lies beyond the end.
        /// </summary>
        private int SubsetSize;

        #region constructors
        /// <summary>
        /// Compared with the source vertex type to decide whether an incoming array can be appended
        /// without conversion.
        /// </summary>
        private Type MyVertexType;

        public IndexedMeshBuilder(int startvertexcount = 0, int startindexblocks = 0, int startindexsize = 0)
        {
            Vertices = new VertexList<T>(startvertexcount);
            Indices = new List<List<int>>(startindexblocks);

            Indices.Add(new List<int>(startindexsize));


            SubsetSize = startindexsize;

            MyVertexType = typeof(T);
        }
        #endregion


        /// <summary>
        /// Adds a triangle list to be built.
        /// </summary>
        /// <param name="tlist"></param>
        /// <param name="trans">Transformation to be applied to the triangle list.</param>
        public void Add(TriangleList tlist, Transformation trans = null, bool currentmeshsubset = true, int indexblock = 0)
        {
            // first convert list

            System.Type t = tlist.Vertices[0].GetType();
            IVertexArray iarr;
            // tlist.Vertices[0] decides the type, so the list must hold at least one vertex. The
            // array is used as is only when its type already matches T and no transformation is
            // given; otherwise it goes through CopyVertexArray first, and TransformFast then works
            // on that result.
            if (t == MyVertexType && trans == null)
            {
                iarr = tlist.Vertices;
            }
            else
            {
                VertexFactory.CopyVertexArray(MyVertexType, tlist.Vertices, out iarr);
            }
            // transformation
            if (trans != null)
            {
                trans.TransMatrix.TransformFast(iarr);
            }
            // The vertex count before appending becomes the offset for this piece's indices: with
            // 10 vertices already stored, local index 0 becomes 10 and index 2 becomes 12.
            int basevCount = Vertices.Count;

            Vertices.AddArray(iarr);

            // A triangle list has no index array, so identity indices 0 to tlist.Count-1 are
            // generated here.
            int[] arr = new int[tlist.Count];
            int t2 = 0;
            for (; t2 < arr.Length; t2++)
            {
                arr[t2] = t2;
            }

            AddIndices(basevCount, arr, indexblock);
        }

        /// <summary>
        /// Adds a full IndexedMesh to be built by collecting the mesh infos.
        /// </summary>
        /// <param name="mesh"></param>
        /// <param name="trans">Transformation to be applied.</param>
        public void Add(IndexedMesh mesh, Transformation trans = null, bool currentmeshsubset = true, int indexblock = 0)
        {
            System.Type t = mesh.Vertices[0].GetType();
            IVertexArray iarr;
            // Same conversion rule as the triangle list overload; mesh.Vertices[0] must exist.
            if (t == MyVertexType && trans == null)
            {
                iarr = mesh.Vertices;
            }
            else
            {

                VertexFactory.CopyVertexArray(MyVertexType, mesh.Vertices, out iarr);
            }

            // transformation
            if (trans != null)
            {
                trans.TransMatrix.TransformFast(iarr);
            }

            // add vertices
            int basevCount = Vertices.Count;

            Vertices.AddArray(iarr);

            // With currentmeshsubset only the mesh's CurrentIndices are copied; otherwise every
            // index set in mesh.Indices is appended to the same indexblock, merging them into one
            // block.
            if (currentmeshsubset)
            {
                AddIndices(basevCount, mesh.CurrentIndices, indexblock);
            }
            else
            {
                int t2;
                t2 = 0;
                for(; t2 < mesh.Indices.Length; t2++) {
                    AddIndices(basevCount, mesh.Indices[t2], indexblock);
            }
        }
        }
        public void AddIndices(int indexbase, int[] indices, int indexblock)
        {
            // A negative indexblock opens a new block sized for this call's indices and redirects
            // the write there.
            if (indexblock < 0)
            {
                Indices.Add(new List<int>(indices.Length));
                indexblock = Indices.Count - 1;
            }
            else
            {
                while (!(Indices.Count > indexblock)) Indices.Add(new List<int>(SubsetSize));
            }
            // By here the block exists: a block number beyond the end is reached by padding with
            // empty blocks, so indexblock 3 on a builder with one block adds blocks 1, 2 and 3,
            // leaving 1 and 2 empty.
            List<int> cind = Indices[indexblock];
            // Raising the capacity once to the final size avoids repeated reallocation while the
            // loop adds.
            if (cind.Capacity < cind.Count + indices.Length)
            {
                cind.Capacity = cind.Count + indices.Length;
            }
            for (int t = 0; t < indices.Length; t++)
            {
                cind.Add(indices[t] + indexbase);
            }
        }

        /// <summary>
        /// Copies every block into its own int array, so block numbers become index set numbers in
        /// the resulting mesh.
        /// </summary>
        public IndexedMesh GetMesh()
        {
            IVertexArray<T> geoarr = Vertices.ToVertexArray();
            int[][] ind = new int[Indices.Count][];

            for (int t = 0; t < Indices.Count; t++)
            {
                ind[t] = Indices[t].ToArray();
            }

            return new IndexedMesh((IVertexArray)geoarr, ind);
        }
    }
}
