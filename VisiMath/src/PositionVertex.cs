/*
 * Stores only a position and fills the rest of IVertex with fixed values: a zero normal, a white
 * color and a zero texture coordinate, whose setters change nothing. It creates vertices and
 * arrays of its own kind and reads and writes a single Position child element in XML.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
namespace VisiMath
{
	/// <summary>
	/// a vertex with only a position, also can be used as a point
	/// </summary>
	[Serializable()]
	public struct PositionVertex : IVertex
	{
		/// <summary>
		/// The position.
		/// </summary>
		[VertexElement(VertexElementUsage.Position)]

		public Vector3 position;

		public PositionVertex (Vector3 pos)
		{
			position = pos;

		}

		/// <summary>
		/// Gives the same result as the by-value constructor; only the way the argument is passed
		/// differs.
		/// </summary>
		public PositionVertex (ref Vector3 pos)
		{
			position = pos;
		}

		public PositionVertex (float x, float y, float z)
		{
			position = new Vector3 (x, y, z);
		}

		#region IColoredVertex Members

		public Vector3 Position {
			get { return position; }
			set { position = value; }
		}

		/// <summary>
		/// Reports the zero vector rather than a unit normal and discards any assigned normal.
		/// </summary>
		public Vector3 Normal {
			get {
				return new Vector3 ();
			}
			set {
			}
		}

		public ColorByte Color {
			get { return ColorByte.White; }
			set { }
		}

		public Vector2 TexCoord2 {
			get {
				return new Vector2 ();
			}
			set {
			}
		}
		#endregion
		#region IVertex Members

		public IVertex CreateNew ()
		{
			return (IVertex)new PositionVertex ();
		}

		public IVertex CreateNew (Vector3 pos)
		{
			return (IVertex)new PositionVertex (pos);
		}

		public IVertexArray CreateArray (int count)
		{
			return new VertexArray<PositionVertex> (count);
		}
		#endregion
		#region IXmlSerializable Members

		public XmlSchema GetSchema ()
		{
			return null;
		}

		public void ReadXml (XmlReader reader)
		{
			// Reads until the first node that is not a start element; only a Position child is
			// used.
			while (reader.Read ()) {
				if (reader.IsStartElement ()) {
					if (reader.Name == "Position") {
						position.ReadXml (reader);
					}

				} else
					return;
			}
		}
		
		public void WriteXml (XmlWriter writer)
		{
			position.WriteXml (writer, "Position");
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
