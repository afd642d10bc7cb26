/*
 * Box rigid body of mass 20 for the rover, pushed along +X on each physics tick and held off the
 * terrain by four downward rays cast from its bottom corners. The constructor also registers a
 * render mesh and material built from the box and attaches them as a child node. It then places
 * the body above the terrain's center. AddContact turns each ray that hits within 0.3 of its wheel
 * point into a contact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VisimBox.Physics;
using VisimBox.Scene;
using VisimBox;
using VisiMath;
using VisiMath.Geometry;
using VisiMath.Collisions;

namespace MarsRover
{
    class RoverPhys : RigidBody
    {
        AABox body;
        List<CollisionInfo> MyList;
        /// <summary>
        /// Wheel points in body space on the bottom face (z -0.3), inset 0.2 from the box's X ends
        /// at ±1.
        /// </summary>
        Vector3[] WheelPoints = new Vector3[4];

        Ray WheelRay = new Ray();
        Vector3 DownDir = new Vector3(0, 0, -1);

        public RoverPhys(MarsTerrain world)
            : base(world)
        {
            float mass = 20;
            
            body = new AABox(new Vector3(-1, -0.5f, -0.3f), new Vector3(1, 0.5f, 0.3f));
            WheelPoints[0] = new Vector3(-0.8f, -0.5f, -0.3f);
            WheelPoints[1] = new Vector3(-0.8f, +0.5f, -0.3f);
            WheelPoints[2] = new Vector3(+0.8f, -0.5f, -0.3f);
            WheelPoints[3] = new Vector3(+0.8f, +0.5f, -0.3f);

            PhysicalBody = body;

            InvertedMass = 1 / mass;
            AngularDamping = 0.2f;
            // Dimensions 2, 1 and 0.6 match the box's extents.
            InertiaTensor = Matrix3.CreateInertiaCuboid(2, 1, 0.6f, mass);

            MyList = new List<CollisionInfo>(20);
            for (int i = 0; i < 20; i++)
                MyList.Add(new CollisionInfo());


            IndexedMesh mh = body.ToIndexedMesh(typeof(NormalVertex));



            VisimBox.Renderer.RenderObjects.Mesh mm = Singleton<VisimEngine>.Instance.Renderer.MeshMan.Create(mh);


            Singleton<VisimEngine>.Instance.Renderer.MeshMan.Add("rovermesh", mm);


            var rm = Singleton<VisimEngine>.Instance.Renderer.MaterialMan.Add("daka", VisimBox.Renderer.StandardColorValues.Default());
            NodeMesh nm = new NodeMesh(mm, rm);
            this.AddNode(nm, "subnode");



            // The height map is indexed with half the terrain size added to world X and Y, so this
            // samples the world origin where the body is placed; the extra 2 lifts it clear of the
            // ground.
            float x = world.TerrainSize / 2;
            float y = world.TerrainSize / 2;
            float z = world.TerrainMap.Height[x, y] + 2;


            this.Trans.Position = new Vector3(0, 0, z);


        }

        public override bool PhysicalTimeTick(double time)
        {
            // The X force equals the tick's time argument, so longer ticks push harder.
            AddForce(new Vector3((float)time, 0, 0));
            return base.PhysicalTimeTick(time);
        }

        public override int AddContact(List<PhysicalContact> List, int index)
        {

            int ret = 0;
            Matrix4 t = Trans.TransMatrix;

            MarsTerrain mt = (MarsTerrain)(WorldNode);
            GeoOctTreeNode tn = mt.TopNode;
            


            for (int i = 0; i < 4; i++)
            {
                // Stops once the caller's list is full, returning the contacts written so far.
                if (index == List.Count)
                    return ret;


                float hitDistance;
                // The ray is built in body space and moved to world space, so it tilts with the
                // rover.
                WheelRay.FromDirection(WheelPoints[i], DownDir);

                WheelRay.Transform(ref t);



                hitDistance = tn.RayCast(WheelRay.Origin, WheelRay.Direction, true);

                // The ray returns a distance; anything closer than 0.3 counts as wheel contact,
                // and the penetration is how much it falls short, e.g. hitDistance 0.1 gives 0.2.
                if (hitDistance < 0.3f)
                {
                    List[index].ContactNormal = WheelRay.Direction;
                    List[index].ContactPoint1 = WheelRay.Origin;
                    List[index].ContactPoint1.AddScaled(ref WheelRay.Direction, hitDistance);
                    List[index].Penetration = 0.3f - hitDistance;
                    List[index].SetBodyData(this, null, 0.5f, 0.1f);
                    index++;
                    ret++;

                }

            }

            


            return ret;
        }



    }
}
