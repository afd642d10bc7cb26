/*
 * Tests for the scene graph, ray picking, the physics scene and the generic resource manager, each
 * building a few objects by hand and asserting on what they report. Near compares vectors within a
 * distance tolerance, WorldPosition reads a node's world translation, and Ball makes the rigid
 * body the physics tests use. Physics is always advanced by calling StartFrame and then TimeTick
 * with a fixed step, in a loop.
 */
using System;
using System.Linq;

using VisiMath;
using VisiMath.Geometry;
using VisimBox.Physics;
using VisimBox.Renderer;
using VisimBox.Resources;
using VisimBox.Scene;
using Xunit;

namespace VisimBox.Tests
{
    public class EngineTests
    {
        static void Near(Vector3 expected, Vector3 actual, float eps = 1e-3f)
        {
            // Passes when the Euclidean distance is below eps, so the tolerance bounds the whole
            // vector and not each component.
            Assert.True(expected.Distance(actual) < eps, "expected " + expected + ", got " + actual);
        }

        static Vector3 WorldPosition(Node node)
        {
            Matrix4 world = Matrix4.Identitity;
            // Asserting the call's result makes a node whose world transform can't be built fail
            // the test, instead of yielding the identity's zero translation.
            Assert.True(node.GetWorldTransformation(ref world));
            return world.Translation;
        }

        /// <summary>
        /// A ball of radius 1 and mass 1 that never falls asleep.
        /// </summary>
        static RigidBody Ball(Vector3 position, Vector3 velocity)
        {
            RigidBody body = new RigidBody();
            body.PhysicalBody = new Sphere(Vector3.Zero, 1);
            body.Mass = 1;
            body.InertiaTensor = Matrix3.CreateInertiaSphere(1, 1);
            body.Material = new PhysMaterial(0.5f, 0.5f, 1);
            body.CanSleep = false;
            body.Position = position;
            body.Velocity = velocity;
            return body;
        }

        [Fact]
        public void SceneGraph_AddsSearchesRemovesAndCopiesNodes()
        {
            SceneRoot root = new SceneRoot();
            root.Rename("root");
            Node arm = new Node(), hand = new Node(), twin = new Node();
            arm.Trans = new MoveTransformation();
            arm.Trans.Position = new Vector3(1, 0, 0);
            hand.Trans = new QTransformation();
            hand.Trans.Position = new Vector3(0, 2, 0);
            root.AddNode(arm, "arm");
            arm.AddNode(hand, "hand");
            // A second child under the taken name "arm" is expected to be renamed "arm0".
            root.AddNode(twin, "arm");
            Node slashed = new Node();
            // The slash is expected to become a dash, since full names use '/' to separate levels
            // (see "root/arm/hand").
            root.AddNode(slashed, "left/right");

            Assert.Equal("arm0", twin.Name);
            Assert.Same(slashed, root["left-right"]);
            Assert.Same(arm, root["arm"]);
            Assert.Same(hand, root.SearchChild("hand"));
            Assert.Same(hand, root.GetChildByFullName("root/arm/hand"));
            Assert.Equal("root/arm/hand", hand.FullName);
            // Arm offset (1,0,0) plus hand offset (0,2,0) gives (1,2,0).
            Near(new Vector3(1, 2, 0), WorldPosition(hand));
            arm.Trans.Position = new Vector3(5, 0, 0);
            // Only the arm's position changed, so the hand's world position is recomputed from its
            // parent on each call: (5,0,0) + (0,2,0).
            Near(new Vector3(5, 2, 0), WorldPosition(hand));
            // A new transformation of the arm carries the hand too.
            ITransformation armTrans = arm.Trans;
            arm.Trans = new MoveTransformation();
            // A fresh MoveTransformation leaves the arm at the origin, so only the hand's own
            // (0,2,0) remains.
            Near(new Vector3(0, 2, 0), WorldPosition(hand));
            arm.Trans = armTrans;
            Near(new Vector3(5, 2, 0), WorldPosition(hand));

            // The copy is detached and keeps its name, and its children are new nodes that carry
            // the same transformations, so its hand still sits at (5,2,0).
            Node copy = arm.CreateCopy();
            Assert.Null(copy.Parent);
            Assert.Equal("arm", copy.Name);
            Assert.NotSame(hand, copy["hand"]);
            Near(new Vector3(5, 2, 0), WorldPosition(copy["hand"]));

            // A body put into the scene takes part in its physics, with all the bodies under it.
            RigidBody body = Ball(Vector3.Zero, Vector3.Zero), carried = Ball(Vector3.Zero, Vector3.Zero);
            body.AddNode(carried, "carried");
            root.AddNode(body, "body");
            // Adding to the root sets PhysWorld to the root's PhysScene, and the nested body
            // "carried" gets it as well.
            Assert.Same(root.PhysScene, body.PhysWorld);
            Assert.Same(root.PhysScene, carried.PhysWorld);

            root.RemoveNode("arm");
            // Removing a name that isn't there is expected to do nothing rather than throw.
            root.RemoveNode("missing");
            Assert.Null(root["arm"]);
            Assert.Null(arm.Parent);
            // The removed arm takes its whole subtree with it, while the body's subtree stays
            // searchable.
            Assert.Null(root.SearchChild("hand"));
            Assert.Same(body, root.SearchChild("carried").Parent);
        }

