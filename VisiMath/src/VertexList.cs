/*
 * Stores vertices of one type T as a List<T> and exposes them through IVertexArray, with
 * per-attribute indexers, an IVertex indexer and enumerator, and a raw pointer. GetPointer builds
 * a VertexArray from the list and keeps it in a field until FreePointer, Dispose or the next
 * GetPointer disposes it. WriteXml tags its output with T's type name, and ReadXml rejects any
 * other name.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using VisiMath;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace VisiMath
{
    /// <summary>
    ///  VertexList can hold vertices of any type deriving from IVertex. IVertexArray provides an interface to access vertex data as a raw data block.
    /// </summary>
    public class VertexList<T> : List<T>, IVertexArray<T>, IXmlSerializable where T : IVertex
    {
        
        VertexIndexerVec3 positions;
        VertexIndexerVec3 normals;
        VertexIndexerVec2 texcoords;
        VertexIndexerColorByte colors;

        /// <summary>
        /// The VertexArray built by the latest GetPointer; null when no pointer is out.
        /// </summary>
        VertexArray<T> array = null;

        #region Contructors

        public VertexList() 
        {
            ConstructIndexers();
        }
        public VertexList(int capacity) : base(capacity) 
        {
            ConstructIndexers();
        }
        public VertexList(IEnumerable<T> verarray) : base(verarray) 
        {
            ConstructIndexers();
        }

        /// <summary>
        /// Every constructor calls this; a new constructor that skips it leaves the four indexer
        /// properties null.
        /// </summary>
        protected void ConstructIndexers()
        {
            positions = new VertexIndexerVec3(this, VertexElementUsage.Position);
            normals = new VertexIndexerVec3(this, VertexElementUsage.Normal);
            texcoords = new VertexIndexerVec2(this, VertexElementUsage.TexCoord);
            colors = new VertexIndexerColorByte(this, VertexElementUsage.Color);
        }

        #endregion

        #region IVertexArray<T> Members


        public VertexIndexerVec3 Positions { get { return positions; } }
        public VertexIndexerVec3 Normals { get { return normals; } }
        public VertexIndexerVec2 TexCoords { get { return texcoords; } }
        public VertexIndexerColorByte Colors { get { return colors; } }

        /// <summary>
        /// Hides List&lt;T&gt;'s indexer, so through a VertexList&lt;T&gt; reference it returns
        /// IVertex; the setter's cast throws InvalidCastException for a vertex of another type.
        /// </summary>
        public new IVertex this[int index] { get { return base[index]; } set { base[index] = (T)value; } }

        public VertexDescriptor Descriptor
        {
            get { return VertexFactory.GetDescriptor(typeof(T)); }
        }

        public void AddArray(IVertexArray varray)
        {
            // Raising Capacity once by the source's count avoids repeated growth while appending;
            // CopyVertexArray converts the source to T first.
            Capacity += varray.Count;
            Type tp = typeof(T);
            VertexArray<T> cpy;
            VertexFactory.CopyVertexArray(varray, out cpy);
            for (int i = 0; i < cpy.Count; i++)
                base.Add((T)cpy[i]);
        }
        public VertexArray<T> ToVertexArray()
        {
            VertexArray<T> varray = new VertexArray<T>(this);
            return varray;
        }

        #endregion

        #region IEnumerable<IVertex> Members

        /// <summary>
        /// Hides List&lt;T&gt;'s enumerator, so foreach over a VertexList&lt;T&gt; variable yields
        /// IVertex values through the indexer above.
        /// </summary>
        public new IEnumerator<IVertex> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return this[i];
        }

        #endregion

        #region IPinnableData Members

        public bool IsPinnable
        {
            get { return false; }
        }

        public IntPtr GetPointer()
        {
            // Disposing the previous array first means only the latest pointer stays valid.
            if (array != null)
                FreePointer();
            array = ToVertexArray();
            return array.GetPointer();
        }

        public void FreePointer()
        {
            if (array != null)
                array.Dispose();
            array = null;
        }

        public int GetSize()
        {
            // Assumes every vertex has the size of the first; with Count 0, this[0] throws
            // ArgumentOutOfRangeException.
            return Marshal.SizeOf(this[0]) * Count;
        }

        public int GetVertexSize()
        {
            return Marshal.SizeOf(this[0]);
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Only releases the GetPointer array; the list's vertices remain.
            FreePointer();
        }

        #endregion

        #region IVertexArray Members


        public IVertexArray GetCopy()
        {
            return ToVertexArray();
        }

        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // check whether we have a fitting format
            if (reader["VertexFormat"] != typeof(T).Name)
                throw new ArgumentException("VertexList: Cannot read different type of vertex from xml!");
            // The format check runs before Clear, so a mismatched document leaves the list
            // unchanged; it compares T's short type name, as WriteXml writes it.
            Clear();
            while (reader.Read())
            {
                // Each Vertex start element becomes a new T that reads itself. The first node that
                // isn't one, such as the parent's end tag, ends the loop.
                if (reader.IsStartElement("Vertex"))
                {
                    IVertex vertex = VertexFactory.CreateNewVertex(typeof(T));
                    vertex.ReadXml(reader);
                    Add((T)vertex);
                }
                else
                    break;
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("VertexFormat", typeof(T).Name);
            for (int i = 0; i < Count; i++)
                this[i].WriteXml(writer, "Vertex");
        }

        #endregion
    }
}
