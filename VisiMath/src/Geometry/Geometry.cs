using System;
using System.Xml;

namespace VisiMath.Geometry
{
    /// <summary>
    /// Geometry given directly by a vertex array, with no indices: points, lines, polylines,
    /// triangles and quads, singly or as lists.
    /// </summary>
    public abstract class Geometry : BaseGeometry
    {
        /// <summary>
        /// The vertices. For struct vertex types the indexer hands back copies, so a changed vertex
        /// must be written back to be stored.
        /// </summary>
        public IVertexArray Vertices { get; set; }

        #region Constructors

        /// <summary>
        /// No vertex array yet; the subclass sets Vertices.
        /// </summary>
        protected Geometry()
        {
        }

        protected Geometry(XmlReader reader)
            : base(reader)
        {
        }

        /// <summary>
        /// count vertices of the Vertex type, with +Z normals and white color.
        /// </summary>
        protected Geometry(int count)
            : this(typeof(Vertex), count)
        {
        }

        /// <summary>
        /// count new vertices of the given type at the origin.
        /// </summary>
        protected Geometry(Type VertexType, int count)
        {
            Vertices = CreateVertices(VertexType, count);
        }

        /// <summary>
        /// Keeps a reference to source, so changes to either are seen by both.
        /// </summary>
        protected Geometry(IVertexArray source)
        {
            Vertices = source;
        }

        /// <summary>
        /// Copies source into a new array of the given vertex type.
        /// </summary>
        protected Geometry(Type VertexType, IVertexArray source)
        {
            IVertexArray converted;
            VertexFactory.CopyVertexArray(VertexType, source, out converted);
            Vertices = converted;
        }

        #endregion

        public Vector3 GetPosition(int index)
        {
            return Vertices[index].Position;
        }

        public Vector3[] GetAllPositions()
        {
            Vector3[] positions = new Vector3[Vertices.Count];
            for (int i = 0; i < positions.Length; i++)
                positions[i] = Vertices[i].Position;
            return positions;
        }

        /// <summary>
        /// Average of the vertex positions.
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
        /// Reads the vertex array from the "Vertices" child element, whose VertexFormat attribute
        /// names the vertex type.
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
                        Vertices = VertexFactory.ReadFromXml(reader);
                }
                else
                    break;
            }
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("type", GetType().Name);
            writer.WriteStartElement("Vertices");
            Vertices.WriteXml(writer);
            writer.WriteEndElement();
        }

        #endregion
    }
}
