/*
 * Drives the EarthAttack and MarsTerrain demos inside a live VisimEngine: each test body goes to
 * Ui.Run, takes the engine from Ui.Engine, joins a demo to the main scene as the program does,
 * advances it with Ui.Frames, and checks positions afterwards. The Mars tests send keys by
 * invoking the render surface's protected key handlers through reflection. They answer the
 * program's modal forms from a 50 ms WinForms timer. They save and restore the engine-wide
 * NodeFactory.Settings around every terrain build. Each of these tests closes the render window in
 * a finally block, so its handlers go with it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using EarthAttacks;
using MarsRover;
using VisiMath;
using VisimBox.Physics;
using VisimBox.Renderer;
using VisimBox.Renderer.RenderObjects;
using VisimBox.Scene;
using Xunit;

namespace VisimBox.Tests
{
    /// <summary>
    /// Tests of the EarthAttack demo, both through the engine's frame loop and through direct calls
    /// to TimeTick and AddContact.
    /// </summary>
    public class EarthAttacksGameTests
    {
        /// <summary>
        /// Returns every PhysSphere child of the demo except the node named "Asteroid". The
        /// comparison is by reference, so only that one node is dropped.
        /// </summary>
        static List<PhysSphere> Planets(EarthAttack earth)
        {
            Node body = earth["Asteroid"];
            return earth.OfType<PhysSphere>().Where(p => p != body).ToList();
        }

        [Fact]
        public void Planets_MoveAndFallTowardTheBody()
        {
            Ui.Run(() =>
            {
                VisimEngine engine = Ui.Engine();
                // The engine's loop advances the scene by the time each frame took, fractions of a
                // millisecond included.
                engine.TimeTick();
                // Wall-clock reference for the time that the TimeTick calls report.
                System.Diagnostics.Stopwatch wall = System.Diagnostics.Stopwatch.StartNew();
                double simulated = 0;
                // 200 ticks a quarter of a millisecond apart take about 50 ms in all. If TimeTick
                // rounded each gap down to whole milliseconds, every tick would add 0 and the sum
                // would miss the 90% bar.
                for (int tick = 1; tick <= 200; tick++)
                {
                    // Busy-waits until the tick-th quarter millisecond has passed, so the ticks
                    // are spaced about 0.25 ms apart.
                    while (wall.Elapsed.TotalMilliseconds < tick * 0.25) { }
                    simulated += engine.TimeTick();
                }
                // The 0.9 factor leaves room for time spent outside the measured ticks, for
                // instance before the stopwatch started.
                Assert.True(simulated > 0.9 * wall.Elapsed.TotalSeconds, "simulated " + simulated + " s in " + wall.Elapsed);
                // As Program joins the demo to the engine.
                EarthAttack earth = new EarthAttack();
                engine.MainScene.AddNode(earth, "EarthDemo");
                engine.Renderer.MainContext.RenderFlags = 16ul;

                Node body = earth["Asteroid"];
                List<PhysSphere> planets = Planets(earth);
                // The demo is expected to create exactly 20 planets besides the asteroid.
                Assert.Equal(20, planets.Count);
                Vector3[] start = planets.Select(p => p.Position).ToArray();
                // Sum of each planet's distance to the asteroid, compared again after the frames.
                float before = planets.Sum(p => p.Position.Distance(body.Trans.Position));

                Ui.Frames(100);

                // Every planet must have moved more than 0.1 from its start.
                for (int i = 0; i < planets.Count; i++)
                    Assert.True(planets[i].Position.Distance(start[i]) > 0.1f, "planet " + i + " stayed at " + start[i]);
                float after = planets.Sum(p => p.Position.Distance(body.Trans.Position));
                // With 20 planets, a drop of more than 20 means an average approach of more than
                // one unit each.
                Assert.True(after < before - 20, "distances to the body went from " + before + " to " + after);
            });
        }

        [Fact]
        public void AddContact_GivesAContactForTouchingBodiesOnly()
        {
            Ui.Run(() =>
            {
                Ui.Engine();
                EarthAttack earth = new EarthAttack();
                List<PhysSphere> planets = Planets(earth);
                // The cast holds because the asteroid is itself a PhysSphere, the one that Planets
                // leaves out.
                PhysSphere body = (PhysSphere)earth["Asteroid"];
                // Every planet far from the others and from the body at (50, 0, 0).
                for (int i = 0; i < planets.Count; i++)
                    planets[i].Position = new Vector3(50, 30 + 5 * i, 0);
                // Four blank contacts. AddContact's second argument is the first free slot: it
                // fills from there and returns how many it wrote, so a call with list.Count
                // returns 0.
                List<PhysicalContact> list = Enumerable.Range(0, 4).Select(i => new PhysicalContact()).ToList();

                // Planets 0 and 1 overlap by 0.5 along X.
                planets[0].Position = new Vector3(50, 20, 0);
                // Centres 1.5 apart with a penetration of 0.5 mean their radii add up to 2.
                planets[1].Position = new Vector3(51.5f, 20, 0);
                earth.TimeTick(0.02);
                // The pair's contact lands in slot 1, the slot passed in.
                Assert.Equal(1, earth.AddContact(list, 1));
                PhysicalContact c = list[1];
                Assert.Same(planets[0], c.First);
                Assert.Same(planets[1], c.Second);
                // The normal points from the second planet back toward the first, that is along
                // -X.
                Assert.True(c.ContactNormal.Distance(new Vector3(-1, 0, 0)) < 1e-4f, "normal " + c.ContactNormal);
                Assert.Equal(0.5f, c.Penetration, 3);
                // A full list takes no more contacts.
                Assert.Equal(0, earth.AddContact(list, list.Count));

                // Apart: none; a planet inside the body's reach: one with the body.
                planets[1].Position = new Vector3(53, 20, 0);
                // Moved to 3 apart, beyond the radius sum of 2, so no contact is expected.
                earth.TimeTick(0.02);
                Assert.Equal(0, earth.AddContact(list, 0));
                // 10.5 above the asteroid at (50, 0, 0). Every other planet is at least 20 away,
                // so this is the only contact, and its normal points from the body up to the
                // planet.
                planets[2].Position = new Vector3(50, 0, 10.5f);
                earth.TimeTick(0.02);
                Assert.Equal(1, earth.AddContact(list, 0));
                Assert.Same(planets[2], list[0].First);
                Assert.Same(body, list[0].Second);
                Assert.True(list[0].ContactNormal.Distance(new Vector3(0, 0, 1)) < 1e-4f, "normal " + list[0].ContactNormal);
            });
        }
    }

    /// <summary>
    /// Tests of the MarsRover program: terrain building, keyboard driving, the autonomous robot,
    /// the free camera, and the start dialog.
    /// </summary>
    public class MarsRoverGameTests
    {
        /// <summary>
        /// Runs the action with a WinForms timer on the UI thread that hands each open form to
        /// answer, so the program's modal boxes can be answered while they block.
        /// </summary>
        static void Answering(Action<Form> answer, Action action)
        {
            // The using block disposes the timer once the action returns, so no later test gets
            // these answers.
            using (Timer timer = new Timer())
            {
                timer.Interval = 50;
                timer.Tick += (s, e) =>
                {
                    // The forms are copied to a list first, because answer may close forms, and
                    // closing one changes Application.OpenForms during the loop.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                        answer(f);
                };
                timer.Start();
                // The timer keeps firing while a modal form that the action shows is waiting for
                // input.
                action();
            }
        }

        /// <summary>
        /// Runs the action with fresh import settings and puts the old ones back after: the rover's
        /// import changes these engine-wide settings, which other tests' imports use.
        /// </summary>
        static void KeepingImportSettings(Action action)
        {
            NodeImportSettings settings = NodeFactory.Settings;
            NodeFactory.Settings = new NodeImportSettings();
            try { action(); }
            finally { NodeFactory.Settings = settings; }
        }

        static bool IsMessageBox(Form f)
        {
            // Matches any form whose type name contains "MessageBox", whatever its namespace.
            return f.GetType().FullName.Contains("MessageBox");
        }

        /// <summary>
        /// Builds the terrain and joins it to the engine as Program does, closing its build-time
        /// message box.
        /// </summary>
        static MarsTerrain Build(int size, int total, int unique, bool auto)
        {
            MarsTerrain terrain = null;
            KeepingImportSettings(() => Answering(f => { if (IsMessageBox(f)) f.Close(); },
                () => terrain = new MarsTerrain(size, total, unique, auto)));
            VisimEngine.Instance.MainScene.AddNode(terrain, "MarsDemo");
            // Switches on the drawing of bounding volumes in the main context.
            VisimEngine.Instance.Renderer.MainContext.RenderFlags = (uint)RenderFlags.ShowBoundingVolumes;
            return terrain;
        }

        static Control Surface()
        {
            // The first child control of the render window is the surface that receives the keys.
            return ((Control)VisimEngine.Instance.Renderer.MainContext.Settings.Window).Controls[0];
        }

        /// <summary>
        /// Raises the key event on the render window's GL surface, as a key of the user's does.
        /// </summary>
        static void Raise(string handler, EventArgs e)
        {
            // Chooses the protected On* overload whose single parameter has exactly the type of e,
            // then invokes it on the surface.
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
                .Invoke(Surface(), new object[] { e });
        }

        static void Press(char key)
        {
            // Letter codes in Keys equal the upper-case character codes, for example 'c' becomes
            // 'C', which is 67, which is Keys.C. A space stays 32, which is Keys.Space.
            Raise("OnKeyDown", new KeyEventArgs((Keys)char.ToUpper(key)));
            Raise("OnKeyPress", new KeyPressEventArgs(key));
            Raise("OnKeyUp", new KeyEventArgs((Keys)char.ToUpper(key)));
        }

        /// <summary>
        /// Closes the render window, so that its handlers leave with it and the next test starts
        /// the engine anew.
        /// </summary>
        static void CloseWindow()
        {
            ((Form)VisimEngine.Instance.Renderer.MainContext.Settings.Window).Close();
        }

        static float Ground(MarsTerrain t, Vector3 p)
        {
            // The height map is indexed from 0, so world x and y are shifted by half the terrain
            // size. With size 32, x = -16 maps to index 0.
            return t.TerrainMap.Height[p.X + t.TerrainSize / 2, p.Y + t.TerrainSize / 2];
        }

        static Vector3 Heading(Node rover)
        {
            // The rover's local +X axis, turned into world space by the rover's rotation.
            return rover.Trans.Rotation * new Vector3(1, 0, 0);
        }

        /// <summary>
        /// Puts the rover 6 units from the one boulder, on its side toward the map centre, facing it.
        /// </summary>
        static Vector3 FaceBoulder(MarsTerrain t)
        {
            Vector3 b = t["boulder#0"].Trans.Position;
            // Direction from the boulder toward the origin in the ground plane. A boulder at
            // exactly x = y = 0 would give a zero vector here.
            Vector3 u = new Vector3(-b.X, -b.Y, 0);
            u.Normalize();
            Vector3 p = new Vector3(b.X + 6 * u.X, b.Y + 6 * u.Y, 0);
            p.Z = Ground(t, p);
            t.RoverNode.Trans.Position = p;
            // Turned as A and D turn it.
            t.RoverNode.Trans.Pitch((float)Math.Atan2(-u.Y, -u.X));
            return b;
        }

        static float Flat(Vector3 a, Vector3 b)
        {
            // Distance in the ground plane, with height ignored.
            return new Vector3(a.X - b.X, a.Y - b.Y, 0).Length;
        }

        [Fact]
        public void Terrain_HasItsSizeAndItsBouldersFromTheUniqueMeshesOnTheGround()
        {
            Ui.Run(() =>
            {
                Ui.Engine();
                try
                {
                    // A 24 by 24 map with 7 boulders drawn from 3 unique meshes, and the robot
                    // off.
                    MarsTerrain t = Build(24, 7, 3, false);
                    Assert.Equal(24, t.TerrainMap.Height.Width);
                    Assert.Equal(24, t.TerrainMap.Height.Height);
                    List<NodeMesh> boulders = t.OfType<NodeMesh>().Where(n => n.Name.StartsWith("boulder#")).ToList();
                    Assert.Equal(7, boulders.Count);
                    // Each boulder uses one of the three unique meshes.
                    MeshManager meshes = VisimEngine.Instance.Renderer.MeshMan;
                    Mesh[] unique = { meshes["boulder#0"], meshes["boulder#1"], meshes["boulder#2"] };
                    // Only 3 unique boulder meshes exist, so no mesh is named boulder#3.
                    Assert.False(meshes.Contains("boulder#3"));
                    Assert.All(boulders, n => Assert.Contains(n.RenderMesh, unique));
                    foreach (NodeMesh n in boulders)
                    {
                        Vector3 p = n.Trans.Position;
                        Assert.InRange(p.X, -11f, 8f);
                        Assert.InRange(p.Y, -11f, 8f);
                        // The 1e-3 margin allows for float rounding when a boulder sits on the
                        // ground.
                        Assert.True(p.Z >= Ground(t, p) - 1e-3f, n.Name + " under the ground at " + p);
                    }
                    Assert.NotNull(t["terrain"]);
                    Assert.NotNull(t["skybox"]);
                    Assert.NotNull(t.RoverNode["RoverBody"]);
                    Vector3 r = t.RoverNode.Trans.Position;
                    // The rover starts on the ground, to three decimals.
                    Assert.Equal(Ground(t, r), r.Z, 3);
                    Ui.Frames(2);
                }
                finally { CloseWindow(); }
            });
        }

        [Fact]
        public void HeldW_DrivesTheRoverAlongTheGroundUntilABoulder()
        {
            Ui.Run(() =>
            {
                Ui.Engine();
                try
                {
                    // A single boulder, so FaceBoulder's boulder#0 is the one the rover hits.
                    MarsTerrain t = Build(32, 1, 1, false);
                    Vector3 b = FaceBoulder(t);
                    Vector3 start = t.RoverNode.Trans.Position;
                    Vector3 heading = Heading(t.RoverNode);

                    // W is pressed and never released here, so it stays held for every later frame
                    // of this test.
                    Raise("OnKeyDown", new KeyEventArgs(Keys.W));
                    Ui.Frames(10);
                    Vector3 p = t.RoverNode.Trans.Position;
                    Vector3 step = new Vector3(p.X - start.X, p.Y - start.Y, 0);
                    // Ten frames of W move the rover exactly one unit along its heading in the
                    // ground plane.
                    Assert.True(step.Distance(new Vector3(heading.X, heading.Y, 0)) < 1e-3f, "10 steps forward moved by " + step);
                    Assert.Equal(Ground(t, p), p.Z, 3);

                    // The rover starts 6 units from the boulder's centre. At one unit per 10
                    // frames, 60 more frames unblocked would take it 7 units, past the centre, so
                    // any stop short of it comes from the collision.
                    Ui.Frames(60);
                    Vector3 stop = t.RoverNode.Trans.Position;
                    Ui.Frames(5);
                    Assert.Equal(stop, t.RoverNode.Trans.Position);
                    // Stopped on its way, short of the boulder's centre.
                    Assert.True(Flat(stop, b) < Flat(p, b), "never got nearer than " + Flat(p, b));
                    Vector3 ahead = b - stop;
                    // A positive dot product with the heading means the boulder's centre still
                    // lies ahead of the rover.
                    Assert.True(ahead.X * heading.X + ahead.Y * heading.Y > 0, "drove past the boulder to " + stop);
                }
                finally { CloseWindow(); }
            });
        }

        [Fact]
        public void Space_LetsTheRobotDriveBrakeAndTurnOnItsOwn()
        {
            Ui.Run(() =>
            {
                Ui.Engine();
                try
                {
                    MarsTerrain t = Build(32, 1, 1, false);
                    Vector3 b = FaceBoulder(t);
                    Vector3 heading = Heading(t.RoverNode);
                    float start = Flat(t.RoverNode.Trans.Position, b);

                    Press(' ');
                    // Drives up to the boulder, backs off for a second, then turns.
                    float nearest = start;
                    bool backed = false;
                    // Over 200 frames this records the nearest distance reached. It sets backed
                    // once the rover is more than one unit farther out than that nearest point.
                    for (int i = 0; i < 200; i++)
                    {
                        Ui.Frames(1);
                        float d = Flat(t.RoverNode.Trans.Position, b);
                        if (d > nearest + 1) backed = true;
                        nearest = Math.Min(nearest, d);
                    }
                    // The robot must first close in by more than one unit.
                    Assert.True(nearest < start - 1, "came no nearer than " + nearest + " from " + start);
                    Assert.True(backed, "never backed off the boulder");
                    Assert.True(Heading(t.RoverNode).Distance(heading) > 0.1f, "never turned");

                    // Space again: back under manual control, standing still.
                    Press(' ');
                    // One frame lets the second Space take effect before the reference position is
                    // read.
                    Ui.Frames(1);
                    Vector3 p = t.RoverNode.Trans.Position;
                    Ui.Frames(10);
                    Assert.Equal(p, t.RoverNode.Trans.Position);
                }
                finally { CloseWindow(); }
            });
        }

        [Fact]
        public void C_FreesTheCameraFromTheRover()
        {
            Ui.Run(() =>
            {
                Ui.Engine();
                try
                {
                    // No boulders at all, so nothing stands in the rover's or the camera's way.
                    MarsTerrain t = Build(32, 0, 1, false);
                    ICamera cam = VisimEngine.Instance.Renderer.MainContext.MainCamera;
                    Ui.Frames(1);
                    Vector3 rover = t.RoverNode.Trans.Position;
                    Vector3 tied = cam.Position;
                    // The tied camera sits 4 behind and 3 above the rover.
                    Assert.True(tied.Distance(rover + new Vector3(-4, 0, 3)) < 1e-3f, "tied camera at " + tied);

                    Press('c');
                    Raise("OnKeyDown", new KeyEventArgs(Keys.W));
                    Ui.Frames(10);
                    Raise("OnKeyUp", new KeyEventArgs(Keys.W));
                    Assert.Equal(rover, t.RoverNode.Trans.Position);
                    // With the camera freed, W moves the camera instead of the rover, by the same
                    // one unit in 10 frames.
                    Assert.Equal(1f, cam.Position.Distance(tied), 3);

                    Press('c');
                    Ui.Frames(1);
                    Assert.True(cam.Position.Distance(tied) < 1e-3f, "camera not tied back: " + cam.Position);
                }
                finally { CloseWindow(); }
            });
        }

        [Fact]
        public void Form1_ValuesReachProgramAndCancelEndsTheStart()
        {
            // Program.Main is not public, so it is reached by reflection.
            MethodInfo main = typeof(Form1).Assembly.GetType("MarsRover.Program")
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            Ui.Run(() =>
            {
                VisimEngine engine = Ui.Engine();
                // Cancel: Main returns before the engine gets a terrain.
                Answering(f => { if (f is Form1) ((Form1)f).CancelButton.PerformClick(); },
                    () => main.Invoke(null, null));
                // After Cancel, no MarsDemo node was ever added to the scene.
                Assert.Null(engine.MainScene.SearchChild("MarsDemo"));

                // OK with other values: Program builds the terrain from them and runs the engine
                // until the render window is closed.
                MarsTerrain seen = null;
                Vector3 first = new Vector3();
                int ticks = 0;
                KeepingImportSettings(() => Answering(f =>
                {
                    if (f is Form1)
                    {
                        NumericUpDown[] numbers = f.Controls.OfType<NumericUpDown>().ToArray();
                        // The three number boxes are taken in their order within Controls: size,
                        // total boulders, unique boulders. This matches the values checked after
                        // Main returns.
                        numbers[0].Value = 20;
                        // No boulders, so none can stand on the rover's start.
                        numbers[1].Value = 0;
                        numbers[2].Value = 2;
                        f.Controls.OfType<CheckBox>().Single().Checked = false;
                        ((Form1)f).AcceptButton.PerformClick();
                    }
                    else if (IsMessageBox(f)) f.Close();
                    else if (seen == null && engine.MainScene.SearchChild("MarsDemo") != null)
                    {
                        // The first tick that finds the terrain in the scene records the rover's
                        // starting position.
                        seen = (MarsTerrain)engine.MainScene["MarsDemo"];
                        first = seen.RoverNode.Trans.Position;
                    }
                    else if (seen != null && f == engine.Renderer.MainContext.Settings.Window && ++ticks == 10) f.Close();
                }, () => main.Invoke(null, null)));

                // The dialog's values reached the terrain that Main built.
                Assert.Equal(20, seen.TerrainSize);
                Assert.Equal(0, seen.TotalBoulders);
                Assert.Equal(2, seen.BoulderUniqueCount);
                // Manual control unchecked: the robot drove off on its own.
                Assert.NotEqual(first, seen.RoverNode.Trans.Position);
            });
        }
    }
}
