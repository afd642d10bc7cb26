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
        [Fact]
        public void RigidSphere_DroppedOffCentreOnAStaticQuadOrBox_RestsWhereItLanded()
        {
            // The editor's static quad (the hull of a flat quad facing +Z) and a box, both moved so
            // that their top is at z = 0.5.
            IGeometry[] floors = {
                new ConvexHull(GeoFactory.CreateQuad(Vector3.Zero, 4, 4, Vector3.UnitZ).ToIndexedMesh(0, 0)),
                new AABox(new Vector3(-2, -2, -1), new Vector3(2, 2, 0)) };
            foreach (IGeometry geometry in floors)
            {
                PhysicalScene world = new PhysicalScene();
                StaticCollision floor = new StaticCollision();
                floor.StaticGeometry = geometry;
                floor.Trans = new MoveTransformation();
                floor.Trans.Position = new Vector3(0, 0, 0.5f);
                floor.Material = new PhysMaterial(0.5f, 0.5f, 0.2f);
                world.RegisterStaticCol(floor);

                RigidBody ball = new RigidBody();
                ball.PhysicalBody = new Sphere(Vector3.Zero, 1);
                ball.Mass = 1;
                ball.InertiaTensor = Matrix3.CreateInertiaSphere(1, 1);
                ball.Material = new PhysMaterial(0.5f, 0.5f, 0.2f);
                ball.CanSleep = false;
                ball.Position = new Vector3(0.3f, -0.2f, 4);
                world.RegisterBody(ball);

                // A minute: the fall takes about 0.7 s of it, and the ball, dropped off the floor's
                // centre, must not roll away.
                for (int i = 0; i < 3000; i++)
                {
                    world.StartFrame();
                    world.TimeTick(0.02f);
                }

                string what = geometry.GetType().Name + ": " + ball.Position + " moving " + ball.Velocity;
                Assert.True(ball.Position.Z > 1.49f && ball.Position.Z < 1.51f, what);
                Assert.True(ball.Velocity.Length < 0.01f, what);
                Assert.True(MathTools.Abs(ball.Position.X - 0.3f) < 0.01f && MathTools.Abs(ball.Position.Y + 0.2f) < 0.01f, what);
            }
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
