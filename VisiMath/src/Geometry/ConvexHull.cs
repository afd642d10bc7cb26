/*
 * Treats an indexed triangle mesh as a convex shape for collision queries. Center, the
 * axis-aligned bounding box and the bounding sphere are computed from the vertex positions on
 * first request and cached behind validity flags, and the sphere is built around the cached
 * center. The Contains overloads for segments, spheres, boxes and convex objects build the shape
 * if needed and hand it, with this hull, to CollisionSolver.QuickTest.ConvexObjects. ContainsFully
 * checks points, segment ends, box corners or another object's vertices with the inherited
 * ContainsPosition, and tests spheres against the face planes. The vertex, support-vertex, edge
 * and face-plane accessors expose the hull's data through the IConvexObject and IVolumetric
 * interfaces.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using VisiMath.Collisions;

namespace VisiMath.Geometry
{
    /// <summary>
    /// Class for intersection and other operations with convex hull
    /// don't attempt to instantiate directly
    /// </summary>
    public class ConvexHull : IndexedMesh, IVolumetric, IConvexObject, ISpatialIndex
    {
        /// <summary>
        /// Cached axis-aligned bound, created by the first CalcBoundBox and afterwards updated in
        /// place, so AsBox hands out the same instance each time.
        /// </summary>
        protected AABox BoundBox;
        /// <summary>
        /// Cached bounding sphere, created by the first CalcBoundSphere and then updated in place
        /// like BoundBox.
        /// </summary>
        protected Sphere BoundSphere;
        protected Vector3 _center;
        protected int edgecount;
        protected int facecount;
        /// <summary>
        /// ContainsFully(ref Vector3, float) treats a point as inside a face when XYZ·p − W is
        /// negative, so the normals face outward from the hull.
        /// </summary>
        protected Vector4[] Planes; //abcd 3 are de normal and 4th w is the distance

        //edges[index,0] = indexes to vertices of edge1...
        //edges[index,1] = indexes to vertices of edge2...
        protected int[,] Edges;

        //faces[index][vertindex] = indexes to vertices of triangles
        protected int[][] Faces; //this is for GJK/EPA 

        /// <summary>
        /// Goes through ConvexHull(ConvexHull), which only runs the IndexedMesh copy constructor.
        /// Planes, Edges, Faces and the counts are not copied, and the validity flags start false,
        /// so bounds are recomputed from the copy's vertices on first use.
        /// </summary>
        public override IGeometry GetCopy()
        {
            return new ConvexHull(this);
        }

        /// <summary>
        /// Each flag turns true when its Calc method has filled the matching cache, and while it is
        /// false the next read of Center, AsBox or AsSphere recomputes from Vertices. Nothing in
        /// this class resets them, so changes to Vertices after the first read do not reach the
        /// cached values.
        /// </summary>
        protected bool centervalid = false;
        protected bool boxvalid = false;
        protected bool spherevalid = false;
        protected bool fullyformed = false;
        /// <summary>
        /// Use carefully! - doesn't perform vertex interpolation, just copies some values...
        /// Use only as stepping source for another hull
        /// </summary>
        /// <param name="source"></param>
        public ConvexHull(ConvexHull source)
            : base(source)
        {
        }

        /// <summary>
        /// Converts an indexedmesh into convex hull
        /// </summary>
        /// <param name="mesh"></param>
        public ConvexHull(IndexedMesh mesh)
            : base( mesh.Vertices, mesh.Indices)
        {
            Recalc();
        }

        public ConvexHull(System.Xml.XmlReader reader)
            : base(reader)
        {
            Recalc();
        }

        protected void Recalc()
        {
        }

        public override Vector3 Center
        {
            get
            {
                if (!centervalid) CalcCenter();
                return _center;
            }
        }
        
        /// <summary>
        /// Averages the vertex positions: for (0,0,0), (2,0,0) and (0,4,0) the sum is (2,4,0), and
        /// dividing by 3 gives about (0.667,1.333,0).
        /// </summary>
        protected void CalcCenter()
        {
            _center = new Vector3();
            
            for (int i = 0; i < Vertices.Count; i++)
            {
                _center.Add(Vertices[i].Position);
            }
            _center.Divide(Vertices.Count);
            centervalid = true;
        }

        protected void CalcBoundBox()
        {
            // Starting min at float.MaxValue and max at float.MinValue lets the first vertex
            // replace both; with no vertices the box is left with min above max.
            Vector3 min = new Vector3(float.MaxValue);
            Vector3 max = new Vector3(float.MinValue);

            for(int i = 0; i < Vertices.Count ; i++)
            {
                Vector3 temp = Vertices[i].Position;

                min = MathTools.Min(ref min, ref temp);
                max = MathTools.Max(ref max, ref temp);
            }
            // Reusing the existing AABox keeps references already returned by AsBox pointing at
            // the new bounds.
            if (BoundBox == null) BoundBox = new AABox(ref min, ref max);
            else
            {
                BoundBox.Minimum = min;
                BoundBox.Maximum = max;
            }
            boxvalid = true;
        }

        protected void CalcBoundSphere()
        {
            // Reading Center fills the center cache first if needed, so the sphere is centered on
            // the vertex average.
            Vector3 center = Center;
            //find biggest distance from center...
            float dist = 0.0f;
            // Squared distances are compared and only the largest is square-rooted. For vertices
            // (0,0,0) and (4,0,0) the center is (2,0,0), the largest squared distance is 4 and the
            // radius is 2.
            for (int i = 0; i < Vertices.Count; i++)
            {
                float temp = Vertices[i].Position.DistanceSquared(ref center);
                dist = MathTools.Max(dist, temp);
            }
            if (BoundSphere == null) BoundSphere = new Sphere(center, (float)Math.Sqrt(dist));
            else
            {
                BoundSphere._Center = center;
                BoundSphere.Radius = (float)Math.Sqrt(dist);
            }

            spherevalid = true;
        }
        #region IConvexObject Members

        public int VertexCount
        {
            get { return Vertices.Count; }
        }

        public ConvexObjectType BaseType
        {
            get { return ConvexObjectType.Explicit; }
        }

        public void GetVertex(int index, out Vector3 vertex)
        {
            vertex = Vertices[index].Position;
        }

        /// <summary>
        /// Returns the vertex whose dot product with direction is largest; direction need not be
        /// unit length, since positive scaling keeps the same winner. Example: direction (1,0,0)
        /// with vertices (1,2,0) and (3,-1,0) gives dots 1 and 3, so (3,-1,0) is returned. Ties
        /// keep the earlier vertex, and with no vertices the output stays new Vector3().
        /// </summary>
        public void GetLocalSupportingVertex(ref Vector3 direction, out Vector3 vertex)
        {
            float temp = float.NegativeInfinity;
            vertex = new Vector3();
            for (int i = 0; i < Vertices.Count; i++)
            {
                Vector3 vert = Vertices[i].Position;
                float tempnumber = vert.Dot(ref direction);
                if (tempnumber > temp)
                {
                    temp = tempnumber;
                    vertex = vert;
                }
            }
        }

        public float Volume
        {
            get { return 1.0f;}
        }

        /// <summary>
        /// Returns the cached instance itself, so changes a caller makes to it change the hull's
        /// cached bound.
        /// </summary>
        public AABox AsBox
        {
            get
            {
                if (!boxvalid) CalcBoundBox();
                return BoundBox;
            }
        }

        public Sphere AsSphere
        {
            get
            {
                if (!spherevalid) CalcBoundSphere();
                return BoundSphere;
            }
        }

        public Vector3 AsPoint
        {
            get { return Center; }
        }

        /// <summary>
        /// Picks the overload from the runtime type in the order AABox, Sphere, Point3D,
        /// LineSegment3D, and the first match wins. Anything else is cast to IConvexObject, which
        /// throws InvalidCastException for a non-null index that does not implement it. The ref is
        /// only read.
        /// </summary>
        public bool Contains(ref ISpatialIndex index)
        {
            AABox box = index as AABox;
            if (box != null)
                return Contains(box);
            else
            {
                Sphere sphere = index as Sphere;
                if (sphere != null)
                    return Contains(sphere);
                else
                {
                    Point3D point = index as Point3D;
                    if(point != null)
                        return Contains(point);
                    else
                    {
                        LineSegment3D segment = index as LineSegment3D;
                        if (segment != null)
                            return Contains(segment);
                        else
                            return Contains((IConvexObject)index);
                    }
                }
            }
        }

        public bool Contains(Vector3 index)
        {
            return ContainsPosition(index);
        }

        public bool Contains(ref Vector3 index)
        {
            return ContainsPosition(index);
        }

        public bool Contains(Point3D index)
        {
            // A Point3D is tested through its first position only.
            return ContainsPosition(index.GetPosition(0));
        }

        /// <summary>
        /// The segment, sphere, box and convex overloads below only build the matching shape and
        /// pass it to CollisionSolver.QuickTest.ConvexObjects, with this hull first; the ref and
        /// value forms behave the same.
        /// </summary>
        public bool ContainsLine(Vector3 line1, Vector3 line2)
        {
            return CollisionSolver.QuickTest.ConvexObjects(this, new LineSegment3D(ref line1, ref line2));
        }

        public bool ContainsLine(ref Vector3 line1, ref Vector3 line2)
        {
            return CollisionSolver.QuickTest.ConvexObjects(this, new LineSegment3D(ref line1, ref line2));
        }

        public bool Contains(LineSegment3D line)
        {
            return CollisionSolver.QuickTest.ConvexObjects(this, line);
        }

        public bool Contains(Vector3 center, float radius)
        {
            return CollisionSolver.QuickTest.ConvexObjects(this, new Sphere(center, radius));
        }

        public bool Contains(ref Vector3 center, float radius)
        {
            return CollisionSolver.QuickTest.ConvexObjects(this, new Sphere(center, radius));
        }

        public bool Contains(Sphere sphere)
        {
            return CollisionSolver.QuickTest.ConvexObjects(this,sphere);
        }

        public bool ContainsBox(Vector3 min, Vector3 max)
        {
            return CollisionSolver.QuickTest.ConvexObjects(this,new AABox(ref min,ref max));
        }

        public bool ContainsBox(ref Vector3 min, ref Vector3 max)
        {
            return CollisionSolver.QuickTest.ConvexObjects(this,new AABox(ref min,ref max));
        }

        public bool Contains(AABox box)
        {
            return CollisionSolver.QuickTest.ConvexObjects(this, box);
        }

        public bool Contains(IConvexObject convex)
        {
            return CollisionSolver.QuickTest.ConvexObjects(this,convex);
        }

        /// <summary>
        /// Uses the same dispatch order as Contains(ref ISpatialIndex), except that a Point3D goes
        /// to Contains(Point3D), since a single point has no extent that could lie partly outside.
        /// </summary>
        public bool ContainsFully(ref ISpatialIndex index)
        {
            AABox temp = index as AABox;
            if (temp != null)
                return ContainsFully(temp);
            else
            {
                Sphere temp2 = index as Sphere;
                if (temp2 != null)
                    return ContainsFully(temp2);
                else
                {
                    Point3D temp3 = index as Point3D;
                    if(temp3 != null)
                        return Contains(temp3);
                    else
                    {
                        LineSegment3D temp4 = index as LineSegment3D;
                        if (temp4 != null)
                            return ContainsFully(temp4);
                        else
                            return ContainsFully((IConvexObject)index);
                    }
                }
            }
        }

        public bool ContainsFullyLine(Vector3 line1, Vector3 line2)
        {
            // Only the two endpoints are tested with ContainsPosition; points between them are not
            // sampled.
            return ContainsPosition(line1) && ContainsPosition(line2);
        }

        public bool ContainsFullyLine(ref Vector3 line1, ref Vector3 line2)
        {
            return ContainsPosition(line1) && ContainsPosition(line2);
        }

        public bool ContainsFully(LineSegment3D line)
        {
            return ContainsPosition(line.GetPosition(0)) && ContainsPosition(line.GetPosition(1));
        }

        public bool ContainsFully(Vector3 center, float radius)
        {
            return ContainsFully(ref center, radius);
        }

        public bool ContainsFully(ref Vector3 center, float radius)
        {
            // The center must lie at least radius behind every one of the first facecount planes.
            // Example: normal (1,0,0), W 5, center (2,0,0) gives 2 − 5 = −3, so radius 2 passes
            // this plane (−3 ≤ −2) while radius 4 fails (−3 > −4). With facecount 0 the loop is
            // skipped and the result is true.
            for (int i = 0; i < facecount; i++)
            {
                if (Planes[i].XYZ.Dot(ref center) - Planes[i].W > -radius)//xyz = normal - plane = n dot p - d...
                    return false;
            }
            return true;
        }

        public bool ContainsFully(Sphere sphere)
        {
            return ContainsFully(ref sphere._Center, sphere.Radius);
        }

        public bool ContainsFullyBox(Vector3 min, Vector3 max)
        {
            // All eight corners are tested.
            return ContainsBoxCorners(ref min, ref max);
        }

        public bool ContainsFullyBox(ref Vector3 min, ref Vector3 max)
        {
            return ContainsBoxCorners(ref min, ref max);
        }

        public bool ContainsFully(AABox box)
        {
            // Minimum and Maximum are copied to locals because ContainsBoxCorners takes them by
            // ref.
            Vector3 min = box.Minimum;
            Vector3 max = box.Maximum;
            return ContainsBoxCorners(ref min, ref max);
        }

        private bool ContainsBoxCorners(ref Vector3 min, ref Vector3 max)
        {
            for (int i = 0; i < 8; i++)
            {
                // Bits 0, 1 and 2 of i choose max over min for X, Y and Z, so i = 5 (binary 101)
                // gives (max.X, min.Y, max.Z); the eight values of i cover every corner once.
                Vector3 corner = new Vector3((i & 1) == 0 ? min.X : max.X, (i & 2) == 0 ? min.Y : max.Y, (i & 4) == 0 ? min.Z : max.Z);
                if (!ContainsPosition(corner)) return false;
            }
            return true;
        }

        public bool ContainsFully(IConvexObject convex)
        {
            // VertexCount is read once into i. Every vertex of the other object must pass
            // ContainsPosition, and an object with no vertices counts as contained.
            for (int i = convex.VertexCount, ctr = 0; ctr < i; ctr++)
            {
                Vector3 temp;
                convex.GetVertex(ctr, out temp);
                if (!ContainsPosition(temp)) return false;
            }
            return true;
        }
        #endregion

        #region IVolumetric Members

        public int EdgeCount
        {
            get { return edgecount; }
        }

        public int FaceCount
        {
            get { return facecount; }
        }

        public void GetEdge(int index, out Vector3 edge1, out Vector3 edge2)
        {
            edge1 = Vertices[Edges[index,0]].Position;
            edge2 = Vertices[Edges[index, 1]].Position;
        }

        public void GetNormal(int index, out Vector3 norm)
        {
            norm = Planes[index].XYZ;
        }

        /// <summary>
        /// d is the plane's W, in the same n·p − d form that ContainsFully uses.
        /// </summary>
        public void GetFacePlane(int index, out Vector3 norm, out float d)
        {
            norm = Planes[index].XYZ;
            d = Planes[index].W;
        }
        #endregion
    }
}
