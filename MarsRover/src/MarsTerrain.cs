/*
 * Builds a random Mars scene of height-map terrain, scattered boulders, a rover, a skybox, a
 * directional light and fog, then drives the rover each tick from keyboard state or an automatic
 * wander routine. The constructor runs Construct once. Construct creates the terrain, the boulder
 * meshes and their collision spheres, then calls AttachCode to hook the form's input events. The
 * input handlers only record state in fields. TimeTick reads that state to move the camera or
 * rover, keeps the rover on the terrain surface, blocks moves that hit a boulder or the edge, and
 * steps a Manual/Auto/Braking/Turning state machine.
 */
using System;
using System.Drawing;
using VisimBox.Renderer;
using VisimBox.Scene;
using VisimBox.Renderer.RenderObjects;
using VisimBox.Physics;
using VisimBox;
using VisiMath;
using VisiMath.Geometry;
using System.Windows.Forms;

namespace MarsRover
{
    public class MarsTerrain : Node, GeoOctTree
    {
        /// <summary>
        /// Height map covering TerrainSize by TerrainSize cells; world X and Y are shifted by
        /// TerrainSize/2 to index it, so with size 256 world x=0 reads index 128.
        /// </summary>
        public GeoHeightMap TerrainMap;

       
        /// <summary>
        /// One sphere per placed boulder; index i matches the scene node named "boulder#i", and
        /// TimeTick tests every entry against the rover.
        /// </summary>
        private Sphere[] CollSpheres; //Collision spheres for boulders
        public int TerrainSize = 256; //Size of terrain
        public int BoulderUniqueCount = 10; //Number of unique Boulders
        public int TotalBoulders = 100; //Total number of boulders including reuse
        /// <summary>
        /// Starts as Manual unless the constructor's auto argument is true.
        /// </summary>
        private RobotStateEnum RobotState = RobotStateEnum.Manual;
        
        public PhysicalScene PhysScene;
        /// <summary>
        /// Separate generator used at run time for turn duration and direction.
        /// </summary>
        private Random rgn = new Random();
        public Rover RoverNode;


        private bool automatic = false; //True is automatic 
        private bool keyW, keyA, keyS, keyD, keyR, keyF, keyUp, keyLeft, keyRight, keyDown; //Keyboard state
        private int mousex, mousey; //Mouse state
        /// <summary>
        /// Counts up while Braking until it passes 1, then is reset to a random 0.5 to 1.5 and
        /// counts down while Turning.
        /// </summary>
        private double elapsedtime = 0; //Time to turn elapsed
        /// <summary>
        /// Degrees per tick applied while Turning, either -1 or 1.
        /// </summary>
        private float turndir = 1; //Direction to turn

        /// <summary>
        /// Its center follows each candidate rover position; the collision test itself uses a
        /// literal rover radius of 1.
        /// </summary>
        private Sphere RoverSphere = new Sphere(new Vector3(), 1);

        /// <summary>
        /// Filled through the out parameter in Construct and shared as the bounding object of every
        /// sphere made by CreateSphere.
        /// </summary>
        private Sphere BounceSphere; //Bounce Sphere for sphere shooting  
        private Mesh SphereMesh; //Shared mesh for bouncing sphere
        private IRenderMaterial SphereMat;

        private bool freecamera = false;

        /// <summary>
        /// Root cell of the oct tree, exposed through TopNode.
        /// </summary>
        GeoOctTreeNode OctTreeNode = null;
               
        /// <summary>
        /// Copies the sizes before Construct, because Construct reads TerrainSize, TotalBoulders
        /// and BoulderUniqueCount.
        /// </summary>
        public MarsTerrain(int size, int total, int unique, bool auto)
        {
            TerrainSize = size;
            BoulderUniqueCount = unique;
            TotalBoulders = total;
            automatic = auto;
            if (auto)
                RobotState = RobotStateEnum.Auto;
            Construct();
        }

        /// <summary>
        /// Defaults to a 256 terrain with 100 boulders built from 10 shapes, in manual mode.
        /// </summary>
        public MarsTerrain() : this(256, 100, 10, false)
        { }

