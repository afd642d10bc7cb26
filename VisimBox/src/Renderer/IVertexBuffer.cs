using System;
using VisiMath;

using VisimBox.Resources;

namespace VisimBox.Renderer
{
    /// <summary>
    /// A hardware vertex buffer; its descriptor gives the vertex layout that BindBuffer exposes.
    /// </summary>
    public interface IVertexBuffer //the vertice are just single point typically implemented with VBO
        : IHWBuffer<IVertex> 
    {
        VertexDescriptor Descriptor { get; }
        /// <summary>
        /// Bind the Buffer to the renderer
        /// </summary>
        void BindBuffer();
    }
}
