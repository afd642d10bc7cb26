/*
 * Builds a mesh that accepts only OpenGL vertex and index buffers and draws through the render
 * context, indexed when an index buffer is present.
 */
using System;
using VisimBox.Renderer.RenderObjects;
using VisimBox.Renderer;
using OpenTK.Graphics.OpenGL;
using VisimBox;

namespace VisimRenderGL
{
    internal class GLMesh : Mesh
    {
        protected uint InternalID = 0;

        public GLMesh(IVertexBuffer vert, IIndexBuffer ind, VisiMath.Geometry.PrimitiveTypes type):
            base(vert, ind, type)
        {
            // The base constructor has already run with the buffers when these checks throw; a
            // null index buffer is allowed and means non-indexed drawing.
            if (vert == null)
                throw new ArgumentException("Can't create mesh with null vertices");
            if (!(vert is GLVertexBuffer))
                throw new ArgumentException("Can't create mesh with nonGL vertex buffer");
            if (!(ind == null || ind is GLIndexBuffer))
                throw new ArgumentException("Can't create mesh with nonGL index buffer");
        }

        public override void Render(IRenderContext irc)
        {
            if (Indices == null)
            {
                irc.RenderVertexBuffer(this.Vertices, this.PrimitiveType);
            }
            else
            {
                irc.RenderIndexedMesh(this.Vertices, Indices, this.PrimitiveType);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // A vertex array object name is deleted only when InternalID is nonzero, after the
            // base class has disposed.
            if (InternalID != 0)
            {
                GL.DeleteVertexArrays(1, ref InternalID);
                InternalID = 0;
            }
        }
    }
}
