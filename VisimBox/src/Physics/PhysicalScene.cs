using System;
using System.Collections.Generic;
using VisiMath;

namespace VisimBox.Physics
{
    /// <summary>
    /// Rigid-body world. Each tick moves the bodies, gathers contacts into a preallocated list and
    /// resolves them.
    /// </summary>
    public class PhysicalScene : IDisposable
    {
        /// <summary>
        /// List of collision contacts
        /// </summary>
        protected List<PhysicalContact> ContactList;

        /// <summary>
        /// The getter returns the list Count, while the setter sets Capacity and adds only the
        /// missing contacts. Setting Capacity below Count throws.
        /// </summary>
        public int MaximumContacts
        {
            get { return ContactList.Count; }
            set
            {
                int cap = ContactList.Count;
                ContactList.Capacity = value;
                if (cap < value)
                {
                    for (int i = 0; i < (value - cap); i++)
                    {
                        ContactList.Add(new PhysicalContact());
                    }
                }
            }
        }

        /// <summary>
        /// List of contact generators
        /// </summary>
        protected List<IContactGenerator> ContactGenerators;

        /// <summary>
        /// Contact resolver which is used to resolve rigid body collisions
        /// </summary>
        protected ContactResolver Resolver;

        #region Gravity
        /// <summary>
        /// The default gravity pulls along -Z at 9.81.
        /// </summary>
        protected Vector3 _Gravity = new Vector3(0.0f,0.0f,-9.81f);

        public Vector3 Gravity
        {
            get { return _Gravity; }
            set
            {
                if (value != _Gravity)
                {
                    SetGravity(value);
                }
            }
        }

        #endregion

        #region Collision checking

        protected CollisionChecker ColChecker;

        protected List<RigidBody> RigidBodies
        {
            get { return ColChecker.RigidBodies; }
        }

        protected List<StaticCollision> StaticCollisions
        {
            get { return ColChecker.StaticCollisions; }
        }

        #endregion

        /// <summary>
        /// Contacts are preallocated so that generators fill existing slots by index rather than
        /// allocating.
        /// </summary>
        public PhysicalScene(int bodies = 20, int maxcontactgen = 100, int maxcontacts = 200, int iterations = 4)
        {
            ContactGenerators = new List<IContactGenerator>(maxcontactgen);
            ContactList = new List<PhysicalContact>(maxcontacts);
            int i=0;
            for (; i < maxcontacts; i++) ContactList.Add(new PhysicalContact());
            int MaxStatics = 500;
            ColChecker = new CollisionChecker(bodies, MaxStatics);
            Resolver = new ContactResolver(iterations, 0.001f, 0.001f);
        }

        /// <summary>
        /// Registers the specified rigid body to check with collisions
        /// </summary>
        /// <param name="body"></param>
        public void RegisterBody(RigidBody body)
        {
            ColChecker.AddRigid(body);
            body.PhysWorld = this;
            // Gravity is added into the body's acceleration once, not every frame. UnregisterBody
            // and RemoveG must subtract it again.
            if (body.HasStandardGravity && _Gravity.LengthSquared != 0f)
            {
                body.Acceleration = body.Acceleration + _Gravity;
            }
        }

        /// <summary>
        /// Removes specified body from the list
        /// </summary>
        /// <param name="body"></param>
        public void UnregisterBody(RigidBody body)
        {
            if (!ColChecker.RemoveRigid(body)) return;
            body.PhysWorld = null;
            RemoveG(body);
        }

        public void RegisterStaticCol(StaticCollision sc)
        {
            ColChecker.AddStatic(sc);
            sc.PhysWorld = this;
        }

        public void UpdateStaticCol(StaticCollision sc)
        {
            ColChecker.UpdateStatic(sc);
        }

        public void UnRegisterStaticCol(StaticCollision sc)
        {
            ColChecker.RemoveStatic(sc);
        }

        public void RecalcStaticCollisions()
        {
            ColChecker.RecalcStaticCollisions();
        }

        public void AddStaticCol(VisiMath.Geometry.IGeometry geo, ITransformation trans, PhysMaterial mat)
        {
            ColChecker.AddStatic(geo, trans, mat);
        }

        protected void SetGravity(Vector3 newgravity)
        {
            // Only the difference is applied, so per-body extra acceleration is kept. Changing
            // gravity from -9.81 to -5 adds +4.81 to Z.
            Vector3 diff = newgravity - _Gravity;
            foreach (RigidBody rb in RigidBodies)
            {
                if (rb.HasStandardGravity)
                {
                    rb.Acceleration = rb.Acceleration + diff;
                }
            }
            _Gravity = newgravity;
        }

        /// <summary>
        /// Adds contact generator to update
        /// </summary>
        /// <param name="gen">Generator</param>
        public void RegisterContactGenerator(IContactGenerator gen)
        {
            ContactGenerators.Add(gen);
        }

        /// <summary>
        /// Removes contact generator. If it isn't in the list, then nothing will happen.
        /// </summary>
        /// <param name="gen">Which generator to remove</param>
        public void UnRegisterContactGenerator(IContactGenerator gen)
        {
            if(ContactGenerators.Contains(gen))
            ContactGenerators.Remove(gen);
        }

        /// <summary>
        /// Should be called before changing physical rigid body parameters.
        /// It's mostly done to clear rigid bodies accumulator.
        /// Note, that this method is called EVERY PHYSICAL IPS TICK! So you should call
        /// it before setting rigidbody custom accumulator
        /// </summary>
        public void StartFrame()
        {
            foreach (RigidBody rb in RigidBodies)
            {
                rb.ClearAccumulator();
                rb.UpdateValues();
            }
        }

        /// <summary>
        /// Actually updates the physics of the scene.
        /// </summary>
        /// <param name="time">Time, which has elapsed since last update</param>
        public void TimeTick(float time)
        {
            foreach (RigidBody rb in RigidBodies)
            {
                rb.PhysicalTimeTick(time);
            }
            int numcontacts = GenerateContacts();
            // When enabled, the resolver gets four iterations per contact.
            if (CalculateIterations) Resolver.Iterations = numcontacts*4;
            Resolver.ResolveContacts(ContactList, numcontacts, time);
        }

        public bool CalculateIterations = false;

        /// <summary>
        /// Executes generators and returns number of contacts generated
        /// </summary>
        /// <returns>Number of contacts</returns>
        public int GenerateContacts()
        {
            // Each generator writes from the current count onward and returns how many contacts it
            // added.
            int ccount = ColChecker.AddContact(ContactList, 0);
            foreach (IContactGenerator icg in ContactGenerators)
            {
                int cnt = icg.AddContact(ContactList, ccount);
                ccount += cnt;
            }
            return ccount;
        }

        public bool CheckRigidBodyCollision(RigidBody body)
        {
            return ColChecker.Check(body);
        }

       
        protected void RemoveG(RigidBody rb)
        {
            if (rb.HasStandardGravity)
            {
                rb.Acceleration = rb.Acceleration - _Gravity;
            }
        }

        public void Clear()
        {
            // Detaches bodies and takes gravity back out of them before the checker forgets them.
            foreach (var item in RigidBodies)
            {
                item.PhysWorld = null;
                RemoveG(item);
            }
            foreach (var item in StaticCollisions)
            {
                item.PhysWorld = null;
            }
            ColChecker.Clear();
            // Empties the preallocated contacts, so MaximumContacts must be set again before the
            // scene is reused.
            ContactList.Clear();
            ContactGenerators.Clear();
          
        }

        public void Dispose()
        {
            Clear();
        }


    }
}
