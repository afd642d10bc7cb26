using System;

using VisiMath.Fractals;

namespace VisiMath.Geometry
{
    /// <summary>
    /// Contains methods for creation of standard geometric objects, 
    /// as well as I/O methods for geometry serialisation
    /// </summary>
    public static partial class GeoFactory
    {
        #region Primitives creation

        /// <summary>
        /// Creates indexed mesh representing the 3D sphere as a triagle mesh
        /// </summary>
        /// <typeparam name="T">type of vertex</typeparam>
        /// <param name="center">sphere center</param>
        /// <param name="radius">sphere radius</param>
        /// <param name="quality">quality, from 0.0f, to 1.0f </param>
        /// <returns>triagle mesh</returns>
        public static IndexedMesh CreateSphere<T>(Vector3 center, float radius, float quality = 0.5f) where T : IVertex, new()
        {
            // The Sphere object is built and then discarded; only the mesh is returned.
            Sphere sph;
            return CreateSphere<T>(center, radius, out sph, quality);
        }

        /// <summary>
        /// Creates indexed mesh representing the 3D sphere as a triagle mesh
        /// </summary>
        /// <typeparam name="T">type of vertex</typeparam>
        /// <param name="center">sphere center</param>
        /// <param name="radius">sphere radius</param>
        /// <param name="quality">quality, from 0.0f, to 1.0f </param>
        /// <param name="sph">Sphere geometric object</param>
        /// <returns>triagle mesh</returns>
        public static IndexedMesh CreateSphere<T>(Vector3 center, float radius, out Sphere sph, float quality = 0.5f) where T : IVertex, new()
        {
            sph = new Sphere(center, radius);
            // Quality (0 to 1) is passed straight to Sphere.ToIndexedMesh, which decides the
            // tessellation density.
            return sph.ToIndexedMesh<T>(quality);
            
        }

        /// <summary>
        /// Creates indexed mesh representing the 3D sphere as a triagle mesh
        /// </summary>
        /// <param name="center">sphere center</param>
        /// <param name="radius">sphere radius</param>
        /// <param name="quality">quality, from 0.0f, to 1.0f </param>
        /// <returns>triagle mesh</returns>
        public static IndexedMesh CreateSphere(Vector3 center, float radius, float quality = 0.5f)
        {
            // The default vertex layout for spheres and boxes is NormalVertex.
            return CreateSphere<NormalVertex>(center, radius, quality);
        }

        /// <summary>
        /// Creates indexed mesh representing the 3D sphere as a triagle mesh
        /// </summary>
        /// <param name="center">sphere center</param>
        /// <param name="radius">sphere radius</param>
        /// <param name="sph">Sphere geometric object</param>
        /// <param name="quality">quality, from 0.0f, to 1.0f </param>
        /// <returns>triagle mesh</returns>
        public static IndexedMesh CreateSphere(Vector3 center, float radius, out Sphere sph, float quality = 0.5f)
        {
            return CreateSphere<NormalVertex>(center, radius, out sph, quality);
        }


        /// <summary>
        /// Creates 3D box as a triagle mesh (vertex with normal and color only)
        /// </summary>
        /// <param name="min">minimal vertex</param>
        /// <param name="max">maximum vertex</param>
        /// <returns>Triagle Mesh</returns>
        public static IndexedMesh CreateBox(Vector3 min, Vector3 max)
        {
            return CreateBox<NormalVertex>(min, max);
        }

        /// <summary>
        /// Creates 3D box as a triagle mesh
        /// </summary>
        /// <typeparam name="T">IVertex implementation</typeparam>
        /// <param name="min">minimal vertex</param>
        /// <param name="max">maximum vertex</param>
        /// <returns>Triagle mesh</returns>
        public static IndexedMesh CreateBox<T>(Vector3 min, Vector3 max) where T:IVertex, new()
        {
            AABox box;
            return CreateBox<T>(min, max, out box);
        }

        /// <summary>
        /// Create box triagle mesh, vertex with normal and color only, and return AABox.
        /// </summary>
        /// <param name="min">Minimum vertex position</param>
        /// <param name="max">Maximum vertex position</param>
        /// <param name="box">Also create AABox representation</param>
        /// <returns>Mesh</returns>
        public static IndexedMesh CreateBox(Vector3 min, Vector3 max, out AABox box)
        {
            return CreateBox<NormalVertex>(min, max, out box);
        }

