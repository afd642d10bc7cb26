/*
 * Holds vertices of type T in a plain array and lets other code reach them as IVertex through
 * indexers, enumeration and per-attribute indexer objects. GetPointer pins that array in memory so
 * its address can be handed to native code; the pin lasts until FreePointer or Dispose. WriteXml
 * writes a VertexFormat attribute followed by one Vertex element per entry, and ReadXml checks
 * that attribute and then replaces the whole array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace VisiMath
{
	/// <summary>
	/// VertexArray is wrapping vertex array into class,so that it can be
	/// accessed by VisiMath primitives without knowledge of type
	/// </summary>
	 public class VertexArray<T>: IVertexArray<T>, IVertexArray, IEnumerable<IVertex>, IXmlSerializable, IDisposable where T:IVertex
	{
		public T[] Vertices;

		/// <summary>
		/// Called by both public constructors; the private parameterless constructor leaves these
		/// indexers and Vertices null.
		/// </summary>
		protected void ConstructIndexers()
		{
			positions=new VertexIndexerVec3(this,VertexElementUsage.Position);
			normals=new VertexIndexerVec3(this,VertexElementUsage.Normal);
			texcoords=new VertexIndexerVec2(this,VertexElementUsage.TexCoord);
			colors=new VertexIndexerColorByte(this,VertexElementUsage.Color);
		}
		private VertexArray(){
		}
		public VertexArray(int capacity){
			Vertices=new T[capacity];
			ConstructIndexers();
		}
		public VertexArray(IEnumerable<T> verarray)
		{
			// The sequence is enumerated once and copied into a new array sized to its count.
			Vertices=verarray.ToArray();
			ConstructIndexers();
		}
		VertexIndexerVec3 positions;
		public VertexIndexerVec3 Positions {get{ return positions;}}
		VertexIndexerVec3 normals;
		public VertexIndexerVec3 Normals {get{ return normals;}}
		VertexIndexerVec2 texcoords;
		public VertexIndexerVec2 TexCoords {get{ return texcoords;}}

		VertexIndexerColorByte colors;
		public VertexIndexerColorByte Colors {get{ return colors;}}

		public bool IsPinnable{
			get{
				return true;
			}
		}

		public class VAEnumerator : IEnumerator<IVertex>
		{
			VertexArray<T> parent;
			/// <summary>
			/// Starts before the first element, so the first MoveNext moves to 0. With 3 vertices
			/// MoveNext returns true for 0, 1 and 2 and false at 3; reading Current before the
			/// first MoveNext throws.
			/// </summary>
			int index=-1;

			VAEnumerator(){}
			public VAEnumerator(VertexArray<T> par)
			{
				parent=par;
			}
			public IVertex Current{
				get{
					return parent.Vertices[index];
				}
			}

			public void Dispose ()
			{
					
			}

			object IEnumerator.Current {get{return parent.Vertices[index];}}

			public bool MoveNext()
			{
				index++;
				if(index >= this.parent.Vertices.Length)
					return false;
				return true;
			}

			public void Reset()
			{
				index=-1;
			}
		}

		public IEnumerator<IVertex> GetEnumerator ()

		{
			return new VAEnumerator(this);
		}

		IEnumerator IEnumerable.GetEnumerator ()

		{
			// Enumerates the raw array, so entries come back as boxed T values.
			return this.Vertices.GetEnumerator();
		}

		public IVertex this [int index]{
			get{
				return Vertices[index];
			}
			set{
				// A vertex of a type other than T throws InvalidCastException.
				Vertices[index]=(T)value;
			}
		}
		public int Count {
			get {
				return Vertices.Length;
			}
		}

		public VertexDescriptor Descriptor {
			get {
				return VertexFactory.GetDescriptor (typeof(T));
			}
		}
		GCHandle gch;
		bool pinned=false;

		/// <summary>
		/// The first call allocates a pinned handle on the current Vertices array; later calls
		/// return the same address until FreePointer releases the handle.
		/// </summary>
		public System.IntPtr GetPointer ()
		{
			if (!typeof(T).IsValueType) {
				throw new ArgumentException ("Vertex in VertexArray is not a structure, can't get native pointer!");
			}
			if (pinned)
				return gch.AddrOfPinnedObject ();
			else {
				gch = GCHandle.Alloc (this.Vertices, GCHandleType.Pinned);
				pinned=true;
				return gch.AddrOfPinnedObject ();
			}
		}

		public void FreePointer ()
		{
			if (pinned) {
				gch.Free ();
				pinned = false;
			}
		}

		public int GetSize ()
		{
			// Multiplies the marshalled size of the first vertex by the count, for example 24
			// bytes times 100 vertices gives 2400; an empty array throws here.
			return Marshal.SizeOf(Vertices[0])*Vertices.Length;
		}



		public int GetVertexSize ()
		{
			return Marshal.SizeOf(Vertices[0]);
		}

		public void Dispose ()
		{
			FreePointer ();
		}

		public IVertexArray GetCopy ()
		{
			// Copies through the IVertex indexer, so struct vertices are copied by value into the
			// new array.
			IVertexArray newar = new VertexArray<T> (this.Count);
			for (int i = 0; i < this.Count; i++) {
				newar [i] = this [i];
			}
			return newar;
		}

		public XmlSchema GetSchema ()
		{
			return null;
		}
		public void ReadXml (System.Xml.XmlReader reader)
		{
			// The attribute must equal T's simple type name; reading stops at the first node that
			// is not a Vertex start element.
			if (reader ["VertexFormat"] != typeof(T).Name)
				throw new ArgumentException ("VertexArray: Cannot read different type of vertex from xml!");
			List<T> vl=new List<T>(100);
			while(reader.Read())
			{
				if(reader.IsStartElement("Vertex"))
				{
					IVertex v=VertexFactory.CreateNewVertex(typeof(T));
					v.ReadXml(reader);
					vl.Add((T)v);
				}
				else	
				{
					break;
				}
			}
			// Replaces the whole array and releases any existing pin on the old one.
			FreePointer ();
			this.Vertices=vl.ToArray();
		}

		public void WriteXml (System.Xml.XmlWriter writer)
		{
			writer.WriteAttributeString("VertexFormat",typeof(T).Name.ToString());
			for(int i=0;i<Vertices.Length;i++)
			{
				Vertices[i].WriteXml(writer,"Vertex");
			}
		}
	}
}
