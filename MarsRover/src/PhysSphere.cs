/*
 * Sphere rigid body with unit mass and a constant acceleration of 4 along -Z that reports its
 * contacts with the Mars terrain to the physics solver. AddContact queries the terrain's octree
 * top node for sphere overlaps. The results go into a scratch list of 20 CollisionInfo objects
 * that the constructor makes once and each call reuses. They are then copied into the caller's
 * contact slots from index onward, and the call returns how many it wrote.
 */
using System.Collections.Generic;
using VisiMath;
using VisiMath.Collisions;
using VisiMath.Geometry;
using VisimBox;
using VisimBox.Physics;
using VisimBox.Scene;

namespace MarsRover
{
    class PhysSphere : RigidBody
    {
        private Sphere sphere;
        /// <summary>
        /// Scratch buffer for the octree query, holding 20 preallocated entries, which is why
        /// AddContact caps the query at 20.
        /// </summary>
        private List<CollisionInfo> MyList;

        public PhysSphere(MarsTerrain world, Sphere sph)
            : base(world)
        {
            float mass = 1;
            PhysicalBody = sph;
            sphere = sph;

            InvertedMass = 1 / mass;
            Acceleration = new Vector3(0, 0, -4);
            AngularDamping = 0.2f;
            InertiaTensor = Matrix3.CreateInertiaSphere(sph.Radius, mass);

            MyList = new List<CollisionInfo>(20);
            for (int i = 0; i < 20; i++)
                MyList.Add(new CollisionInfo());
        }

        public override int AddContact(List<PhysicalContact> List, int index)
        {
            bool Raycast = false;

            if (_sleeping)
                return 0;

            // With no free slot at index, no contacts are added.
            if (index == List.Capacity - 1 || index >= List.Count)
                return 0;

            PhysicalContact contact = List[index];

            // Copied to a local because it is passed by ref to the octree query.
            Vector3 pos = Position;
            MarsTerrain t = (MarsTerrain)WorldNode;

            if (Raycast)
            {
                // Slow 


                float xCoord = t.TerrainSize / 2 + pos.X;
                float yCoord = t.TerrainSize / 2 + pos.Y;

                float p = t.TerrainMap.Height[xCoord, yCoord];

                if (p > pos.Z - sphere.Radius)
                {
                    contact.SetBodyData(this, null, 0.5f, 0.1f);
                    contact.ContactPoint1 = new Vector3(pos.X, pos.Y, p);

                    float t1 = t.TerrainMap.Height[xCoord + 0.5f, yCoord];
                    float t2 = t.TerrainMap.Height[xCoord, yCoord + 0.5f];

                    contact.ContactNormal = MathTools.CalcTriNormal(contact.ContactPoint1, new Vector3(pos.X + 0.5f, pos.Y, t1), new Vector3(pos.X, pos.Y + 0.5f, t2), true);
                    contact.Penetration = p - pos.Z + sphere.Radius;
                    return 1;
                }
            }

            GeoOctTreeNode TopNode = t.TopNode;

            
            // Slots left in the caller's list, capped at the buffer size; e.g. Count 50 and index
            // 40 gives 10, while Count 100 and index 10 gives 90, cut to 20.
            int maxcontacts = List.Count - index;
            if (maxcontacts > 20)
                maxcontacts = 20;


            int result = TopNode.AddContactCollision(ref pos, sphere.Radius, MyList, 0, maxcontacts);


            for (int i = 0; i < result; i++)
            {
                List[index].ContactNormal = MyList[i].ContactNormal;
                List[index].ContactPoint1 = MyList[i].ContactPoint1;
                List[index].Penetration = MyList[i].Penetration;
                // Each contact names only this body and no second body, with the same two
                // coefficients RoverPhys uses.
                List[index].SetBodyData(this, null, 0.5f, 0.1f);
                index++;
            }

            return result;
        }
    }
}
