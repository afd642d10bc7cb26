/*
 * Keeps vertex buffers by name. Derived classes create and bind them. Adding from a vertex array
 * creates the buffer first and stores it under the key. Binding by name looks the key up, and only
 * logs when it is missing.
 */
using System;

using VisiMath;

using VisimBox.Resources;

namespace VisimBox.Renderer
{
    public abstract class VertexBufferManager : AbstractResMan<IVertexBuffer>
    {
        public abstract IVertexBuffer CreateBuffer(IVertexArray varray, 
            ResourceUsage usage = ResourceUsage.Static);
        public abstract void BindBuffer(IVertexBuffer vb);
        public abstract void UnBindBuffer();
        #region basic man voodoo
        public override void Add(string key, IVertexBuffer value)
        {
            base.Add(key, value);
        }

        public virtual void Add(string key, IVertexArray vertexarray,
            ResourceUsage usage = ResourceUsage.Static)
        {
            IVertexBuffer vertexbuff = CreateBuffer(vertexarray, usage);
            base.Add(key, vertexbuff);
        }
        #endregion
        public virtual void BindBuffer(string name)
        {
            if (!resources.ContainsKey(name))
            {
                Console.DebugLine(string.Format("VertexBuffer {0} not found", name));
                return;
            }
            BindBuffer(this[name]);
        }
    }
}
