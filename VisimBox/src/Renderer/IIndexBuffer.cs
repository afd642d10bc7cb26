using System;

using VisimBox.Resources;

namespace VisimBox.Renderer
{
    /// <summary>
    /// A hardware index buffer, the index counterpart of <see cref="IVertexBuffer"/>.
    /// </summary>
    public interface IIndexBuffer //the indices are just ints typically implemented with an element VBO
        : IHWBuffer<int>
    {
    }
}
