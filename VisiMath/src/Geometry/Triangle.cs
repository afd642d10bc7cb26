using System;
using System.Xml;

namespace VisiMath.Geometry
{
    /// <summary>
    /// Class presenting yet another primitive - a Triangle - an unit shape containin only one side
    /// </summary>
    public class Triangle : Geometry, ISurfaceGeo
    {
        public override IGeometry GetCopy()
        {
            // The copy gets its own vertex array, so changes to it do not reach this triangle.
            return new Triangle(Vertices.GetCopy());
        }
        /// <summary>
        /// Initialize triangle from xml source. Note that the specified reader is XmlReader
        /// and that this object is instantiated on the very position of reader - the reader strean is not advanced to next element!
        /// </summary>
        /// <param name="reader">XML stream that should contain a triangle description</param>
        public Triangle(XmlReader reader) : base(reader){}

        /// <summary>
        /// Create triangle with unit normal vectors
        /// </summary>
        public Triangle() : base(3) { }
        
        /// <summary>
        /// Create triangle with specific vertex type and unit normals
        /// </summary>
        /// <param name="vertextype">Vertex type</param>
        public Triangle(Type vertextype) : base(vertextype, 3) { }
        
        /// <summary>
        /// Create trinagle with specified vertices
        /// </summary>
        /// <param name="first">first vertex</param>
        /// <param name="second">second vertex</param>
        /// <param name="third">third vertex</param>
        public Triangle(IVertex first,IVertex second, IVertex third) : this(first.GetType())
        {
            // The vertex array takes the type of the first vertex; second and third are stored in
            // that same array.
            Vertices[0] = first;
            Vertices[1] = second;
            Vertices[2] = third;
        }

        /// <summary>
        /// Trinagle with 3D positions only
        /// </summary>
        /// <param name="first">position of the first vertex</param>
        /// <param name="second">position of the second vertex</param>
        /// <param name="third">position of the third vertex</param>
        public Triangle(Vector3 first,Vector3 second, Vector3 third)
            : this()
        {
            Vertices[0] = Vertices[0].CreateNew(first);
            Vertices[1] = Vertices[1].CreateNew(second);
            Vertices[2] = Vertices[2].CreateNew(third);
        }

        /// <summary>
        /// Trinagle, which retains a reference to specified vertexarray.
        /// Note, any change to this vertex array will result in change to this trinagle.
        /// </summary>
        /// <param name="vert">Vertex array with at least 3 vertices!</param>
        public Triangle(IVertexArray vert) : base(vert) 
        {
            // The base constructor has already stored vert before this check runs. Arrays longer
            // than three are allowed, and only the first three vertices are used.
            if (vert.Count < 3) { throw new ArgumentException("Triangle - specified vertex array doesn't contain enought vertices for triangle!"); }
        }

        /// <summary>
        /// Trinagle, which retains a reference to specified VertexArray.
        /// Uses the startingindex os start of the coordinates.  Less safe, as some other geometry is likely using
        /// this as a primitive as well
        /// </summary>
        /// <param name="vert">Vertex array with at least (startingindex+3) vertices!</param>
        /// <param name="startingindex">Offset to the vertices used for this array - means that we can use for example IndexedMesh to hold the basis and then use it all for traingles</param>
        public Triangle(IVertexArray vert, int startingindex)
            : base(vert[0].GetType(),3)
        {
            // Because three vertices are needed from startingindex, vert.Count must be at least
            // startingindex + 3. For example, startingindex 6 needs at least 9 vertices.
            if (!(startingindex + 3 <= vert.Count)) throw new ArgumentException("Triangle : Not enougth vertices in the source vertex array");
            for (int i = 0; i < 3; i++) 
            { 
                // The vertices are copied, so unlike the single-argument constructor, this
                // triangle does not follow later changes to vert.
                Vertices[i] = vert[startingindex + i];
            }
        }

        /// <summary>
        /// relevant for traversy - triangle returns that it is primitive
        /// </summary>
        public override bool IsPrimitive
        {
            get { return true; }
        }

        /// <summary>
        /// Returns PrimitiveTypes.Triangle
        /// </summary>
        public override PrimitiveTypes PreferredPrimitive
        {
            get { return PrimitiveTypes.Triangle; }
        }