        /// <summary>
        /// Create box triagle mesh of specified main vertex type with two specific points only, and return also standard AABox representation.
        /// </summary>
        /// <param name="VertexType">Type of vertex to creaet</param>
        /// <param name="min">Minimum vertex position</param>
        /// <param name="max">Maximum vertex position</param>
        /// <param name="box">Also create AABox representation</param>
        /// <returns>Mesh containing vertices of the specified type. Every 3 vertices represent the single side.</returns>
        public static IndexedMesh CreateBox(Type VertexType, Vector3 min, Vector3 max, out AABox box)
        {
            //AABox coordinates:
            box = new AABox();
            // min and max are stored as given, without being reordered, so the caller must pass
            // min less than or equal to max on each axis.
            box.Minimum = min;
            box.Maximum = max;

            return box.ToIndexedMesh(VertexType); //tex coordinates ? => mapping of box to cube texture, well, it would be usefull, but anyway...
            
        }

        /// <summary>
        /// Create box triagle mesh of specified main vertex type with two specific points only, and return also standard AABox representation.
        /// </summary>
        /// <typeparam name="T">Type of the vertex for mesh, type must implement IVertex interface</typeparam>
        /// <param name="min">Minimum vertex position</param>
        /// <param name="max">Maximum vertex position</param>
        /// <param name="box">Also create AABox representation</param>
        /// <returns>Mesh containing vertices of type T. Every 3 vertices represent the single side.</returns>
        public static IndexedMesh CreateBox<T>(Vector3 min, Vector3 max, out AABox box) where T : IVertex, new()
        {
            //AABox coordinates:
            box = new AABox();
            box.Minimum = min;
            box.Maximum = max;

            return box.ToIndexedMesh<T>(); //tex coordinates ? => mapping of box to cube texture, well, it would be usefull, but anyway...
            
        }

        /// <summary>
        /// Create box triagle mesh of vertex with normals and color only, around specified position and with specified width and height, depth === width
        /// </summary>
        /// <param name="center">Center of the box</param>
        /// <param name="xwidth">Width in x dimension</param>
        /// <param name="ywidth">Height in y dimension</param>
        /// <param name="zwidth">Depth in Z dimension</param>
        /// <returns>Mesh containing vertices. Every 3 vertices represent the single side.</returns>
        public static IndexedMesh CreateBox(Vector3 center, float xwidth, float ywidth, float zwidth)
        {
            return CreateBox<NormalVertex>(center, xwidth, ywidth, zwidth);
        }

        /// <summary>
        /// Create box triagle mesh of specified main vertex type around specified position and with specified width and height, depth === width
        /// </summary>
        /// <typeparam name="T">Type of the vertex, must implement Implement interface IVertex</typeparam>
        /// <param name="center">Center of the box</param>
        /// <param name="xwidth">Width in x dimension</param>
        /// <param name="ywidth">Height in y dimension</param>
        /// <param name="zwidth">Depth in Z dimension</param>
        /// <returns>Mesh containing vertices of type T. Every 3 vertices represent the single side.</returns>
        public static IndexedMesh CreateBox<T>(Vector3 center, float xwidth, float ywidth, float zwidth) where T : IVertex, new()
        {
            Vector3 max = center;
            Vector3 min = center;

            // Half of each extent goes on each side of the centre. For example, center (0,0,0)
            // with widths 2, 4, 6 gives min (-1,-2,-3) and max (1,2,3).
            min.Substract(xwidth / 2, ywidth / 2, zwidth / 2);
            max.Add(xwidth / 2, ywidth / 2, zwidth / 2);

            return CreateBox<T>(min, max);
        }

        /// <summary>
        /// This matches the overload above but also returns the AABox built from the computed
        /// corners.
        /// </summary>
        public static IndexedMesh CreateBox<T>(Vector3 center, float xwidth, float ywidth, float zwidth, out AABox box) where T : IVertex, new()
        {
            Vector3 max = center;
            Vector3 min = center;

            min.Substract(xwidth / 2, ywidth / 2, zwidth / 2);
            max.Add(xwidth / 2, ywidth / 2, zwidth / 2);

            return CreateBox<T>(min, max, out box);
        }
        /// <summary>
        /// Create regular quad mesh of normal vertices, and color
        /// </summary>
        /// <param name="center">quad's center</param>
        /// <param name="width">quad's width</param>
        /// <param name="height">quad's height</param>
        /// <returns>quad list</returns>
        public static QuadList CreateQuad(Vector3 center, float width, float height, Vector3 normal)
        {
            // The untyped quad defaults to TexturedVertex, which has a normal and UVs but no
            // color.
            return CreateQuad<TexturedVertex>(center, width, height, normal);
        }