        /// <summary>
        /// Calling this a second time would add another full set of nodes and subscribe the input
        /// handlers twice. The stopwatch times each phase for the message box shown near the end.
        /// </summary>
        protected void Construct()
        {
            System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
            timer.Start();
            // With this false, builder stays null and each boulder becomes its own NodeMesh, also
            // added to OctTreeNode.
            bool use_octtree = false; //For testing purposes...

            // Cube from -TerrainSize with edge 2*TerrainSize, so size 256 covers -256 to 256 on
            // every axis.
            OctTreeNode = new GeoOctTreeNode(this as GeoOctTree, null, new Vector3(-TerrainSize, -TerrainSize, -TerrainSize), TerrainSize * 2);

            IndexedMeshBuilder<TexturedVertex> builder = null;
            if (use_octtree == true)
            {
                builder = new IndexedMeshBuilder<TexturedVertex>(TerrainSize * TerrainSize + TotalBoulders * 500, 1, TerrainSize * TerrainSize * 4 + TotalBoulders * 1000);
            }

            PhysScene = new VisimBox.Physics.PhysicalScene(20, 100, 200, 4);

            Random random = new Random();
            
            MeshManager mm = Singleton<VisimEngine>.Instance.Renderer.MeshMan;
            MaterialManager matman = Singleton<VisimEngine>.Instance.Renderer.MaterialMan;

            StandardColorValues cols = StandardColorValues.Default(); //Default material values
            cols.Ambient = cols.Diffuse = new ColorByte(255, 89, 10);
            IRenderMaterial mat = matman.Add("MarsGround", "Textures/Ground/Mars.jpg", ref cols);
            
            
            GeoHeightMap gmap = new GeoHeightMap(random, TerrainSize, TerrainSize);
            TerrainMap = gmap;
            
            
           
          
            // Centers the terrain on the origin; with size 256 it spans -128 to 128 in X and Y.
            gmap.Position = new Vector3(-TerrainSize / 2, -TerrainSize / 2, 0);
            gmap.TextureScale = new Vector2(0.05f, 0.05f);
            
            // Milliseconds spent generating the height map.
            double time1 = timer.ElapsedMilliseconds;
 

            //Generate Boulders and collision spheres
            CollSpheres = new Sphere[TotalBoulders];


            // These arrays are indexed by unique shape, not by placement.
            IndexedMesh[] boulders = new IndexedMesh[BoulderUniqueCount];
            AABox[] bbs = new AABox[BoulderUniqueCount];
            Mesh[] boulderMesh = new Mesh[BoulderUniqueCount];
            float[] rad = new float[BoulderUniqueCount];

            float MaxRadius = 3;
            for (int i = 0; i < BoulderUniqueCount; i++)
            {

                // Radius is uniform in 0 to 3, plus 0.5 with 30% odds or 0.05 otherwise, so it
                // lies in 0.05 to 3.5 and never reaches zero. Example: NextDouble 0.1 gives 0.3,
                // and the small branch makes it 0.35.
                rad[i] = MaxRadius * (float)random.NextDouble();
                if (random.NextDouble() > 0.7)
                    rad[i] += 0.5f;
                else
                    rad[i] += 0.05f;

                // The third CreateBoulder argument shrinks for small stones: radius 0.35 gets 0.1
                // and radius 0.2 gets 0.05.
                float offsetmax = 0.2f;
                if (rad[i] < 0.5) offsetmax = 0.1f;
                if (rad[i] < 0.25) offsetmax = 0.05f;

                boulders[i] = GeoFactory.CreateBoulder(ColorByte.White, rad[i], offsetmax, random);
                if (use_octtree == false)
                {
                    bbs[i] = GeoFactory.CreateBoundingBox(boulders[i]);
                    boulderMesh[i] = mm.Create(boulders[i], null);
                    // Mesh names use the shape index, while node names below use the placement
                    // index.
                    mm.Add("boulder#" + i.ToString(), boulderMesh[i]);
                }

            }
            double time2 = timer.ElapsedMilliseconds;

            // Each placement picks a shape at random, so shapes are reused across the
            // TotalBoulders instances.
            for (int i = 0; i < TotalBoulders; i++)
            {
                int gindex = random.Next(BoulderUniqueCount);
                // Terrain coordinates fall in 1 to TerrainSize-4, keeping boulders off the border;
                // size 256 gives 1 to 252.
                Vector2 terrainpos = new Vector2(((float)random.NextDouble() * (TerrainSize - 5.0f)) + 1, ((float)random.NextDouble() * (TerrainSize - 5.0f)) + 1);
                float height = gmap.Height[terrainpos.X, terrainpos.Y];
                // Integer division by 2 converts to world coordinates, matching the offset given
                // to gmap.Position.
                Vector3 pos = new Vector3(terrainpos.X - TerrainSize / 2, terrainpos.Y - TerrainSize / 2, height);
                // A sampled position that fails IsValid stops construction with an
                // ArgumentException.
                if (pos.IsValid() == false)
                {
                    throw new ArgumentException();
                }
             


                // Lifts the boulder by a random amount of up to half its radius above the sampled
                // ground.
                pos.Z += (float)random.NextDouble() * rad[gindex] * 0.5f;

                // The collision sphere ignores rotation and uses the full shape radius, so it
                // encloses the boulder only roughly.
                CollSpheres[i] = new Sphere(pos, rad[gindex]);
               
                // Each axis component is 0.5 to 1.5 before normalizing, so all components stay
                // positive; the angle is 0 to 3 radians.
                Vector3 axis = new Vector3(0.5f + (float)random.NextDouble(), 0.5f + (float)random.NextDouble(), 0.5f + (float)random.NextDouble());
                axis.Normalize();
                Quaternion rot = Quaternion.CreateFromAxisAngle(ref axis, (float)random.NextDouble() * 3);
                Transformation trans = new Transformation();
                trans.Position = pos;
                trans.Rotation = rot;
                if (use_octtree == true)
                {
                    builder.Add(boulders[gindex], trans, true);
                }
                else
                {
                    OctTreeNode.Add(boulders[gindex], trans);
                    Mesh mesh = boulderMesh[gindex];
                    NodeMesh node = new NodeMesh(mesh, mat);
                    node.Trans = trans;
                    // The box was computed once per shape and is shared by every instance of that
                    // shape.
                    node.BoundingObject = bbs[gindex];
                    AddNode(node, "boulder#" + i.ToString());
                }
            }

           

                 
            
            double time3 = timer.ElapsedMilliseconds;


            //When not using octtree add separate nodes otherwise, add to builder
            IndexedMesh mdata = gmap.GenerateTriMesh();
            if (use_octtree == true)
            {
                builder.Add(mdata, null,true);
                mdata = builder.GetMesh();
            }

            Mesh newMesh = mm.Create(mdata, null);
            mm.Add("marsmap", newMesh);
            // Receives the map and size so its TimeTick can set the camera height.
            TerrainNode nmesh = new TerrainNode(newMesh, mat, gmap, TerrainSize);
            
            AddNode(nmesh, "terrain");

            if (use_octtree == true)
            {
                TriangleList tris = mdata.ToTriangles(0, 0);
            }
            double time4 = timer.ElapsedMilliseconds;
            timer.Stop();
            
            // Each phase is divided by 1000 to turn milliseconds into seconds.
            string str = String.Format("Terrain built in {0}\nUnique boulders in {1}\nBoulder placement in {2}\nCollision build {3}\nTotal time {4}", time1 / 1000, (time2 - time1) / 1000, (time3 - time2) / 1000, (time4 - time3) / 1000, time4 / 1000);
            VisimBox.Console.MessageBox(str);

            // Unit sphere at the origin; the out parameter sets BounceSphere.
            IndexedMesh spheremesh = GeoFactory.CreateSphere<TexturedVertex>(new Vector3(0), 1, out BounceSphere, 0.5f);
            SphereMat = mat;
            SphereMesh = mm.Create(spheremesh, null);
            mm.Add("spheremesh", SphereMesh);

            Vector3 pos1 = new Vector3(10, 0, 5 + gmap.Height[10 + TerrainSize / 2, TerrainSize / 2]);
            RoverNode = new Rover();
            AddNode(RoverNode,"Rover");
            // Places the rover at the world origin, on the ground height of the map's center cell.
            pos1 = new Vector3(0, 0, gmap.Height[TerrainSize / 2, TerrainSize / 2]);
            
            RoverNode.Trans.Position = pos1;


            string[] texes = {"Textures/Skybox/Mars/desertplains_left.jpg", "Textures/Skybox/Mars/desertplains_right.jpg", "Textures/Skybox/Mars/desertplains_front.jpg", "Textures/Skybox/Mars/desertplains_back.jpg","Textures/Skybox/Mars/desertplains_top.jpg", null};
            AddNode(new SkyBoxNode(null,texes, new Vector3(200,200,200)) ,"skybox");

            // Directional light along +Z with a dim gray first color and white second color.
            ILight light = Singleton<VisimEngine>.Instance.Renderer.LightMan.AddDirectional("light", new Vector3(0, 0, 1),
           new ColorByte(50,50, 50), ColorByte.White);
            LightNode lightnode = new LightNode(light);
            lightnode.Trans = new VisiMath.QTransformation();
            // Yaws by 1.57 radians, about 90 degrees.
            lightnode.Trans.Yaw(1.57f);
            lightnode.UpdateLight(0);
            AddNode(lightnode, "lightnode");

            // Reddish fog at density 0.025 limits how far across the terrain is visible.
            Singleton<VisimEngine>.Instance.Renderer.MainContext.Fog = true;
            Singleton<VisimEngine>.Instance.Renderer.MainContext.FogColor = new ColorByte(128, 45, 5);
            Singleton<VisimEngine>.Instance.Renderer.MainContext.FogDensity = 0.025f;
            // Replaces the main camera; TimeTick, the mouse handler and TerrainNode all act on
            // this camera.
            Singleton<VisimEngine>.Instance.Renderer.MainContext.MainCamera = new FPSCamera();

            // Runs last so no input handler can fire before the rover, maps and camera exist.
            AttachCode();
        }


