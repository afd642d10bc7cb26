/*
 * Keeps index buffers under string keys. It adds creation from an index array and binding by key
 * on top of the abstract creation and binding calls that subclasses implement.
 */
using System;

namespace VisimBox.Renderer
{
public abstract class IndexBufferManager:Resources.AbstractResMan<IIndexBuffer>
{
    protected IndexBufferManager() { }
    public abstract IIndexBuffer CreateBuffer(int[] indices, Resources.ResourceUsage usage = Resources.ResourceUsage.Static);

    public abstract void BindBuffer(IIndexBuffer vb);
    public abstract void UnBindBuffer();

    public override void Add(string key, IIndexBuffer value)
    {
        base.Add(key, value);
    }
    //
    //Create and Add combined
    //
    public virtual void Add(string key, int[] indices, Resources.ResourceUsage usage = Resources.ResourceUsage.Static)
    {
        IIndexBuffer newbuff = CreateBuffer(indices, usage);
        this.Add(key, newbuff);
    }

    /// <summary>
    /// An unknown name is only logged, and nothing is bound in that case.
    /// </summary>
    public virtual void BindBuffer(string name)
    {
        if (!resources.ContainsKey(name))
        {
            Console.DebugLine(string.Format("IndexBuffer {0} not found", name));
            return;
        }

        BindBuffer(this[name]);
    }
}
}
