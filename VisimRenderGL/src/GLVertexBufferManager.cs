/*
 * Adapts the vertex buffer manager to OpenGL: binding goes through GLVertexBuffer, unbinding
 * clears the array buffer target, and creation wraps construction errors.
 */
using System;
using VisimBox.Renderer;
using VisiMath;
using VisimBox;
using OpenTK.Graphics.OpenGL;
using VisimBox.Resources;

namespace VisimRenderGL
{
    class GLVertexBufferManager:VertexBufferManager
    {
        public override void BindBuffer(IVertexBuffer vb)
        {
            // Buffers of another kind are only logged and left unbound.
            if (!(vb is GLVertexBuffer))
            {
                VisimBox.Console.DebugLine("Vertex buffer is not GL vbo!");
                return;
            }

            GLVertexBuffer glb = vb as GLVertexBuffer;
            glb.BindBuffer();
        }

        public override void UnBindBuffer()
        {
            // Binding 0 clears the array buffer target whichever buffer was bound there.
            GL.BindBuffer(BufferTarget.ArrayBuffer, 0);
        }

        public override IVertexBuffer CreateBuffer(IVertexArray varray, ResourceUsage usage = ResourceUsage.Static)
        {
            IVertexBuffer rb;
            try
            {
                rb = new GLVertexBuffer(varray, false, usage);
            }
            catch (Exception e)
            {
                // Any construction failure is rethrown as ArgumentException, with the original as
                // its inner exception.
                throw new ArgumentException("Can't create vertex buffer!", e);
            }
            return rb;
        }
    }
}
