/*
 * Stores a vertex as a position plus a ColorByte color and exposes both through IVertex; the
 * interface's normal and texture coordinate are fixed values that writes do not change. The struct
 * also acts as a factory for new vertices and typed arrays, and it reads and writes itself as XML
 * child elements named Position and Color.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
namespace VisiMath
{
	/// <summary>
	/// a vertex with a color and Position
	/// </summary>
	[Serializable()]
	public struct ColoredVertex : IVertex
	{
		/// <summary>
		/// The position.
		/// </summary>
		[VertexElement(VertexElementUsage.Position)]

		public Vector3 position;


		/// <summary>
		/// The color.
		/// </summary>
		[VertexElement(VertexElementUsage.Color)]

		public ColorByte color;
	
		public ColoredVertex (Vector3 pos,ColorByte col)
		{
				position = pos;
				color = col;
		}

		public ColoredVertex (Vector3 pos) : this (pos,ColorByte.White) {

		}


		#region IColoredVertex Members

		public Vector3 Position {
				get { return position; }
				set { position = value; }
		}

		/// <summary>
		/// Always reports UnitX and drops any assigned normal, since no normal is stored.
		/// </summary>
		public Vector3 Normal {
			get {
				return Vector3.UnitX;
			}
			set {
			}
		}

		public ColorByte Color {
				get { return color; }
				set { color = value; }
		}
		#endregion
		#region IVertex Members

		public Vector2 TexCoord2 {
			get {
				return new Vector2 ();
			}
			set {
			}
		}
		#endregion
		#region IVertex Members

		
		/// <summary>
		/// Returns the default struct, so its color is the default ColorByte value rather than the
		/// white that CreateNew(pos) gives.
		/// </summary>
		public IVertex CreateNew ()
		{
			return (IVertex)new ColoredVertex ();
		}
		
		public IVertex CreateNew (Vector3 pos)
		{
			return (IVertex)new ColoredVertex (pos);
		}
		
		public IVertexArray CreateArray (int count)
		{
			return new VertexArray<ColoredVertex> (count);
		}
		#endregion
		#region IXmlSerializable Members
		
		public XmlSchema GetSchema ()
		{
			return null;
		}
		
		public void ReadXml (XmlReader reader)
		{
			// Reads until the first node that is not a start element, filling Position or Color as
			// they appear.
			while (reader.Read ()) {
				if (reader.IsStartElement ()) {
					if (reader.Name == "Position") {
						position.ReadXml (reader);
					}else
					if (reader.Name == "Color") {
						color.ReadXml (reader);
					}
				} else
					return;
			}
		}
		
		public void WriteXml (XmlWriter writer)
		{
			position.WriteXml (writer, "Position");
			color.WriteXml (writer, "Color", false);	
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