        /// <summary>
        /// Requires the render window to be a WinForms Form; otherwise frm is null and the first
        /// subscription throws.
        /// </summary>
        protected void AttachCode()
        {
            Form frm = (Singleton<VisimEngine>.Instance.Renderer.MainContext.Settings.Window as Form);
            frm.MouseMove += new MouseEventHandler(frm_MouseMove);
            frm.KeyDown += new KeyEventHandler(frm_KeyDown);
            frm.KeyUp += new KeyEventHandler(frm_KeyUp);
            frm.KeyPress += new KeyPressEventHandler(frm_KeyPress);
            // Takes the keyboard back after the build-time box: under Mono's WinForms a closed modal
            // box leaves no control focused, and keys would reach no handler.
            frm.Focus();

            // Draws the overlay once per rendered frame.
            Singleton<VisimEngine>.Instance.Renderer.MainContext.FrameEnd += new RendererEvent(MainContext_FrameEnd);
        }

        private void MainContext_FrameEnd(object sender, RendererEventArgs e)
        {
            // Text must be drawn between Start2DRender and Stop2DRender.
            e.RC.Start2DRender();
            e.RC.DrawText(0, 0, "Mars Rover Simulator. Pres H for help");

            e.RC.Stop2DRender();
        }

        /// <summary>
        /// Matches characters case-sensitively, so only lowercase 'c' and 'h' act. Space switches
        /// Manual to Auto; from any other state, including Braking and Turning, it returns to
        /// Manual.
        /// </summary>
        private void frm_KeyPress(object sender, KeyPressEventArgs e)
        {
            switch (e.KeyChar)
            {
                case ' ':
                    if (RobotState == RobotStateEnum.Manual)
                    {
                        RobotState = RobotStateEnum.Auto;
                    }
                    else
                        RobotState = RobotStateEnum.Manual;
                    break;
                case 'c':
                    freecamera = !freecamera;
                    break;
                case 'h':
                    // The modal help box takes focus, so the next line gives it back to the form.
                    System.Windows.Forms.MessageBox.Show("Use WASD keys to steer robot or move camera\nUse Space to switch betweeen automatic and manual mode\nUse C to switch between tied and free camera","MarsRobot help");
                    ((Form)sender).Focus();
                    break;
                  

            }
        }

