/*
 * Exercises object creation and editing through the editor's own controls: creator panels are
 * opened from the New object menu, their boxes are filled by setting text and raising the leave
 * handler, and their buttons are clicked after their tab pages are brought forward. Private
 * controls are reached by field name through a helper that walks the class hierarchy. Modal
 * dialogs such as the physics settings, the transformation picker and the light editor are filled
 * from a timer while the button's ShowDialog blocks. Results are checked on the engine's main
 * scene, the renderer's light and material managers, and pixels of screenshots taken after a
 * rendered frame.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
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
using SymeNia.ObjectCreation;

namespace VisimBox.Tests
{
    /// <summary>
    /// The editor's jobs of creating objects and editing them: the creator panels, the object
    /// properties tab, the lights and materials tabs and the view settings, driven through their
    /// controls as the user's typing and clicks would.
    /// </summary>
    public class SymeNiaObjectTests
    {
        #region Driving the editor

        /// <summary>
        /// Opens the editor on an empty scene with nothing selected and the camera at (-10, 0, 0)
        /// looking along +X.
        /// </summary>
        static MainBuilderForm Fresh()
        {
            MainBuilderForm form = Ui.Editor();
            // The engine gets a new scene and the form is told of it with nothing selected, so no
            // node from an earlier test stays in the scene or the selection.
            VisimEngine.Instance.NewScene();
            form.SelectedNode = null;
            form.UpdateSceneChange();
            ICamera cam = VisimEngine.Instance.Renderer.MainContext.MainCamera;
            // The drawing tests put their shapes at the origin, so from here they fall on the
            // centre pixel of the view.
            cam.RPY = Vector3.Zero;
            cam.Position = new Vector3(-10, 0, 0);
            return form;
        }

        /// <summary>
        /// A field of the object, its own or one of its base class's.
        /// </summary>
        static T Field<T>(object owner, string name)
        {
            // GetField on a derived type doesn't return private fields declared by its base
            // classes, so each type up the chain is tried in turn and the first one that declares
            // the name wins.
            for (Type t = owner.GetType(); ; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null) return (T)f.GetValue(owner);
            }
        }

        /// <summary>
        /// Clicks the kind's entry of the "New object" menu, which shows its creator panel on the
        /// "New" tab, and returns the panel.
        /// </summary>
        static T Creator<T>(MainBuilderForm form, string kind) where T : ObjectCreationBase
        {
            ToolStripMenuItem menu = Field<ToolStripMenuItem>(form, "newObjectToolStripMenuItem");
            // Entries are matched by their displayed Text, such as "Sphere"; each carries the item
            // whose BaseCreator is the panel.
            CreateNewItemToolStrip entry = menu.DropDownItems.OfType<CreateNewItemToolStrip>().First(i => i.Text == kind);
            entry.PerformClick();
            // DoEvents lets the click's handlers show the panel before the check that it is
            // visible and parented.
            Application.DoEvents();
            T panel = (T)entry.Item.BaseCreator;
            Assert.True(panel.Visible && panel.Parent != null, kind + " panel is not shown");
            return panel;
        }

        /// <summary>
        /// Types the text into the box and leaves it, as the user tabbing on would.
        /// </summary>
        static void Type(TextBox box, string text)
        {
            box.Text = text;
            // OnLeave is protected on Control, so it is invoked by reflection; it raises Leave as
            // focus moving on would, without a real focus change.
            typeof(Control).GetMethod("OnLeave", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { EventArgs.Empty });
        }

        static void Type(object owner, string box, string text)
        {
            Type(Field<TextBox>(owner, box), text);
        }

        static void Colour(ColorEditing editor, int r, int g, int b)
        {
            // Each channel box is typed and left in turn, red, green then blue, as whole numbers.
            Type(editor, "textBoxRed", r.ToString());
            Type(editor, "textBoxGreen", g.ToString());
            Type(editor, "textBoxBlue", b.ToString());
        }

        static void Position(ObjectCreationBase panel, string position)
        {
            // The position is typed in the "x : y : z" form, such as "0 : 5 : 0".
            Type(Field<TransformationControl>(panel, "transformationControl1").textBoxPos, position);
        }

        /// <summary>
        /// Brings the tab pages holding the control to the front, as the user does before using
        /// it.
        /// </summary>
        static void Show(Control control)
        {
            // Walks from the control up through its parents and selects each TabPage met in its
            // TabControl, so nested tabs are all brought forward; DoEvents then lets the tab
            // changes and layout run.
            for (Control c = control; c != null; c = c.Parent)
            {
                TabPage page = c as TabPage;
                if (page != null)
                    ((TabControl)page.Parent).SelectedTab = page;
            }
            Application.DoEvents();
        }

        static void Click(object owner, string button)
        {
            Button b = Field<Button>(owner, button);
            Show(b);
            // Button.PerformClick raises Click only when the button can be selected, which needs
            // it and its parents visible and enabled, hence Show first.
            b.PerformClick();
        }

        /// <summary>
        /// Runs the action with a timer that hands the modal dialog to answer once it shows, so a
        /// dialog can be filled and closed while ShowDialog blocks.
        /// </summary>
        static void Answering(Func<Form> dialog, Action<Form> answer, Action action)
        {
            bool answered = false;
            using (Timer timer = new Timer())
            {
                timer.Interval = 50;
                // dialog() is read again on every tick, since the form may exist only once the
                // button's handler runs; answered keeps the answer to one run while ticks go on.
                timer.Tick += (s, e) =>
                {
                    Form f = dialog();
                    if (answered || f == null || !f.Visible) return;
                    answered = true;
                    answer(f);
                };
                timer.Start();
                action();
            }
            // Fails when no tick found the dialog visible before the action returned, such as when
            // the button opened nothing.
            Assert.True(answered, "the dialog did not show");
        }

        /// <summary>
        /// Colour at the middle of the 3D view after a frame.
        /// </summary>
        static Color Middle()
        {
            // A frame is drawn first so the screenshot shows the changes just made.
            Ui.Frames(1);
            using (Bitmap shot = VisimEngine.Instance.Renderer.MainContext.GetScreenShot())
                return shot.GetPixel(shot.Width / 2, shot.Height / 2);
        }

        static void Near(Vector3 expected, Vector3 actual, float eps = 1e-3f)
        {
            // Passes when the Euclidean distance is under eps, 0.001 by default, so (2, 0, 0.0005)
            // passes for (2, 0, 0).
            Assert.True(expected.Distance(actual) < eps, "expected " + expected + ", got " + actual);
        }

        #endregion

        [Fact]
        public void PhysicalShapes_AreCreatedWithThePanelsSizePlaceMaterialBoundingAndPhysics()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                Node scene = VisimEngine.Instance.MainScene;

                // A rigid sphere of mass 3 set in the physical settings dialog; the radius box is
                // left as shown, which keeps the radius 1.
                SphereCreation sphere = Creator<SphereCreation>(form, "Sphere");
                Type(sphere, "textBoxName", "Ball");
                // The material is picked by its listed name.
                Field<ComboBox>(sphere, "comboBoxMaterials").SelectedItem = "default";
                Type(sphere, "textBoxSphereCenter", "2 : 0 : 0");
                // Typing the box's own text back raises its leave handling, so the panel reads the
                // value without changing it.
                Type(sphere, "textBoxSphereRadius", Field<TextBox>(sphere, "textBoxSphereRadius").Text);
                Field<RadioButton>(sphere, "radioButtonRigidBody").Checked = true;
                PhysSettingDlg physdlg = Field<PhysSettingDlg>(sphere, "physdlg");
                // The physics dialog is a field of the panel, known before the button shows it;
                // its PhysData mass is set directly before OK closes it.
                Answering(() => physdlg, f => { physdlg.PhysData.Mass = 3; Click(f, "buttonOK"); },
                    () => Click(sphere, "buttonPhysSettings"));
                Click(sphere, "buttonCreate");

                // A rigid body is a RigidBody node holding the sphere as its PhysicalBody and the
                // drawn mesh as the child "renderableBall", and it becomes the selection.
                RigidBody ball = Assert.IsType<RigidBody>(scene["Ball"]);
                Assert.Same(ball, form.SelectedNode);
                Assert.Equal(3f, ball.Mass);
                Sphere body = Assert.IsType<Sphere>(ball.PhysicalBody);
                Assert.Equal(1f, body.Radius);
                Near(new Vector3(2, 0, 0), body.Center);
                GeometryNode ballmesh = Assert.IsType<GeometryNode>(ball["renderableBall"]);
                Assert.Equal("default", ballmesh.Material.Name);
                // With the camera at (-10, 0, 0) looking along +X, the white sphere at (2, 0, 0)
                // covers the centre pixel.
                Color drawn = Middle();
                Assert.True(drawn.R > 200 && drawn.G > 200 && drawn.B > 200, "the sphere is not drawn: " + drawn);

                // A visible static pyramid 2 wide and 3 high at (0, 5, 0) with a box around it and
                // restitution 0.8.
                PyramidCreation pyramid = Creator<PyramidCreation>(form, "Pyramid");
                Type(pyramid, "textBoxWidth", "2");
                Type(pyramid, "textBoxHeight", "3");
                Position(pyramid, "0 : 5 : 0");
                // Checking the box option gives the node an axis-aligned bounding box.
                Field<CheckBox>(pyramid, "checkBoxBox").Checked = true;
                Field<RadioButton>(pyramid, "radioButtonStaticCol").Checked = true;
                physdlg = Field<PhysSettingDlg>(pyramid, "physdlg");
                Answering(() => physdlg, f => { physdlg.PhysData.Restitution = 0.8f; Click(f, "buttonOK"); },
                    () => Click(pyramid, "buttonPhysSettings"));
                Click(pyramid, "buttonCreate");

                GeometryNode pyr = Assert.IsType<GeometryNode>(scene["Pyramid"]);
                Near(new Vector3(0, 5, 0), pyr.Trans.Position);
                AABox box = Assert.IsType<AABox>(pyr.BoundingObject);
                // Width 2 and height 3 appear in the bounding box as 2 along Y and 3 along X, to
                // three decimal places.
                Assert.Equal(3f, box.Maximum.X - box.Minimum.X, 3);
                Assert.Equal(2f, box.Maximum.Y - box.Minimum.Y, 3);
                // Static collision is a child named "staticcol_" plus the node's name, carrying
                // the restitution set in the dialog.
                StaticCollision col = Assert.IsType<StaticCollision>(pyr["staticcol_Pyramid"]);
                Assert.Equal(0.8f, col.Material.Restitution, 3);

                // A quad with no physics is the visual node alone, and it is selected.
                QuadCreation quad = Creator<QuadCreation>(form, "Quad");
                Field<RadioButton>(quad, "radioButtonVisualOnly").Checked = true;
                Click(quad, "buttonCreate");
                GeometryNode q = Assert.IsType<GeometryNode>(scene["Quad"]);
                Assert.Same(q, form.SelectedNode);
                // Assert.Empty on the node checks that it has no children, so no physics node was
                // added.
                Assert.Empty(q);
            });
        }

        [Fact]
        public void Camera_IsCreatedOfTheChosenKindFieldOfViewAndPlace()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                CameraCreator creator = Creator<CameraCreator>(form, "Camera");
                // numericUpDown1 takes the field of view in degrees, and radioButton2 picks the
                // kind that yields a StandardCamera.
                Field<NumericUpDown>(creator, "numericUpDown1").Value = 60;
                Field<RadioButton>(creator, "radioButton2").Checked = true;
                Position(creator, "0 : 3 : 1");
                Click(creator, "buttonCreate");

                CameraNode node = Assert.IsType<CameraNode>(VisimEngine.Instance.MainScene["Camera"]);
                Assert.Same(node, form.SelectedNode);
                StandardCamera cam = Assert.IsType<StandardCamera>(node.Camera);
                // The camera keeps the angle in radians: 60 degrees is about 1.0472, compared to
                // four decimals.
                Assert.Equal(MathTools.DegToRad(60f), Field<float>(cam, "FoV"), 4);
                Near(new Vector3(0, 3, 1), cam.Position);
            });
        }

        [Fact]
        public void Light_IsCreatedInTheRenderersLightsWithTheEditedTypeColoursAndPlace()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                LightCreator creator = Creator<LightCreator>(form, "Light");
                LightEdit edit = Field<LightEdit>(creator, "lightEdit1");
                Field<RadioButton>(edit, "radioButtonPoint").Checked = true;
                Colour(Field<ColorEditing>(edit, "colorEditingDiffuse"), 255, 0, 0);
                Type(Field<VectorEditing>(edit, "vectorEditingAtt"), "textBoxVector", "1 : 0.5 : 0");
                Position(creator, "2 : 0 : 1");
                Click(creator, "buttonCreate");

                LightNode node = Assert.IsType<LightNode>(VisimEngine.Instance.MainScene["Light"]);
                ILight light = node.LightObject;
                // The created light is registered in the renderer's light manager under its name,
                // and the node holds that same object.
                Assert.Same(light, VisimEngine.Instance.Renderer.LightMan[light.Name]);
                // The point option yields LightTypes.Position.
                Assert.Equal(LightTypes.Position, light.LightType);
                Assert.Equal(new ColorByte(255, 0, 0), light.Diffuse);
                Near(new Vector3(1, 0.5f, 0), light.Attenuation);
                Near(new Vector3(2, 0, 1), light.Position);
            });
        }

        [Fact]
        public void Skybox_IsCreatedWithTheSixPickedTexturesAndShowsInTheView()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                string dir = Path.Combine(Path.GetTempPath(), "symenia_object_tests");
                Directory.CreateDirectory(dir);
                string[] faces = { "left", "right", "front", "back", "top", "bottom" };
                Color[] colours = { Color.Red, Color.Lime, Color.Blue, Color.Yellow, Color.Cyan, Color.Magenta };
                string[] files = new string[6];
                for (int i = 0; i < 6; i++)
                {
                    files[i] = Path.Combine(dir, faces[i] + ".png");
                    using (Bitmap bmp = new Bitmap(16, 16))
                    {
                        using (Graphics g = Graphics.FromImage(bmp)) g.Clear(colours[i]);
                        bmp.Save(files[i], ImageFormat.Png);
                    }
                    // What the lookup's Import loads for a file picked outside the program folder.
                    Assert.NotNull(VisimEngine.Instance.Renderer.TextureMan.Load(FileSystem.Instance.GetRelativePath(files[i])));
                }

                SkyboxCreator creator = Creator<SkyboxCreator>(form, "Skybox");
                for (int i = 0; i < 6; i++)
                {
                    TextureLookup lookup = Field<TextureLookup>(creator, "textureLookup" + (i + 1));
                    Click(lookup, "buttonRefresh");
                    // Refresh fills the lookup's list; picking the full path makes it the lookup's
                    // SelectedTexture.
                    Field<ComboBox>(lookup, "comboBoxTextures").SelectedItem = files[i];
                    Assert.Equal(files[i], lookup.SelectedTexture);
                }
                Type(Field<VectorEditing>(creator, "vectorEditing1"), "textBoxVector", "50 : 50 : 50");
                Click(creator, "buttonCreate");

                SkyBoxNode node = Assert.IsType<SkyBoxNode>(VisimEngine.Instance.MainScene["Skybox"]);
                // The textures keep the order of the six lookups: left, right, front, back, top,
                // bottom.
                Assert.Equal(files, node.Skybox.Textures);
                Near(new Vector3(50, 50, 50), node.Skybox.Scale);
                // Looking along +X the view shows the front face.
                Color seen = Middle();
                // The front face is the third file and blue, so the centre pixel is mostly blue.
                Assert.True(seen.B > 200 && seen.R < 60 && seen.G < 60, "the front face is not shown: " + seen);
                // A face set to a file that can't be loaded is left empty.
                node.Skybox.FrontTexture = Path.Combine(dir, "missing.png");
                // Index 2 is the front face, matching its place in the faces array.
                Assert.Null(node.Skybox.GetTexture(2));
            });
        }

        [Fact]
        public void AddTrans_GivesTheNodeTheChosenKindOfTransformation()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                // A geometry node added with no transformation, so adding one is offered.
                GeometryNode node = new GeometryNode(new Sphere(Vector3.Zero, 1), typeof(NormalVertex), null);
                VisimEngine.Instance.MainScene.AddNode(node, "bare");
                form.SelectedNode = node;
                ObjectProperties props = Field<ObjectProperties>(form, "objectProperties");
                Assert.True(Field<Button>(props, "buttonAddTrans").Enabled);

                TransTypePicker picker = Field<TransTypePicker>(props, "typepicker");
                // typepicker is the dialog field; choosing the rotatable kind gives a
                // QTransformation.
                Answering(() => picker, f => { Field<RadioButton>(f, "radioButtonRotable").Checked = true; Click(f, "buttonOK"); },
                    () => Click(props, "buttonAddTrans"));

                Assert.IsType<QTransformation>(node.Trans);
                // Once the node has a transformation, the button is disabled.
                Assert.False(Field<Button>(props, "buttonAddTrans").Enabled);
            });
        }

        /// <summary>
        /// A lit sphere before the camera under a red point light; the light is chosen in the
        /// Lights tab and edited there.
        /// </summary>
        [Fact]
        public void LightsTab_EditsTheChosenLightOfTheRenderer_AndTheViewShowsIt()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                LightManager lights = VisimEngine.Instance.Renderer.LightMan;
                MaterialManager mats = VisimEngine.Instance.Renderer.MaterialMan;
                // A white material on a sphere of radius 2 at the origin, lit only by a red
                // diffuse point light at (-5, 0, 0) on the camera's side.
                IRenderMaterial lit = mats.Add("lightstest", new StandardColorValues(new ColorByte(255, 255, 255)));
                GeometryNode ball = new GeometryNode(new Sphere(Vector3.Zero, 2), typeof(NormalVertex), lit, 0.3f);
                ball.CreateMesh();
                VisimEngine.Instance.MainScene.AddNode(ball, "ball");
                ILight lamp = lights.AddPositional("lightstestlamp", new Vector3(-5, 0, 0), ColorByte.Black, new ColorByte(255, 0, 0), ColorByte.Black);
                // The lamp is added to the shared light manager, so finally detaches it from the
                // editor and removes it, whatever the asserts do.
                try
                {
                    Color before = Middle();
                    // Red must beat green by more than 80 at the centre pixel.
                    Assert.True(before.R - before.G > 80, "not lit red: " + before);

                    LightsBrowser browser = Field<LightsBrowser>(form, "lightsBrowser1");
                    Click(browser, "buttonRefresh");
                    // Selecting the lamp's name attaches it to the edit control and shows its type
                    // as point.
                    Field<ListBox>(browser, "listBoxLights").SelectedItem = lamp.Name;
                    LightEdit edit = Field<LightEdit>(browser, "lightEdit1");
                    Assert.Same(lamp, edit.AttachedLight);
                    Assert.True(Field<RadioButton>(edit, "radioButtonPoint").Checked);

                    Colour(Field<ColorEditing>(edit, "colorEditingDiffuse"), 0, 255, 0);
                    Type(Field<VectorEditing>(edit, "vectorEditingAtt"), "textBoxVector", "1 : 0.1 : 0");
                    Type(Field<VectorEditing>(edit, "vectorEditingPos"), "textBoxVector", "-4 : 0 : 0");
                    // After Save, the lamp holds the typed green colour, attenuation and position;
                    // at (-4, 0, 0) it still lights the sphere from the camera's side.
                    Click(edit, "buttonSave");

                    Assert.Equal(new ColorByte(0, 255, 0), lamp.Diffuse);
                    Near(new Vector3(1, 0.1f, 0), lamp.Attenuation);
                    Near(new Vector3(-4, 0, 0), lamp.Position);
                    Assert.Equal(LightTypes.Position, lamp.LightType);
                    Color after = Middle();
                    Assert.True(after.G - after.R > 80, "not lit green: " + after);

                    // A value past its control's range shows at the range's end, also after Reset.
                    lamp.SpotIntensity = 300;
                    Click(edit, "buttonRefresh");
                    Click(edit, "buttonReset");
                    // 300 is past the intensity control's range, whose end is 128, so Refresh and
                    // Reset both show 128.
                    Assert.Equal(128m, Field<NumericUpDown>(edit, "numericUpDownIntensity").Value);
                }
                finally
                {
                    Field<LightEdit>(Field<LightsBrowser>(form, "lightsBrowser1"), "lightEdit1").AttachedLight = null;
                    lights.Remove(lamp.Name);
                }
            });
        }

        [Fact]
        public void SpecialEdit_ShowsTheSelectedLightsValuesInItsDialog_ReadyToSave()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                // A spot light with attenuation (1, 0.25, 0), held by a LightNode that becomes the
                // selection.
                ILight light = VisimEngine.Instance.Renderer.LightMan.AddSpot("specialtest", Vector3.Zero, Vector3.UnitX, 30, ColorByte.Black, ColorByte.White, ColorByte.White);
                light.Attenuation = new Vector3(1, 0.25f, 0);
                LightNode node = new LightNode(light);
                VisimEngine.Instance.MainScene.AddNode(node, "lamp");
                form.SelectedNode = node;
                ObjectProperties props = Field<ObjectProperties>(form, "objectProperties");

                bool saveEnabled = false, coneChecked = false;
                Vector3 att = Vector3.Zero;
                // The dialog is read from the ldlg field on each tick; the answer records what the
                // dialog shows, then setting DialogResult closes it and ends ShowDialog.
                Answering(() => Field<LightEditDlg>(props, "ldlg"), f =>
                {
                    LightEdit edit = ((LightEditDlg)f).lightEdit1;
                    saveEnabled = Field<Button>(edit, "buttonSave").Enabled;
                    coneChecked = Field<RadioButton>(edit, "radioButtonCone").Checked;
                    att = edit.Attenuation;
                    f.DialogResult = DialogResult.OK;
                }, () => Click(props, "buttonEdit"));

                // Save is enabled, the cone option is checked for a spot light, and the
                // attenuation is shown as set.
                Assert.True(saveEnabled);
                Assert.True(coneChecked);
                Near(new Vector3(1, 0.25f, 0), att);
            });
        }

        [Fact]
        public void MaterialEditor_NewMaterialInUse_IsTheNextObjectsMaterial()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                // ShowMatEditor returns while the material editor stays open, so its buttons are
                // clicked directly and it is closed in finally.
                form.ShowMatEditor();
                MaterialEditor editor = Field<MaterialEditor>(form, "matedit");
                try
                {
                    Field<TextBox>(editor, "textBoxName").Text = "editormade";
                    Click(editor, "buttonNew");
                    string name = (string)Field<ListBox>(editor, "listBoxMaterials").SelectedItem;
                    // The new material's name begins with the typed text and may have more after
                    // it.
                    Assert.StartsWith("editormade", name);
                    // Use makes the material the form's SelectedMaterial, which the next creator
                    // takes.
                    Click(editor, "buttonUse");
                    Assert.Equal(name, form.SelectedMaterial);
                }
                finally
                {
                    editor.Close();
                }

                SphereCreation sphere = Creator<SphereCreation>(form, "Sphere");
                Field<RadioButton>(sphere, "radioButtonVisualOnly").Checked = true;
                Click(sphere, "buttonCreate");
                GeometryNode node = Assert.IsType<GeometryNode>(VisimEngine.Instance.MainScene["Sphere"]);
                Assert.Equal(form.SelectedMaterial, node.Material.Name);
                // A material made in the editor is of the colored type.
                Assert.Equal(RenderMaterialType.Colored, node.Material.MaterialType);
            });
        }

        [Fact]
        public void VisualObjectsBox_SwitchesTheRenderFlagAndWhatTheViewDraws()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                GeometryNode ball = new GeometryNode(new Sphere(Vector3.Zero, 2), typeof(NormalVertex), VisimEngine.Instance.Renderer.MaterialMan["default"], 0.3f);
                ball.CreateMesh();
                VisimEngine.Instance.MainScene.AddNode(ball, "ball");
                IRenderContext rc = VisimEngine.Instance.Renderer.MainContext;
                CheckBox visual = Field<CheckBox>(Field<VisibilitySettings>(form, "visibilitySettings1"), "cbVisual");
                try
                {
                    // With the Normal flag on, the sphere makes the centre pixel something other
                    // than black.
                    Assert.NotEqual(Color.Black.ToArgb(), Middle().ToArgb());
                    visual.Checked = false;
                    // Unchecking clears the Normal bit of the render flags, after which the centre
                    // pixel is black.
                    Assert.Equal(0UL, rc.RenderFlags & (ulong)RenderFlags.Normal);
                    Assert.Equal(Color.Black.ToArgb(), Middle().ToArgb());
                }
                finally
                {
                    // The render context is shared, so the box is checked again even when an
                    // assert fails.
                    visual.Checked = true;
                }
                Assert.NotEqual(0UL, rc.RenderFlags & (ulong)RenderFlags.Normal);
            });
        }

        [Fact]
        public void Wireframe_DrawsTheEdgesOfWhatColoredFills()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = Fresh();
                GeometryNode ball = new GeometryNode(new Sphere(Vector3.Zero, 2), typeof(NormalVertex), VisimEngine.Instance.Renderer.MaterialMan["default"], 0.3f);
                ball.CreateMesh();
                VisimEngine.Instance.MainScene.AddNode(ball, "ball");
                VisibilitySettings settings = Field<VisibilitySettings>(form, "visibilitySettings1");
                try
                {
                    Field<RadioButton>(settings, "rbColored").Checked = true;
                    int filled = Lit();
                    Field<RadioButton>(settings, "rbWireFrame").Checked = true;
                    int lines = Lit();
                    // The edges must light some sampled pixels, but fewer than half as many as the
                    // filled sphere.
                    Assert.True(lines > 0 && lines < filled / 2, lines + " of " + filled);
                }
                finally
                {
                    // Full quality is set back for the tests that follow.
                    Field<RadioButton>(settings, "rbFullQuality").Checked = true;
                }
            });
        }

        /// <summary>
        /// How many of every fourth row's and column's pixels of the 3D view are not black after a frame.
        /// </summary>
        static int Lit()
        {
            Ui.Frames(1);
            int lit = 0;
            // Samples every fourth pixel in both directions, so a 400×300 view gives 100 × 75 =
            // 7500 samples; the count of those that aren't black measures how much was drawn.
            using (Bitmap shot = VisimEngine.Instance.Renderer.MainContext.GetScreenShot())
                for (int y = 0; y < shot.Height; y += 4)
                    for (int x = 0; x < shot.Width; x += 4)
                        if (shot.GetPixel(x, y).ToArgb() != Color.Black.ToArgb()) lit++;
            return lit;
        }
    }
}
