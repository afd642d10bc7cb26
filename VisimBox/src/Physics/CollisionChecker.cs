/*
 * Finds overlaps between rigid bodies, and between rigid bodies and fixed static geometry, and
 * turns them into contact records for a physics step. The Check methods only answer whether a body
 * overlaps anything. AddContact walks every pair and writes the detailed collision data into
 * contact slots the caller has already allocated. All detailed tests go through one shared
 * CollisionInfo scratch object, so calls on a single checker must not run at the same time.
 */
using System;
using System.Collections.Generic;
using VisiMath;
using VisiMath.Geometry;
using VisiMath.Collisions;
using VisimBox.Physics;

namespace VisimBox.Physics
{
    public class CollisionChecker : IContactGenerator
    {

        protected List<RigidBody> _RigidBodies;
        public List<RigidBody> RigidBodies { get { return _RigidBodies; } }
        protected List<StaticCollision> _StaticCollisions;
        public List<StaticCollision> StaticCollisions { get { return _StaticCollisions; } }
        protected List<IGeometry> _SavedStatics;
        /// <summary>
        /// Scratch result reused by every detailed collision test; its fields are copied into the
        /// contact before the next test overwrites them.
        /// </summary>
        private CollisionInfo myinfo = new CollisionInfo();

        /// <summary>
        /// The two counts only set the initial list capacities; the lists start empty.
        /// </summary>
        public CollisionChecker(int rigidbodies, int staticcols)
        {
            _RigidBodies = new List<RigidBody>(rigidbodies);
            _StaticCollisions = new List<StaticCollision>(staticcols);
            _SavedStatics = new List<IGeometry>(100);
            
        }

        /// <summary>
        /// Boolean-only overlap test: each body's world transform is fetched, then passed with its
        /// geometry to the quick test, which produces no contact data.
        /// </summary>
        public bool Check(RigidBody rb1, RigidBody rb2)
        {
            Matrix4 w1 = Matrix4.Identitity, w2 = Matrix4.Identitity;
            rb1.GetWorldTransformation(ref w1);
            rb2.GetWorldTransformation(ref w2);
            return CollisionSolver.QuickTest.Geometry(rb1.PhysicalBody, ref w1, rb2.PhysicalBody, ref w2);
            
        }

        /// <summary>
        /// Returns true at the first static that overlaps. w2 is reused, and each static rewrites
        /// it before its own test.
        /// </summary>
        public bool CheckStatic(RigidBody body)
        {
            Matrix4 w1 = Matrix4.Identitity, w2 = Matrix4.Identitity;
            body.GetWorldTransformation(ref w1);
            foreach (StaticCollision sc in _StaticCollisions)
            {
                sc.GetWorldTransformation(ref w2);
                if (CollisionSolver.QuickTest.Geometry(body.PhysicalBody, ref w1, sc.StaticGeometry, ref w2))return true;
            }
            return false;
        }
        /// <summary>
        /// Bodies are skipped by reference, so a body is never tested against itself. Statics are
        /// tested only after no rigid body overlaps.
        /// </summary>
        public bool Check(RigidBody body)
        {
            foreach (RigidBody rb in _RigidBodies)
            {
                if (rb!=body)
                    if (Check(body, rb)) return true;
            }
            return CheckStatic(body);
        }

        /// <summary>
        /// Returns false without touching the list when there is no collision. Otherwise it fills
        /// the existing slot at index in place, so that slot must already exist.
        /// </summary>
        protected bool AddContact(RigidBody r1, RigidBody r2,List<PhysicalContact> list, int index)
        {
            Matrix4 w1 = Matrix4.Identitity, w2 = Matrix4.Identitity;
            r1.GetWorldTransformation(ref w1);
            r2.GetWorldTransformation(ref w2);
            if (!CollisionSolver.Collision.Geometry(r1.PhysicalBody, ref w1, r2.PhysicalBody, ref w2, ref myinfo)) return false;
            float friction = 1, restitution = 1;
            bool dynamic = false;
            // Dynamic friction applies when either body's squared speed exceeds 1. For example, a
            // velocity of (0.8, 0.8, 0) gives 1.28, which counts as dynamic.
            if (r1.Velocity.LengthSquared > 1f || r2.Velocity.LengthSquared > 1f) dynamic = true;
            // Coefficients are the product of both materials. If reading a material throws, the
            // warning is logged and any coefficient not yet assigned keeps its default of 1.
            try
            {
                if (dynamic)
                    friction = r1.Material.DynamicFriction * r2.Material.DynamicFriction;
                else
                    friction = r1.Material.StaticFriction * r2.Material.StaticFriction;
                restitution = r1.Material.Restitution * r2.Material.Restitution;
            }
            catch { Console.DebugLine("Warning, rigid body without physical material!"); }
            
            list[index].SetBodyData(r1, r2, friction, restitution);
            list[index].ContactNormal = myinfo.ContactNormal;
            list[index].ContactPoint1 = myinfo.ContactPoint1;
            list[index].ContactPoint2 = myinfo.ContactPoint2;
            list[index].Penetration = myinfo.Penetration;
            return true;
        }

