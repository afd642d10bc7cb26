using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

namespace VisiMath.Geometry
{
    /// <summary>
    /// A simple axis aligned bounding box (AABox).
    /// </summary>
    /// <remarks>
    /// <para>AAbox is actually an axis aligned bounding volume, but because that's not as catchy as "box", we'll focus on the "box" in here.</para>
    /// </remarks>
    public class AABox : BaseGeometry, IVolumetric, IXmlSerializable, Collisions.ISpatialIndex, IConvexObject
    {
        /// <summary>
        /// Minimum point that defines the corner of the box.
        /// </summary>
        public Vector3 Minimum;
        /// <summary>
        /// Maximum point that defines the corner of the box.
        /// </summary>
        public Vector3 Maximum;

        /// <summary>
        /// Cube radius based on dimensions on individual axis
        /// </summary>
        public Vector3 HalfExtents 
        { 
            // Half of the size on each axis, e.g. Minimum (0,2,4) and Maximum (2,6,10) give
            // (1,2,3).
            get 
            {
                Vector3 tmp = Maximum;
                tmp.Substract(ref Minimum);
                tmp.Mul(0.5f);
                return tmp;
            } 
        }

        /// <summary>
        /// Get the box center in world coordinates.
        /// </summary>
        public override Vector3 Center
        {
            get { return new Vector3((Maximum.X + Minimum.X) * 0.5f, (Maximum.Y + Minimum.Y) * 0.5f, (Maximum.Z + Minimum.Z) * 0.5f); }
        }

        /// <summary>
        /// Initializes a new axis aligned bounding box with dimensions specified using minimum and maximum corner.
        /// </summary>
        public AABox()
        {
        }

        /// <summary>
        /// Initializes a new axis aligned bounding box with dimensions specified using minimum and maximum corner.
        /// </summary>
        public AABox(XmlReader reader)
        {
            this.ReadXml(reader);
        }

        /// <summary>
        /// Initializes a new axis aligned bounding box with dimensions specified using minimum and maximum corner.
        /// </summary>
        /// <param name="min">The minimum corner in which all the box lies.</param>
        /// <param name="max">The maximum corner in which all the box lies.</param>
        public AABox(Vector3 min, Vector3 max)
            : this(ref min, ref max)
        {
        }

        /// <summary>
        /// Initializes a new axis aligned bounding box with dimensions specified using minimum and maximum corner.
        /// </summary>
        /// <param name="min">The minimum corner in which all the box lies.</param>
        /// <param name="max">The maximum corner in which all the box lies.</param>
        public AABox(ref Vector3 min, ref Vector3 max)
        {
            // These checks run only in debug builds. Release builds accept inverted or flat
            // corners as they are.
            Debug.Assert(min.X < max.X);
            Debug.Assert(min.Y < max.Y);
            Debug.Assert(min.Z < max.Z);
            this.Minimum = min;
            this.Maximum = max;
        }

        /// <summary>
        /// Initializes a new axis aligned bounding box with dimensions specified using float values x, y and z.
        /// </summary>
        /// <param name="x">Width of the box in x axis.</param>
        /// <param name="y">Width of the box in y axis.</param>
        /// <param name="z">Width of the box in z axis</param>
        public AABox(float x, float y, float z)
        {
            // The box is centered on the origin, e.g. (2,4,6) gives Minimum (-1,-2,-3) and Maximum
            // (1,2,3).
            x = 0.5f * x;
            y = 0.5f * y;
            z = 0.5f * z;
            Minimum = new Vector3(-x, -y, -z);
            Maximum = new Vector3(x, y, z);
        }

        /// <summary>
        /// Type that would fit best with this geometry.
        /// </summary>
        public override System.Type PreferredVertexType
        {
            get { return typeof(TexturedVertex); }
        }

        /// <summary>
        /// Always false.
        /// </summary>
        public override bool IsPrimitive
        {
            get { return false; }
        }

        /// <summary>
        /// Always false.
        /// </summary>
        public override bool IsContainer
        {
            get { return false; }
        }

        /// <summary>
        /// Test a position container in the box.
        /// </summary>
        public override bool ContainsPosition(Vector3 pos)
        {
            for (int a = 0; a < 3; a++)
            {
                // Both bounds are inclusive, so a point lying exactly on a face counts as inside.
                if (pos[a] > Maximum[a] || pos[a] < Minimum[a]) return false;
            }
            return true;
        }

