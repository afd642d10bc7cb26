/*
 * Adapts the renderer's index buffer manager to OpenGL. CreateBuffer wraps construction of a
 * GLIndexBuffer and rethrows any failure as an ArgumentException that keeps the original as its
 * inner exception. BindBuffer forwards to the buffer's own bind, and UnBindBuffer clears the
 * element array binding.
 */
using System;
using VisimBox.Renderer;
using OpenTK.Graphics.OpenGL;
using VisimBox.Resources;

namespace VisimRenderGL
{
    class GLIndexManager: IndexBufferManager
    {
        public override IIndexBuffer CreateBuffer(int[] indices, ResourceUsage usage = ResourceUsage.Static)
        {
            try
            {
                GLIndexBuffer buffer = new GLIndexBuffer(indices, false, usage);
                return buffer;
            }
            catch (Exception exc)
            {
                throw new ArgumentException("Can't create vertex buffer!", exc);
            }
        }

		
        public override void BindBuffer(IIndexBuffer vb)
        {
            // A buffer from another backend is only reported on the debug console and left
            // unbound; no exception is thrown.
            if (!(vb is GLIndexBuffer)) {
                VisimBox.Console.DebugLine("Index buffer is not GL ibo!");
            } else {
                GLIndexBuffer ibo = vb as GLIndexBuffer;
                ibo.BindBuffer();
            }
        }

        public override void UnBindBuffer()
        {
            GL.BindBuffer(BufferTarget.ElementArrayBuffer, 0);
        }
    }
}