        private void frm_KeyUp(object sender, KeyEventArgs e)
        {
            // Releases the key in the held-key fields.
            UpdateKeyboard(e, false);
        }

        private void frm_KeyDown(object sender, KeyEventArgs e)
        {
           
            // Marks the key as held; auto-repeat only sets it true again.
            UpdateKeyboard(e, true);
        }

        /// <summary>
        /// Keys stay true until KeyUp, so TimeTick sees a key held across many ticks. E is matched
        /// but changes nothing, and other keys are ignored.
        /// </summary>
        private void UpdateKeyboard(KeyEventArgs e, bool down)
        {
            Keys key = e.KeyCode;

            switch (key)
            {
                case Keys.W:
                    keyW = down;
                    break;
                case Keys.A:
                    keyA = down;
                    break;
                case Keys.S:
                    keyS = down;
                    break;
                case Keys.D:
                    keyD = down;
                    break;
                case Keys.R:
                    keyR = down;
                    break;
                case Keys.E:
                    break;
                case Keys.F:
                    keyF = down;
                    break;
                case Keys.Up:
                    keyUp = down;
                    break;
                case Keys.Left:
                    keyLeft = down;
                    break;
                case Keys.Right:
                    keyRight = down;
                    break;
                case Keys.Down:
                    keyDown = down;
                    break;

            }

        }
        private void frm_MouseMove(object sender, MouseEventArgs e)
        {
            // Deltas are taken before the stored position updates, so the first event measures
            // from (0,0).
            int dx = mousex - e.X;
            int dy = mousey - e.Y;
            mousex = e.X;
            mousey = e.Y;
            // Only right-button drags turn the camera: vertical motion feeds Yaw and horizontal
            // motion feeds Pitch, one DegToRad step per pixel.
            if (e.Button == MouseButtons.Right)
            {
                IRenderContext ctx = Singleton<VisimEngine>.Instance.Renderer.MainContext;
                if (ctx.MainCamera != null)
                {
                    ctx.MainCamera.Yaw(MathTools.DegToRad(dy, false));
                    ctx.MainCamera.Pitch(MathTools.DegToRad(-dx, false));
                }
            }
        }

