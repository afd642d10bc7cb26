using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;


namespace VisiMath
{
	/// <summary>
	/// Structure describing the vertex point in 3D space with normal, and full float resolution color specification
	/// </summary>
	[Serializable]
	public struct ColoredNormalVertex : IVertex, IXmlSerializable
	{
        /// <summary>
        /// vertex position in 3D space
        /// </summary>
		[VertexElement(VertexElementUsage.Position)]
		public Vector3 position;
        /// <summary>
        /// normal at the current vertex position
        /// </summary>
		[VertexElement(VertexElementUsage.Normal)]
		public Vector3 normal;
        /// <summary>
        /// color at this vertex position
        /// </summary>
		[VertexElement(VertexElementUsage.Color)]
        public ColorByte color;

        /// <summary>
        /// Constructor for ColoredVertex, only position
        /// </summary>
        /// <param name="pos">point position</param>
		public ColoredNormalVertex(Vector3 pos)
		{
			// Only the position is supplied, so the normal defaults to +Z and the color to white;
			// the vertex then has a usable normal and color before any lighting pass sets them.
			position = pos;
			normal = Vector3.UnitZ;
            color = ColorByte.White;
		}

        /// <summary>
        /// Constructor for ColoredVertex
        /// </summary>
        /// <param name="pos">point position</param>
        /// <param name="norm">normal at the position</param>
        /// <param name="col">color at the position</param>
		public ColoredNormalVertex(Vector3 pos, Vector3 norm, ColorByte col)
		{
			position = pos;
			normal = norm;
			color = col;
		}

        /// <summary>
        /// Position of the vertex
        /// </summary>
		public Vector3 Position
		{
			get { return position; }
			set { position = value; }
		}

        /// <summary>
        /// Normal at the point position
        /// </summary>
		public Vector3 Normal
		{
			get { return normal; }
			set { normal = value; }
		}

        /// <summary>
        /// Color at the point position
        /// </summary>
		public ColorByte Color
		{
			get { return color; }
			set { color = value; }
		}

        /// <summary>
        /// Texture coordinates at the vertex point, not supported !
        /// </summary>
		public Vector2 TexCoord2
		{
			// This layout stores no texture coordinates, so the getter always returns zero and the
			// setter drops the value. Callers should check for TexCoord support before relying on
			// it.
			get { return Vector2.Zero; }
			set { }
		}

		/// <summary>
		/// Create new empty vertex
		/// </summary>
		/// <returns>a vertex that is implicitly convertible to IVertex</returns>
		public IVertex CreateNew()
		{
			// The parameterless struct constructor zeroes every field, so the normal here is the
			// zero vector, not the +Z that the position-only constructor gives.
			return new ColoredNormalVertex();
		}

		/// <summary>
		/// Create new vertex at position
		/// </summary>
		/// <param name="pos">position</param>
		/// <returns>a vertex that is implicitly convertible to IVertex</returns>
		public IVertex CreateNew(Vector3 pos)
		{
			return new ColoredNormalVertex(pos);
		}

		/// <summary>
		/// Create array of colored vertices where all constituve members are already created
		/// </summary>
		/// <param name="count">number of vertices</param>
		/// <returns>array of colored vertices, that is implicitly convertible to IVertexArray</returns>
		public IVertexArray CreateArray(int count)
		{
			return new VertexArray<ColoredNormalVertex>(count);
		}

        #region IXmlSerializable Members

        /// <summary>
        /// XML Schema definition describing the vertex format
        /// </summary>
        /// <returns>Schema</returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reading from XML
        /// </summary>
        /// <param name="reader">reader</param>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            // ReadXml stops at the first node that is not a start element, which is normally the
            // closing tag of the wrapping element. Child elements with unknown names are passed
            // over without error.
            while (reader.Read())
            {
                if (!reader.IsStartElement())
                    return;
                if (reader.Name == "Position")
                    position.ReadXml(reader);
                else if (reader.Name == "Normal")
                    normal.ReadXml(reader);
                else if (reader.Name == "Color")
                    color.ReadXml(reader);
            }
        }

        /// <summary>
        /// Writing to the XML
        /// </summary>
        /// <param name="writer">writer</param>
        public void WriteXml(XmlWriter writer)
        {
            // The element names written here must match the names checked in ReadXml, or a saved
            // vertex will not load back.
            position.WriteXml(writer, "Position");
            normal.WriteXml(writer, "Normal");
            // ColorByte.WriteXml takes an extra boolean flag; keep it the same in every vertex
            // layout so that colors are written in one format.
            color.WriteXml(writer, "Color", false);
        }

        /// <summary>
        /// Writing to the XML
        /// </summary>
        /// <param name="writer">writer</param>
        /// <param name="rootname">custom element's name</param>
        public void WriteXml(XmlWriter writer, string rootname)
        {
            // This wraps the fields in a caller-named element. ReadXml expects the reader to sit
            // on such a wrapper, then reads the children until the wrapper closes.
            writer.WriteStartElement(rootname);
            WriteXml(writer);
            writer.WriteEndElement();
        }
        #endregion
    }

}
