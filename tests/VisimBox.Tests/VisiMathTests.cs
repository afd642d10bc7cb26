/*
 * Tests the VisiMath library: mesh factories, matrix and quaternion math, transformation classes,
 * collision, picking, spatial cells, fractal terrain and XML round trips. Each test builds its
 * input, runs the library and compares the result with values worked out by hand. The static
 * helpers hold no state. Near compares vectors within a tolerance, and SameRotation and Floats let
 * rotations and matrices be compared through that or element by element. WriteXml wraps the
 * written content between a Root element and a trailing After marker, so that ReadXml can check
 * where a loader left the reader.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

using VisiMath;
using VisiMath.Collisions;
using VisiMath.Fractals;
using VisiMath.Geometry;
using Xunit;

namespace VisimBox.Tests
{
    public class VisiMathTests
    {
        /// <summary>
        /// Compares vectors by their distance rather than component by component, so rounding from
        /// chained rotations stays under the default 0.001 tolerance.
        /// </summary>
        static void Near(Vector3 expected, Vector3 actual, float eps = 1e-3f)
        {
            Assert.True(expected.Distance(actual) < eps, "expected " + expected + ", got " + actual);
        }

        /// <summary>
        /// Two quaternions stand for the same rotation when they turn a vector alike (q and -q do).
        /// </summary>
        static void SameRotation(Quaternion expected, Quaternion actual)
        {
            // The vector lies on no coordinate axis, so a turn about x, y or z alone moves it.
            Vector3 v = new Vector3(0.3f, -1.2f, 2f);
            Near(expected * v, actual * v);
        }

        /// <summary>
        /// The matrix as the 16 floats handed to OpenGL.
        /// </summary>
        static float[] Floats(Matrix4 m)
        {
            float[] floats = new float[16];
            // The struct is copied into an unmanaged buffer and read back as raw floats, so a
            // comparison does not depend on Matrix4's field names or layout properties.
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Matrix4)));
            try
            {
                // False because the buffer is freshly allocated and holds no earlier structure to
                // release.
                Marshal.StructureToPtr(m, p, false);
                // Only the first 16 floats of the buffer are read.
                Marshal.Copy(p, floats, 0, 16);
            }
            finally { Marshal.FreeHGlobal(p); }
            return floats;
        }

        /// <summary>
        /// Checks that every triangle of the mesh winds the same way as its vertex normals, the
        /// order RecalculateNormals reads the normals from.
        /// </summary>
        static void WindsAlongItsNormals(IndexedMesh mesh)
        {
            int[] ind = mesh.CurrentIndices;
            // Indices are taken three at a time, one triangle each.
            for (int i = 0; i < ind.Length; i += 3)
            {
                Vector3 a = mesh.Vertices[ind[i]].Position, b = mesh.Vertices[ind[i + 1]].Position, c = mesh.Vertices[ind[i + 2]].Position;
                // Triangles with a near-zero cross product have no face direction to compare, so
                // they are skipped.
                if ((b - a).Cross(c - a).Length < 1e-5f) continue;
                Vector3 face = MathTools.CalcTriNormal(a, b, c, true);
                // A positive dot product means the face normal and the first corner's vertex
                // normal lie within 90 degrees of each other.
                Assert.True(face.Dot(mesh.Vertices[ind[i]].Normal) > 0, "triangle " + i / 3 + " winds against its normal");
            }
        }

        [Fact]
        public void CreateSphere_PutsEveryVertexOnTheSphereWithOutwardNormals()
        {
            Vector3 center = new Vector3(1, 2, 3);
            Sphere sph;
            IndexedMesh mesh = GeoFactory.CreateSphere(center, 2, out sph, 0.3f);

            Assert.Equal(2f, sph.Radius);
            // At least 32 triangles, so the sphere is not a trivial shape.
            Assert.True(mesh.CurrentIndices.Length >= 3 * 32);
            Assert.All(mesh.CurrentIndices, i => Assert.InRange(i, 0, mesh.Vertices.Count - 1));
            for (int i = 0; i < mesh.Vertices.Count; i++)
            {
                IVertex v = mesh.Vertices[i];
                Assert.Equal(2f, v.Position.Distance(center), 3);
                // Dividing the offset from the center by the radius 2 gives the unit outward
                // direction the normal must equal.
                Near((v.Position - center) / 2, v.Normal);
            }
            WindsAlongItsNormals(mesh);
        }

        [Fact]
        public void CreateBox_CoversTheBoxWithTwelveTrianglesFacingOut()
        {
            Vector3 min = new Vector3(-1, -2, -3), max = new Vector3(1, 2, 3);
            AABox box;
            IndexedMesh mesh = GeoFactory.CreateBox(min, max, out box);

            Near(min, box.Minimum);
            Near(max, box.Maximum);
            // Two triangles for each of the six faces.
            Assert.Equal(12, mesh.CurrentIndices.Length / 3);
            // Recomputing the bounds from the mesh's vertices checks that the corners really reach
            // min and max.
            AABox bounds = GeoFactory.CreateBoundingBox(mesh);
            Near(min, bounds.Minimum);
            Near(max, bounds.Maximum);
            foreach (int i in mesh.CurrentIndices)
            {
                IVertex v = mesh.Vertices[i];
                // The normal is the axis of the face the corner lies on, pointing out of the box.
                Assert.Equal(1f, v.Normal.Length, 4);
                // The component-wise product keeps only the coordinate along the face's axis. For
                // example, corner (1, -2, 3) with normal (1, 0, 0) gives (1, 0, 0).
                Vector3 onFace = new Vector3(v.Position.X * v.Normal.X, v.Position.Y * v.Normal.Y, v.Position.Z * v.Normal.Z);
                // This holds on both opposite faces only because min is -max. Corner (-1, 2, 3)
                // with normal (-1, 0, 0) also gives (1, 0, 0), matching |max.X|.
                Near(new Vector3(Math.Abs(max.X * v.Normal.X), Math.Abs(max.Y * v.Normal.Y), Math.Abs(max.Z * v.Normal.Z)), onFace);
            }
            WindsAlongItsNormals(mesh);
        }

        [Fact]
        public void Matrix4_ScalesRotatesMovesAndInvertsBack()
        {
            Vector3 scale = new Vector3(2, 3, 4), pos = new Vector3(1, -2, 5);
            Quaternion q = Quaternion.CreateFromRPY(0.3f, -0.5f, 1.2f);
            Matrix4 m = Matrix4.CreateTransformation(ref scale, ref q, ref pos);

            Vector3 v = new Vector3(1, 1, 1), moved = v;
            m.Transform(ref moved);
            // (1, 1, 1) scaled by (2, 3, 4) becomes (2, 3, 4), which is then rotated and then
            // moved. This fixes the order as scale, rotate, translate.
            Near(q * new Vector3(2, 3, 4) + pos, moved);

            Matrix4 inv = Matrix4.Invert(ref m);
            inv.Transform(ref moved);
            Near(v, moved);
            float[] identity = Floats(Matrix4.Multiply(ref inv, ref m));
            // Inverse times matrix must match the identity in every one of the 16 floats within
            // 1e-4.
            Assert.All(Floats(Matrix4.Identitity).Zip(identity, (e, a) => Math.Abs(e - a)), d => Assert.True(d < 1e-4f));

            // The right matrix acts first: scale, then move.
            Matrix4 move = Matrix4.CreateTranslation(ref pos), twice = Matrix4.CreateScale(2);
            // UnitX scaled by 2 gives (2, 0, 0), and moving it by pos gives (3, -2, 5).
            Near(new Vector3(2, 0, 0) + pos, Matrix4.Multiply(ref move, ref twice) * Vector3.UnitX);
        }

        [Fact]
        public void Matrix3_TakesRowsTransformsAndInverts()
        {
            // The arguments are rows. So m times (1, 1, 1) gives the row sums (3, 1, 2), and the
            // transpose gives the column sums (1, 3, 2).
            Matrix3 m = new Matrix3(1, 2, 0,
                                    0, 1, 0,
                                    0, 0, 2);
            Vector3 v = new Vector3(1, 1, 1);
            Near(new Vector3(3, 1, 2), m * v);
            Near(new Vector3(1, 3, 2), Matrix3.Transpose(ref m) * v);

            Matrix3 inv = Matrix3.Invert(ref m);
            Vector3 w = m * v;
            inv.Transform(ref w);
            Near(v, w);

            Quaternion q = Quaternion.CreateFromRPY(0.3f, -0.5f, 1.2f);
            // The rotation matrix must turn a vector exactly as the quaternion does.
            Near(q * v, q.GetRotationMatrix() * v);

            // The second row is twice the first, so the determinant is zero and Invert must throw.
            Matrix3 flat = new Matrix3(1, 2, 3, 2, 4, 6, 0, 0, 1);
            Assert.Throws<ArgumentException>(() => Matrix3.Invert(ref flat));
        }

        [Fact]
        public void Quaternion_GoesToAndFromAxisAngleRpyAndMatrix()
        {
            // The axis is normalized because the axis read back is compared against it directly.
            Vector3 axis = Vector3.Normalize(new Vector3(1, 2, -2));
            Quaternion q = Quaternion.CreateFromAxisAngle(axis, 0.8f);
            Vector3 gotAxis;
            float gotAngle;
            q.GetAxisAngle(out gotAxis, out gotAngle);
            Near(axis, gotAxis);
            // With an angle between 0 and pi, the test expects the same axis back, not its
            // negation with the negated angle.
            Assert.Equal(0.8f, gotAngle, 4);

            Vector3 rpy = new Vector3(0.3f, -0.5f, 1.2f);
            Near(rpy, Quaternion.CreateFromRPY(ref rpy).GetRPY());

            Matrix3 rot = q.GetRotationMatrix();
            // Matrix-to-quaternion may return -q, so the comparison goes through turned vectors.
            SameRotation(q, Quaternion.CreateFromMatrix(ref rot));
            Matrix4 full = q.GetMatrix();
            SameRotation(q, Quaternion.CreateFromMatrix(ref full));

            // A turn about the axis leaves the axis alone.
            Near(axis, q * axis);

            // The part about one axis, and a look along a longer direction, are unit rotations.
            Assert.Equal(1f, q.ClosestX().Length, 4);
            Quaternion look = Quaternion.LookAt(new Vector3(0, 3, 0), Vector3.UnitZ);
            Assert.Equal(1f, look.Length, 4);
            // Looking along (0, 3, 0) must give the same rotation as along UnitY: the length of
            // the direction does not matter.
            SameRotation(Quaternion.LookAt(Vector3.UnitY, Vector3.UnitZ), look);
        }

        [Fact]
        public void Transformations_KeepPositionRotationAndScaleInTheirMatrix()
        {
            Quaternion q = Quaternion.CreateFromRPY(0.2f, 0.4f, 0.6f);
            Vector3 pos = new Vector3(1, 2, 3), scale = new Vector3(2, 3, 4), v = new Vector3(1, -1, 2);
            // Both classes must behave alike through the ITransformation interface.
            foreach (ITransformation t in new ITransformation[] { new BaseTransformation(), new Transformation() })
            {
                t.Position = pos;
                t.Rotation = q;
                t.Scale = scale;

                Near(pos, t.Position);
                SameRotation(q, t.Rotation);
                Near(scale, t.Scale);
                // v = (1, -1, 2) scaled by (2, 3, 4) is (2, -3, 8). It is rotated, then moved by
                // pos.
                Vector3 expected = pos + q * new Vector3(2, -3, 8);
                Near(expected, t.GetPointInWorldSpace(v));
                // The cached matrix must agree with the point transform.
                Near(expected, t.TransMatrix * v);
            }
        }

        [Fact]
        public void Transformations_MoveInTheParentFrameAndMoveLocalAlongTheirRotation()
        {
            QTransformation t = new QTransformation();
            int changes = 0;
            // Counts change notifications. The assertion below needs at least one for each of Yaw,
            // Move and MoveLocal.
            t.ChangeCallback += caller => changes++;

            t.Yaw(MathTools.HalfPi);
            Quaternion yaw = Quaternion.CreateFromAxisAngle(Vector3.UnitY, MathTools.HalfPi);
            SameRotation(yaw, t.Rotation);

            // Move adds UnitX in the parent frame, unaffected by the yaw.
            t.Move(Vector3.UnitX);
            Vector3 forward = Vector3.UnitX;
            // MoveLocal turns the step by the rotation first, so the position becomes UnitX plus
            // yaw times UnitX.
            t.MoveLocal(ref forward);
            Near(Vector3.UnitX + yaw * Vector3.UnitX, t.Position);
            // The matrix's translation must follow the moves.
            Near(t.Position, t.TransMatrix.Translation);
            Assert.True(changes >= 3);

            QTransformation pitched = new QTransformation(), rolled = new QTransformation();
            pitched.Pitch(0.4f);
            rolled.Roll(0.4f);
            // By these checks, Pitch turns about -Z and Roll about X.
            SameRotation(Quaternion.CreateFromAxisAngle(Vector3.UnitZ, -0.4f), pitched.Rotation);
            SameRotation(Quaternion.CreateFromAxisAngle(Vector3.UnitX, 0.4f), rolled.Rotation);

            // RotateLocal turns in the object's own frame, before its rotation; Rotate turns in
            // the parent's frame, after it.
            Vector3 v = new Vector3(0.3f, -1.2f, 2f);
            Quaternion before = pitched.Rotation;
            pitched.RotateLocal(ref yaw);
            // Yaw applied first means the new rotation is the old one times yaw.
            Near(before * (yaw * v), pitched.Rotation * v);
            before = rolled.Rotation;
            rolled.Rotate(ref yaw);
            // Yaw applied last means the new rotation is yaw times the old one.
            Near(yaw * (before * v), rolled.Rotation * v);

            // A popped state brings back the angles as well as the place.
            RPYTransformation angles = new RPYTransformation();
            angles.RPY = new Vector3(0.3f, -0.2f, 0.5f);
            angles.PushState();
            angles.RPY = Vector3.Zero;
            // PopState must restore the RPY angles pushed before, not only the matrix.
            angles.PopState();
            Near(new Vector3(0.3f, -0.2f, 0.5f), angles.RPY);
        }

        [Fact]
        public void Collisions_TellOverlappingShapesFromApartOnes()
        {
            // Both boxes span -1 to 1 on each axis. At 1.5 apart they overlap by 0.5, and at 2.3
            // they have a gap of 0.3.
            AABox a = new AABox(new Vector3(-1), new Vector3(1)), b = new AABox(new Vector3(-1), new Vector3(1));
            Matrix4 origin = Matrix4.Identitity;
            Matrix4 near = Matrix4.CreateTranslation(new Vector3(1.5f, 0, 0));
            Matrix4 apart = Matrix4.CreateTranslation(new Vector3(2.3f, 0, 0));
            // Turned by 45 degrees, the box reaches 1.41 along x and touches a box 2.3 away.
            Matrix4 turned = Matrix4.CreateRotationAxisAngle(Vector3.UnitZ, MathTools.Pi / 4);

            // QuickTest and the GJK solver are checked against the same placements.
            Assert.True(CollisionSolver.QuickTest.Geometry(a, ref origin, b, ref near));
            Assert.False(CollisionSolver.QuickTest.Geometry(a, ref origin, b, ref apart));
            Assert.True(CollisionSolver.QuickTest.Geometry(a, ref turned, b, ref apart));
            Assert.True(new GJK_EPASolver().Collide(a, ref origin, b, ref near));
            Assert.False(new GJK_EPASolver().Collide(a, ref origin, b, ref apart));
            // A ball 0.096 from the box's nearest corner is apart, past the margin of 0.05.
            Matrix4 offCorner = Matrix4.CreateTranslation(new Vector3(1.975f, -1.3f, -1.4f));
            Assert.False(new GJK_EPASolver().Collide(new Sphere(Vector3.Zero, 1), ref origin, b, ref offCorner));

            // Contacts point from the second shape towards the first, for boxes as for spheres.
            Sphere s1 = new Sphere(Vector3.Zero, 1), s2 = new Sphere(Vector3.Zero, 1);
            foreach (IGeometry[] pair in new[] { new IGeometry[] { a, b }, new IGeometry[] { s1, s2 } })
            {
                CollisionInfo info = new CollisionInfo();
                // Every pair uses near, so the second shape sits 1.5 along +x. This is why the
                // contact normal is (-1, 0, 0).
                Assert.True(CollisionSolver.Collision.Geometry(pair[0], ref origin, pair[1], ref near, ref info));
                Near(new Vector3(-1, 0, 0), info.ContactNormal, 0.01f);
                Assert.True(info.Penetration > 0);
                // Only the spheres have an exact figure: radii 1 + 1 minus distance 1.5 gives 0.5.
                if (pair[0] is Sphere) Assert.Equal(0.5f, info.Penetration, 4);
                info = new CollisionInfo();
                Assert.False(CollisionSolver.Collision.Geometry(pair[0], ref origin, pair[1], ref apart, ref info));
            }
        }

        [Fact]
        public void Picking_FindsTheNearestHitOnMeshBoxAndSphere()
        {
            Vector3 min = new Vector3(-1), max = new Vector3(1);
            // The direction has length 5, yet the expected distances are in world units: 9 reaches
            // the top face at z = 1.
            Ray down = new Ray(new Vector3(0.2f, 0.3f, 10), new Vector3(0, 0, -5));
            Ray past = new Ray(new Vector3(3, 3, 10), new Vector3(0, 0, -1));
            var shapes = new Tuple<IGeometry, float>[] {
                Tuple.Create((IGeometry)GeoFactory.CreateBox(min, max), 9f),
                Tuple.Create((IGeometry)new AABox(min, max), 9f),
                Tuple.Create((IGeometry)new Sphere(Vector3.Zero, 1), 10 - (float)Math.Sqrt(1 - 0.04 - 0.09)) };
            foreach (var shape in shapes)
            {
                IIntersectionInfo hit = IntersectionInfo.CreateNew();
                Assert.True(shape.Item1.GetIntersectionInfo(down, ref hit), shape.Item1.GetType().Name);
                Assert.Equal(shape.Item2, hit.Distance, 3);
                Near(down.TravelTo(shape.Item2), hit.IntersectionPoint);
                // The hit records which object was struck.
                Assert.Same(shape.Item1, hit.GeoObject);

                // A nearer hit found before on another object is kept.
                IIntersectionInfo nearer = IntersectionInfo.CreateNew();
                nearer.Distance = 5;
                // The shape's hit at 9 or more is farther than the stored 5, so the call returns
                // false and leaves the distance alone.
                Assert.False(shape.Item1.GetIntersectionInfo(down, ref nearer));
                Assert.Equal(5f, nearer.Distance);

                IIntersectionInfo none = IntersectionInfo.CreateNew();
                // The ray at x = 3, y = 3 passes every shape.
                Assert.False(shape.Item1.GetIntersectionInfo(past, ref none));
            }
        }

        static OOBox UnitOOBox()
        {
            // An axis-aligned box of half-size 1, built new for each use.
            OOBox box = new OOBox();
            box.HalfSize = new Vector3(1);
            box.Axes = new[] { Vector3.UnitX, Vector3.UnitY, Vector3.UnitZ };
            return box;
        }

        [Fact]
        public void ClosestPoint_OfASegmentOrARayPastABox_LiesOnTheLine()
        {
            // A segment 10 long passing the box at x = 3: its point nearest to the box's near
            // corners is across from them, at y = -1.
            Vector3 from = new Vector3(3, -5, 0.5f), to = new Vector3(3, 5, 0.5f), onbox, online;
            CollisionSolver.ClosestPoint.LineSegmentOOBox(ref from, ref to, UnitOOBox(), out onbox, out online);
            Near(new Vector3(3, -1, 0.5f), online);
            Assert.Equal(1f, onbox.X);
            Assert.Equal(-1f, onbox.Y);

            // A ray passing 0.3 beside the box, and one hitting its top; a ball of radius 1.5
            // moving up beside the box touches it from the start.
            Assert.Equal(0.3f, UnitOOBox().Distance(new Ray(new Vector3(1.3f, 0.3f, 10), new Vector3(0, 0, -1))), 4);
            // The ray starts 0.3 from the box, less than the radius 1.5, so contact comes at time
            // 0.
            Assert.Equal(0f, UnitOOBox().IntersectsMoving(1.5f, new Ray(new Vector3(1.3f, 0.3f, 0), Vector3.UnitZ), 5));
            Ray down = new Ray(new Vector3(0.2f, 0.3f, 10), new Vector3(0, 0, -5));
            IIntersectionInfo hit = IntersectionInfo.CreateNew();
            Assert.True(UnitOOBox().GetIntersectionInfo(down, ref hit));
            // The ray from z = 10 meets the top face z = 1 straight below its start.
            Near(new Vector3(0.2f, 0.3f, 1), hit.IntersectionPoint);
        }

        class Item : ISpatialyIndexable
        {
            /// <summary>
            /// Each item is indexed by a ball of radius 1 at the given point, and all items share
            /// collision group 1.
            /// </summary>
            public ISpatialIndex SpatialIndex { get; set; }
            public ulong CollisionGroup { get { return 1; } }
            public object Cell { get; set; }
            public Item(float x, float y, float z) { SpatialIndex = new Sphere(new Vector3(x, y, z), 1); }
        }

        class BoxCell : SpatialCell<Item>
        {
            /// <summary>
            /// Gives the cell a box as its own extent, so objects are accepted only where they fit
            /// inside it.
            /// </summary>
            public BoxCell(Vector3 min, Vector3 max) { MyIndex = new AABox(min, max); }
        }

        [Fact]
        public void SpatialCell_HoldsWhatFitsAndPairsWhatOverlaps()
        {
            BoxCell cell = new BoxCell(new Vector3(-10), new Vector3(10));
            Item a = new Item(0, 0, 0), b = new Item(1.5f, 0, 0), c = new Item(6, 6, 6), outside = new Item(20, 0, 0);
            // The item at (20, 0, 0) lies outside the box from -10 to 10 and is turned away.
            foreach (Item i in new[] { a, b, c, outside }) cell.AddObject(i);

            Assert.Equal(3, cell.GetObjectCount());
            Assert.Same(cell, a.Cell);
            // A rejected item gets no cell.
            Assert.Null(outside.Cell);
            SpatialPair<Item> pair = Assert.Single(cell.GenerateCollisions());
            // a and b are 1.5 apart with radii 1, so they overlap, while c is far from both. The
            // pair keeps the order in which they were added.
            Assert.Equal(new[] { a, b }, new[] { pair.Item1, pair.Item2 });

            ISpatialIndex nextToC = new Sphere(new Vector3(6, 6, 4.5f), 1);
            // The new place is still inside the box, so the same cell is returned.
            Assert.Same(cell, cell.MoveObject(a, ref nextToC));
            pair = Assert.Single(cell.GenerateCollisions());
            // a now sits 1.5 from c and no longer touches b.
            Assert.Equal(new[] { a, c }, new[] { pair.Item1, pair.Item2 });
        }

        [Fact]
        public void MidDisplacement_BuildsTheSameMapForOneSeed()
        {
            // Only the first argument differs between first and other, so it alone decides the
            // map.
            MidDisplacement first = new MidDisplacement(7, 16, 16), again = new MidDisplacement(7, 16, 16);
            MidDisplacement other = new MidDisplacement(8, 16, 16);

            Assert.Equal(first.Data.Cast<float>(), again.Data.Cast<float>());
            Assert.NotEqual(first.Data.Cast<float>(), other.Data.Cast<float>());
            Assert.All(first.Data.Cast<float>(), h => Assert.InRange(h, -50f, 200f));
            // More than 16 distinct heights show the map is not flat.
            Assert.True(first.Data.Cast<float>().Distinct().Count() > 16);
        }

        [Fact]
        public void PerlinTerrain_GivesAGridMeshThatRepeatsForOneSeed()
        {
            GeoHeightMap map = new GeoHeightMap(new Random(3), 8, 6);
            map.Scale = new Vector3(2, 2, 1);
            IndexedMesh mesh = map.GenerateTriMesh();

            // One vertex per grid point, 8 × 6.
            Assert.Equal(8 * 6, mesh.Vertices.Count);
            // 7 × 5 cells, each with two triangles of three indices: 210 indices.
            Assert.Equal(7 * 5 * 6, mesh.CurrentIndices.Length);
            // Vertex index is row × 8 + column, so 19 sits at (3 × 2, 2 × 2) with its height
            // unscaled, since scale z is 1.
            Near(new Vector3(6, 4, map.Height[3, 2]), mesh.Vertices[2 * 8 + 3].Position);

            float[] heights = Enumerable.Range(0, 48).Select(i => mesh.Vertices[i].Position.Z).ToArray();
            GeoHeightMap again = new GeoHeightMap(new Random(3), 8, 6);
            // Heights are read as Height[x, y], with x = i % 8 and y = i / 8, matching the vertex
            // order.
            Assert.Equal(heights, Enumerable.Range(0, 48).Select(i => again.Height[i % 8, i / 8]));
            Assert.True(heights.Distinct().Count() > 24);
            Assert.All(heights, h => Assert.False(float.IsNaN(h)));

            // Noise is zero on the lattice and smooth between its points.
            PerlinNoise noise = new PerlinNoise(5);
            // Integer points lie on the noise lattice, where the noise is zero.
            Assert.Equal(0f, noise.GetNoise2D(3, 5), 5);
            Assert.Equal(0f, noise.GetNoise(2f), 5);
            // A step of 0.001 may change the noise by less than 0.01.
            Assert.InRange(noise.GetNoise2D(3.401f, 5.3f) - noise.GetNoise2D(3.4f, 5.3f), -0.01f, 0.01f);
        }

        static string WriteXml(Action<XmlWriter> write)
        {
            StringWriter text = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(text);
            writer.Formatting = Formatting.Indented;
            writer.WriteStartElement("Root");
            write(writer);
            // An empty marker element after the tested content. ReadXml checks that the reader
            // lands on it.
            writer.WriteElementString("After", "");
            writer.WriteEndElement();
            // Closing flushes the writer into the StringWriter before the text is taken.
            writer.Close();
            return text.ToString();
        }

        /// <summary>
        /// Reads the element with the given name as the node loader does, and checks that the
        /// reader is left where the next sibling can be read.
        /// </summary>
        static T ReadXml<T>(string xml, string element, Func<XmlReader, T> read)
        {
            XmlTextReader reader = new XmlTextReader(new StringReader(xml));
            // Moves to the start tag of the element, which the loader expects to read from.
            reader.ReadToFollowing(element);
            T result = read(reader);
            // Steps one node past where the loader stopped. IsStartElement then skips whitespace,
            // so the check passes when the loader stops on the element's last node, and fails if
            // it also consumed After.
            reader.Read();
            Assert.True(reader.IsStartElement("After"), "reader left on " + reader.NodeType + " " + reader.Name);
            return result;
        }

        static T GeometryRoundTrip<T>(T geo) where T : IGeometry
        {
            // The caller writes the enclosing element, and the geometry writes only its content.
            string xml = WriteXml(w => { w.WriteStartElement("Geometry"); geo.WriteXml(w); w.WriteEndElement(); });
            // GeoFactory.ReadXml chooses the class, and IsType demands exactly the written type.
            return Assert.IsType<T>(ReadXml<IGeometry>(xml, "Geometry", GeoFactory.ReadXml));
        }

        [Fact]
        public void Geometry_RoundTripsThroughXml()
        {
            IndexedMesh mesh = GeoFactory.CreateBox(new Vector3(-1, -2, -3), new Vector3(1, 2, 3));
            IndexedMesh meshBack = GeometryRoundTrip(mesh);
            // Indices must match exactly, while positions and normals are allowed float tolerance.
            Assert.Equal(mesh.CurrentIndices, meshBack.CurrentIndices);
            Assert.Equal(mesh.Vertices.Count, meshBack.Vertices.Count);
            for (int i = 0; i < mesh.Vertices.Count; i++)
            {
                Near(mesh.Vertices[i].Position, meshBack.Vertices[i].Position);
                Near(mesh.Vertices[i].Normal, meshBack.Vertices[i].Normal);
            }

            Sphere sphereBack = GeometryRoundTrip(new Sphere(new Vector3(1, 2, 3), 4.5f));
            Near(new Vector3(1, 2, 3), sphereBack.Center);
            Assert.Equal(4.5f, sphereBack.Radius);
        }

        [Fact]
        public void Transformations_RoundTripThroughXml()
        {
            Quaternion q = Quaternion.CreateFromRPY(0.2f, 0.4f, 0.6f);
            Vector3 pos = new Vector3(1, 2, 3);
            Transformation full = new Transformation();
            // Only Transformation is given a scale. The others are compared with position and
            // rotation alone.
            full.Scale = new Vector3(2, 3, 4);
            QTransformation quat = new QTransformation();
            RPYTransformation rpy = new RPYTransformation();
            MoveTransformation move = new MoveTransformation();
            foreach (ITransformation t in new ITransformation[] { full, quat, rpy, move })
            {
                t.Position = pos;
                t.Rotation = q;
                string xml = WriteXml(w => { w.WriteStartElement("Transformation"); t.WriteXml(w); w.WriteEndElement(); });
                ITransformation back = ReadXml<ITransformation>(xml, "Transformation", TransformationFactory.ReadFromXML);

                // The factory must rebuild the same transformation class.
                Assert.IsType(t.GetType(), back);
                Near(pos, back.Position);
                Vector3 v = new Vector3(1, -1, 2);
                // World points and matrices are compared instead of rotations, so classes that
                // store angles differently are judged by their effect.
                Near(t.GetPointInWorldSpace(v), back.GetPointInWorldSpace(v));
                Near(t.TransMatrix * v, back.TransMatrix * v);
            }
        }
    }
}
