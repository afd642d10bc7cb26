/*
 * Tests that open the editor on a new, empty scene and drive it the way a user would: they call
 * the protected Control event handlers and the form's private frame methods through reflection.
 * Screen points come from projecting world points with the main camera's view and projection, so
 * clicks and drags land on bodies and on tool handles. Clicks that open modal message boxes or
 * dialogs block the test, so a 50 ms UI timer answers them by scanning the open forms. Every test
 * starts with Fresh, because the engine singleton, its scene and its main camera are shared
 * between tests. Settings that a test toggles are toggled back in finally blocks.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using VisiMath;
using VisiMath.Geometry;
using VisimBox.Physics;
using VisimBox.Renderer;
using VisimBox.Scene;
using Xunit;

using SymeNia;

namespace VisimBox.Tests
{
    /// <summary>
    /// The editor's selecting, transform tools, hierarchy, camera, grid, simulation and output jobs,
    /// driven through its window as a user's mouse, keys and clicks would.
    /// </summary>
    public class SymeNiaToolTests
    {
        #region Driving the editor

        /// <summary>
        /// Opens the editor on an empty scene with nothing selected, the select tool on, the
        /// simulation stopped and the camera at (-10, 0, 0) looking along +X.
        /// </summary>
        static MainBuilderForm Fresh()
        {
            MainBuilderForm form = Ui.Editor();
            // The scene on the shared engine is replaced first, and only then is the form's
            // selection cleared and UpdateSceneChange called. This keeps nodes and selection left
            // by an earlier test out of this one.
            VisimEngine.Instance.NewScene();
            form.SelectedNode = null;
            form.UpdateSceneChange();
            ICamera cam = Camera();
            // Camera state lives on the shared engine, so it is reset here. The camera tests
            // depend on this start and reset it again before each button or key they try.
            cam.RPY = Vector3.Zero;
            cam.Position = new Vector3(-10, 0, 0);
            // Key 1 picks the select tool, as the Keys1To4 test checks: the status reads
            // "Selecting..." and there is no current gizmo. This drops any tool left on by an
            // earlier test.
            Press('1');
            Ui.Frames(1);
            return form;
        }

        static ICamera Camera()
        {
            // MainCamera is read again on every call. After the camera list swaps the main camera,
            // this returns the new one, which the CameraList test relies on.
            return VisimEngine.Instance.Renderer.MainContext.MainCamera;
        }

        static VisimBoxControl.VisimBoxControl View()
        {
            // The renderer's window setting is cast to the editor's VisimBoxControl. OnScreen uses
            // its client size and Idle gives it the focus.
            return (VisimBoxControl.VisimBoxControl)VisimEngine.Instance.Renderer.MainContext.Settings.Window;
        }

        /// <summary>
        /// The GL surface inside the editor's 3D view, which gets the user's mouse and keys.
        /// </summary>
        static Control Surface()
        {
            // The first child control is taken as the surface. Press, Mouse and the Del key are
            // raised on it rather than on the outer view.
            return View().Controls[0];
        }

        static void Raise(Control target, string handler, EventArgs e)
        {
            // Looks up a protected Control handler such as OnMouseMove by name and by the runtime
            // type of e, then invokes it on target, so every subscriber to that event runs.
            // Matching on e.GetType() picks OnKeyDown(KeyEventArgs) apart from
            // OnKeyPress(KeyPressEventArgs). If no handler of that name takes that type, GetMethod
            // gives null and the call throws.
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
                .Invoke(target, new object[] { e });
        }

        static void Press(char key)
        {
            // The three events go in the order Windows sends them. The Keys value is the
            // upper-case character's code: 'w' becomes 'W' = 87 = Keys.W and '1' stays 49 =
            // Keys.D1. KeyPress keeps the character as given.
            Raise(Surface(), "OnKeyDown", new KeyEventArgs((Keys)char.ToUpper(key)));
            Raise(Surface(), "OnKeyPress", new KeyPressEventArgs(key));
            Raise(Surface(), "OnKeyUp", new KeyEventArgs((Keys)char.ToUpper(key)));
        }

        static void Mouse(string handler, MouseButtons button, Point p, int delta = 0)
        {
            // The click count is always 1. delta only matters to OnMouseWheel, where 120 is one
            // notch of the wheel.
            Raise(Surface(), handler, new MouseEventArgs(button, 1, p.X, p.Y, delta));
        }

        /// <summary>
        /// Where a world point shows in the 3D view: the camera's view and projection, the inverse
        /// of its picking ray.
        /// </summary>
        static Point OnScreen(Vector3 world)
        {
            Size size = View().ClientSize;
            ICamera cam = Camera();
            Vector3 v = cam.GetViewTransformation().Multiply(world);
            // The projected x and y are taken as -1..1. x maps onto 0..Width, and y is flipped
            // because screen y grows downward. On an 800x600 view, (0,0) gives (400,300) and (1,1)
            // gives (800,0).
            Vector3 ndc = cam.GetProjectionTransformation(size.Width, size.Height).Multiply(v);
            return new Point((int)Math.Round((ndc.X + 1) / 2 * size.Width), (int)Math.Round(size.Height - (ndc.Y + 1) / 2 * size.Height));
        }

        static void Call(MainBuilderForm form, string method)
        {
            // Invokes a private parameterless instance method of the form by name. It is used for
            // the frame methods of the editor's loop.
            typeof(MainBuilderForm).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
        }

        /// <summary>
        /// One frame of the editor's loop without its focus check: the view is drawn with the tool,
        /// which places the tool on the selected node, and the tool hovers over the part under the
        /// mouse.
        /// </summary>
        static void Tick(MainBuilderForm form)
        {
            Call(form, "RenderMainWindow");
            Call(form, "GizmoTimeTick");
        }

        /// <summary>
        /// Moves the mouse onto from, lets the tool hover there, then drags with the left button
        /// to to in steps and lets go.
        /// </summary>
        static void Drag(MainBuilderForm form, Point from, Point to, int steps = 10)
        {
            // The mouse moves onto from with no button held, and a tick follows before the button
            // goes down. By the time of the press, the part under from has already been hovered;
            // Click does the same.
            Mouse("OnMouseMove", MouseButtons.None, from);
            Tick(form);
            Mouse("OnMouseDown", MouseButtons.Left, from);
            for (int i = 1; i <= steps; i++)
            {
                // Step i lies i/steps of the way, truncated by integer division. From (100,200) to
                // (130,180) in 10 steps, step 1 is (103,198) and step 10 is exactly (130,180). No
                // Tick runs during the moves, so the mouse events alone drive the tool.
                Point p = new Point(from.X + (to.X - from.X) * i / steps, from.Y + (to.Y - from.Y) * i / steps);
                Mouse("OnMouseMove", MouseButtons.Left, p);
            }
            // The button is released at to, the same point as the last move.
            Mouse("OnMouseUp", MouseButtons.Left, to);
        }

        static void Click(MainBuilderForm form, Point p)
        {
            Mouse("OnMouseMove", MouseButtons.None, p);
            Tick(form);
            // There is no move between down and up, so the tool sees a click and not a drag.
            Mouse("OnMouseDown", MouseButtons.Left, p);
            Mouse("OnMouseUp", MouseButtons.Left, p);
        }

        /// <summary>
        /// A field of the object, its own or one of its base class's.
        /// </summary>
        static T Field<T>(object owner, string name)
        {
            // The walk goes up from the runtime type because GetField does not return private
            // fields declared on base classes. The loop has no exit test: if no type up to object
            // has the name, t becomes null and t.GetField throws.
            for (Type t = owner.GetType(); ; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                // A value-type field comes back boxed, so T must be its exact type, such as
                // Vector3 for GridPosition.
                if (f != null) return (T)f.GetValue(owner);
            }
        }

        static void Near(Vector3 expected, Vector3 actual, float eps = 1e-3f)
        {
            // The Euclidean distance must be strictly below eps, which defaults to 1e-3.
            Assert.True(expected.Distance(actual) < eps, "expected " + expected + ", got " + actual);
        }

        /// <summary>
        /// A ball of radius 1 at a place, pickable by its bounding sphere, with a rigid body of
        /// mass 1 that never falls asleep.
        /// </summary>
        static RigidBody Ball(Vector3 position)
        {
            RigidBody body = new RigidBody();
            // PhysicalBody and BoundingObject are both unit spheres centred on the body's own
            // origin, so Position places both the collision shape and the picking shape.
            body.PhysicalBody = new Sphere(Vector3.Zero, 1);
            body.BoundingObject = new Sphere(Vector3.Zero, 1);
            body.Mass = 1;
            body.InertiaTensor = Matrix3.CreateInertiaSphere(1, 1);
            body.Material = new PhysMaterial(0.5f, 0.5f, 0.2f);
            // With sleep off, the body keeps being stepped while it lies still. Fallen and the
            // simulation tests measure motion that starts from rest.
            body.CanSleep = false;
            body.Position = position;
            return body;
        }

        /// <summary>
        /// Runs the action with a timer on the UI thread that hands each open form to answer, so
        /// the editor's modal boxes and dialogs can be answered while they block.
        /// </summary>
        static void Answering(Action<Form> answer, Action action)
        {
            // A WinForms Timer ticks through the UI message loop. A modal ShowDialog inside action
            // runs such a loop, so the ticks still arrive while action blocks.
            using (Timer timer = new Timer())
            {
                timer.Interval = 50;
                timer.Tick += (s, e) =>
                {
                    // The open forms are copied with ToList because answering closes forms, which
                    // would change the collection during the foreach.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                        if (!(f is MainBuilderForm)) answer(f);
                };
                timer.Start();
                // The using block disposes the timer once action returns, which stops the ticks.
                action();
            }
        }

        /// <summary>
        /// Answers the editor's message boxes with the given button, noting their texts.
        /// </summary>
        static Action<Form> Reply(DialogResult button, System.Collections.Generic.List<string> texts = null)
        {
            return f =>
            {
                // A message box is recognised only by its type's full name containing MessageBox.
                // A box that is not visible is passed over.
                if (!f.GetType().FullName.Contains("MessageBox") || !f.Visible) return;
                // The text is read from the box's non-public msgbox_text field and is only
                // recorded when a list was given.
                if (texts != null) texts.Add(Field<string>(f, "msgbox_text"));
                // Setting DialogResult on a modal form closes it, and its ShowDialog returns that
                // value to the editor.
                f.DialogResult = button;
            };
        }

        /// <summary>
        /// Chooses the node in the editor's scene browser dialog and presses its OK.
        /// </summary>
        static Action<Form> Choose(Node node)
        {
            return f =>
            {
                SceneBrowserDialog dlg = f as SceneBrowserDialog;
                // Any other form, or a browser dialog not yet shown, is left alone. This lets
                // Choose and Reply run together on every tick.
                if (dlg == null || !dlg.Visible) return;
                TreeView tree = Field<TreeView>(dlg, "treeViewScene");
                // FindNode gives the tree entry for the scene node. Selecting that entry, then
                // pressing OK, returns the choice as a user's pick would.
                tree.SelectedNode = SceneBrowser.FindNode(tree.Nodes, node);
                Field<Button>(dlg, "buttonOK").PerformClick();
            };
        }

        static T Control<T>(MainBuilderForm form, string name) where T : class
        {
            // Same as Field; the class constraint only narrows T to reference types.
            return Field<T>(form, name);
        }

        /// <summary>
        /// Brings the tool tab forward, as a click on it does, so its buttons can be clicked.
        /// </summary>
        static void Tab(MainBuilderForm form, string page)
        {
            Control<TabControl>(form, "tabTools").SelectedTab = Control<TabPage>(form, page);
            // DoEvents lets the messages from the tab switch be handled before a test clicks
            // buttons on the page.
            Application.DoEvents();
        }

        /// <summary>
        /// Runs the editor's loop as when the window has the focus and nothing else to do, which
        /// it does until a message or a timer is due; again and again until done holds, or a few
        /// times without done.
        /// </summary>
        static void Idle(MainBuilderForm form, Func<bool> done = null)
        {
            // With done, the loop runs up to 200 rounds and returns as soon as done holds. Without
            // done, it runs exactly 3.
            for (int i = 0; i < (done == null ? 3 : 200); i++)
            {
                // Activating the form, focusing the view and pumping messages gives the editor the
                // focus that its loop runs under. The assert stops the test early if the focus did
                // not arrive.
                form.Activate();
                View().Focus();
                Application.DoEvents();
                Assert.True(form.ContainsFocus, "the editor has no focus");
                // The private idle handler is called directly, with a null sender and empty
                // arguments.
                typeof(MainBuilderForm).GetMethod("Application_Idle", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
                if (done != null && done()) return;
            }
            // Reached only if done never held, or after the three plain rounds, when done is null
            // and this passes.
            Assert.True(done == null, "the editor's loop never got to it");
        }

        #endregion

        [Fact]
        public void Click_SelectsTheObjectUnderTheMouse_AndTheNearerOfTwo()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                // far at x=10 lies straight behind near from a camera at (-10,0,0) looking along
                // +X, so both show at the same screen point and the click must take the nearer.
                // side at y=3 shows apart from both.
                RigidBody near = Ball(new Vector3(0, 0, 0)), far = Ball(new Vector3(10, 0, 0)), side = Ball(new Vector3(0, 3, 0));
                // far is added before near, so picking near cannot come from the order of
                // insertion alone.
                form.Scene.AddNode(far, "far");
                form.Scene.AddNode(near, "near");
                form.Scene.AddNode(side, "side");

                Click(form, OnScreen(side.Position));
                Assert.Same(side, form.SelectedNode);
                Click(form, OnScreen(near.Position));
                Assert.Same(near, form.SelectedNode);
                // (0,-3,0) lies on the other side of the middle from side, where nothing is, so
                // the click clears the selection.
                Click(form, OnScreen(new Vector3(0, -3, 0)));
                Assert.Null(form.SelectedNode);
            });
        }

        /// <summary>
        /// Puts the camera at (-8, -6, 5) looking at the origin, so the three axes of a tool there
        /// show apart.
        /// </summary>
        static void Oblique()
        {
            // From (-8,-6,5), no world axis points straight at the camera.
            Camera().Position = new Vector3(-8, -6, 5);
            Camera().LookAt(Vector3.Zero);
            Ui.Frames(1);
        }

        /// <summary>
        /// The unit world axes X, Y and Z, indexed 0, 1 and 2 in the tool tests. The camera key
        /// test uses them as forward, right and up for a camera with zero RPY.
        /// </summary>
        static readonly Vector3[] Axes = { new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(0, 0, 1) };

        /// <summary>
        /// A plain node at the origin with a full transformation (position, rotation and scale),
        /// selected in the editor.
        /// </summary>
        static Node Selected(MainBuilderForm form)
        {
            Node node = new Node();
            // A fresh Transformation gives the tools a position, a rotation and a scale to change.
            // The move, rotate and scale tests each reset the one they check.
            node.Trans = new Transformation();
            form.Scene.AddNode(node, "node");
            form.SelectNode(node, false);
            return node;
        }

        static void Check(MainBuilderForm form, string menuitem)
        {
            // The items clicked through Check are toggles. Each test clicks once to switch a
            // setting and once more in its finally to switch it back.
            Field<ToolStripMenuItem>(form, menuitem).PerformClick();
        }

        [Fact]
        public void MoveTool_DragOnAnArrowMovesTheNodeAlongThatAxis_InWorldOrLocalAxes()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                Oblique();
                Node node = Selected(form);
                // Key 2 picks the move tool, as the Keys1To4 test checks.
                Press('2');
                for (int a = 0; a < 3; a++)
                {
                    // The start is read again for each axis because the previous drag left the
                    // node moved.
                    Vector3 start = node.Trans.Position;
                    Drag(form, OnScreen(start + Axes[a] * 1.65f), OnScreen(start + Axes[a] * 2.65f));
                    Vector3 moved = node.Trans.Position - start;
                    // The node must move at least 0.02 along the dragged axis. Near then holds it
                    // within 1e-4 of its own projection onto that axis, so it moved nowhere else.
                    Assert.True(moved.Dot(Axes[a]) > 0.02f, "axis " + a + " moved by " + moved);
                    Near(Axes[a] * moved.Dot(Axes[a]), moved, 1e-4f);
                }

                // In local axes the X arrow lies along the node's own X, here world -Y.
                node.Trans.Position = Vector3.Zero;
                node.Trans.Rotation = Quaternion.CreateFromAxisAngle(Axes[2], -MathTools.Pi / 2);
                Vector3 localx = node.Trans.Rotation * Axes[0];
                // Switches the move tool to local axes; the finally switches it back so later
                // tests drag in world axes.
                Check(form, "MoveGizmoInLocal");
                try
                {
                    Drag(form, OnScreen(localx * 1.65f), OnScreen(localx * 2.65f));
                    // The node starts at the origin, so its position is the whole move.
                    Assert.True(node.Trans.Position.Dot(localx) > 0.02f, "moved to " + node.Trans.Position);
                    Near(localx * node.Trans.Position.Dot(localx), node.Trans.Position, 1e-4f);

                    // A node scaled small keeps arrows of the same size.
                    node.Trans.Position = Vector3.Zero;
                    // At scale 0.1 on every axis, arrows that shrank with the node would lie off
                    // the points 1.65 and 2.65 along localx, and the drag would not move it.
                    node.Trans.Scale = new Vector3(0.1f);
                    Drag(form, OnScreen(localx * 1.65f), OnScreen(localx * 2.65f));
                    Assert.True(node.Trans.Position.Dot(localx) > 0.02f, "small node moved to " + node.Trans.Position);
                }
                finally { Check(form, "MoveGizmoInLocal"); }
            });
        }

        [Fact]
        public void RotateTool_DragAlongARingTurnsTheNodeAboutThatAxisTheWayOfTheDrag()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                Oblique();
                Node node = Selected(form);
                // Key 3 picks the rotate tool.
                Press('3');
                Vector3 eye = Camera().Position;
                for (int a = 0; a < 3; a++)
                {
                    // The rotation is reset for each axis, so every ring starts from identity and
                    // the turn read afterwards is this drag's alone.
                    node.Trans.Rotation = Quaternion.Identity;
                    // The point of the ring nearest the camera, and one 25 degrees further on.
                    Vector3 p = eye - Axes[a] * eye.Dot(Axes[a]);
                    p.Normalize();
                    p = p * 1.5f;
                    Vector3 q = Quaternion.CreateFromAxisAngle(Axes[a], MathTools.DegToRad(25f)) * p;
                    Drag(form, OnScreen(p), OnScreen(q));
                    Quaternion turn = node.Trans.Rotation;
                    // Applied to p, the turn must bring it more than 0.01 closer to q than it was,
                    // so the direction of the drag sets the sign of the turn.
                    Assert.True((turn * p).Distance(q) < p.Distance(q) - 0.01f, "ring " + a + " turned " + p + " to " + (turn * p) + ", not toward " + q);
                    // The axis itself must stay where it is, so the turn is about that axis alone.
                    Near(Axes[a], turn * Axes[a], 1e-4f);
                }
            });
        }

        [Fact]
        public void ScaleTool_DragOnAHandleGrowsTheNode_OnAllAxesOrOnlyOnThatOne()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                Oblique();
                Node node = Selected(form);
                // Key 4 picks the scale tool.
                Press('4');
                Drag(form, OnScreen(Axes[0] * 1.65f), OnScreen(Axes[0] * 2.65f));
                Vector3 s = node.Trans.Scale;
                Assert.True(s.X > 1.02f, "scaled to " + s);
                // With the setting as it starts, a drag on the X handle grows all three components
                // by the same amount.
                Near(new Vector3(s.X, s.X, s.X), s, 1e-4f);

                // After this toggle each handle scales only its own axis; the finally toggles it
                // back.
                Check(form, "uniformScaleToolStripMenuItem1");
                try
                {
                    for (int a = 0; a < 3; a++)
                    {
                        // Scale is reset to 1 before each axis, so grown holds only what this drag
                        // added.
                        node.Trans.Scale = new Vector3(1, 1, 1);
                        Drag(form, OnScreen(Axes[a] * 1.65f), OnScreen(Axes[a] * 2.65f));
                        Vector3 grown = node.Trans.Scale - new Vector3(1, 1, 1);
                        Assert.True(grown.Dot(Axes[a]) > 0.02f, "axis " + a + " scaled to " + node.Trans.Scale);
                        Near(Axes[a] * grown.Dot(Axes[a]), grown, 1e-4f);
                    }
                }
                finally { Check(form, "uniformScaleToolStripMenuItem1"); }
            });
        }
    
        [Fact]
        public void Delete_FromTheMenuTheStatusBarOrTheDelKey_TakesTheNodeOutOfTheSceneAndItsPhysics()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                // All three balls overlap at the origin.
                RigidBody a = Ball(Vector3.Zero), b = Ball(Vector3.Zero), c = Ball(Vector3.Zero);
                form.Scene.AddNode(a, "a");
                form.Scene.AddNode(b, "b");
                form.Scene.AddNode(c, "c");
                // probe is never added to the scene. It sits where the three balls were, so
                // CheckPhysicalCollision on it is false only if none of them is left in the
                // physics.
                RigidBody probe = Ball(Vector3.Zero);

                // Answering No keeps the node.
                form.SelectNode(a, false);
                // The status bar's delete button asks first; No leaves both the node and the
                // selection as they were.
                Answering(Reply(DialogResult.No), () => Control<ToolStripItem>(form, "toolStripDropDownButtonDelete").PerformClick());
                Assert.Same(a, form.Scene["a"]);
                Assert.Same(a, form.SelectedNode);

                // Scene["a"] looks the name up among the root's children and gives null once a is
                // gone; the selection is cleared with it.
                Answering(Reply(DialogResult.Yes), () => Control<ToolStripItem>(form, "deleteObjectToolStripMenuItem").PerformClick());
                Assert.Null(form.Scene["a"]);
                Assert.Null(form.SelectedNode);
                form.SelectNode(b, false);
                Answering(Reply(DialogResult.Yes), () => Control<ToolStripItem>(form, "toolStripDropDownButtonDelete").PerformClick());
                form.SelectNode(c, false);
                // Only OnKeyUp is raised for Del, so deletion by that key must happen on key up.
                Answering(Reply(DialogResult.Yes), () => Raise(Surface(), "OnKeyUp", new KeyEventArgs(Keys.Delete)));
                Assert.Empty(form.Scene);

                // No deleted body is left in the physics to collide with.
                Assert.False(form.Scene.CheckPhysicalCollision(probe));

                // The scene root itself is not deleted.
                System.Collections.Generic.List<string> texts = new System.Collections.Generic.List<string>();
                // The root itself is selected. Deleting it brings up a box with only OK, whose
                // text is recorded.
                form.SelectNode(form.Scene, false);
                Answering(Reply(DialogResult.OK, texts), () => Control<ToolStripItem>(form, "deleteObjectToolStripMenuItem").PerformClick());
                Assert.Contains(texts, t => t.Contains("Can't delete whole scene"));
                Assert.Same(form.Scene, form.SelectedNode);
            });
        }

        /// <summary>
        /// How far a body at rest falls in a second of the scene's physics.
        /// </summary>
        static float Fallen(RigidBody body)
        {
            // Velocity is cleared so that only gravity acts. The 20 ticks of 0.05 s add up to one
            // second.
            body.Velocity = Vector3.Zero;
            float z = body.Position.Z;
            for (int i = 0; i < 20; i++)
                VisimEngine.Instance.TimeTick(0.05);
            // At g = 9.81, a second of free fall covers about 4.9. Stepping in 0.05 s gives 9.81 ×
            // 0.0025 × 190 = 4.66 if position is updated before velocity, or × 210 = 5.15 if
            // after. The callers' range of -5.5 to -4.3 holds either way.
            return body.Position.Z - z;
        }

        [Fact]
        public void Copy_PutsACopyBesideTheSelectedNodeAndSelectsIt_AndTheCopyFalls()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                Node group = new Node();
                form.Scene.AddNode(group, "group");
                RigidBody ball = Ball(new Vector3(0, 0, 5));
                group.AddNode(ball, "ball");
                // ball is nested under group, so the copy test can check that a copy stays under
                // the same parent and not under the root.
                form.SelectNode(ball, false);

                Control<ToolStripItem>(form, "createCopyOfSelectedToolStripMenuItem").PerformClick();
                RigidBody copy = form.SelectedNode as RigidBody;
                Assert.NotNull(copy);
                Assert.NotSame(ball, copy);
                Assert.Same(group, copy.Parent);
                // The copy's name is the original's with 0 appended.
                Assert.Equal("ball0", copy.Name);
                Near(ball.Position, copy.Position);

                // The status bar's copy button now copies the copy. group then holds ball, ball0
                // and this third node.
                Control<ToolStripItem>(form, "toolStripDropDownButtonCopy").PerformClick();
                Assert.Same(group, form.SelectedNode.Parent);
                Assert.Equal(3, group.Count());
                // The original moves to y=-5 and the latest copy to y=5, while copy stays at
                // (0,0,5). With centres 5 apart, balls of radius 1 do not touch, so copy falls
                // freely.
                ball.Position = new Vector3(0, -5, 5);
                ((RigidBody)form.SelectedNode).Position = new Vector3(0, 5, 5);

                // Gravity pulls the copy as it does the original: about 4.9 units in a second.
                Assert.InRange(Fallen(copy), -5.5f, -4.3f);
            });
        }

        [Fact]
        public void Link_MovesTheSelectedNodeUnderTheNodeChosenInTheBrowser_AndNeverUnderItself()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                Node group = new Node();
                group.Trans = new MoveTransformation();
                // The group's offset of 5 along X is what the ball's world place must pick up once
                // it is linked under the group.
                group.Trans.Position = new Vector3(5, 0, 0);
                form.Scene.AddNode(group, "group");
                RigidBody ball = Ball(new Vector3(0, 0, 5));
                form.Scene.AddNode(ball, "ball");
                form.SelectNode(ball, false);
                Matrix4 world = Matrix4.Identitity;
                ball.GetWorldTransformation(ref world);

                // The link button opens the scene browser, where Choose picks group and presses
                // OK.
                Answering(Choose(group), () => Control<ToolStripItem>(form, "toolStripDropDownButtonLink").PerformClick());
                Assert.Same(group, ball.Parent);
                // Scene["ball"] looks among the root's children only, so null here means the ball
                // left the root.
                Assert.Null(form.Scene["ball"]);
                Assert.Same(ball, form.SelectedNode);
                // Drawn where the group puts it from the first frame on.
                ball.GetWorldTransformation(ref world);
                // The ball keeps its local (0,0,5), so under the group's +5 along X its world
                // translation is (5,0,5).
                Near(new Vector3(5, 0, 5), world.Translation);
                Assert.InRange(Fallen(ball), -5.5f, -4.3f);

                // Back under the root it still falls once a frame, not twice.
                Answering(Choose(form.Scene), () => Control<ToolStripItem>(form, "toolStripDropDownButtonLink").PerformClick());
                Assert.Same(form.Scene, ball.Parent);
                Assert.InRange(Fallen(ball), -5.5f, -4.3f);

                // A node cannot go under its own child.
                form.Scene.RemoveNode(group);
                ball.AddNode(group, "group");
                System.Collections.Generic.List<string> texts = new System.Collections.Generic.List<string>();
                // One answerer serves both forms that come up in turn: the browser first, then the
                // message box refusing the link.
                Answering(f => { Choose(group)(f); Reply(DialogResult.OK, texts)(f); },
                    () => Control<ToolStripItem>(form, "toolStripDropDownButtonLink").PerformClick());
                Assert.Contains(texts, t => t.Contains("cyclical"));
                // After the refusal, both nodes keep the parents they had.
                Assert.Same(form.Scene, ball.Parent);
                Assert.Same(ball, group.Parent);

                // Nor under itself.
                texts.Clear();
                Answering(f => { Choose(ball)(f); Reply(DialogResult.OK, texts)(f); },
                    () => Control<ToolStripItem>(form, "toolStripDropDownButtonLink").PerformClick());
                Assert.Contains(texts, t => t.Contains("cyclical"));
                Assert.Same(form.Scene, ball.Parent);
            });
        }

        [Fact]
        public void Creator_PutsTheNewBodyUnderTheOwnerChosenInTheBrowser_WhereItFalls()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                Node group = new Node();
                form.Scene.AddNode(group, "group");
                // The New tab with the sphere's creator shown in it.
                Control<TabControl>(form, "tabTools").SelectedTab = Control<TabPage>(form, "NewObjecttabPage");
                TreeView items = Control<CreateObjectBrowser>(form, "createObjectBrowser1").ObjectTree;
                items.SelectedNode = items.Nodes[0];
                Application.DoEvents();
                // The first entry in the tree is cast to CreateNewItem, so it must be one. Its
                // BaseCreator gives the controls used below.
                SymeNia.ObjectCreation.ObjectCreationBase creator = ((CreateNewItem)items.Nodes[0]).BaseCreator;

                // The owner button opens the scene browser. Choosing group there also makes it the
                // editor's selection.
                Answering(Choose(group), () => Field<Button>(creator, "buttonChooseNodeOwner").PerformClick());
                Assert.Same(group, form.SelectedNode);
                // Gravity is switched on in the creator's physics settings before creating, so
                // Fallen can measure a fall.
                Field<SymeNia.ObjectCreation.PhysSettingDlg>(creator, "physdlg").PhysData.GravityEnabled = true;
                creator.CreateObject();

                RigidBody body = form.SelectedNode as RigidBody;
                Assert.NotNull(body);
                // The new body becomes the selection and is placed under the chosen owner.
                Assert.Same(group, body.Parent);
                Assert.InRange(Fallen(body), -5.5f, -4.3f);
            });
        }
    
        [Fact]
        public void SceneBrowserTab_SelectsThePickedEntry_AndShowsTheEditorsSelection()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                RigidBody ball = Ball(Vector3.Zero);
                Node group = new Node();
                form.Scene.AddNode(group, "group");
                group.AddNode(ball, "ball");
                // UpdateSceneChange runs after the nodes are added, so the browser's tree holds
                // them before FindNode searches it.
                form.UpdateSceneChange();
                Tab(form, "SceneBrowsetabPage");
                TreeView tree = Field<TreeView>(Control<SceneBrowser>(form, "sceneBrowser"), "treeViewScene");

                // Selecting the entry in the browser's tree, with no click, is enough to change
                // the editor's selection.
                tree.SelectedNode = SceneBrowser.FindNode(tree.Nodes, ball);
                Assert.Same(ball, form.SelectedNode);

                // A click on empty space at (0,3,0) clears both the editor's selection and the
                // tree's.
                Click(form, OnScreen(new Vector3(0, 3, 0)));
                Assert.Null(form.SelectedNode);
                Assert.Null(tree.SelectedNode);
                Click(form, OnScreen(Vector3.Zero));
                // A click on the ball selects its entry in the tree; VSTreeNode.myNode leads back
                // to the scene node.
                Assert.Same(ball, ((VSTreeNode)tree.SelectedNode).myNode);
            });
        }

        [Fact]
        public void Keys1To4_SwitchTheToolShownInTheStatusBar()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                ToolStripItem status = Control<ToolStripItem>(form, "toolStripStatusLabel1");
                string[] shown = { "Selecting...", "Moving...", "Rotating...", "Scaling..." };
                string[] tools = { null, "MoveG", "RotateG", "ScaleG" };
                // The keys are tried from 4 down to 1, so each key changes the tool from the one
                // before it; Fresh leaves the select tool on. Index i pairs key '1'+i with its
                // status text and its gizmo field.
                for (int i = 3; i >= 0; i--)
                {
                    Press((char)('1' + i));
                    Assert.Equal(shown[i], status.Text);
                    // For key 1, CurrentGizmo must be null; for the others it must be the very
                    // gizmo object held in the named field.
                    Assert.Same(tools[i] == null ? null : Field<Gizmo>(form, tools[i]), Field<Gizmo>(form, "CurrentGizmo"));
                }
            });
        }

        [Fact]
        public void MoveTool_WithTheCollisionCheckStopsABodyAtAnother_AndWithoutItLetsItIn()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                Oblique();
                // other sits at y=2.1, so the two balls of radius 1 start with 0.1 between them.
                RigidBody ball = Ball(Vector3.Zero), other = Ball(new Vector3(0, 2.1f, 0));
                form.Scene.AddNode(ball, "ball");
                form.Scene.AddNode(other, "other");
                form.SelectNode(ball, false);
                Press('2');

                // A 2-unit drag along Y would take ball to about y=2, deep inside other. With the
                // check on, ball stops between 0.001 and 0.1 and does not touch other.
                Drag(form, OnScreen(Axes[1] * 1.65f), OnScreen(Axes[1] * 3.65f));
                Assert.InRange(ball.Position.Y, 0.001f, 0.1f);
                Assert.False(form.Scene.CheckPhysicalCollision(ball));

                Check(form, "collisionCheckForBodiesToolStripMenuItem");
                try
                {
                    // The toggle turned the check off, so it was on before.
                    Assert.False(form.Settings.RigidBodyColCheck);
                    // The start is read from ball.Position because the first drag moved it a
                    // little. A 3-unit drag takes it to about y=3, within 2 of other's centre, so
                    // the two overlap.
                    Drag(form, OnScreen(ball.Position + Axes[1] * 1.65f), OnScreen(ball.Position + Axes[1] * 4.65f));
                    Assert.True(ball.Position.Y > 0.1f, "moved to " + ball.Position);
                    Assert.True(form.Scene.CheckPhysicalCollision(ball));
                }
                finally { Check(form, "collisionCheckForBodiesToolStripMenuItem"); }
            });
        }

        [Fact]
        public void MoveTool_OnAStaticCollisionWithoutTheUpdateSetting_AsksForARecalculation()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                Oblique();
                StaticCollision floor = new StaticCollision();
                // The box reaches from (-1,-1,-1) to (1,1,0) in the node's own space.
                floor.StaticGeometry = new AABox(new Vector3(-1, -1, -1), new Vector3(1, 1, 0));
                floor.Trans = new MoveTransformation();
                form.Scene.AddNode(floor, "floor");
                form.SelectNode(floor, false);
                Press('2');
                ToolStripItem recalc = Control<ToolStripItem>(form, "recalculateStaticCollisionsToolStripMenuItem");

                // With the update setting as it starts, moving the static body leaves the
                // recalculation item disabled.
                Drag(form, OnScreen(Axes[0] * 1.65f), OnScreen(Axes[0] * 2.65f));
                Assert.True(floor.Trans.Position.X > 0.02f);
                Assert.False(recalc.Enabled);

                // After the toggle, a move marks the static collisions invalid and enables the
                // item, which is then clicked.
                Check(form, "updateStaticCollisionToolStripMenuItem");
                try
                {
                    Drag(form, OnScreen(floor.Trans.Position + Axes[0] * 1.65f), OnScreen(floor.Trans.Position + Axes[0] * 2.65f));
                    Assert.True(form.StaticCollisionInvalid);
                    Assert.True(recalc.Enabled);
                    recalc.PerformClick();
                }
                finally
                {
                    Check(form, "updateStaticCollisionToolStripMenuItem");
                    // The flag is also cleared by hand, so it does not carry into a later test.
                    form.StaticCollisionInvalid = false;
                }
            });
        }

        [Fact]
        public void CameraTab_ButtonsMoveAndTurnTheViewAsNamed_AndShowWhereItIs()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                Tab(form, "CamPage1");
                Point centre = OnScreen(Vector3.Zero);
                // Each button with where the origin, ahead of the camera, goes on the screen.
                string[] buttons = { "buttonCamMoveRight", "buttonCamMoveLeft", "buttonCamMoveUp", "buttonCamMoveDown",
                    "buttonCamLookRight", "buttonCamLookLeft", "buttonCamLookUp", "buttonCamLookDown" };
                // Only the signs are compared: -1, 0 or 1 on each screen axis. Moving or looking
                // right puts the origin left of centre, at (-1,0). Moving or looking up puts it
                // lower on the screen, where y grows, at (0,1).
                Size[] shifts = { new Size(-1, 0), new Size(1, 0), new Size(0, 1), new Size(0, -1),
                    new Size(-1, 0), new Size(1, 0), new Size(0, 1), new Size(0, -1) };
                for (int i = 0; i < buttons.Length; i++)
                {
                    Camera().RPY = Vector3.Zero;
                    Camera().Position = new Vector3(-10, 0, 0);
                    Control<Button>(form, buttons[i]).PerformClick();
                    Point p = OnScreen(Vector3.Zero);
                    Size d = new Size(Math.Sign(p.X - centre.X), Math.Sign(p.Y - centre.Y));
                    Assert.True(d == shifts[i], buttons[i] + " took the origin from " + centre + " to " + p);
                }

                Camera().RPY = Vector3.Zero;
                Camera().Position = new Vector3(-10, 0, 0);
                // Forward steps 1 unit along the view, from -10 to -9; two steps back then give
                // -11.
                Control<Button>(form, "buttonCamForward").PerformClick();
                Near(new Vector3(-9, 0, 0), Camera().Position);
                Control<Button>(form, "buttonCameraBackWard").PerformClick();
                Control<Button>(form, "buttonCameraBackWard").PerformClick();
                Near(new Vector3(-11, 0, 0), Camera().Position);
                // The box shows each coordinate with two decimals, joined by " : ". Commas are
                // swapped for points, so a culture with decimal commas gives the same text.
                Assert.Equal("-11.00 : 0.00 : 0.00", Control<TextBox>(form, "textBoxCameraPos").Text.Replace(',', '.'));

                Control<Button>(form, "buttonCameraRollRight").PerformClick();
                // Only a change from all zeros is checked, not how far the roll went.
                Assert.NotEqual("0.00 : 0.00 : 0.00", Control<TextBox>(form, "textBoxCameraRot").Text.Replace(',', '.'));
            });
        }

        [Fact]
        public void Keys_MoveTheCameraWhileHeld_AtTheSpeedTypedOnTheCameraTab()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                TextBox speed = Control<TextBox>(form, "textBoxSpeed");
                speed.Text = "0.25";
                // Enter in the box applies the typed speed.
                Raise(speed, "OnKeyPress", new KeyPressEventArgs('\r'));
                // Each key with its move in the camera's own axes: forward, right, up.
                char[] keys = { 'w', 's', 'd', 'a', 'r', 'f' };
                Vector3[] moves = { Axes[0], -Axes[0], Axes[1], -Axes[1], Axes[2], -Axes[2] };
                for (int i = 0; i < keys.Length; i++)
                {
                    Camera().RPY = Vector3.Zero;
                    Camera().Position = new Vector3(-10, 0, 0);
                    Raise(Surface(), "OnKeyDown", new KeyEventArgs((Keys)char.ToUpper(keys[i])));
                    // Held keys move the camera only while the editor's loop runs, so Idle runs
                    // until the camera has left its start.
                    Idle(form, () => Camera().Position != new Vector3(-10, 0, 0));
                    Raise(Surface(), "OnKeyUp", new KeyEventArgs((Keys)char.ToUpper(keys[i])));
                    Vector3 moved = Camera().Position - new Vector3(-10, 0, 0);
                    // The loop may have run more than once before done was seen, so the move must
                    // be a whole number of 0.25 steps, at least one. A length of 0.5 gives 2.0
                    // steps.
                    float steps = moved.Length / 0.25f;
                    Assert.True(steps >= 1 && Math.Abs(steps - Math.Round(steps)) < 1e-2f, keys[i] + " moved by " + moved);
                    // The direction must match the key's axis, within 1e-3 of the full move.
                    Near(moves[i] * moved.Length, moved, 1e-3f);
                }
                Camera().Position = new Vector3(-10, 0, 0);
                // With every key up, idle rounds must leave the camera where it was placed.
                Idle(form);
                Near(new Vector3(-10, 0, 0), Camera().Position);

                // E rolls the view, which takes a point on the right off the middle line.
                Point right = OnScreen(new Vector3(0, 3, 0));
                Raise(Surface(), "OnKeyDown", new KeyEventArgs(Keys.E));
                Idle(form, () => OnScreen(new Vector3(0, 3, 0)).Y != right.Y);
                Raise(Surface(), "OnKeyUp", new KeyEventArgs(Keys.E));
                Assert.NotEqual(right.Y, OnScreen(new Vector3(0, 3, 0)).Y);

                speed.Text = "fast";
                Raise(speed, "OnKeyPress", new KeyPressEventArgs('\r'));
                // A value that is not a number is refused, and the box shows the speed in use
                // again.
                Assert.Equal("0.25", speed.Text.Replace(',', '.'));
                // The speed is set to 0.5 at the end.
                speed.Text = "0.5";
                Raise(speed, "OnKeyPress", new KeyPressEventArgs('\r'));
            });
        }

        [Fact]
        public void Mouse_RightDragTurnsTheView_AndTheWheelMovesItForward()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                Point centre = OnScreen(Vector3.Zero);
                Mouse("OnMouseDown", MouseButtons.Right, centre);
                for (int i = 1; i <= 10; i++)
                    Mouse("OnMouseMove", MouseButtons.Right, new Point(centre.X, centre.Y + i));
                Mouse("OnMouseUp", MouseButtons.Right, new Point(centre.X, centre.Y + 10));
                // Ten pixels down turn the view ten degrees down, so what was ahead goes up.
                Assert.True(OnScreen(Vector3.Zero).Y < centre.Y - 50, "the origin went to " + OnScreen(Vector3.Zero));
                // RPY.Y must read -10 degrees, compared to one decimal place.
                Assert.Equal(-10f, MathTools.RadToDeg(Camera().RPY.Y), 1);

                Camera().RPY = Vector3.Zero;
                // One notch (120) moves the camera 0.5 forward, from -10 to -9.5. Then -240, two
                // notches back, takes it 1 unit to -10.5.
                Mouse("OnMouseWheel", MouseButtons.None, centre, 120);
                Near(new Vector3(-9.5f, 0, 0), Camera().Position);
                Mouse("OnMouseWheel", MouseButtons.None, centre, -240);
                Near(new Vector3(-10.5f, 0, 0), Camera().Position);
            });
        }

        [Fact]
        public void CameraList_ListsTheScenesCameras_AndTheChosenOneShowsTheView()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                ICamera editorcam = Camera();
                // A second camera, placed at (0,0,20); it reaches the scene only through the
                // CameraNode below.
                ICamera other = VisimEngine.Instance.Renderer.MainContext.CreateDefaultCamera();
                other.Position = new Vector3(0, 0, 20);
                Node rig = new Node();
                form.Scene.AddNode(rig, "rig");
                // Wrapped in a CameraNode under rig, it is listed by its path from the root,
                // /rig/cam.
                rig.AddNode(new CameraNode(other), "cam");
                Tab(form, "CamPage1");
                try
                {
                    // Refresh fills the list from the scene's camera nodes.
                    Control<Button>(form, "buttonCameraRefresh").PerformClick();
                    ComboBox list = Control<ComboBox>(form, "comboBoxCameras");
                    Assert.Equal(new object[] { "/rig/cam" }, list.Items.Cast<object>().ToArray());
                    list.SelectedIndex = 0;
                    // Choosing the entry makes this camera the main one, so Camera() now returns
                    // it. The finally puts the editor's camera back.
                    Assert.Same(other, Camera());
                }
                finally { VisimEngine.Instance.Renderer.MainContext.MainCamera = editorcam; }
            });
        }

        static Vector3 GridAt(MainBuilderForm form)
        {
            // GridPosition is a Vector3 field on the grid object, read by reflection.
            return Field<Vector3>(Field<SymeNia.Gizmos.EditingGrid>(form, "EditGrid"), "GridPosition");
        }

        [Fact]
        public void GridTab_TheGridFollowsTheSelectedObjectOrTheCamera_OnItsLines()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                SymeNia.ObjectCreation.GridControl tab = Control<SymeNia.ObjectCreation.GridControl>(form, "gridControl1");
                CheckBox withselected = Field<CheckBox>(tab, "checkBoxMoveWithSelect"), withcamera = Field<CheckBox>(tab, "checkBoxMoveWithCam");
                RigidBody ball = Ball(new Vector3(3.4f, -2.2f, 1.7f));
                form.Scene.AddNode(ball, "ball");
                form.SelectNode(ball, false);
                try
                {
                    withselected.Checked = true;
                    Tick(form);
                    // At spacing 1, (3.4,-2.2,1.7) goes to the nearest lines, (3,-2,2).
                    Near(new Vector3(3, -2, 2), GridAt(form));
                    ball.Position = new Vector3(-5.6f, 0, 0);
                    Tick(form);
                    // (-5.6,0,0) goes to (-6,0,0).
                    Near(new Vector3(-6, 0, 0), GridAt(form));

                    // Following the camera takes the other box off and keeps the grid's height.
                    withcamera.Checked = true;
                    Assert.False(withselected.Checked);
                    Camera().Position = new Vector3(7.7f, 1.2f, 4);
                    Tick(form);
                    // The camera at (7.7,1.2,4) gives (8,1,0): X and Y go to the nearest lines,
                    // and Z stays at the grid's earlier height of 0.
                    Near(new Vector3(8, 1, 0), GridAt(form));
                }
                finally
                {
                    withcamera.Checked = false;
                    withselected.Checked = false;
                }
            });
        }

        /// <summary>
        /// Draws a frame as the editor does and counts the pixels in the grid's colour.
        /// </summary>
        static int GridPixels(MainBuilderForm form)
        {
            Tick(form);
            int count = 0;
            // Every second pixel in each direction is sampled, a quarter of the image. Only the
            // exact grey (128,128,128) is counted.
            using (Bitmap shot = VisimEngine.Instance.Renderer.MainContext.GetScreenShot())
                for (int y = 0; y < shot.Height; y += 2)
                    for (int x = 0; x < shot.Width; x += 2)
                    {
                        Color c = shot.GetPixel(x, y);
                        if (c.R == 128 && c.G == 128 && c.B == 128) count++;
                    }
            return count;
        }

        [Fact]
        public void GridTab_HiddenDrawsNoGrid_AndTheSizeSetsTheLines()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                // From (-12,0,8) looking at the origin, the view looks down onto the grid around
                // it.
                Camera().Position = new Vector3(-12, 0, 8);
                Camera().LookAt(Vector3.Zero);
                SymeNia.ObjectCreation.GridControl tab = Control<SymeNia.ObjectCreation.GridControl>(form, "gridControl1");
                SymeNia.Gizmos.EditingGrid grid = Field<SymeNia.Gizmos.EditingGrid>(form, "EditGrid");
                CheckBox hidden = Field<CheckBox>(tab, "checkBoxHidden");
                NumericUpDown size = Field<NumericUpDown>(tab, "numericUpDown1");
                try
                {
                    int shown = GridPixels(form);
                    // With the grid shown at spacing 1, more than 500 sampled pixels must be grid.
                    Assert.True(shown > 500, shown + " grid pixels");
                    size.Value = 5;
                    Assert.Equal(5f, grid.GridSize);
                    int sparse = GridPixels(form);
                    Assert.True(sparse < shown / 2, sparse + " grid pixels at size 5, " + shown + " at 1");
                    hidden.Checked = true;
                    Assert.Equal(0, GridPixels(form));
                }
                finally
                {
                    hidden.Checked = false;
                    // The grid is shown again at spacing 1 for later tests.
                    size.Value = 1;
                }
            });
        }

        [Fact]
        public void StepButton_MovesAFallingBodyOneStep_ThenTheSimulationStaysStopped()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                RigidBody ball = Ball(new Vector3(0, 0, 5));
                form.Scene.AddNode(ball, "ball");

                Control<ToolStripItem>(form, "toolStripButtonSimStep").PerformClick();
                // The step button advances one step of 0.05 s, so the loop runs until the ball has
                // moved.
                Idle(form, () => ball.Position.Z < 5);
                // From rest, one step gives a velocity of -9.81 × 0.05 = -0.4905, compared to two
                // decimal places.
                Assert.Equal(-9.81f * 0.05f, ball.Velocity.Z, 2);
                Vector3 after = ball.Position;
                Idle(form);
                // Further idle rounds leave the ball exactly where it was, so the step ran only
                // once.
                Assert.Equal(after, ball.Position);

                // The physics tab steps by its own step size and shows the time passed.
                Tab(form, "tabPagePhysical");
                PhysControl tab = Control<PhysControl>(form, "physControl1");
                float time = tab.SimulationTime;
                tab.StepTimeSize = 0.2f;
                try
                {
                    ball.Velocity = Vector3.Zero;
                    Field<Button>(tab, "buttonStep").PerformClick();
                    Idle(form, () => ball.Velocity.Z < 0);
                    // A step of 0.2 gives -9.81 × 0.2 = -1.962.
                    Assert.Equal(-9.81f * 0.2f, ball.Velocity.Z, 2);
                    Assert.Equal(time + 0.2f, tab.SimulationTime, 3);
                    // The label shows the time with two decimals; if time was 0.05, it reads
                    // "Simulation time: 0.25 s".
                    Assert.Equal("Simulation time: " + (time + 0.2f).ToString("F2") + " s", Field<Label>(tab, "labelTime").Text);
                }
                finally { tab.StepTimeSize = 0.05f; }
            });
        }

        [Fact]
        public void Simulation_StartedByToolbarTabOrSpace_DropsABodyOntoTheFloorUntilStopped()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                RigidBody ball = Ball(new Vector3(0, 0, 3));
                // A ground ball of radius 10 whose top is at the origin.
                StaticCollision floor = new StaticCollision();
                // A sphere of radius 10 centred at (0,0,-10) has its top at z=0. A ball of radius
                // 1 resting on it has its centre at z=1, hence the range of 0.9 to 1.1.
                floor.StaticGeometry = new Sphere(Vector3.Zero, 10);
                floor.Trans = new MoveTransformation();
                floor.Trans.Position = new Vector3(0, 0, -10);
                floor.Material = new PhysMaterial(0.5f, 0.5f, 0.2f);
                form.Scene.AddNode(floor, "floor");
                form.Scene.AddNode(ball, "ball");
                Tab(form, "tabPagePhysical");
                PhysControl tab = Control<PhysControl>(form, "physControl1");
                ToolStripItem start = Control<ToolStripItem>(form, "toolStripButtonStartScene"), stop = Control<ToolStripItem>(form, "toolStripButtonStopScene");

                try
                {
                    start.PerformClick();
                    Assert.False(start.Enabled);
                    Assert.True(stop.Enabled);
                    Assert.True(tab.Running);
                    // The loop runs until the ball is below 1.5 and nearly still.
                    Idle(form, () => ball.Position.Z < 1.5f && ball.Velocity.Length < 0.05f);
                    // It lies on the floor instead of falling through.
                    Assert.InRange(ball.Position.Z, 0.9f, 1.1f);

                    stop.PerformClick();
                    Assert.True(start.Enabled);
                    Assert.False(tab.Running);
                    ball.Position = new Vector3(0, 0, 3);
                    Idle(form);
                    // While the simulation is stopped, idle rounds leave a ball placed at z=3
                    // exactly there.
                    Assert.Equal(3f, ball.Position.Z);

                    // Space starts and stops as well, and so does the physics tab.
                    Raise(Surface(), "OnKeyPress", new KeyPressEventArgs(' '));
                    // Space starts the simulation, and the loop runs until the ball has started to
                    // fall; a second Space stops it.
                    Idle(form, () => ball.Position.Z < 3);
                    Raise(Surface(), "OnKeyPress", new KeyPressEventArgs(' '));
                    Assert.True(start.Enabled);
                    Field<Button>(tab, "buttonStart").PerformClick();
                    Assert.True(stop.Enabled);
                    Field<Button>(tab, "buttonStop").PerformClick();
                    Assert.True(start.Enabled);
                    float z = ball.Position.Z;
                    Idle(form);
                    // After the tab's Stop, idle rounds leave the ball exactly where it was.
                    Assert.Equal(z, ball.Position.Z);
                }
                finally { stop.PerformClick(); }
            });
        }

        [Fact]
        public void PhysicsTab_GravitySetsTheScenesPull()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                PhysControl tab = Control<PhysControl>(form, "physControl1");
                NumericUpDown gravity = Field<NumericUpDown>(tab, "numericUpDownGravity");
                RigidBody ball = Ball(new Vector3(0, 0, 5));
                form.Scene.AddNode(ball, "ball");
                try
                {
                    gravity.Value = 5;
                    // A value of 5 gives a gravity of (0,0,-5), a pull downward along Z.
                    Near(new Vector3(0, 0, -5), form.Scene.PhysScene.Gravity);
                    Control<ToolStripItem>(form, "toolStripButtonSimStep").PerformClick();
                    Idle(form, () => ball.Velocity.Z < 0);
                    // One step of 0.05 s gives -5 × 0.05 = -0.25.
                    Assert.Equal(-5f * 0.05f, ball.Velocity.Z, 2);
                }
                finally { gravity.Value = 9.81m; }
            });
        }

        /// <summary>
        /// A new empty folder under the temporary folder.
        /// </summary>
        static string Folder()
        {
            // The GUID's N format gives 32 hex digits without dashes, so each call gets a new
            // folder name.
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "symenia-tools-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void ScreenshotAs_WritesTheViewIntoTheFileChosen()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                string file = System.IO.Path.Combine(Folder(), "view.png");
                SaveFileDialog dialog = Control<SaveFileDialog>(form, "saveFileDialogScreenShot");
                Answering(f =>
                {
                    // The save dialog's form is found through its non-public "form" field. The
                    // file name is typed into its name box before its save button is pressed.
                    if (f != Field<Form>(dialog, "form") || !f.Visible) return;
                    Field<ComboBox>(dialog, "fileNameComboBox").Text = file;
                    Field<Button>(dialog, "openSaveButton").PerformClick();
                }, () => Control<ToolStripItem>(form, "saveScreenshotAsToolStripMenuItem").PerformClick());

                Assert.True(System.IO.File.Exists(file), file);
                using (Bitmap shot = new Bitmap(file))
                {
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Png, shot.RawFormat);
                    // The picture is a PNG of the view's client size.
                    Assert.Equal(View().ClientSize, shot.Size);
                }
                // The temporary folder is removed with the file in it.
                System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(file), true);
            });
        }

        [Fact]
        public void VideoFrames_AreWrittenIntoTheFolderSet_FromStartToStop()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                string dir = Folder();
                FolderBrowserDialog dialog = Control<FolderBrowserDialog>(form, "folderBrowserDialogVideoGrabb");
                // The path is set in advance, so the folder dialog only needs OK pressed.
                dialog.SelectedPath = dir;
                Answering(f =>
                {
                    if (f == Field<Form>(dialog, "form") && f.Visible) Field<Button>(dialog, "okButton").PerformClick();
                }, () => Control<ToolStripItem>(form, "setVideoGrabbingDirectoryToolStripMenuItem").PerformClick());

                Control<ToolStripItem>(form, "toolStripButtonStartRecord").PerformClick();
                Assert.True(Control<ToolStripItem>(form, "toolStripButtonStopRecord").Enabled);
                // Three frames drawn while recording give three files.
                for (int i = 0; i < 3; i++)
                    Tick(form);
                System.Collections.Generic.List<string> texts = new System.Collections.Generic.List<string>();
                // Stopping the recording shows a box saying how many frames were written and
                // where.
                Answering(Reply(DialogResult.OK, texts), () => Control<ToolStripItem>(form, "toolStripButtonStopRecord").PerformClick());

                string[] frames = System.IO.Directory.GetFiles(dir).Select(System.IO.Path.GetFileName).OrderBy(n => n).ToArray();
                // The names are video0.png to video2.png, sorted by name.
                Assert.Equal(new[] { "video0.png", "video1.png", "video2.png" }, frames);
                Assert.Equal(new[] { "3 frames grabbed and saved to folder " + dir }, texts);
                Assert.True(Control<ToolStripItem>(form, "toolStripButtonStartRecord").Enabled);
                Tick(form);
                // A frame drawn after the stop writes no further file.
                Assert.Equal(3, System.IO.Directory.GetFiles(dir).Length);
                System.IO.Directory.Delete(dir, true);
            });
        }

        [Fact]
        public void ConsolePane_ShowsTheEnginesLines_KeepingTheLatestWhenFull()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                RichTextBox pane = Control<RichTextBox>(form, "ConsoleWindow");
                VisimBox.Console.WriteLine("a line for the pane");
                // Each line reaches the pane ending in a "\n".
                Assert.EndsWith("a line for the pane\n", pane.Text);
                for (int i = 0; i < 100; i++)
                    VisimBox.Console.WriteLine("line " + i + new string('.', 60));
                // The pane is never emptied or over 4096 characters, yet it still ends with the
                // last line written.
                Assert.InRange(pane.Text.Length, 1, 4096);
                Assert.EndsWith("line 99" + new string('.', 60) + "\n", pane.Text);
            });
        }
    }
}
