/*
 * Turns a vertex array and an optional index array into a GLMesh, first converting the vertices to
 * a requested vertex type when their type differs.
 */
using System;
using VisimBox.Renderer.RenderObjects;
using VisimBox.Renderer;

namespace VisimRenderGL
{
    public class GLMeshManager : VisimBox.Renderer.MeshManager
    {
        public override Mesh Create(VisiMath.IVertexArray vertices, int[] indices, VisiMath.Geometry.PrimitiveTypes type, Type VertexType)
        {
            VisiMath.IVertexArray newvert = null;
            // The type check looks at the first vertex, so a non-null VertexType needs at least
            // one vertex; a matching or null type reuses the array as is.
            if (VertexType != null && vertices[0].GetType() != VertexType)
            {
                VisiMath.VertexFactory.CopyVertexArray(VertexType, vertices, out newvert);
            }
            else
                newvert = vertices;

            // Create vertex buffer
            IVertexBuffer vbufout = new GLVertexBuffer(newvert);

            // Create index buffer if needed
            IIndexBuffer ibufout = null;
            // Null indices give a mesh without an index buffer, which GLMesh draws non-indexed.
            if (indices != null)
                ibufout = new GLIndexBuffer(indices);

            // Create mesh
            Mesh outmesh = new GLMesh(vbufout, ibufout, type);

            return outmesh;
        }
    }
}