        /// <summary>
        /// Returns false, not a container
        /// </summary>
        public override bool IsContainer
        {
            get { return false; }
        }

        /// <summary>
        /// Distance to closest point on the triangle
        /// </summary>
        /// <param name="ray">source ray</param>
        /// <param name="frontOnly">if only closest front should be counted - for doors and outdoor scenery, where backsurface hits catterly</param>
        /// <returns>Distance between intersection and starting point, can be -1 if no intersection</returns>
        public override float Distance(Ray ray, bool frontOnly = false)
        {
            // A result of -1 means the ray misses; with frontOnly set, hits on the back face are
            // also ignored.
            return MathTools.DistanceRayTriangle(ray.Origin, ray.Direction, GetPosition(0), GetPosition(1), GetPosition(2), frontOnly);
        }

        /// <summary>
        /// Closest distance to point position
        /// </summary>
        /// <param name="pos">Relative 3D position</param>
        /// <returns>distance</returns>
        public override float Distance(ref Vector3 pos)
        {
            return MathTools.DistanceVectorTriangle(GetPosition(0), GetPosition(1), GetPosition(2), pos);
        }

        /// <summary>
        /// Distance between triangle and line segment, defined as minimal distance between any point
        /// on triangle and any point on line segment. Returns 0 if they intersect
        /// </summary>
        /// <param name="pos1">first line segment endpoint</param>
        /// <param name="pos2">second line segment endpoint</param>
        /// <returns>the distance value</returns>
        public override float DistanceLineSegment(ref Vector3 pos1, ref Vector3 pos2)
        {
            return MathTools.DistanceLineSegmentTriangle(pos1, pos2, GetPosition(0), GetPosition(1), GetPosition(2));
        }

        /// <summary>
        /// Distance between triangle and sphere, defined as minimal distance between any point
        /// on triangle and any point on sphere surface. Returns 0 if they intersect
        /// </summary>
        /// <param name="center">sphere's center</param>
        /// <param name="radius">sphere's radius</param>
        /// <returns>the distance value</returns>
        public override float DistanceSphere(ref Vector3 center, float radius)
        {
            return MathTools.DistanceSphereTriangle(center, radius, GetPosition(0), GetPosition(1), GetPosition(2));
        }

        /// <summary>
        /// Distance to another trinagle
        /// </summary>
        /// <param name="pos1">first endpnt of triangle</param>
        /// <param name="pos2">second endpoint of triangle</param>
        /// <param name="pos3">third endpoint of triangle</param>
        /// <returns>distance to nearest point</returns>
        public override float DistanceTriangle(ref Vector3 pos1, ref Vector3 pos2, ref Vector3 pos3)
        {
            return MathTools.DistanceTwoTriangles(pos1, pos2, pos3, GetPosition(0), GetPosition(1), GetPosition(2));
        }

        /// <summary>
        /// Intersection with moving shape (swept-sphere) on specified ray, with specified radius, and max distance from ray origin
        /// </summary>
        /// <param name="radius">sphere's radius</param>
        /// <param name="ray">destination ray</param>
        /// <param name="maxdistance">maximum distance along the ray</param>
        /// <returns>Relative fraction of tmax along the ray
        /// (actual intersection point is p + r*dir along the ray)</returns>
        public override float IntersectsMoving(float radius, Ray ray, float maxdistance)
        {
            // The ray is cut into a segment of length maxdistance, and the sphere sweep becomes a
            // capsule along that segment.
            Vector3 end = Vector3.MoveInDirection(ref ray.Origin, ref ray.Direction, maxdistance);
            float r;
            float tmin = float.MaxValue;
            //this should be approximated sphere sweeps!
            for (int cells = 0; cells < 1; cells++)
            {
                // The loop runs exactly once, over vertices 0, 1 and 2.
                Vector3 v1 = GetPosition(cells * 3); Vector3 v2 = GetPosition(cells * 3 + 1); Vector3 v3 = GetPosition(cells * 3 + 2);
                if (MathTools.IntersectionTriangleCapsule(ref v1, ref v2, ref v3, ref ray.Origin, ref end, radius, out r))
                {
                    //if intersection, check with the best tmin for triangle..
                    float tn = r * maxdistance;
                    tmin = MathTools.Min(tmin, tn);
                }
            }
            // float.MaxValue marks "no hit" and is returned as -1.
            if (tmin == float.MaxValue) return -1;
            return tmin;
        }

