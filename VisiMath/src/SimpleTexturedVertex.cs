/*
 * Stores a vertex as a position plus one texture coordinate and exposes it through IVertex,
 * reporting UnitZ as the normal and white as the color while ignoring writes to both. It creates
 * vertices and arrays of its own kind, and it reads and writes XML children named Position and UV.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
namespace VisiMath
{
	/// <summary>
	/// a vertex with position and texture coordinates
	/// </summary>
	[Serializable()]
	public struct SimpleTexturedVertex : IVertex
	{
		/// <summary>
		/// The position.
		/// </summary>
		[VertexElement(VertexElementUsage.Position)]

		public Vector3 position;

		
		/// <summary>
		/// The tex coord.
		/// </summary>
		[VertexElement(VertexElementUsage.TexCoord)]

		public Vector2 texCoord;

		/// <summary>
		/// A vertex given only a position gets a zero texture coordinate.
		/// </summary>
		public SimpleTexturedVertex (Vector3 pos) : this (pos, new Vector2())
		{
		}

		public  SimpleTexturedVertex (Vector3 pos, Vector2 tex)
		{
			position = pos;
			texCoord = tex;

		}

		#region IColoredVertex Members

		public Vector3 Position {
			get { return position; }
			set { position = value; }
		}

		public Vector3 Normal {
			get {
				return Vector3.UnitZ;
			}
			set {
			}
		}

		public ColorByte Color {
			get { return ColorByte.White; }
			set { }
		}
		#endregion
		#region IVertex Members

		/// <summary>
		/// Maps the interface's TexCoord2 onto the texCoord field, the one field besides the
		/// position that this type keeps.
		/// </summary>
		public Vector2 TexCoord2 {
			get {
				return texCoord;
			}
			set {
				texCoord = value;
			}
		}
		#endregion
		#region IVertex Members
		
		public IVertex CreateNew ()
		{
			return (IVertex)new  SimpleTexturedVertex ();
		}
		
		public IVertex CreateNew (Vector3 pos)
		{
			return (IVertex)new SimpleTexturedVertex (pos);
		}
		
		public IVertexArray CreateArray (int count)
		{
			return new VertexArray<SimpleTexturedVertex> (count);
		}
		#endregion
		#region IXmlSerializable Members
		
		public XmlSchema GetSchema ()
		{
			return null;
		}
		
		public void ReadXml (XmlReader reader)
		{
			// Stops at the first node that is not a start element.
			while (reader.Read ()) {
				if (reader.IsStartElement ()) {
					if (reader.Name == "Position") {
						position.ReadXml (reader);
					}else
					if (reader.Name == "UV") {
						texCoord.ReadXml (reader);
					}

				} else
					return;
			}
		}
		
		public void WriteXml (XmlWriter writer)
		{

			position.WriteXml (writer, "Position");
			// The texture coordinate is stored under the element name UV, which ReadXml matches
			// when loading.
			texCoord.WriteXml (writer, "UV");
		}

		public void WriteXml (XmlWriter writer, string rootname)
		{
			writer.WriteStartElement (rootname);
			this.WriteXml (writer);
			writer.WriteEndElement ();
		}
		#endregion
		
	}
}
