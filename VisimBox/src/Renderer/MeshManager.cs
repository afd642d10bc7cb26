/*
 * Turns geometry objects into renderable meshes and stores them by name in the inherited resource
 * table. Concrete subclasses supply only the raw vertex-and-index overload of Create. The typed
 * overloads map each geometry class to its primitive type, and the IGeometry overload picks one of
 * them: first by class, then by preferred primitive, then by trying conversions. Add wraps that
 * conversion and registers the result under a name that does not collide with existing entries.
 */
using System;
using VisiMath;
using VisiMath.Geometry;
using VisimBox.Renderer.RenderObjects;

namespace VisimBox.Renderer
{
    public abstract class MeshManager : VisimBox.Resources.AbstractResMan<Mesh>
    {
        /// <summary>
        /// requality is passed to Create as the required quality for any conversion the geometry
        /// needs.
        /// </summary>
        public Mesh Add(IGeometry geometry, string name = null, float requality = 1f)
        {
            Mesh mesh = Create(geometry, requality);
            // Conversion happens before naming, so a failed conversion registers nothing.
            if (mesh == null) throw new ArgumentException("Can't convert geometry to renderable type!");
            if (name == null) { name = "Geometry"; }
            string newName = name;
            int i = 0;
            // Suffixes count up from 0 until a free key is found. For example, with "Sphere" and
            // "Sphere0" already taken, the mesh is stored as "Sphere1".
            while (resources.ContainsKey(newName))
            {
                newName = string.Format("{0}{1}", name, i++);
            }

            Add(newName, mesh);
            return mesh;
        }

        public Mesh CreateNewSphere(Vector3 position, float radius, float quality = 0.5f)
        {
            Sphere sph = new Sphere(position, radius);
            // quality sets the sphere's tessellation. The indexed mesh then goes through Add,
            // which reaches the IndexedMesh overload through the class test in Create.
            IndexedMesh mesh = sph.ToIndexedMesh(quality);

            return Add(mesh, "Sphere");
        }

        /// <summary>
        /// The only abstract member: builds the mesh from raw vertices, optional indices (null for
        /// the non-indexed list types below) and the primitive type.
        /// </summary>
        public abstract Mesh Create(IVertexArray vertices, int[] indices, PrimitiveTypes type, Type VertexType = null);

        /// <summary>
        /// Each typed overload falls back to the geometry's preferred vertex type when none is
        /// given.
        /// </summary>
        public virtual Mesh Create(IndexedMesh geometry, Type VertexType = null)
        {
            if (VertexType == null) VertexType = geometry.PreferredVertexType;
            return Create(geometry.Vertices, geometry.CurrentIndices, PrimitiveTypes.IndexedTriangleList, VertexType);
        }

        public virtual Mesh Create(IndexedQuads geometry, Type VertexType = null)
        {
            if (VertexType == null) VertexType = geometry.PreferredVertexType;
            return Create(geometry.Vertices, geometry.CurrentIndices, PrimitiveTypes.IndexedQuadList, VertexType);
        }

        public virtual Mesh Create(IndexedLines geometry, Type VertexType = null)
        {
            if (VertexType == null) VertexType = geometry.PreferredVertexType;
            return Create(geometry.Vertices, geometry.CurrentIndices, PrimitiveTypes.IndexedLineList, VertexType);
        }

        public virtual Mesh Create(TriangleList geometry, Type VertexType = null)
        {
            if (VertexType == null) VertexType = geometry.PreferredVertexType;
            // List types carry no index array, so null is passed for the indices.
            return Create(geometry.Vertices, null, PrimitiveTypes.TriangleList, VertexType);
        }

        public virtual Mesh Create(QuadList geometry, Type VertexType = null)
        {
            if (VertexType == null) VertexType = geometry.PreferredVertexType;
            return Create(geometry.Vertices, null, PrimitiveTypes.QuadList, VertexType);
        }

        public virtual Mesh Create(LineList geometry, Type VertexType = null)
        {
            if (VertexType == null) VertexType = geometry.PreferredVertexType;
            return Create(geometry.Vertices, null, PrimitiveTypes.LineList, VertexType);
        }

        public virtual Mesh Create(Point3DList geometry, Type VertexType = null)
        {
            if (VertexType == null) VertexType = geometry.PreferredVertexType;
            return Create(geometry.Vertices, null, PrimitiveTypes.PointList, VertexType);
        }

        public virtual Mesh Create(IGeometry geometry, float requiredQuality = 1f, Type VertexType = null)
        {
            // The vertex type is settled once here and passed on to every conversion below.
            PrimitiveTypes primitiveType = geometry.PreferredPrimitive;
            if (VertexType == null) VertexType = geometry.PreferredVertexType;
            // Only these three classes are matched directly; every other geometry is routed by its
            // preferred primitive.
            if (geometry is IndexedMesh) return Create(geometry as IndexedMesh, VertexType);
            if (geometry is IndexedQuads) return Create(geometry as IndexedQuads, VertexType);
            if (geometry is TriangleList) return Create(geometry as TriangleList, VertexType);

            switch (primitiveType)
            {
                case PrimitiveTypes.IndexedTriangleList: return Create(geometry.ToIndexedMesh(VertexType, requiredQuality), VertexType);

                case PrimitiveTypes.TriangleList: return Create(geometry.ToTriangles(VertexType, requiredQuality), VertexType);

                case PrimitiveTypes.LineList: return Create(geometry.ToLines(VertexType, requiredQuality), VertexType);

                case PrimitiveTypes.PointList: return Create(geometry.ToPoints(VertexType, requiredQuality), VertexType);

                // This cast yields null unless the geometry really is IndexedQuads, which the
                // check above already handles; other geometry drops to the fallback chain.
                case PrimitiveTypes.IndexedQuadList: if (geometry is IndexedQuads) return Create(geometry as IndexedQuads, VertexType); break;

                // QuadList and IndexedLineList preferences have no direct conversion and go on to
                // the fallback chain.
                case PrimitiveTypes.QuadList: break;

                case PrimitiveTypes.IndexedLineList: break;
            }

            // auto conversion
            TriangleList tempTri;
            // The fallback tries triangles, then lines, then points, and returns the first
            // conversion that is not null. If all three fail, the result is null, which Add turns
            // into an ArgumentException.
            tempTri = geometry.ToTriangles(VertexType, requiredQuality);
            if (tempTri != null) return Create(tempTri, VertexType);
            LineList tempLine;
            tempLine = geometry.ToLines(VertexType, requiredQuality);
            if (tempLine != null) return Create(tempLine, VertexType);
            Point3DList tempPoint;
            tempPoint = geometry.ToPoints(VertexType, requiredQuality);
            if (tempPoint != null) return Create(tempPoint, VertexType);

            return null;
        }

    }
}
