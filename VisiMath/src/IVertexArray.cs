using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace VisiMath
{
    /// <summary>
    /// Vertex array seen without knowledge of its vertex type. Vertices come back as IVertex; for
    /// struct vertex types that is a boxed copy, so a changed vertex must be written back through
    /// the indexer to be stored.
    /// </summary>
    public interface IVertexArray : IEnumerable<IVertex>, IXmlSerializable
    {
        /// <summary>
        /// The setter throws InvalidCastException when the vertex is not of the array's vertex type.
        /// </summary>
        IVertex this[int index] { get; set; }

        int Count { get; }

        /// <summary>
        /// Layout of one vertex: element offsets, formats and usages.
        /// </summary>
        VertexDescriptor Descriptor { get; }

        IVertexArray GetCopy();

        /// <summary>
        /// True when GetPointer pins the array's own storage; false when it hands out a pointer
        /// into a separate copy.
        /// </summary>
        bool IsPinnable { get; }

        /// <summary>
        /// Native address of the vertex data, valid until FreePointer.
        /// </summary>
        IntPtr GetPointer();

        void FreePointer();

        /// <summary>
        /// Size of all vertices in bytes.
        /// </summary>
        int GetSize();
    }

    /// <summary>
    /// Vertex array of one known vertex type.
    /// </summary>
    public interface IVertexArray<T> : IVertexArray where T : IVertex
    {
    }
}