        /// <summary>
        /// Builds a physics body around the shared BounceSphere, attaches a rendered mesh child,
        /// and registers it with PhysScene as both a body and a contact generator.
        /// </summary>
        private void CreateSphere(Vector3 pos, Vector3 vel)
        {

            PhysSphere physNode = new PhysSphere(this, BounceSphere);
            physNode.Velocity = vel;
            physNode.Trans.Move(ref pos);
            NodeMesh meshNode = new NodeMesh(SphereMesh, SphereMat);
            meshNode.BoundingObject = BounceSphere;
            physNode.AddNode(meshNode, "renderable");
            physNode.Visible = true;
            AddNode(physNode, "subnode");

            PhysScene.RegisterBody(physNode);
            PhysScene.RegisterContactGenerator(physNode);

        }
        /// <summary>
        /// Each tick runs in order: free-camera motion, manual steering, one rover step with
        /// collision, the braking and turning timers, and the chase camera. Then base.TimeTick
        /// updates the children.
        /// </summary>
        public override bool TimeTick(double time)
        {
            bool moving = false;
            // In free-camera mode WASD and R/F move the camera 0.1 units per tick along its own
            // axes, and the rover gets no manual input.
            if (freecamera == true)
            {
                Vector3 movement = new Vector3();
                float multiplier = 0.1f;
                if (keyW == true)
                {
                    movement.Add(multiplier, 0, 0);
                    moving = true;
                }
                if (keyS == true)
                {
                    movement.Add(-multiplier, 0, 0);
                    moving = true;
                }
                if (keyA == true)
                {
                    movement.Add(0, -multiplier, 0);
                    moving = true;
                }
                if (keyD == true)
                {
                    movement.Add(0, multiplier, 0);
                    moving = true;
                }
                if (keyR == true)
                {
                    movement.Add(0, 0, multiplier);
                    moving = true;
                }
                if (keyF == true)
                {
                    movement.Add(0, 0, -multiplier);
                    moving = true;
                }

                if (moving == true)
                    Singleton<VisimEngine>.Instance.Renderer.MainContext.MainCamera.MoveLocal(ref movement);
            }

            // A and D turn rover and camera together by one degree per tick; the engine's Pitch
            // call acts as the turn here.
            if (RobotState == RobotStateEnum.Manual) //Manual mode. Left and right keys to control
            {
                if (freecamera == false)
                {
                    if (keyA == true)
                    {
                        RoverNode.Trans.Pitch(MathTools.DegToRad(-1));
                        Singleton<VisimEngine>.Instance.Renderer.MainContext.MainCamera.Pitch(MathTools.DegToRad(-1));
                    }
                    else
                        if (keyD == true)
                        {
                            RoverNode.Trans.Pitch(MathTools.DegToRad(1));
                            Singleton<VisimEngine>.Instance.Renderer.MainContext.MainCamera.Pitch(MathTools.DegToRad(1));
                        }
                }
            }

           
         
            // Default forward step; only used when moving is set true by the state switch
            // below.
            Vector3 forwards = new Vector3(0.1f, 0, 0);
            // Resets the flag so free-camera movement cannot make the rover step.
            moving = false;
            switch (RobotState)
            {
                case RobotStateEnum.Manual:
                    if (freecamera == false)
                    {
                        if (keyW == true)
                        {
                            forwards = new Vector3(0.1f, 0, 0);
                            moving = true;
                        }
                        else
                            if (keyS == true)
                            {
                                moving = true;
                                forwards = new Vector3(-0.1f, 0, 0);
                            }
                    }
                    break;
                // Auto always steps forward; Braking always steps back 0.1, away from the obstacle
                // it hit.
                case RobotStateEnum.Auto:
                    forwards = new Vector3(0.1f, 0, 0);
                    moving = true;
                    break;
                case RobotStateEnum.Braking:
                    moving = true;
                    forwards = new Vector3(-0.1f, 0, 0);
                    break;
            }
            if (moving == true)
            {
                // Kept so a blocked step can be undone.
                Vector3 oldpos = RoverNode.Trans.Position;
                RoverNode.Trans.MoveLocal(ref forwards);

                Vector3 rp = RoverNode.Trans.Position;
                Vector2 terrainpos = new Vector2(rp.X + TerrainSize / 2, rp.Y + TerrainSize / 2);
                // Snaps the candidate position to the ground height under it.
                rp.Z = TerrainMap.Height[terrainpos.X, terrainpos.Y];

                bool positionFree = true;
                RoverSphere._Center = rp;
                // Compares squared distances against (1+r)^2 to avoid a square root. Example: a
                // boulder of radius 2 gives maxdist 9, blocking any center within 3 units.
                for (int i = 0; i < CollSpheres.Length; i++)
                {
                    float dist = rp.DistanceSquared(CollSpheres[i]._Center);
                    float maxdist = (1.0f + CollSpheres[i].Radius) * (1.0f + CollSpheres[i].Radius); ;
 

                    if (dist < maxdist)
                    {
                        positionFree = false;
                        break;
                    }

                }

                // Integer division: (256-3)/2 gives 126, so the rover stays within -126 to 126 on
                // X and Y.
                float maxrange = (TerrainSize - 3) / 2;
                if (rp.X > maxrange || rp.Y > maxrange || rp.X < -maxrange || rp.Y < -maxrange)
                {
                    positionFree = false;
                }

                if (positionFree == true)
                {
                    RoverNode.Trans.Position = rp;
                }
                else
                {
                    // A blocked step leaves the rover in place. In Auto it starts Braking; Manual
                    // simply stays put.
                    RoverNode.Trans.Position = oldpos;
                    switch (RobotState)
                    {
                        case RobotStateEnum.Braking:
                            {

                            } break;
                        case RobotStateEnum.Auto:
                            RobotState = RobotStateEnum.Braking;
                            break;
                    }

                }



            }

            // Braking backs up each tick until elapsedtime exceeds 1. It then switches to Turning
            // with a random duration of 0.5 to 1.5 and a random direction.
            if (RobotState == RobotStateEnum.Braking)
            {
                elapsedtime += time;
                if (elapsedtime > 1)
                {
                    elapsedtime = rgn.NextDouble() + 0.5;
                    RobotState = RobotStateEnum.Turning;
                    if (rgn.Next(2) == 0)
                        turndir = -1;
                    else
                        turndir = 1;
                }

            }

            if (RobotState == RobotStateEnum.Turning)
            {
                // Counts the turn duration down; when it drops below zero, the timer is cleared
                // for the next Braking phase.
                elapsedtime -= time;

                RoverNode.Trans.Pitch(MathTools.DegToRad(turndir));
                if (freecamera == false) Singleton<VisimEngine>.Instance.Renderer.MainContext.MainCamera.Pitch(MathTools.DegToRad(turndir));
                if (elapsedtime < 0)
                {
                    elapsedtime = 0;
                    RobotState = RobotStateEnum.Auto;
                }

            }

            if (freecamera == false)
            {
                // Chase camera sits 4 units behind the rover along its rotated forward axis, then
                // 3 units higher.
                Vector3 campos = RoverNode.Trans.Position + RoverNode.Trans.Rotation * new Vector3(-4, 0, 0);
                campos.Z += 3;
                Singleton<VisimEngine>.Instance.Renderer.MainContext.MainCamera.Position = campos;
            }
            return base.TimeTick(time);
        }

