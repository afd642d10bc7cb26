/*
 * Specializes the hardware buffer for integer indices, reports its resource type as IndexBuffer,
 * and leaves binding to subclasses.
 */
using System.Collections.Generic;

namespace VisimBox.Renderer
{
public abstract class IndexBuffer:HWBuffer<int>,IIndexBuffer
{
    protected IndexBuffer(int count, bool cache, Resources.ResourceUsage usage):
        base(count, cache, usage){}

    /// <summary>
    /// The cast selects the collection constructor, so the indices are copied rather than kept as
    /// the cache.
    /// </summary>
    protected IndexBuffer(int[] indices, bool cache, Resources.ResourceUsage usage):
        base((ICollection<int>)indices, cache, usage) { }

    //
    //HW resource interface
    //
    public override Resources.ResourceType ResourceType { get { return Resources.ResourceType.IndexBuffer; } }

    //
    //Methods for external classes
    //
    public abstract void BindBuffer();
}
}
