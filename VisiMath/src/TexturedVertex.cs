using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace VisiMath
{
	/// <summary>
	/// Structure describing vertex in 3D space, with normal, texture coordinates, no color
	/// </summary>
	[Serializable]
	public struct TexturedVertex : IVertex, IXmlSerializable
	{
        /// <summary>
        /// vertex position in 3D space
        /// </summary>
		[VertexElement(VertexElementUsage.Position)]
		public Vector3 position;
        /// <summary>
        /// normal at the vertex position
        /// </summary>
		[VertexElement(VertexElementUsage.Normal)]
		public Vector3 normal;
        /// <summary>
        /// texture coordinates at the vertex position
        /// </summary>
		[VertexElement(VertexElementUsage.TexCoord)]
		public Vector2 texCoord;

        /// <summary>
        /// Constructor with vertex position
        /// </summary>
        /// <param name="pos">vertex position</param>
        public TexturedVertex(Vector3 pos) : this(pos, Vector3.UnitZ, Vector2.Zero) { }

        /// <summary>
        /// Constructor with vertex element definitions
        /// </summary>
        /// <param name="pos">vertex position</param>
        /// <param name="norm">vertex normal</param>
        /// <param name="tex">vertex texture coordinates</param>
        public TexturedVertex(Vector3 pos, Vector3 norm, Vector2 tex)
        {
            position = pos;
            normal = norm;
            // This layout carries no color field; the Color property only exposes a fixed white.
            texCoord = tex;
        }

        /// <summary>
        /// Constreuctor with vertex elements, for use when constructing coordinates from other vertices to avoid copying
        /// </summary>
        /// <param name="pos">reference to vertex position</param>
        /// <param name="norm">reference to vertex normal</param>
        /// <param name="texc">reference to vertex texture coordinates</param>
        public TexturedVertex(ref Vector3 pos, ref Vector3 norm, ref Vector2 texc)
        {
            // The ref parameters avoid copying the structs on the call, but the values are still
            // copied into the fields. Later changes to the source vectors do not reach this
            // vertex.
            position = pos;
            normal = norm;
            texCoord = texc;
        }

        /// <summary>
        /// Position of this vertex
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
        /// Color at the point position. Defaults to White. Not in use in this kind of vertex.
        /// </summary>
		public ColorByte Color
		{
			// Color is always white and writes are thrown away, so any color assigned to this
			// vertex is lost.
			get { return ColorByte.White; }
			set { }
		}

        /// <summary>
        /// Texture coordinates at this point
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
            // A default struct has a zero normal and zero UV, unlike TexturedVertex(pos), which
            // sets the normal to +Z.
            return new TexturedVertex();
		}

		/// <summary>
		/// Create new vertex at position
		/// </summary>
		/// <param name="pos">position</param>
		/// <returns>a vertex that is implicitly convertible to IVertex</returns>
		public IVertex CreateNew(Vector3 pos)
		{
            return new TexturedVertex(pos);
		}

		/// <summary>
		/// Create array of vertices where all constituve members are already created
		/// </summary>
		/// <param name="count">number of vertices</param>
		/// <returns>vertex array, implicitly convertible to a more generic IVertexArray</returns>
		public IVertexArray CreateArray(int count)
		{
            return new VertexArray<TexturedVertex>(count);
		}

        #region IXmlSerializable Members

        /// <summary>
        /// XML Schema definition describing vertex format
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
            // The read loop ends on the first non-start node, which should be the end of the
            // wrapping element. Only Position, Normal and UV are recognised.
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
            }
        }

        /// <summary>
        /// Writing to the XML
        /// </summary>
        /// <param name="writer">writer</param>
        public void WriteXml(XmlWriter writer)
        {
            // The tag names, including "UV" for texture coordinates, must stay in step with
            // ReadXml and with the other vertex layouts.
            position.WriteXml(writer, "Position");
            normal.WriteXml(writer, "Normal");
            texCoord.WriteXml(writer, "UV");
        }

        /// <summary>
        /// Writing to the XML
        /// </summary>
        /// <param name="writer">writer</param>
        /// <param name="rootname">element's name</param>
        public void WriteXml(XmlWriter writer, string rootname)
        {
            writer.WriteStartElement(rootname);
            WriteXml(writer);
            writer.WriteEndElement();
        }
        #endregion
        
    }
}
