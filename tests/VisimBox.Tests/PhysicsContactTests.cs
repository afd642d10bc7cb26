using VisiMath;
using VisiMath.Collisions;
using VisiMath.Geometry;
using VisimBox.Physics;
using VisimBox.Scene;
using Xunit;

namespace VisimBox.Tests
{
    public class PhysicsContactTests
    {
        /// <summary>
        /// A static floor with its top at z = 0.5, as the editor's static quad or box.
        /// </summary>
        static StaticCollision FloorAtHalf(IGeometry geometry)
        {
            StaticCollision floor = new StaticCollision();
            floor.StaticGeometry = geometry;
            floor.Trans = new MoveTransformation();
            floor.Trans.Position = new Vector3(0, 0, 0.5f);
            floor.Material = new PhysMaterial(0.5f, 0.5f, 0.2f);
            return floor;
        }

        static PhysicalScene World(IGeometry geometry)
        {
            PhysicalScene world = new PhysicalScene();
            world.RegisterStaticCol(FloorAtHalf(geometry));
            return world;
        }

        static PhysicalScene Floor(float size = 20)
        {
            return World(new ConvexHull(GeoFactory.CreateQuad(Vector3.Zero, size, size, Vector3.UnitZ).ToIndexedMesh(0, 0)));
        }

        /// <summary>
        /// A rigid body as the editor's creation panels make it, with their material.
        /// </summary>
        static RigidBody Body(PhysicalScene world, IVolumetric shape, Matrix3 inertia, Vector3 at, float mass = 1)
        {
            RigidBody body = new RigidBody();
            body.PhysicalBody = shape;
            body.Mass = mass;
            body.InertiaTensor = inertia;
            body.Material = new PhysMaterial(0.5f, 0.5f, 0.2f);
            body.CanSleep = false;
            body.Position = at;
            if (world != null) world.RegisterBody(body);
            return body;
        }

        static RigidBody Ball(PhysicalScene world, Vector3 at, float mass = 1)
        {
            return Body(world, new Sphere(Vector3.Zero, 1), Matrix3.CreateInertiaSphere(1, mass), at, mass);
        }

        /// <summary>
        /// The editor's pyramid facing +Z, as wide as it is high, with its panel's inertia.
        /// </summary>
        static RigidBody PyramidBody(PhysicalScene world, float size, Vector3 at)
        {
            return Body(world, new ConvexHull(new Pyramid(Vector3.Zero, Vector3.UnitZ, size, size).ToIndexedMesh(0, 0)),
                Matrix3.CreateInertiaCuboid(size, size, 0, 1), at);
        }

        static void Run(PhysicalScene world, int steps, float tick = 0.02f)
        {
            for (int i = 0; i < steps; i++)
            {
                world.StartFrame();
                world.TimeTick(tick);
            }
        }

        [Fact]
        public void RigidSphere_DroppedOffCentreOnAStaticQuadOrBox_RestsWhereItLanded()
        {
            // The editor's static quad (the hull of a flat quad facing +Z) and a box.
            IGeometry[] floors = {
                new ConvexHull(GeoFactory.CreateQuad(Vector3.Zero, 4, 4, Vector3.UnitZ).ToIndexedMesh(0, 0)),
                new AABox(new Vector3(-2, -2, -1), new Vector3(2, 2, 0)) };
            foreach (IGeometry geometry in floors)
            {
                PhysicalScene world = World(geometry);
                RigidBody ball = Ball(world, new Vector3(0.3f, -0.2f, 4));

                // A minute: the fall takes about 0.7 s of it, and the ball, dropped off the floor's
                // centre, must not roll away.
                Run(world, 3000);

                string what = geometry.GetType().Name + ": " + ball.Position + " moving " + ball.Velocity;
                Assert.True(ball.Position.Z > 1.49f && ball.Position.Z < 1.51f, what);
                Assert.True(ball.Velocity.Length < 0.01f, what);
                Assert.True(MathTools.Abs(ball.Position.X - 0.3f) < 0.01f && MathTools.Abs(ball.Position.Y + 0.2f) < 0.01f, what);
            }
        }

