/*
 * Stores a vertex as a position and a normal and exposes it through IVertex, reporting white for
 * the color and a zero texture coordinate while ignoring writes to either. It creates vertices and
 * typed arrays of its own kind, and it reads and writes itself as XML children named Position and
 * Normal.
 */
using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
namespace VisiMath
{
	/// <summary>
	/// A vertex with a position and normal coordinates. no Uv coordinates
	/// </summary>
	[Serializable()]
	public struct NormalVertex : IVertex
	{
		/// <summary>
		/// The position.
		/// </summary>
		[VertexElement(VertexElementUsage.Position)]

		public Vector3 position;

		
		/// <summary>
		/// The normal.
		/// </summary>
		[VertexElement(VertexElementUsage.Normal)]

		public Vector3 normal;

		public NormalVertex (Vector3 pos, Vector3 norm) 
		{
			position = pos;
			normal = norm;
		}

		/// <summary>
		/// A vertex given only a position gets UnitZ as its normal.
		/// </summary>
		public NormalVertex (Vector3 pos) {
			position = pos;
			normal = Vector3.UnitZ;
		}

		#region IColoredVertex Members


		public Vector3 Position {
			get { return position; }
			set { position = value; }
		}

		public Vector3 Normal {
			get { return normal; }
			set { normal = value; }
			
		}

		public ColorByte Color {
			get { return ColorByte.White; }
			set { }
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
		/// Returns the default struct, whose normal is the zero vector rather than the UnitZ that
		/// CreateNew(pos) gives.
		/// </summary>
		public IVertex CreateNew ()
		{
			return (IVertex)new NormalVertex ();
		}
		
		public IVertex CreateNew (Vector3 pos)
		{
			return (IVertex)new NormalVertex (pos);
		}
		
		public IVertexArray CreateArray (int count)
		{
			return new VertexArray<NormalVertex> (count);
		}
		#endregion
		#region IXmlSerializable Members
		
		public XmlSchema GetSchema ()
		{
			return null;
		}
		
		public void ReadXml (XmlReader reader)
		{
			// Reads until the first node that is not a start element, normally the enclosing end
			// element, filling Position or Normal as they appear.
			while (reader.Read ()) {
				if (reader.IsStartElement ()) {
					if (reader.Name == "Position") {
						position.ReadXml (reader);
					}else
					if (reader.Name == "Normal") {
						normal.ReadXml (reader);
					}
				} else
					return;
			}
		}
		
		public void WriteXml (XmlWriter writer)
		{
			position.WriteXml (writer, "Position");
			normal.WriteXml (writer, "Normal");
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