        /// <summary>
        /// Converts this triangle to point list
        /// </summary>
        /// <param name="VertexType">Type of the result vertex</param>
        /// <param name="quality">not used</param>
        /// <param name="vertexlimit">not used</param>
        /// <returns></returns>
        public override Point3DList ToPoints(Type VertexType, float quality = 0f, int vertexlimit = 0)
        {
            return new Point3DList(VertexType, Vertices);
        }

        /// <summary>
        /// COnverts this triangle to line list
        /// </summary>
        /// <param name="VertexType">Type of the result vertex</param>
        /// <param name="quality">not used</param>
        /// <param name="vertexlimit">not used</param>
        /// <returns></returns>
        public override LineList ToLines(Type VertexType, float quality = 0f, int vertexlimit = 0)
        {
            // Each edge is written as its own start and end pair, giving six vertices for the
            // three edges: 0-1, 1-2 and 2-0.
            IVertexArray v = VertexFactory.CreateArray(Vertices[0].GetType(), 6);
            v[0] = Vertices[0];
            v[1] = Vertices[1];
            v[2] = Vertices[1];
            v[3] = Vertices[2];
            v[4] = Vertices[2];
            v[5] = Vertices[0];
            return new LineList(VertexType, v);
        }

        /// <summary>
        /// Converts to triangle list of specified vertex
        /// </summary>
        /// <param name="VertexType">Type of the result vertex</param>
        /// <param name="quality">not used</param>
        /// <param name="vertexlimit">not used</param>
        /// <returns></returns>
        public override TriangleList ToTriangles(Type VertexType, float quality = 0f, int vertexlimit = 0)
        {
            return new TriangleList(VertexType, Vertices);
        }
        
        /// <summary>
        /// Converts this triangle to indexed mesh
        /// </summary>
        /// <param name="VertexType">Type of the result vertex</param>
        /// <param name="quality">not used</param>
        /// <param name="vertexlimit">not used</param>
        /// <returns></returns>
        public override IndexedMesh ToIndexedMesh(Type VertexType, float quality = 0f, int vertexlimit = 0)
        {
            IVertexArray arr;
            // The vertices are copied into the requested layout, so the mesh does not share
            // storage with this triangle.
            VertexFactory.CopyVertexArray(VertexType, Vertices, out arr);
            int[] inds = new int[3] { 0, 1, 2 };
            return new IndexedMesh(arr, inds);
        }

        /// <summary>
        /// Shortest distance from this triangle to the specified geometry.
        /// </summary>
        /// <param name="obj">Geometry</param>
        /// <returns>Distance</returns>
        public override float Distance(IGeometry obj)
        {
            // This double dispatch lets the other object supply the triangle distance test, so
            // each shape needs only one triangle routine.
            return obj.DistanceTriangle(this);
        }

        public override bool ContainsPosition(Vector3 pos)
        {
            // Only the three positions are tested; the normals are ignored.
            return MathTools.PointInTriangle(Vertices[0].Position, Vertices[1].Position, Vertices[2].Position, pos);
        }

        public override bool GetIntersectionInfo(Ray obj, ref IIntersectionInfo inters)
        {
            float t;
            Vector3 det;
            // The last argument, false, means back-face hits are counted too.
            if (MathTools.IntersectionRayTriangle(obj.Origin, obj.Direction, Vertices[0].Position, Vertices[1].Position, Vertices[2].Position, out t, out det,false))
            {
                // A hit is recorded only if it is nearer than the one already stored, so
                // inters.Distance must start at a large value before the first call.
                if (t < inters.Distance)
                {
                    inters.Distance = t;
                    inters.IntersectionPoint = det;
                    inters.GeoObject = this;
                    return true;
                }
            }
            return false;
        }

        public void RecalculateNormals()
        {
            // The normal is computed from the winding order 0, 1, 2; swapping two vertices flips
            // it. Every vertex receives the same face normal.
            Vector3 x = MathTools.CalcTriNormal(Vertices[0].Position, Vertices[1].Position, Vertices[2].Position,true);
            for (int i = 0; i < 3; i++)
            {
                IVertex v = Vertices[i];
                v.Normal = x;
                Vertices[i] = v;
            }
        }
    }

    
        
}