        [Fact]
        public void BodyTurningRoundZ_TurnsItsXAxisTowardsY()
        {
            RigidBody body = Ball(new PhysicalScene(), Vector3.Zero);
            body.AngularVelocity = Vector3.UnitZ;
            // Half a radian, by the right-hand rule.
            Run(body.PhysWorld, 25);
            Vector3 x = body.GetPointInWorldSpace(Vector3.UnitX) - body.Position;
            Assert.True(MathTools.Abs(x.X - 0.878f) < 0.01f && MathTools.Abs(x.Y - 0.479f) < 0.01f, x.ToString());
        }

        [Fact]
        public void LightOrHeavyBall_SlidingOnTheFloor_StartsToRoll()
        {
            foreach (float mass in new[] { 1f, 10f })
            {
                PhysicalScene world = Floor();
                RigidBody ball = Ball(world, new Vector3(0, 0, 1.5f), mass);
                ball.Velocity = new Vector3(3, 0, 0);
                Run(world, 50);
                // Friction leaves 5/7 of the speed, turned into rolling.
                string what = "mass " + mass + ": moving " + ball.Velocity + " turning " + ball.AngularVelocity;
                Assert.True(MathTools.Abs(ball.Velocity.X - 2.14f) < 0.05f, what);
                Assert.True(MathTools.Abs(ball.AngularVelocity.Y - ball.Velocity.X) < 0.05f, what);
            }
        }

        [Fact]
        public void BallDroppedOnABallOrAPyramid_RollsOffOntoTheFloor_WhicheverWasMadeFirst()
        {
            for (int order = 0; order < 3; order++)
            {
                PhysicalScene world = Floor();
                // A pyramid base-down on the floor, or a ball resting there, made before or after the
                // ball dropped onto it.
                RigidBody under = null;
                if (order == 2)
                    under = PyramidBody(world, 1, new Vector3(0, 0, 0.5f));
                else if (order == 1)
                    under = Ball(world, new Vector3(0, 0, 1.5f));
                RigidBody ball = Ball(world, new Vector3(0.5f, 0, 4.5f));
                if (under == null) under = Ball(world, new Vector3(0, 0, 1.5f));

                Run(world, 200);

                string what = order + ": " + ball.Position + " moving " + ball.Velocity + " turning " + ball.AngularVelocity +
                    ", under at " + under.Position;
                Assert.True(ball.Position.X > 2.5f && MathTools.Abs(ball.Position.Z - 1.5f) < 0.01f, what);
                Assert.True(MathTools.Abs(ball.AngularVelocity.Y - ball.Velocity.X) < 0.05f, what);
                // Pushed the other way, and not into the floor, though a pyramid may end on an edge.
                Assert.True(under.Position.Z > 0.4f && under.Position.X < 0, what);
            }
        }

        [Fact]
        public void RigidPyramid_DroppedOnTheFloorOnItsDiagonal_StaysWhereItLanded()
        {
            PhysicalScene world = Floor(100);
            RigidBody pyramid = PyramidBody(world, 2, new Vector3(10, 10, 2));

            // A minute in the editor's 0.05 s steps, in which it must rock in place, not walk off
            // along x = y.
            Run(world, 1200, 0.05f);

            Vector3 moved = pyramid.Position - new Vector3(10, 10, 0.5f);
            Assert.True(MathTools.Abs(moved.X) < 1 && MathTools.Abs(moved.Y) < 1 && moved.Z > -0.2f, pyramid.Position.ToString());
        }

        [Fact]
        public void FiveBallsRestingOnTheFloorOfAScene_StayOnIt_AlsoOnceTheSceneIsCleared()
        {
            // As the editor joins them: a static quad and rigid balls added as nodes of the scene,
            // which a new or loaded scene clears first.
            SceneRoot root = new SceneRoot();
            for (int round = 0; round < 2; round++)
            {
                if (round == 1) root.Clear();
                root.AddNode(FloorAtHalf(new ConvexHull(GeoFactory.CreateQuad(Vector3.Zero, 100, 100, Vector3.UnitZ).ToIndexedMesh(0, 0))), "floor");
                RigidBody[] balls = new RigidBody[5];
                for (int i = 0; i < balls.Length; i++)
                    root.AddNode(balls[i] = Ball(null, new Vector3(i * 4 - 8, 0, 1.5f)), "ball");

                for (int i = 0; i < 100; i++)
                    root.TimeTickHierarchy(0.05);

                foreach (RigidBody ball in balls)
                    Assert.True(MathTools.Abs(ball.Position.Z - 1.5f) < 0.005f, round + ": " + ball.Name + " at " + ball.Position + " moving " + ball.Velocity);
            }
        }