        /// <summary>
        /// Create regular quad mesh
        /// </summary>
        /// <typeparam name="T">Type of vertex, must implement IVertex interface</typeparam>
        /// <param name="center">quad's center</param>
        /// <param name="width">quad's width</param>
        /// <param name="height">quad's height</param>
        /// <returns>quad list</returns>
        public static QuadList CreateQuad<T>(Vector3 center, float width, float height, Vector3 normal) where T : IVertex, new()
        {
             return CreateQuad(typeof(T),center,width,height,normal);
        }

        /// <summary>
        /// Create regular quad mesh
        /// </summary>
        /// <param name="VertexType">Type of vertex, must implement IVertex interface</param>
        /// <param name="center">quad's center</param>
        /// <param name="width">quad's width</param>
        /// <param name="height">quad's height</param>
        /// <returns>quad list</returns>
        public static QuadList CreateQuad(Type VertexType, Vector3 center, float width, float height, Vector3 normal)
        {
            // The quad is built flat in the XY plane around the origin, facing +Z, and is only
            // then rotated and moved into place.
            IVertexArray x = VertexFactory.CreateArray(VertexType, 4);

            // Half extents: width 2 and height 1 give corners at x = ±1 and y = ±0.5.
            float hwidth = width * 0.5f;
            float hheight = height * 0.5f;
            
            var v1 = VertexFactory.CreateNewVertex(VertexType);
            var v2 = VertexFactory.CreateNewVertex(VertexType);
            var v3 = VertexFactory.CreateNewVertex(VertexType);
            var v4 = VertexFactory.CreateNewVertex(VertexType);

            v1.Position = new Vector3(-hwidth, -hheight, 0);
            v2.Position = new Vector3(hwidth, -hheight, 0);
            v3.Position = new Vector3(hwidth, hheight, 0);
            v4.Position = new Vector3(-hwidth, hheight, 0);

            Type vt = VertexType;
            // Each vertex element is set only when the layout supports it; for example, writing
            // Color to a TexturedVertex would be dropped.
            if (VertexFactory.HasNormal(vt)) //normal as specified
                v1.Normal = v2.Normal = v3.Normal = v4.Normal = normal;
            if (VertexFactory.HasColor(vt)) //standard white color..
                v1.Color = v2.Color = v3.Color = v4.Color = ColorByte.White;
            if(VertexFactory.HasTexCoord(vt))
            {
                // These UVs are assigned corner by corner as listed; v2 and v3 are not diagonally
                // opposite in UV space even though they are neighbouring corners in position.
                v1.TexCoord2 = new Vector2(0,1);
                v2.TexCoord2 = new Vector2(1,1);
                v3.TexCoord2 = new Vector2(1,0);
                v4.TexCoord2 = new Vector2(0,0);
            }
            // The vertices are value-type copies behind IVertex, so they are written into the
            // array only after all their fields are set.
            x[0] = v1; x[1] = v2; x[2] = v3; x[3] = v4;

            // The rotation turns the +Z base normal onto the requested normal, and the translation
            // moves the quad's centre from the origin to center.
            Matrix4 mx = Matrix4.CreateRotationNormal(Vector3.UnitZ, normal);
            mx.Translation = center;
            mx.TransformFast(x);
            return new QuadList(x);
        }