        /// <summary>
        /// Same as the pair version, but it returns 0 or 1 so the caller can add the result
        /// straight to its index and count. The contact's second body is null, standing for static
        /// geometry.
        /// </summary>
        protected int AddContact(RigidBody r1, StaticCollision sc, List<PhysicalContact> list, int index)
        {
            Matrix4 w1 = Matrix4.Identitity, w2 = Matrix4.Identitity;
            r1.GetWorldTransformation(ref w1);
            sc.GetWorldTransformation(ref w2);
            if (!CollisionSolver.Collision.Geometry(r1.PhysicalBody, ref w1, sc.StaticGeometry, ref w2, ref myinfo)) return 0;
            float friction = 1, restitution = 1;
            bool dynamic = false;
            if (r1.Velocity.LengthSquared > 1f) dynamic = true;
            try
            {
                if (dynamic)
                    friction = r1.Material.DynamicFriction * sc.Material.DynamicFriction;
                else
                    friction = r1.Material.StaticFriction * sc.Material.StaticFriction;
                restitution = r1.Material.Restitution * sc.Material.Restitution;
            }
            catch { Console.DebugLine("Warning, rigid body without physical material!"); }
            
            list[index].SetBodyData(r1, null, friction, restitution);
            list[index].ContactNormal = myinfo.ContactNormal;
            list[index].ContactPoint1 = myinfo.ContactPoint1;
            list[index].ContactPoint2 = myinfo.ContactPoint2;
            list[index].Penetration = myinfo.Penetration;
            return 1;
        }

        /// <summary>
        /// Fills contacts from index onward and returns how many were written. The scan stops at
        /// the end of the list, whose slots must already be filled.
        /// </summary>
        public int AddContact(List<PhysicalContact> List, int index)
        {
            int added = 0;
            // Each unordered pair is visited once (i starts at j + 1). With three bodies that
            // gives (0,1), (0,2) and (1,2). A pair is skipped only when both bodies sleep.
            for (int j=0; j<_RigidBodies.Count; j++)
            {
                // The bound is checked before every write, so a full list ends the scan early
                // instead of indexing past the end.
                if (index >= List.Count) return added;
                RigidBody r1 = _RigidBodies[j];
                for (int i = j + 1; i < _RigidBodies.Count; i++)
                {
                    if (index >= List.Count) return added;
                    RigidBody r2 = _RigidBodies[i];
                    if (!(r1.Sleeping && r2.Sleeping))
                        if (AddContact(r1, r2, List, index))
                        { 
                            index++; 
                            added++;
                        };
                }
                // Static contacts are generated only for awake bodies, because a static never
                // moves.
                if (!r1.Sleeping)
                {
                    foreach (StaticCollision sc in _StaticCollisions)
                    {
                        if (index >= List.Count) return added;
                        int x = AddContact(r1, sc, List, index);
                        index += x;
                        added += x;
                    }
                }
            }
            return added;
            
        }

        public void AddStatic(StaticCollision sc)
        {
            _StaticCollisions.Add(sc);
        }

        public void RemoveStatic(StaticCollision sc)
        {
            // Removing a static that is not in the list is silently ignored.
            if (!_StaticCollisions.Remove(sc)) { }
        }

        /// <summary>
        /// Wraps the geometry, transform and material in a new StaticCollision and registers it
        /// like any other static.
        /// </summary>
        public void AddStatic(IGeometry geo, ITransformation trans, PhysMaterial mat)
        {
            StaticCollision sc = new StaticCollision();
            sc.StaticGeometry = geo;
            sc.Trans = trans;
            sc.Material = mat;
            AddStatic(sc);
        }

        public void UpdateStatic(StaticCollision sc)
        {

        }

        public void RecalcStaticCollisions()
        {
            foreach(StaticCollision sc in _StaticCollisions)
            {
                UpdateStatic(sc);
            }
        }

        public void AddRigid(RigidBody body)
        {
            this.RigidBodies.Add(body);
        }

        /// <summary>
        /// Returns false when the body is absent. Otherwise it removes the first matching
        /// occurrence and returns true.
        /// </summary>
        public bool RemoveRigid(RigidBody body)
        {
            if (!RigidBodies.Contains(body)) return false;
            RigidBodies.Remove(body);
            return true;
        }
        /// <summary>
        /// Empties the rigid bodies and static collisions only; _SavedStatics keeps its contents.
        /// </summary>
        public void Clear()
        {
            _RigidBodies.Clear();
            _StaticCollisions.Clear();
        }

    }
}