        static GeometryNode SphereNode(SceneRoot root, string name, Vector3 position, float scale = 1)
        {
            // A unit sphere with no material, placed and uniformly scaled by its own
            // Transformation.
            GeometryNode node = new GeometryNode(new Sphere(Vector3.Zero, 1), (IRenderMaterial)null);
            node.Trans = new Transformation();
            node.Trans.Position = position;
            node.Trans.Scale = new Vector3(scale);
            root.AddNode(node, name);
            return node;
        }

        [Fact]
        public void PickNode_FindsTheNearestNodeInFrontOfTheRay_ScaledOrNot()
        {
            SceneRoot root = new SceneRoot();
            GeometryNode near = SphereNode(root, "near", new Vector3(4, 0, 0), 0.5f);
            SphereNode(root, "far", new Vector3(6, 0, 0));
            SphereNode(root, "behind", new Vector3(-5, 0, 0));

            // Along +X from the origin, "near" (centre 4, scale 0.5) spans 3.5 to 4.5 and "far"
            // spans 5 to 7, while "behind" lies at negative x, so "near" must be picked.
            Assert.Same(near, root.PickNode(new Ray(Vector3.Zero, Vector3.UnitX)));
        }

        [Fact]
        public void PhysicalScene_BouncesTwoBodiesApart()
        {
            PhysicalScene world = new PhysicalScene();
            world.Gravity = Vector3.Zero;
            RigidBody left = Ball(new Vector3(-2, 0, 0), new Vector3(2, 0, 0));
            // Unit balls with centres 4 apart close at 4 per second, so they touch (centres 2
            // apart) after 0.5 s; gravity is off so only the collision moves them.
            RigidBody right = Ball(new Vector3(2, 0, 0), new Vector3(-2, 0, 0));
            world.RegisterBody(left);
            world.RegisterBody(right);

            float closest = float.MaxValue;
            for (int i = 0; i < 100; i++)
            {
                world.StartFrame();
                world.TimeTick(0.02f);
                // Closest tracks the smallest centre distance over 100 ticks of 0.02 s, i.e. 2 s.
                closest = Math.Min(closest, right.Position.X - left.Position.X);
            }

            // Down to 1.5 allows some overlap at impact, but the balls must not pass through each
            // other.
            Assert.InRange(closest, 1.5f, 2.1f);
            Assert.True(right.Position.X - left.Position.X > 2);
            Assert.InRange(left.Velocity.X, -2.1f, -1.5f);
            // With equal masses the two velocities must stay equal and opposite after the bounce.
            Near(-left.Velocity, right.Velocity, 0.01f);
            Assert.False(world.CheckRigidBodyCollision(left));
        }

        [Fact]
        public void PhysicalScene_GravityPullsOnlyTheBodiesThatHaveIt()
        {
            PhysicalScene world = new PhysicalScene();
            RigidBody falling = Ball(Vector3.Zero, Vector3.Zero);
            RigidBody floating = Ball(new Vector3(10, 0, 0), Vector3.Zero);
            // Only this body opts out of the scene's standard gravity.
            floating.HasStandardGravity = false;
            world.RegisterBody(falling);
            world.RegisterBody(floating);

            for (int i = 0; i < 50; i++)
            {
                world.StartFrame();
                world.TimeTick(0.02f);
            }

            // One second of fall: about g/2 down, at about g.
            Assert.InRange(falling.Position.Z, -5.3f, -4.8f);
            // After one second v = g·t, so about 9.8 downward.
            Assert.InRange(falling.Velocity.Z, -9.9f, -9.6f);
            Near(new Vector3(10, 0, 0), floating.Position);

            world.Gravity = new Vector3(0, 0, -5);
            // Setting Gravity updates the Acceleration of registered bodies at once, without a
            // tick, and skips the one that opted out.
            Near(new Vector3(0, 0, -5), falling.Acceleration);
            Near(Vector3.Zero, floating.Acceleration);
            world.UnregisterBody(falling);
            // Unregistering drops the scene's gravity from the body's acceleration.
            Near(Vector3.Zero, falling.Acceleration);
        }

        [Fact]
        public void ResourceManager_CleansUpOnlyWhatNobodyElseHolds()
        {
            GenericResMan man = new GenericResMan(), user = new GenericResMan();
            GenericResource used = new GenericResource("a"), unused = new GenericResource("b");
            GenericResource kept = new GenericResource("c");
            kept.AlwaysStay = true;
            man.Add("used", used);
            man.Add("unused", unused);
            man.Add("kept", kept);
            used.AddReference(user);
            // Adding to the manager counts as one reference and the other manager's as a second.
            Assert.Equal(2, used.References);

            // Cleanup drops resources held only by their manager, except those marked AlwaysStay;
            // a dropped resource's count falls to 0.
            man.PerformCleanup();
            Assert.True(man.Contains("used"));
            Assert.False(man.Contains("unused"));
            Assert.True(man.Contains("kept"));
            Assert.Equal(0, unused.References);

            Assert.Throws<ArgumentException>(() => man.Add("used", new GenericResource("d")));
            // Unique names follow the same pattern as node names: a "0" appended to the taken
            // name.
            Assert.Equal("used0", man.GetUniqueName("used"));
            used.RemoveReference(user);
            man.PerformCleanup();
            // Once the other holder lets go, the next cleanup removes it.
            Assert.False(man.Contains("used"));

            // A resource that disposes itself while a manager holds it is refused.
            Assert.Throws<ArgumentException>(() => kept.Dispose());
        }
    }
}