        /// <summary>
        /// Will the provided ray intersect with an object?
        /// </summary>
        public override bool GetIntersectionInfo(Ray obj, ref IIntersectionInfo inters)
        {
            float intersdist;
            Vector3 intersPos;
            if (MathTools.IntersectionRayAABox(ref obj.Origin, ref obj.Direction, ref Minimum, ref Maximum, out intersdist, out intersPos))
            {
                // The hit only replaces the stored one when it is nearer, so one IIntersectionInfo
                // can collect the closest hit over many objects.
                if (intersdist < inters.Distance)
                {
                    inters.Distance = intersdist;
                    inters.IntersectionPoint = intersPos;
                    inters.GeoObject = this;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// More or less same as TriangleList.
        /// </summary>
        public override PrimitiveTypes PreferredPrimitive
        {
            get { return PrimitiveTypes.TriangleList; }
        }

        /// <summary>
        /// Obtain 8 corners of the box.
        /// </summary>
        /// <param name="vertextype">Type of the vertex.</param>
        /// <param name="quality">Unused.</param>
        /// <param name="vertexlimit">Unused.</param>
        /// <returns>Array of 8 points.</returns>
        public override Point3DList ToPoints(Type vertextype, float quality = 0.0f, int vertexlimit = 0)
        {
            IVertexArray vertices = VertexFactory.CreateArray(vertextype, 8);
            // One vertex object is reused for all eight slots. Each slot gets that vertex's
            // current position when it is assigned.
            IVertex v = VertexFactory.CreateNewVertex(vertextype);
            Vector3[] corners = GetCorners();
            for (int i = 0; i < 8; i++)
            {
                v.Position = corners[i];
                vertices[i] = v;
            }
            return new Point3DList(vertices);
        }

        /// <summary>
        /// Compute distance from the point to the box.
        /// </summary>
        /// <param name="pos">The one point in space to compute distance to.</param>
        /// <returns>Distance from the point, 0f if point is inside the box.</returns>
        public override float Distance(ref Vector3 pos)
        {
            // The result is the straight-line distance built from the per-axis overshoots. For
            // example, the point (3,4,0.5) against the unit box [0,1]^3 gives sqrt(2*2+3*3).
            if (ContainsPosition(pos)) return 0.0f;
            else
            {
                float res = 0.0f;
                for (int i = 0; i < 3; i++)
                {
                    float p = pos[i];
                    float k = p - Minimum[i];
                    if (k < 0.0f) res += k * k;
                    k = Maximum[i] - p;
                    if (k < 0.0f) res += k * k;
                }
                return MathTools.Sqrt(res);
            }
        }

        /// <summary>
        /// Get distance the ray wins with the bounding box, or float.NaN if no intersection happens.
        /// </summary>
        /// <param name="ray">The ray to compute intersection from.</param>
        /// <param name="frontOnly">If true, only front faces of the quads get included in the distance computation.</param>
        /// <returns>Distance to the intersection point or float.NaN if no intersection happens.</returns>
        public override float Distance(Ray ray, bool frontOnly = false)
        {
            Vector3[] quads = GetQuads();
            // NaN means no face has been hit yet. Misses from DistanceRayQuad are NaN too, so they
            // are skipped rather than compared.
            float mindist = float.NaN;
            for (int i = 0; i < 6; i++)
            {
                // Face i uses the four consecutive entries 4i to 4i+3 of GetQuads.
                float dist = MathTools.DistanceRayQuad(ref ray.Origin, ref ray.Direction, ref quads[4 * i], ref quads[4 * i + 1], ref quads[4 * i + 2], ref quads[4 * i + 3], frontOnly);
                if (!float.IsNaN(dist) && (float.IsNaN(mindist) || dist < mindist)) mindist = dist;
            }
            return mindist;
        }

        /// <summary>
        /// Distance from the box to the line segment.
        /// </summary>
        /// <param name="pos1">Start position of the line segment.</param>
        /// <param name="pos2">End position of the line segment.</param>
        /// <returns>The distance (0f if it intersects the box).</returns>
        public override float DistanceLineSegment(ref Vector3 pos1, ref Vector3 pos2)
        {
            Vector3[] quads = GetQuads();
            // If no face reports a distance below float.MaxValue, that value is returned
            // unchanged.
            float mindist = float.MaxValue;
            for (int i = 0; i < 6; i++)
            {
                float dist = MathTools.DistanceLineSegmentQuad(ref pos1, ref pos2, ref quads[4 * i], ref quads[4 * i + 1], ref quads[4 * i + 2], ref quads[4 * i + 3]);
                if (dist < mindist) mindist = dist;
            }
            return mindist;
        }

        /// <summary>
        /// Distance from the box to the triangle.
        /// </summary>
        /// <param name="pos1">First corner of the triangle.</param>
        /// <param name="pos2">Second corner of the triangle.</param>
        /// <param name="pos3">Third corner of the triangle.</param>
        /// <returns>The distance (0f if it intersects the box).</returns>
        public override float DistanceTriangle(ref Vector3 pos1, ref Vector3 pos2, ref Vector3 pos3)
        {
            Vector3[] quads = GetQuads();
            float mindist = float.MaxValue;
            for (int i = 0; i < 6; i++)
            {
                float dist = MathTools.DistanceTriangleQuad(ref pos1, ref pos2, ref pos3, ref quads[4 * i], ref quads[4 * i + 1], ref quads[4 * i + 2], ref quads[4 * i + 3]);
                if (dist < mindist) mindist = dist;
            }
            return mindist;
        }

        /// <summary>
        /// Distance from the box to the sphere.
        /// </summary>
        /// <param name="center">Center of the sphere.</param>
        /// <param name="radius">Radius of the sphere.</param>
        /// <returns>The distance (0f if it intersects the box).</returns>
        public override float DistanceSphere(ref Vector3 center, float radius)
        {
            // The eight corner points and the nearest box point are measured, and the smallest
            // distance wins.
            Vector3[] p = GetCorners();
            float mindist = float.MaxValue;
            for (int i = 0; i < p.Length; i++)
            {
                float dist = MathTools.DistanceVectorSphere(ref center, radius, ref p[i]);
                if (dist < mindist) mindist = dist;
            }
            Vector3 q = MathTools.Max(ref Minimum, ref center);
            q = MathTools.Min(ref Maximum, ref q);
            float qdist = MathTools.DistanceVectorSphere(ref center, radius, ref q);
            if (qdist < mindist) mindist = qdist;
            return mindist;
        }

        /// <summary>
        /// The bit order is bit0 = X, bit1 = Y, bit2 = Z, with a set bit meaning Maximum. Every
        /// index outside 0..6, including negatives, returns Maximum.
        /// </summary>
        private Vector3 CornerChooser(int n)
        {
            switch (n)
            {
                case 0:
                    return Minimum;
                case 1:
                    return new Vector3(Maximum.X, Minimum.Y, Minimum.Z);
                case 2:
                    return new Vector3(Minimum.X, Maximum.Y, Minimum.Z);
                case 3:
                    return new Vector3(Maximum.X, Maximum.Y, Minimum.Z);
                case 4:
                    return new Vector3(Minimum.X, Minimum.Y, Maximum.Z);
                case 5:
                    return new Vector3(Maximum.X, Minimum.Y, Maximum.Z);
                case 6:
                    return new Vector3(Minimum.X, Maximum.Y, Maximum.Z);
                default:
                    return Maximum;
            }
        }

        /// <summary>
        /// Uses the same bit layout as CornerChooser without the range check. For example, n=5
        /// gives (Max.X, Min.Y, Max.Z), and only the low three bits matter.
        /// </summary>
        private Vector3 CornerChooser2(int n)
        {
            return new Vector3((n & 1) != 0 ? Maximum.X : Minimum.X, (n & 2) != 0 ? Maximum.Y : Minimum.Y, (n & 4) != 0 ? Maximum.Z : Minimum.Z);
        }

        /// <summary>
        /// Does the box intersect with ray moved in the given direction and distance?
        /// </summary>
        /// <param name="ray">The ray that will be moved.</param>
        /// <param name="radius">Radius in which the box should be actively moving by the ray.</param>
        /// <param name="maxdistance">The distance the ray will be moved in its direction.</param>
        /// <returns>The distance to the intersection box or -1 if no intersection happens.</returns>
        public override float IntersectsMoving(float radius, Ray ray, float maxdistance)
        {
            {
                // First the ray is tested against the box grown by radius on every side. This is
                // an upper bound on the swept-sphere hit.
                Vector3 min2 = Minimum;
                min2.Substract(radius, radius, radius);
                Vector3 max2 = Maximum;
                max2.Add(radius, radius, radius);
                float mindist; Vector3 hitPos;
                // Rough test first
                if (!MathTools.IntersectionRayAABox(ref ray.Origin, ref ray.Direction, ref min2, ref max2, out mindist, out hitPos)) return -1;
                else if (mindist > maxdistance) return -1;
                else
                {
                    // Rough test wins, find more precise capsule hit

                    // Find which plane was hit
                    int iHit = 0;
                    // Bits in iHit mark axes where the rough hit lies below Minimum, and bits in
                    // jHit mark axes where it lies above Maximum. One axis cannot set both, so
                    // iHit + jHit equals their bitwise OR.
                    int jHit = 0;
                    if (hitPos.X < Minimum.X) iHit |= 1;
                    if (hitPos.X > Maximum.X) jHit |= 1;
                    if (hitPos.Y < Minimum.Y) iHit |= 2;
                    if (hitPos.Y > Maximum.Y) jHit |= 2;
                    if (hitPos.Z < Minimum.Z) iHit |= 4;
                    if (hitPos.Z > Maximum.Z) jHit |= 4;
                    int iTotal = iHit + jHit;
                    // The capsule tests sweep the sphere along the ray up to the maximum distance and
                    // give the part of that sweep done at the hit.
                    Vector3 rayEndPos = Vector3.MoveInDirection(ref ray.Origin, ref ray.Direction, maxdistance);
                    // 7 means the hit is outside the original box on all three axes. That is the
                    // rounded corner region, so the three edges meeting at that corner are tested.
                    if (iTotal == 7)
                    {
                        float closest = float.MaxValue;
                        // Found a corner hit, check all three edges
                        Vector3 a = CornerChooser2(jHit);
                        // CornerChooser2(jHit) is the nearest corner: max where the hit was above,
                        // min elsewhere. Flipping one bit gives the neighbouring corner along that
                        // axis, which forms one edge.
                        Vector3 b = CornerChooser2(jHit ^ 1);
                        if (MathTools.IntersectionSegmentCapsule(ref a, ref b, ref ray.Origin, ref rayEndPos, radius, out mindist))
                            closest = MathTools.Min(closest, mindist);
                        b = CornerChooser2(jHit ^ 2);
                        if (MathTools.IntersectionSegmentCapsule(ref a, ref b, ref ray.Origin, ref rayEndPos, radius, out mindist))
                            closest = MathTools.Min(closest, mindist);
                        b = CornerChooser2(jHit ^ 4);
                        if (MathTools.IntersectionSegmentCapsule(ref a, ref b, ref ray.Origin, ref rayEndPos, radius, out mindist))
                            closest = MathTools.Min(closest, mindist);

                        // None of the three capsules was hit, so the ray passed through the empty
                        // space of the grown box's corner.
                        if (closest == float.MaxValue) // Nothing hit?
                            return -1;
                        else return closest * maxdistance;
                    }
                    else if ((iTotal & (iTotal - 1)) == 0)
                    {
                        // Just a face, no need for further testing
                        return mindist;
                    }
                    else
                    {
                        // Test against a single capsule between two corners
                        Vector3 a = CornerChooser2(iHit ^ 7);
                        // Two axes are outside, so the hit is in an edge region. iHit^7 and jHit
                        // agree on the two outside axes and differ on the inside axis, which picks
                        // the edge running along it.
                        Vector3 b = CornerChooser2(jHit);
                        if (MathTools.IntersectionSegmentCapsule(ref a, ref b, ref ray.Origin, ref rayEndPos, radius, out mindist))
                            return mindist * maxdistance;
                        else return -1;
                    }
                }
            }
        }

        /// <summary>
        /// Get eight corners of the box in correct order as follows:
        /// 0 = bottom-lower-left (usually closest to camera with Y facing up)
        /// 1 = bottom-lower-right
        /// 2 = bottom-higher-right
        /// 3 = bottom-higher-left
        /// 4 = top-lower-left
        /// 5 = top-lower-right
        /// 6 = top-higher-right
        /// 7 = top-higher-left
        /// </summary>
        /// <returns>As described.</returns>
        public Vector3[] GetCorners()
        {
            // This order is not the bit order used by CornerChooser and GetVertex: corners 2 and 3
            // are swapped here.
            float x0 = Minimum.X, x1 = Maximum.X, y0 = Minimum.Y, y1 = Maximum.Y, z0 = Minimum.Z, z1 = Maximum.Z;
            Vector3[] p = new Vector3[8];
            p[0] = new Vector3(x0, y0, z0);
            p[1] = new Vector3(x1, y0, z0);
            p[2] = new Vector3(x1, y1, z0);
            p[3] = new Vector3(x0, y1, z0);
            p[4] = new Vector3(x0, y0, z1);
            p[5] = new Vector3(x1, y0, z1);
            p[6] = new Vector3(x1, y1, z1);
            p[7] = new Vector3(x0, y1, z1);
            return p;
        }

        /// <summary>
        /// Returns the sides (quads) made out of corners. (array will contain (3,2,1,0, 4,5,6,7, 7,3,0,4, 2,6,5,1, 0,1,5,4, 7,6,2,3))
        /// </summary>
        public Vector3[] GetQuads()
        {
            Vector3[] c = GetCorners();
            Vector3[] vr = new Vector3[24];
            // The faces come in the order Z-, Z+, X-, X+, Y-, Y+. ToQuadList assigns normals by
            // the face index i/4, so reordering these blocks breaks the normals.
            vr[0] = new Vector3(c[3]);
            vr[1] = new Vector3(c[2]);
            vr[2] = new Vector3(c[1]);
            vr[3] = new Vector3(c[0]);
            vr[4] = new Vector3(c[4]);
            vr[5] = new Vector3(c[5]);
            vr[6] = new Vector3(c[6]);
            vr[7] = new Vector3(c[7]);
            vr[8] = new Vector3(c[7]);
            vr[9] = new Vector3(c[3]);
            vr[10] = new Vector3(c[0]);
            vr[11] = new Vector3(c[4]);
            vr[12] = new Vector3(c[2]);
            vr[13] = new Vector3(c[6]);
            vr[14] = new Vector3(c[5]);
            vr[15] = new Vector3(c[1]);
            vr[16] = new Vector3(c[0]);
            vr[17] = new Vector3(c[1]);
            vr[18] = new Vector3(c[5]);
            vr[19] = new Vector3(c[4]);
            vr[20] = new Vector3(c[7]);
            vr[21] = new Vector3(c[6]);
            vr[22] = new Vector3(c[2]);
            vr[23] = new Vector3(c[3]);
            return vr;
        }

        /// <summary>
        /// Convert the box to the quads.
        /// </summary>
        /// <typeparam name="VertexT">Type of the vertex.</typeparam>
        /// <returns>Six quads (24 vertices) that define the box.</returns>
        /// <remarks>
        /// <para>When filling-in the TexCoord2 info of box, the texture coordinates are duplicated for all vertices on all six faces.</para>
        /// <para>Vertex data order in the output vertex array is Z-,Z+,X-,X+,Y-,Y+.</para>
        /// </remarks>
        public QuadList ToQuadList<VertexT>()
            where VertexT : IVertex
        {
            return ToQuadList(typeof(VertexT));
        }

        /// <summary>
        /// Convert the box to the quad mesh.
        /// </summary>
        /// <param name="VertexType">Type of the vertex.</param>
        /// <returns>Six quads (24 vertices) that define the box.</returns>
        /// <remarks>
        /// <para>When filling-in the TexCoord2 info of box, the texture coordinates are duplicated for all vertices on all six faces.</para>
        /// <para>Vertex data order in the output vertex array is Z-,Z+,X-,X+,Y-,Y+.</para>
        /// </remarks>
        public virtual QuadList ToQuadList(Type VertexType)
        {
            Vector3[] corners = GetQuads();
            IVertexArray verts = VertexFactory.CreateArray(VertexType, 24);
            bool hasNormal = false;
            if (VertexFactory.HasNormal(VertexType)) hasNormal = true;
            bool texCoords = VertexFactory.HasTexCoord(VertexType);
            // Every face gets the same texture coordinates (0,0),(1,0),(1,1),(0,1) by i%4.
            for (int i = 0; i < 24; i++)
            {
                IVertex v = VertexFactory.CreateNewVertex(VertexType);
                if (hasNormal)
                {
                    Vector3 normal;
                    if (i < 4) normal = new Vector3(0.0f, 0.0f, -1.0f);
                    else if (i < 8) normal = new Vector3(0.0f, 0.0f, 1.0f);
                    else if (i < 12) normal = new Vector3(-1.0f, 0.0f, 0.0f);
                    else if (i < 16) normal = new Vector3(1.0f, 0.0f, 0.0f);
                    else if (i < 20) normal = new Vector3(0.0f, -1.0f, 0.0f);
                    else normal = new Vector3(0.0f, 1.0f, 0.0f);
                    v.Normal = normal;
                }

                if (texCoords)
                {
                    switch (i % 4)
                    {
                        case 0:
                            v.TexCoord2 = new Vector2(0.0f, 0.0f);
                            break;
                        case 1:
                            v.TexCoord2 = new Vector2(1.0f, 0.0f);
                            break;
                        case 2:
                            v.TexCoord2 = new Vector2(1.0f, 1.0f);
                            break;
                        case 3:
                            v.TexCoord2 = new Vector2(0.0f, 1.0f);
                            break;
                    }
                }

                // Positions are taken directly from GetQuads, so vertex i belongs to face i/4.
                v.Position = corners[i];
                verts[i] = v;
            }
            return new QuadList(verts);
        }

        /// <summary>
        /// Returns line list triangulated from this box.
        /// </summary>
        /// <returns>The line list.</returns>
        public override LineList ToLines(Type vertextype, float quality = 0, int vertexlimit = 0)
        {
            return ToQuadList(vertextype).ToLines(0, 0);
        }

        /// <summary>
        /// Returns triangle list triangulated from the quads of this box, in the face order of ToQuadList.
        /// </summary>
        /// <returns>The triangled list.</returns>
        public override TriangleList ToTriangles(Type vertextype, float quality = 0, int vertexlimit = 0)
        {
            return ToQuadList(vertextype).ToTriangles(0, 0);
        }

        /// <summary>
        /// Returns indexed mesh made out of this box. Vertices defined by ToQuadList.
        /// </summary>
        /// <returns>The indexed mesh.</returns>
        public override IndexedMesh ToIndexedMesh(Type vertextype, float quality = 0, int vertexlimit = 0)
        {
            return ToQuadList(vertextype).ToIndexedMesh(0, 0);
        }

        /// <summary>
        /// Volume of the box.
        /// </summary>
        public float Volume
        {
            get
            {
                Vector3 size = Maximum - Minimum;
                return size.X * size.Y * size.Z;
            }
        }

        #region IConvexObject Members

        /// <summary>
        /// Output the support mapping vertex.
        /// </summary>
        /// <param name="direction">The direction.</param>
        /// <param name="vertex">The computed support mapping - vertex that is the most distant in the given direction.</param>
        public void GetLocalSupportingVertex(ref Vector3 direction, out Vector3 vertex)
        {
            // A zero direction component selects Minimum, so a zero direction returns the Minimum
            // corner.
            if (direction.X <= 0) vertex.X = Minimum.X;
            else vertex.X = Maximum.X;
            if (direction.Y <= 0) vertex.Y = Minimum.Y;
            else vertex.Y = Maximum.Y;
            if (direction.Z <= 0) vertex.Z = Minimum.Z;
            else vertex.Z = Maximum.Z;
        }

        /// <summary>
        /// Type of the convex object.
        /// </summary>
        public ConvexObjectType BaseType
        {
            get { return ConvexObjectType.Explicit; }
        }

        /// <summary>
        /// The total number of vertices. (2 ^ the number of dimensions)
        /// </summary>
        public int VertexCount
        {
            get { return 8; }
        }

        /// <summary>
        /// Get the i'th vertex in the convex object.
        /// </summary>
        /// <param name="index">The vertex index.</param>
        /// <param name="vertex">The output vertex. [model space coordinates]</param>
        public void GetVertex(int index, out Vector3 vertex)
        {
            // Uses the bit order of CornerChooser. An index of 7 or above, or a negative one,
            // returns Maximum.
            vertex = CornerChooser(index);
        }
        #endregion

        /// <summary>
        /// Return this box.
        /// </summary>
        public AABox AsBox
        {
            get { return this; }
        }

        /// <summary>
        /// Return a sphere that would best encapsulate this box.
        /// </summary>
        public Sphere AsSphere
        {
            get
            {
                float maxextent = MathTools.Max(HalfExtents);
                // The radius is sqrt(3) times the largest half extent. For example, half extents
                // (1,2,3) give about 5.20 around Center.
                maxextent = MathTools.Sqrt(3 * maxextent * maxextent);
                return new Sphere(Center, maxextent);
            }
        }

        /// <summary>
        /// Convert the box as a point - the center.
        /// </summary>
        public Vector3 AsPoint
        {
            get { return Center; }
        }

        /// <summary>
        /// Check whether this box contains another volume specified.
        /// </summary>
        /// <param name="index">Volume that should be contained inside of this box.</param>
        /// <returns>True if this box contains the other volume.</returns>
        public bool Contains(ref Collisions.ISpatialIndex index)
        {
            // The type is checked in order AABox, Sphere, Point3D, LineSegment3D. Anything else is
            // cast to IConvexObject and throws InvalidCastException if it is not one.
            AABox index2 = index as AABox;
            if (index2 != null) return Contains(index2);
            else
            {
                Sphere index3 = index as Sphere;
                if (index3 != null) return Contains(index3);
                else
                {
                    Point3D index4 = index as Point3D;
                    if (index4 != null) return Contains(index4);
                    else
                    {
                        LineSegment3D index5 = index as LineSegment3D;
                        if (index5 != null) return Contains(index5);
                        else return Contains((IConvexObject)index);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if a point lies inside this volume.
        /// </summary>
        /// <param name="index">The point to check.</param>
        public bool Contains(Vector3 index)
        {
            return Contains(ref index);
        }

        /// <summary>
        /// Checks if a point lies inside this volume.
        /// </summary>
        /// <param name="index">The point to check.</param>
        public bool Contains(ref Vector3 index)
        {
            return ContainsPosition(index);
        }

        /// <summary>
        /// Checks if a point lies inside this volume.
        /// </summary>
        /// <param name="index">The point to check.</param>
        public bool Contains(Point3D index)
        {
            return Contains(index.GetPosition(0));
        }

        /// <summary>
        /// Checks if a line lies inside this volume.
        /// </summary>
        /// <param name="line1">The line vertex 1.</param>
        /// <param name="line2">The line vertex 2.</param>
        public bool ContainsLine(Vector3 line1, Vector3 line2)
        {
            return ContainsLine(ref line1, ref line2);
        }

        /// <summary>
        /// Checks if a line lies inside this volume.
        /// </summary>
        /// <param name="line1">The line vertex 1.</param>
        /// <param name="line2">The line vertex 2.</param>
        public bool ContainsLine(ref Vector3 line1, ref Vector3 line2)
        {
            // True as soon as either endpoint is inside. The segment between them is not examined.
            return ContainsPosition(line1) || ContainsPosition(line2);
        }

        /// <summary>
        /// Checks if a line lies inside this volume.
        /// </summary>
        /// <param name="line">The line to check.</param>
        public bool Contains(LineSegment3D line)
        {
            return ContainsLine(line.GetPosition(0), line.GetPosition(1));
        }

        /// <summary>
        /// Checks if a sphere lies inside this volume.
        /// </summary>
        /// <param name="center">The sphere center.</param>
        /// <param name="radius">The sphere radius.</param>
        public bool Contains(Vector3 center, float radius)
        {
            return Contains(ref center, radius);
        }

        /// <summary>
        /// Checks if a sphere lies inside this volume.
        /// </summary>
        /// <param name="center">The sphere center.</param>
        /// <param name="radius">The sphere radius.</param>
        public bool Contains(ref Vector3 center, float radius)
        {
            for (int a = 0; a < 3; a++)
            {
                // This comparison is strict, so a sphere touching a face counts as not contained.
                // ContainsFully accepts touching.
                if (center[a] - radius <= Minimum[a] || center[a] + radius >= Maximum[a]) return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if a sphere lies inside this volume.
        /// </summary>
        /// <param name="sphere">The sphere to check.</param>
        public bool Contains(Sphere sphere)
        {
            return Contains(ref sphere._Center, sphere.Radius);
        }

        /// <summary>
        /// Checks if a box lies inside this volume.
        /// </summary>
        /// <param name="min">Minimum of the box to check.</param>
        /// <param name="max">Maximum of the box to check.</param>
        public bool ContainsBox(Vector3 min, Vector3 max)
        {
            return ContainsBox(ref min, ref max);
        }

        /// <summary>
        /// Checks if a box lies inside this volume.
        /// </summary>
        /// <param name="min">Minimum of the box to check.</param>
        /// <param name="max">Maximum of the box to check.</param>
        public bool ContainsBox(ref Vector3 min, ref Vector3 max)
        {
            for (int a = 0; a < 3; a++)
            {
                // This returns true when the boxes overlap on every axis, not only when one
                // encloses the other.
                if (max[a] < Minimum[a] || min[a] > Maximum[a]) return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if a box lies inside this volume.
        /// </summary>
        /// <param name="box">The box to check.</param>
        public bool Contains(AABox box)
        {
            return ContainsBox(ref box.Minimum, ref box.Maximum);
        }

        /// <summary>
        /// Checks if a convex object lies inside this volume.
        /// </summary>
        /// <param name="convex">The convex object to check.</param>
        public bool Contains(IConvexObject convex)
        {
            int vertices = convex.VertexCount;
            for (int a = 0; a < vertices; a++)
            {
                Vector3 vertex;
                convex.GetVertex(a, out vertex);
                // One vertex inside is enough to return true. An object with zero vertices returns
                // false.
                if (ContainsPosition(vertex)) return true;
            }
            return false;
        }

        /// <summary>
        /// Check whether this box fully contains another volume specified.
        /// </summary>
        /// <param name="index">Volume that should be contained inside of this box.</param>
        /// <returns>True if this box fully contains the other volume.</returns>
        public bool ContainsFully(ref Collisions.ISpatialIndex index)
        {
            AABox index2 = index as AABox;
            if (index2 != null) return ContainsFully(index2);
            else
            {
                Sphere index3 = index as Sphere;
                if (index3 != null) return ContainsFully(index3);
                else
                {
                    Point3D index4 = index as Point3D;
                    // A point cannot be partly inside, so the plain Contains check serves here
                    // too.
                    if (index4 != null) return Contains(index4);
                    else
                    {
                        LineSegment3D index5 = index as LineSegment3D;
                        if (index5 != null) return ContainsFully(index5);
                        else return ContainsFully((IConvexObject)index);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if a line fully lies inside this volume.
        /// </summary>
        /// <param name="line1">The line vertex 1.</param>
        /// <param name="line2">The line vertex 2.</param>
        public bool ContainsFullyLine(Vector3 line1, Vector3 line2)
        {
            return ContainsFullyLine(ref line1, ref line2);
        }

        /// <summary>
        /// Checks if a line fully lies inside this volume.
        /// </summary>
        /// <param name="line1">The line vertex 1.</param>
        /// <param name="line2">The line vertex 2.</param>
        public bool ContainsFullyLine(ref Vector3 line1, ref Vector3 line2)
        {
            // Both endpoints inside is sufficient because the box is convex, so the whole segment
            // lies inside.
            return ContainsPosition(line1) && ContainsPosition(line2);
        }

        /// <summary>
        /// Checks if a line fully lies inside this volume.
        /// </summary>
        /// <param name="line">The line to check.</param>
        public bool ContainsFully(LineSegment3D line)
        {
            return ContainsFullyLine(line.GetPosition(0), line.GetPosition(1));
        }

        /// <summary>
        /// Checks if a sphere fully lies inside this volume.
        /// </summary>
        /// <param name="center">The sphere center.</param>
        /// <param name="radius">The sphere radius.</param>
        public bool ContainsFully(Vector3 center, float radius)
        {
            return ContainsFully(ref center, radius);
        }

        /// <summary>
        /// Checks if a sphere fully lies inside this volume.
        /// </summary>
        /// <param name="center">The sphere center.</param>
        /// <param name="radius">The sphere radius.</param>
        public bool ContainsFully(ref Vector3 center, float radius)
        {
            for (int a = 0; a < 3; a++)
            {
                if (center[a] - radius < Minimum[a] || center[a] + radius > Maximum[a]) return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if a sphere fully lies inside this volume.
        /// </summary>
        /// <param name="sphere">The sphere to check.</param>
        public bool ContainsFully(Sphere sphere)
        {
            return ContainsFully(ref sphere._Center, sphere.Radius);
        }

        /// <summary>
        /// Checks if a box fully lies inside this volume.
        /// </summary>
        /// <param name="min">Minimum of the box to check.</param>
        /// <param name="max">Maximum of the box to check.</param>
        public bool ContainsFullyBox(Vector3 min, Vector3 max)
        {
            return ContainsFullyBox(ref min, ref max);
        }

        /// <summary>
        /// Checks if a box fully lies inside this volume.
        /// </summary>
        /// <param name="min">Minimum of the box to check.</param>
        /// <param name="max">Maximum of the box to check.</param>
        public bool ContainsFullyBox(ref Vector3 min, ref Vector3 max)
        {
            for (int a = 0; a < 3; a++)
            {
                if (Minimum[a] > min[a] || Maximum[a] < max[a]) return false;
            }
            return true;
        }

        /// <summary>
        /// Checks if a box fully lies inside this volume.
        /// </summary>
        /// <param name="box">The box to check.</param>
        public bool ContainsFully(AABox box)
        {
            return ContainsFullyBox(ref box.Minimum, ref box.Maximum);
        }

        /// <summary>
        /// Checks if a convex object fully lies inside this volume.
        /// </summary>
        /// <param name="convex">The convex object to check.</param>
        public bool ContainsFully(IConvexObject convex)
        {
            int vertices = convex.VertexCount;
            for (int a = 0; a < vertices; a++)
            {
                Vector3 vertex;
                convex.GetVertex(a, out vertex);
                // An object with zero vertices returns true.
                if (!ContainsPosition(vertex)) return false;
            }
            return true;
        }

        /// <summary>
        /// Read the box corners from XML.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        public override void ReadXml(XmlReader reader)
        {
            // The reader must be positioned on the element carrying the type attribute, and its
            // value must equal the runtime class name, so subclasses need their own name.
            if (reader["type"] != this.GetType().Name) throw new ArgumentException("IGeometry:ReadXML - wrong xml node type!");
            // Reading stops at the first node that is not a start element, such as the closing
            // tag. A missing corner keeps its previous value.
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    if (reader.Name == "Minimum")
                    {
                        this.Minimum.ReadXml(reader);
                    }
                    else
                        if (reader.Name == "Maximum")
                        {
                            this.Maximum.ReadXml(reader);
                        }
                }
                else break;
            }
        }

        /// <summary>
        /// Write the box corners to XML.
        /// </summary>
        /// <param name="writer">The XML writer.</param>
        public override void WriteXml(XmlWriter writer)
        {
            // Attributes must be written before any child element, so this has to come first.
            writer.WriteAttributeString("type", this.GetType().Name);
            writer.WriteStartElement("Minimum");
            Minimum.WriteXml(writer);
            writer.WriteEndElement();
            writer.WriteStartElement("Maximum");
            Maximum.WriteXml(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Construct a bounding box from a collection of vertices.
        /// </summary>
        /// <param name="vertices">The vertices to construct from.</param>
        public static AABox ConstructFromPositions(ICollection<Vector3> vertices)
        {
            // With an empty collection the corners stay at float.MaxValue and float.MinValue,
            // which fires the constructor's debug asserts.
            Vector3 min = new Vector3(float.MaxValue);
            Vector3 max = new Vector3(float.MinValue);
            foreach (Vector3 position in vertices)
            {
                Vector3 tmp = position;
                min = MathTools.Min(ref min, ref tmp);
                max = MathTools.Max(ref max, ref tmp);
            }
            return new AABox(min, max);
        }

        /// <summary>
        /// Return a copy of this AABox.
        /// </summary>
        public override IGeometry GetCopy()
        {
            return new AABox(Minimum, Maximum);
        }
    }
}
