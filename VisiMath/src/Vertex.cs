using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;


namespace VisiMath
{
	/// <summary>
	/// Structure describing one vertex, with position, normal, color and texture coordinates
	/// </summary>
	[Serializable]
	public struct Vertex : IVertex, IXmlSerializable
	{
		/// <summary>
		/// The VertexElement attributes mark which elements this layout supports. The vertex
		/// factory's HasNormal, HasColor and HasTexCoord checks depend on them.
		/// </summary>
		[VertexElement(VertexElementUsage.Position)]
		public Vector3 position;
		[VertexElement(VertexElementUsage.Normal)]
		public Vector3 normal;
		[VertexElement(VertexElementUsage.Color)]
        public ColorByte color;
		[VertexElement(VertexElementUsage.TexCoord)]
		public Vector2 texCoord;

        /// <summary>
        /// Constructor that just initializes vertex in the specified 3D position
        /// </summary>
        /// <param name="pos">3D position of the vertex</param>
		public Vertex(Vector3 pos)
		{
			position = pos;
			// A position-only vertex gets a +Z normal, a white color and zero texture coordinates.
			normal = Vector3.UnitZ;
			color = ColorByte.White;
            texCoord = Vector2.Zero;
		}

        /// <summary>
        /// Constructor that defines all constituve vertex elements
        /// </summary>
        /// <param name="pos">3D position</param>
        /// <param name="norm">normal at the point</param>
        /// <param name="col">color at the point</param>
        /// <param name="tex">texture coordinates at the point, 2D</param>
		public Vertex(Vector3 pos, Vector3 norm, ColorByte col, Vector2 tex)
		{
			position = pos;
			normal = norm;
			color = col;
            texCoord = tex;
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
        /// 2D texture coordinates at the point position
        /// </summary>
		public Vector2 TexCoord2
		{
			get { return texCoord; }
			set { texCoord = value; }
		}

		/// <summary>
		/// Create new empty vertex
		/// </summary>
		/// <returns>a vertex that is implicitly convertible to IVertex</returns>
		public IVertex CreateNew()
		{
			// A default struct has every field zeroed, including the normal and the color, which
			// is not the same as Vertex(pos).
			return new Vertex();
		}

		/// <summary>
		/// Create new vertex at position
		/// </summary>
		/// <param name="pos">position</param>
		/// <returns>a vertex that is implicitly convertible to IVertex</returns>
		public IVertex CreateNew(Vector3 pos)
		{
			return new Vertex(pos);
		}

		/// <summary>
		/// Create array of vertices where all constituve members are already created
		/// </summary>
		/// <param name="count">number of vertices</param>
		/// <returns>vertex array, implicitly convertible to a more generic IVertexArray</returns>
		public IVertexArray CreateArray(int count)
		{
			return new VertexArray<Vertex>(count);
		}

        #region IXmlSerializable Members

        /// <summary>
        /// XML Schema definition describing the vertex format
        /// </summary>
        /// <returns>Schema, always returns null as we don't require XML namespace</returns>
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
            // The loop exits on the first non-start node. Children may appear in any order,
            // because each one is matched by name.
            while (reader.Read())
            {
                if (!reader.IsStartElement())
                    return;
                if (reader.Name == "Position")
                    position.ReadXml(reader);
                else if (reader.Name == "Normal")
                    normal.ReadXml(reader);
                else if (reader.Name == "UV")
                    texCoord.ReadXml(reader);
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
            // The write order here (Position, Normal, UV, Color) differs from the checks in
            // ReadXml; this works because reading matches by name, not by position.
            position.WriteXml(writer, "Position");
            normal.WriteXml(writer, "Normal");
            texCoord.WriteXml(writer, "UV");
            color.WriteXml(writer, "Color", false);
        }

        /// <summary>
        /// Writing to the XML
        /// </summary>
        /// <param name="writer">writer</param>
        /// <param name="rootname">custom element name</param>
        public void WriteXml(XmlWriter writer, string rootname)
        {
            writer.WriteStartElement(rootname);
            WriteXml(writer);
            writer.WriteEndElement();
        }
        #endregion
    }
}