        /// <summary>
        /// Creates random boulder shape using the perlin noise
        /// </summary>
        /// <param name="basecolor">color of the resulting mesh</param>
        /// <param name="radius">radius of the boulder</param>
        /// <param name="quality">quality, >0, preferably around 0.8f</param>
        /// <param name="rgen">if not null, used as perlin noise random source.</param>
        /// <returns>mesh representing boulder</returns>
        public static IndexedMesh CreateBoulder(ColorByte basecolor, float radius, float quality, Random rgen = null)
        {
            Vector3 pos = Vector3.Zero;
            Sphere boulder_sphere = new Sphere(pos, radius); //sphere base for boulder
            // The base sphere is centred at the origin, so every vertex position lies along its
            // own normal.
            IndexedMesh boulder = boulder_sphere.ToIndexedMesh(typeof(TexturedVertex), quality);
            Random std = rgen;
            // If no generator is passed, a new unseeded Random is used, so the shape changes on
            // every call. Pass rgen to get a shape you can repeat.
            if (std == null) std = new Random();
            PerlinNoise displacement = new PerlinNoise(std, 256, 3);
            //each vertex has to be displaced according to the fractal noise
            for (int i = 0; i < boulder.Vertices.Count; i++)
            {
                // A copy is taken so the displaced vertex can be written back by index.
                IVertex ver = VertexFactory.CopyVertex(boulder.Vertices[i], typeof(TexturedVertex));
                Vector3 val = ver.Normal; //normalized position already, as it is a sphere
                //need to get into [0..1] for noise
                Vector3 nval = new Vector3(0.5f + (val.X / 2), 0.5f + (val.Y / 2), 0.5f + (val.Z / 2));
                //calculate displacement value for the distance of normal
                float displ = 1f*radius* displacement.GetNoise(nval, 0.5f, 8);
                Vector3 p = ver.Position;
                p.Add(val * displ); //boulder is moved !
                ver.Position = p;
                boulder.Vertices[i] = ver;
            }
            //normals are changed, in need of normals recalculation
            boulder.RecalculateNormals();
            return boulder;
        }
        #endregion


        #region Factory

        /// <summary>
        /// Creates axis aligned bounding box around any geometric object, using its point representation
        /// </summary>
        /// <param name="geoobject">geometric object</param>
        /// <returns>bounding box, or null if object cannot be converted to points</returns>
        public static AABox CreateBoundingBox(IGeometry geoobject)
        {
            Point3DList points = geoobject.ToPoints();
            if (points == null) return null;
            // The cast picks the Geometry overload; without it the call would resolve back to this
            // IGeometry overload and recurse.
            return CreateBoundingBox((Geometry)points);
        }

        /// <summary>
        /// Creates axis aligned bounding box around all vertices of the geometry
        /// </summary>
        /// <param name="geoobject">geometric object</param>
        /// <returns>bounding box</returns>
        public static AABox CreateBoundingBox(Geometry geoobject)
        {
            // The box starts inverted. With no vertices, Minimum stays at float.MaxValue and
            // Maximum at float.MinValue.
            Vector3 min = new Vector3(float.MaxValue);
            Vector3 max = new Vector3(float.MinValue);
            for (int i = 0; i < geoobject.Vertices.Count; i++)
            {
                Vector3 p = geoobject.GetPosition(i);
                if (p.X < min.X) min.X = p.X;
                if (p.Y < min.Y) min.Y = p.Y;
                if (p.Z < min.Z) min.Z = p.Z;
                if (p.X > max.X) max.X = p.X;
                if (p.Y > max.Y) max.Y = p.Y;
                if (p.Z > max.Z) max.Z = p.Z;
            }
            AABox box = new AABox();
            box.Minimum = min;
            box.Maximum = max;
            return box;
        }

        /// <summary>
        /// Creates axis aligned bounding box around all vertices of the indexed geometry
        /// </summary>
        /// <param name="geoobject">indexed geometric object</param>
        /// <returns>bounding box</returns>
        public static AABox CreateBoundingBox(IndexedGeo geoobject)
        {
            // This loop uses every stored vertex, including any that no index refers to.
            Vector3 min = new Vector3(float.MaxValue);
            Vector3 max = new Vector3(float.MinValue);
            for (int i = 0; i < geoobject.Vertices.Count; i++)
            {
                Vector3 p = geoobject.Vertices[i].Position;
                if (p.X < min.X) min.X = p.X;
                if (p.Y < min.Y) min.Y = p.Y;
                if (p.Z < min.Z) min.Z = p.Z;
                if (p.X > max.X) max.X = p.X;
                if (p.Y > max.Y) max.Y = p.Y;
                if (p.Z > max.Z) max.Z = p.Z;
            }
            AABox box = new AABox();
            box.Minimum = min;
            box.Maximum = max;
            return box;
        }