        /// <summary>
        /// Satisfies GeoOctTree; the setter replaces the root that Construct created.
        /// </summary>
        public GeoOctTreeNode TopNode
        {
            get
            {

                return OctTreeNode;

            }
            set
            {

                OctTreeNode = value;

            }

        }
    }

    /// <summary>
    /// Terrain mesh node that, on its first tick with a camera present, sets the camera height to 1
    /// unit above the ground beneath it.
    /// </summary>
    public class TerrainNode : NodeMesh
    {
        GeoHeightMap MyMap;
        int TerrainSize;

        public TerrainNode(Mesh mesh, IRenderMaterial mat, GeoHeightMap map, int terrainsize)
            : base(mesh, mat)
        {
            MyMap = map;
            TerrainSize = terrainsize;
        }

        /// <summary>
        /// Stays true until a camera is found; after that TimeTick returns false at once.
        /// </summary>
        bool camera = true;
        public override bool TimeTick(double time)
        {
            if (camera == false)
                return false;

            ICamera ctx = Singleton<VisimEngine>.Instance.Renderer.MainContext.MainCamera;

            if (ctx != null)
            {
                camera = false;
                Vector3 p = ctx.Position;
                // Same world-to-map shift by TerrainSize/2 that MarsTerrain uses.
                Vector2 np = new Vector2(p.X + TerrainSize / 2, p.Y + TerrainSize / 2);
               
                p.Z = MyMap.Height[np.X, np.Y] + 1;
                ctx.Position = p;
            }

            return true;
        }

    }

    /// <summary>
    /// Auto turns into Braking when a step is blocked, Braking into Turning after its timer, and
    /// Turning back into Auto; Space toggles Manual.
    /// </summary>
    enum RobotStateEnum
    {
        Manual,
        Auto,
        Braking,
        Turning
    }

}
