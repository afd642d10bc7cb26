/*
 * Builds a space scene of twenty textured planets scattered around one larger, heavy sphere, and
 * moves them with hand-written attraction forces each frame. The constructor creates the skybox,
 * two directional lights, the physical scene, the planets and the big body, registering each body
 * and then this object as a contact generator. TimeTick caps the step, pulls the camera toward the
 * big body, writes pairwise squared distances and directions into shared caches, applies forces,
 * and then steps the physics scene. AddContact reads those caches, so it depends on TimeTick
 * having filled them first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using VisiMath;
using VisiMath.Geometry;

using VisimBox;
using VisimBox.Renderer;
using VisimBox.Renderer.RenderObjects;
using VisimBox.Scene;
using VisimBox.Physics;


namespace EarthAttacks
{
    public class EarthAttack: Node, IContactGenerator
    {
        public PhysicalScene PhysScene;

        /// <summary>
        /// Planet count; it sizes EarthList and both cache arrays, and bounds every loop over
        /// planets.
        /// </summary>
        private int EarthCount = 20;
        private float EarthRadius = 1.0f; //half
        private float TargetRadius = 10.0f;

        /// <summary>
        /// Planet radius plus big-body radius, 1 + 10 = 11; its square, 121, is the contact
        /// threshold against the big body.
        /// </summary>
        private float EarthTargetRadius;
        private float EarthTargetRadiusSq;
        /// <summary>
        /// Two planet radii, 2, the distance at which two planets touch; its square, 4, is compared
        /// with squared distances, so no square root is taken until a contact is found.
        /// </summary>
        private float EarthRadiuses;
        private float EarthRadiusesSq;

        protected List<PhysSphere> EarthList;

        protected PhysSphere Asteroid;

        /// <summary>
        /// Upper-triangle caches indexed [planet, other]: only entries with j &gt; i are written,
        /// and column EarthCount holds the big body. Distances keeps squared lengths, and
        /// Directions keeps the unnormalised vector from planet i to the other body.
        /// </summary>
        protected float[,] Distances;
        protected Vector3[,] Directions;

        public EarthAttack():this(null) { }
        public EarthAttack(Node owner) : base(owner) { Construct(); }

        private void Construct()
        {
            EarthTargetRadius = EarthRadius + TargetRadius;
            EarthTargetRadiusSq = EarthTargetRadius * EarthTargetRadius;

            EarthRadiuses = 2 * EarthRadius;
            EarthRadiusesSq = EarthRadiuses * EarthRadiuses;

            //adding skybox
            string[] dirs = new string[6];
            //sides
            dirs[0] = @"Textures/Skybox/Space/left.jpg";
            dirs[1] = @"Textures/Skybox/Space/right.jpg";
            dirs[2] = @"Textures/Skybox/Space/front.jpg";
            dirs[3] = @"Textures/Skybox/Space/back.jpg";
            //top and bottom
            dirs[4] = @"Textures/Skybox/Space/top.jpg";
            dirs[5] = @"Textures/Skybox/Space/top.jpg";

            AddNode(new SkyBoxNode(null, dirs, new Vector3(200.0f, 200.0f, 200.0f)), "skybox");

            // Each light is wrapped in a node whose transform is rotated, and UpdateLight is
            // called before the node joins the tree.
            ILight light = VisimEngine.Instance.Renderer.LightMan.AddDirectional("light", new Vector3(0, 0, 1), new ColorByte(20, 20, 20), ColorByte.White);
            LightNode lnode = new LightNode(light);

            lnode.Trans = new QTransformation();
            lnode.Trans.Yaw(MathTools.Pi * 0.45f);

            lnode.UpdateLight(0);
            AddNode(lnode, "lightnode1");

            light = VisimEngine.Instance.Renderer.LightMan.AddDirectional("light2", new Vector3(1, 1, 0), ColorByte.White);
            lnode = new LightNode(light);

            lnode.Trans = new QTransformation();
            lnode.Trans.Pitch(MathTools.Pi * 0.565f);
            lnode.UpdateLight(0);
            AddNode(lnode, "lightnode2");

            PhysScene = new PhysicalScene(50, 100, 200, 4);

            //BEgin of PhysDemo

            MeshManager meshman = VisimEngine.Instance.Renderer.MeshMan;
            MaterialManager matman = VisimEngine.Instance.Renderer.MaterialMan;

            //create spheres
            EarthList = new List<PhysSphere>(EarthCount);

            Sphere esph;

            IRenderMaterial etex;

            etex = matman.Add("earth", "Textures/Planets/EarthMap.png", new StandardColorValues(ColorByte.White, false));

            // One sphere mesh and one material are shared by every planet; esph is the collision
            // sphere handed to each planet body.
            IndexedMesh emesh = GeoFactory.CreateSphere<TexturedVertex>(new Vector3(0, 0, 0), EarthRadius, out esph, 0.5f);
            Mesh rendersphere = VisimEngine.Instance.Renderer.MeshMan.Add(emesh, "sphere", 1);

            RandomGenerator r = new RandomGenerator();

            Vector3 center = new Vector3(50, 0, 0);
            Vector3 max = new Vector3(80, 80, 30);
            for (int i = 0; i < EarthCount; i++)
            {
                //generate new position
                Vector3 pos;
                // Rejection sampling: a random offset is redrawn while the point lies within
                // squared distance 150 (about 12.2 units) of the big body's centre, so no planet
                // of radius 1 starts inside the sphere of radius 10.
                do
                {
                    pos = center + r.GetVector3(ref max);
                }
                while (pos.DistanceSquared(ref center) < 150);

                // Each planet has mass 1 and a random initial angular velocity.
                PhysSphere p = new PhysSphere(this, esph, rendersphere, etex, pos, r.GetVector3(1, true), 1);
                EarthList.Add(p);

                AddNode(p, "Earth#" + i.ToString());

                // PhysSphere turns off auto-registration, so each body is registered here by hand.
                PhysScene.RegisterBody(p);
            }

            //create asteroid
            Sphere asph;
            IRenderMaterial atex;

            atex = matman.Add("MarsGround", "Textures/Ground/Mars.jpg", new StandardColorValues(ColorByte.White, false));

            IndexedMesh amesh = GeoFactory.CreateSphere<TexturedVertex>(new Vector3(0, 0, 0), TargetRadius, out asph, 0.5f);

            Mesh asphmesh = VisimEngine.Instance.Renderer.MeshMan.Add(amesh, "sphere2", 1);
            // The big body sits at the centre with mass 1000, giving an inverted mass of 0.001, so
            // planet hits barely move it.
            Asteroid = new PhysSphere(this, asph, asphmesh, atex, center, new Vector3(0, 0, 0.5f), 1000);
            AddNode(Asteroid, "Asteroid");

            PhysScene.RegisterBody(Asteroid);
            // Registered once every body exists, since AddContact reads EarthList and Asteroid.
            PhysScene.RegisterContactGenerator(this);
        }

        public override bool TimeTick(double time)
        {
            // Caps the step at 0.1, so a long frame cannot inflate the time-scaled coefficients
            // below or the physics step.
            if (time > 0.1f) time = 0.1f;
            float K = 0; //ground attraction coefficient
            // K2 and K3 scale with the step, so the force applied per tick grows with frame time.
            float K2 = 0.0001f * (float)time; //sphere attraction coefficient
            float K3 = 0.001f * (float)time; //asteroid attraction coefficient

            ICamera cam = VisimEngine.Instance.Renderer.MainContext.MainCamera;

            if (cam != null)
            {
                Vector3 camPos = cam.Position;
                Vector3 d = Asteroid.Position - camPos;
                float l = d.LengthSquared;

                // Beyond 100 units (squared 10000), the camera moves one unit per tick toward the
                // big body; dividing d by its length makes it a unit vector.
                if (l > 10000)
                {
                    d.Divide((float)Math.Sqrt(l));
                    cam.Move(d);
                }
            }
            Vector3 v = Asteroid.Velocity;
            float vlen = v.Length;

            if(vlen > 10)
            {
                v.Divide(vlen - 10);
                Asteroid.Velocity = v;
            }

            //apply attraction forces
            if (Distances == null)
            {
                Distances = new float[EarthCount, EarthCount + 1];
                Directions = new Vector3[EarthCount, EarthCount + 1];
            }

            for (int i = 0; i < EarthCount; i++)
            {
                PhysSphere e1 = EarthList[i];
                Vector3 pos1 = e1.Position;

                // Each pair is visited once with j > i, and the two planets receive opposite
                // forces along dir.
                for (int j = i + 1; j < EarthCount; j++)
                {
                    //apply attraction to e1
                    PhysSphere e2 = EarthList[j];
                    Vector3 pos2 = e2.Position;

                    Vector3 dir = pos2 - pos1;

                    float dist = (dir).LengthSquared;
                    float invdist = 1.0f / dist;
                    if (dist < 10)
                    {
                        e1.AddForce(new Vector3(ref dir, -K * dist));
                        e2.AddForce(new Vector3(ref dir, K * dist));
                    }
                    else
                    {
                        // Far pairs: planet i is pushed along dir, toward planet j, and j the
                        // opposite way, with a scale that grows with the squared distance.
                        e1.AddForce(new Vector3(ref dir, K2 * dist));
                        e2.AddForce(new Vector3(ref dir, -K2 * dist));
                    }

                    // Written before PhysScene.TimeTick below, so contact generation during that
                    // step sees this frame's values.
                    Distances[i, j] = dist;
                    Directions[i, j] = dir;
                }

                //asteroid
                Vector3 posa = Asteroid.Position;
                Vector3 da = posa - pos1;
                float dista = (da).LengthSquared;

                Distances[i, EarthCount] = dista;
                Directions[i, EarthCount] = da;

                // The big body pulls a planet only while its squared distance exceeds 121 * 1.1 =
                // 133.1, about 11.5 units, so a planet resting on its surface at 11 feels no pull.
                if (dista > EarthTargetRadiusSq * 1.1f)
                    e1.AddForce(new Vector3(ref da, K3 * Distances[i, EarthCount]));

            }

            // Physics is stepped only after all forces and caches for this frame are set.
            PhysScene.TimeTick((float)time);

            return base.TimeTick(time);
        }

        /// <summary>
        /// Adds a contact for each pair of planets and each planet and the big body that touch,
        /// judged by the squared distances and directions cached by TimeTick. Fills the list from
        /// index on, never past its end, and returns how many contacts were added.
        /// </summary>
        public int AddContact(List<PhysicalContact> List, int index)
        {
            int added = 0;
            for (int i = 0; i < EarthCount; i++)
            {
                PhysSphere e1 = EarthList[i];
                // The last column is the big body.
                for (int j = i + 1; j <= EarthCount; j++)
                {
                    bool target = j == EarthCount;
                    float dist = Distances[i, j];
                    // Squared distance is tested against the squared radius sum: for two planets,
                    // 3.24 < 4 is a contact, while 4 or more is not.
                    if (dist >= (target ? EarthTargetRadiusSq : EarthRadiusesSq)) continue;
                    // A full list ends generation early; pairs not yet visited get no contact this
                    // step.
                    if (index == List.Count) return added;

                    PhysSphere e2 = target ? Asteroid : EarthList[j];
                    // The square root is taken only for touching pairs; for example, dist 3.24
                    // gives d = 1.8.
                    float d = (float)Math.Sqrt(dist);
                    // Directions point from the planet to the other body; the normal points from
                    // the second body toward the first.
                    Vector3 normal = new Vector3(Directions[i, j], -1.0f / d);

                    PhysicalContact contact = List[index];
                    // Combined friction and restitution are the products of both bodies' material
                    // values.
                    contact.SetBodyData(e1, e2, e1.Material.DynamicFriction * e2.Material.DynamicFriction,
                        e1.Material.Restitution * e2.Material.Restitution);
                    contact.ContactNormal = normal;
                    // The point on the planet's surface facing the other body.
                    contact.ContactPoint1 = e1.Position - new Vector3(normal, EarthRadius);
                    // Overlap depth: two planets at d = 1.8 give 2 - 1.8 = 0.2, and a planet at d
                    // = 10.5 from the big body gives 11 - 10.5 = 0.5.
                    contact.Penetration = (target ? EarthTargetRadius : EarthRadiuses) - d;
                    index++;
                    added++;
                }
            }
            return added;
        }
    }
}