        static PhysicalContact Contact(RigidBody first, RigidBody second, Vector3 point, Vector3 normal, float restitution = 0)
        {
            PhysicalContact contact = new PhysicalContact();
            contact.ContactPoint1 = point;
            contact.ContactNormal = normal;
            contact.SetBodyData(first, second, 0, restitution);
            contact.CalcInternal(0.02f);
            return contact;
        }

        [Fact]
        public void Contact_WithAnImmovableBodyOffItsCentre_BouncesBackAlongAnOrthonormalBasis()
        {
            // A ball falling at 2 onto a body of infinite mass whose centre is 5 to the side.
            RigidBody ball = Ball(null, new Vector3(0, 0, 1));
            ball.Velocity = new Vector3(0, 0, -2);
            RigidBody wall = Ball(null, new Vector3(5, 0, -1));
            wall.InvertedMass = 0;
            Vector3 v1 = Vector3.Zero, v2 = Vector3.Zero, r1 = Vector3.Zero, r2 = Vector3.Zero;
            Contact(ball, wall, Vector3.Zero, Vector3.UnitZ, 0.5f).ApplyVelocityChange(ref v1, ref v2, ref r1, ref r2);
            Assert.Equal(1f, ball.Velocity.Z, 3);

            // A normal nearer the Y axis than the X axis.
            Matrix3 basis = Contact(ball, wall, Vector3.Zero, new Vector3(0.6f, 0.8f, 0)).ContactToWorld;
            Vector3[] axes = { basis.Column0, basis.Column1, basis.Column2 };
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    Assert.Equal(i == j ? 1f : 0f, axes[i].Dot(axes[j]), 4);
        }

        [Fact]
        public void SleepingPair_StaysAsleepWhenPushedApart_AndTurnsAsABodySetUpAfresh()
        {
            Matrix3 inertia = Matrix3.CreateInertiaCuboid(1, 2, 3, 1);
            RigidBody[] pair = new RigidBody[2];
            for (int i = 0; i < 2; i++)
            {
                pair[i] = Body(null, new Sphere(Vector3.Zero, 1), inertia, new Vector3(0, 0, 2 * i));
                pair[i].UpdateValues();
                pair[i].CanSleep = true;
                pair[i].Sleeping = true;
            }
            PhysicalContact contact = Contact(pair[0], pair[1], new Vector3(0.5f, 0.3f, 1), -Vector3.UnitZ);
            contact.Penetration = 0.5f;
            contact.SetAwake();
            Assert.True(pair[0].Sleeping && pair[1].Sleeping);
            Vector3 v1 = Vector3.Zero, v2 = Vector3.Zero, r1 = Vector3.Zero, r2 = Vector3.Zero;
            contact.ApplyPositionChange(ref v1, ref v2, ref r1, ref r2);
            Assert.True(r1.Length > 0.01f, r1.ToString());

            // The same push turns the moved body as it turns a body set up in its new place.
            RigidBody fresh = Body(null, new Sphere(Vector3.Zero, 1), inertia, pair[0].Position);
            fresh.Rotation = pair[0].Rotation;
            fresh.UpdateValues();
            foreach (RigidBody body in new[] { pair[0], fresh })
            {
                PhysicalContact push = Contact(body, null, body.Position + new Vector3(0.5f, 0.5f, 0.5f), Vector3.UnitX);
                push.DesiredDeltaV = 1;
                push.ApplyVelocityChange(ref v1, ref v2, ref r1, ref r2);
            }
            Assert.True(fresh.AngularVelocity.Distance(pair[0].AngularVelocity) < 1e-4f, fresh.AngularVelocity + " " + pair[0].AngularVelocity);
        }

        [Fact]
        public void SpheresAtOneCentre_GetAUnitContactNormal()
        {
            // As a copy made at its original's place.
            Matrix4 at = Matrix4.Identitity;
            at.Translation = new Vector3(1, 2, 3);
            CollisionInfo info = new CollisionInfo();
            Assert.True(CollisionSolver.Collision.Geometry(new Sphere(Vector3.Zero, 1), ref at, new Sphere(Vector3.Zero, 1), ref at, ref info));
            Assert.Equal(1f, info.ContactNormal.Length, 5);
            Assert.Equal(2f, info.Penetration, 5);
        }
    }
}