        /// <summary>
        /// Creates bounding sphere around any geometric object, using its point representation
        /// </summary>
        /// <param name="geoobject">geometric object</param>
        /// <returns>bounding sphere, or null if object cannot be converted to points</returns>
        public static Sphere CreateBoundingSphere(IGeometry geoobject)
        {
            Point3DList points = geoobject.ToPoints();
            if (points == null) return null;
            // The cast selects the Geometry overload instead of recursing into this one.
            return CreateBoundingSphere((Geometry)points);
        }

        /// <summary>
        /// Creates bounding sphere around the geometry center, enclosing all vertices
        /// </summary>
        /// <param name="geoobject">geometric object</param>
        /// <returns>bounding sphere</returns>
        public static Sphere CreateBoundingSphere(Geometry geoobject)
        {
            Vector3 center = geoobject.Center;
            // Squared distances are compared and the square root is taken once at the end. With no
            // vertices the radius is 0.
            float maxdist = 0f;
            for (int i = 0; i < geoobject.Vertices.Count; i++)
            {
                Vector3 p = geoobject.GetPosition(i);
                // The sphere is centred on the geometry's Center, not on a minimal enclosing
                // centre, so the radius can be larger than the tightest fit.
                float dist = p.DistanceSquared(ref center);
                if (dist > maxdist) maxdist = dist;
            }
            return new Sphere(center, MathTools.Sqrt(maxdist));
        }

        /// <summary>
        /// Creates bounding sphere around the indexed geometry center, enclosing all indexed vertices
        /// </summary>
        /// <param name="geoobject">indexed geometric object</param>
        /// <returns>bounding sphere</returns>
        public static Sphere CreateBoundingSphere(IndexedGeo geoobject)
        {
            Vector3 center = geoobject.Center;
            float maxdist = 0f;
            // Only indexed vertices are measured, and shared vertices are checked more than once,
            // which is harmless for a maximum.
            for (int i = 0; i < geoobject.CurrentIndices.Length; i++)
            {
                Vector3 p = geoobject.GetPosition(geoobject.CurrentIndices[i]);
                float dist = p.DistanceSquared(ref center);
                if (dist > maxdist) maxdist = dist;
            }
            return new Sphere(center, MathTools.Sqrt(maxdist));
        }

        /// <summary>
        /// Creates the tighter of bounding sphere and bounding box
        /// </summary>
        /// <param name="geoobject">geometric object</param>
        /// <returns>bounding object with smaller volume</returns>
        public static IGeometry CreateBoundingObject(IGeometry geoobject)
        {
            Sphere sph = CreateBoundingSphere(geoobject);
            // If the geometry cannot give points, both bounds are null and ChooseBoundingObject
            // will fail on them.
            AABox box = CreateBoundingBox(geoobject);
            return ChooseBoundingObject(sph, box);
        }

        /// <summary>
        /// Creates the tighter of bounding sphere and bounding box
        /// </summary>
        /// <param name="geoobject">geometric object</param>
        /// <returns>bounding object with smaller volume</returns>
        public static IGeometry CreateBoundingObject(Geometry geoobject)
        {
            Sphere sph = CreateBoundingSphere(geoobject);
            AABox box = CreateBoundingBox(geoobject);
            return ChooseBoundingObject(sph, box);
        }

        /// <summary>
        /// Creates the tighter of bounding sphere and bounding box
        /// </summary>
        /// <param name="geoobject">indexed geometric object</param>
        /// <returns>bounding object with smaller volume</returns>
        public static IGeometry CreateBoundingObject(IndexedGeo geoobject)
        {
            Sphere sph = CreateBoundingSphere(geoobject);
            AABox box = CreateBoundingBox(geoobject);
            return ChooseBoundingObject(sph, box);
        }

        /// <summary>
        /// Chooses the bounding object with smaller volume
        /// </summary>
        /// <param name="sph">bounding sphere</param>
        /// <param name="box">bounding box</param>
        /// <returns>box if its volume is smaller, otherwise sphere</returns>
        public static IGeometry ChooseBoundingObject(Sphere sph, AABox box)
        {
            float sphvolume = sph.Volume;
            float boxvolume = box.Volume;
            // When the volumes are equal the sphere is chosen.
            if (boxvolume < sphvolume) return box;
            return sph;
        }

        #endregion
    }
}
