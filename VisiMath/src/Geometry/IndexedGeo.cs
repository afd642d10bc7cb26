using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace VisiMath.Geometry
{
    /// <summary>
    /// Geometry given by a vertex array and one or more index sets (subsets) into it. Element
    /// access (GetPosition, GetVertex, SetVertex) goes through the indices of CurrentSubset, so
    /// position k is the vertex CurrentIndices[k].
    /// </summary>
    public abstract class IndexedGeo : BaseGeometry
    {
        /// <summary>
        /// The vertices, shared by all index sets.
        /// </summary>
        public IVertexArray Vertices { get; set; }

        /// <summary>
        /// Index sets; Indices[s] holds the vertex indices of subset s.
        /// </summary>
        public int[][] Indices { get; set; }

        /// <summary>
        /// Subset used by CurrentIndices and the element access.
        /// </summary>
        public int CurrentSubset { get; set; }

        public int[] CurrentIndices
        {
            get { return Indices[CurrentSubset]; }
        }

        /// <summary>
        /// Kind of the indexed elements, as passed to the renderer.
        /// </summary>
        public abstract PrimitiveTypes MeshType { get; }

        /// <summary>
        /// Number of indices that form one element (2 for lines, 3 for triangles, 4 for quads).
        /// </summary>
        public abstract int IndicesPerElement { get; }

        #region Constructors

        /// <summary>
        /// Copies the vertices and all index sets, so the copy shares no data with the source.
        /// </summary>
        protected IndexedGeo(IndexedGeo copy)
        {
            Vertices = copy.Vertices.GetCopy();
            Indices = new int[copy.Indices.Length][];
            for (int i = 0; i < Indices.Length; i++)
                Indices[i] = (int[])copy.Indices[i].Clone();
            CurrentSubset = copy.CurrentSubset;
        }

        protected IndexedGeo(XmlReader reader)
            : base(reader)
        {
        }

        /// <summary>
        /// vertexcount vertices of the Vertex type and one index set of indexcount zeros.
        /// </summary>
        protected IndexedGeo(int vertexcount, int indexcount)
            : this(typeof(Vertex), vertexcount, indexcount)
        {
        }

        protected IndexedGeo(int vertexcount, int indexsets, int[] indexcounts)
            : this(typeof(Vertex), vertexcount, indexsets, indexcounts)
        {
        }

        protected IndexedGeo(Type vertextype, int vertexcount, int indexcount)
            : this(CreateVertices(vertextype, vertexcount), indexcount)
        {
        }

        protected IndexedGeo(Type vertextype, int vertexcount, int indexsets, int[] indexcounts)
            : this(CreateVertices(vertextype, vertexcount), indexsets, indexcounts)
        {
        }

        /// <summary>
        /// Keeps a reference to source and creates one index set of indexcount zeros, to be filled
        /// by the caller.
        /// </summary>
        protected IndexedGeo(IVertexArray source, int indexcount)
            : this(source, new int[indexcount])
        {
        }

        /// <summary>
        /// Keeps a reference to source and creates indexsets index sets, set s with indexcounts[s]
        /// zeros.
        /// </summary>
        protected IndexedGeo(IVertexArray source, int indexsets, int[] indexcounts)
        {
            Vertices = source;
            Indices = new int[indexsets][];
            for (int i = 0; i < indexsets; i++)
                Indices[i] = new int[indexcounts[i]];
        }

        /// <summary>
        /// Keeps references to source and indices, as the only index set.
        /// </summary>
        protected IndexedGeo(IVertexArray source, int[] indices)
            : this(source, new int[][] { indices })
        {
        }

        /// <summary>
        /// Keeps references to source and indices.
        /// </summary>
        protected IndexedGeo(IVertexArray source, int[][] indices)
        {
            Vertices = source;
            Indices = indices;
        }

        #endregion

        #region Element access

        /// <summary>
        /// Position of the vertex at index slot k of the current subset.
        /// </summary>
        public Vector3 GetPosition(int k)
        {
            return Vertices[CurrentIndices[k]].Position;
        }

        public IVertex GetVertex(int k)
        {
            return Vertices[CurrentIndices[k]];
        }

        /// <summary>
        /// Replaces the vertex at index slot k; every element sharing that vertex sees the change.
        /// </summary>
        public void SetVertex(int k, IVertex vertex)
        {
            Vertices[CurrentIndices[k]] = vertex;
        }

        #endregion

        /// <summary>
        /// Average of all vertex positions.
        /// </summary>
        public override Vector3 Center
        {
            get { return GetCenter(Vertices); }
        }

        public override Type PreferredVertexType
        {
            get { return GetVertexType(Vertices); }
        }

        #region Xml

        /// <summary>
        /// Reads the "Vertices" element (vertex array) and the "Indices" element, which holds one
        /// "Subset" element per index set with its indices separated by spaces.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            if (reader["type"] != GetType().Name)
                throw new ArgumentException("IGeometry:ReadXML - wrong xml node type!");
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    if (reader.Name == "Vertices")
                    {
                        Vertices = VertexFactory.ReadFromXml(reader);
                    }
                    else if (reader.Name == "Indices")
                    {
                        List<int[]> sets = new List<int[]>();
                        if (!reader.IsEmptyElement)
                        {
                            while (reader.Read())
                            {
                                if (reader.IsStartElement("Subset"))
                                    sets.Add(ParseIndices(reader.ReadString()));
                                else
                                    break;
                            }
                        }
                        Indices = sets.ToArray();
                        CurrentSubset = 0;
                    }
                }
                else
                    break;
            }
        }

        static int[] ParseIndices(string text)
        {
            string[] parts = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            int[] indices = new int[parts.Length];
            for (int i = 0; i < parts.Length; i++)
                indices[i] = int.Parse(parts[i], CultureInfo.InvariantCulture);
            return indices;
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("type", GetType().Name);
            writer.WriteStartElement("Vertices");
            Vertices.WriteXml(writer);
            writer.WriteEndElement();
            writer.WriteStartElement("Indices");
            foreach (int[] set in Indices)
            {
                string[] parts = new string[set.Length];
                for (int i = 0; i < set.Length; i++)
                    parts[i] = set[i].ToString(CultureInfo.InvariantCulture);
                writer.WriteElementString("Subset", string.Join(" ", parts));
            }
            writer.WriteEndElement();
        }

        #endregion
    }
}
