/*
 * Exercises the editor's File menu end to end: each test builds a scene through the editor's own
 * controls, clicks a File menu item as the user would, and checks the scene and its browser tree
 * afterwards. A click that opens a modal dialog is wrapped in an Answers scope whose timer finds
 * the shown dialog and presses the named buttons in order, so the blocking click returns. File
 * dialogs are primed beforehand by writing the file name into the form's private dialog field.
 * Scene contents are compared as sorted one-line descriptions of every node, taken before a job
 * and again after it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using SymeNia;
using SymeNia.ObjectCreation;
using VisiMath;
using VisimBox.Renderer;
using VisimBox.Scene;
using Xunit;

namespace VisimBox.Tests
{
    /// <summary>
    /// The editor's File jobs, each driven through its menu item as a click would, with the
    /// modal dialogs they open answered from a timer inside the dialog's message loop.
    /// </summary>
    public class SymeNiaFileTests
    {
        /// <summary>
        /// Shared folder under the temp path for the scenes and models the tests write; tests
        /// delete their own target file first, so a file left by an earlier run can't make a check
        /// pass.
        /// </summary>
        static readonly string Dir = Path.Combine(Path.GetTempPath(), "symenia_file_tests");

        static T Find<T>(Control root, string name) where T : Control
        {
            // Searches the whole control tree (the true argument) and takes the first match; a
            // name that isn't there gives an empty array, so indexing it throws and the test fails
            // at the lookup.
            return (T)root.Controls.Find(name, true)[0];
        }

        static void Click(MainBuilderForm form, string item)
        {
            MenuStrip menu = Find<MenuStrip>(form, "MyMainMenuStrip");
            // Menu items aren't in Controls, so the item is looked up by Name in the flattened
            // menu tree; PerformClick runs the handler synchronously, so a modal dialog it opens
            // blocks here until an Answers timer closes it.
            Items(menu.Items).First(i => i.Name == item).PerformClick();
        }

        /// <summary>
        /// Depth-first walk of a menu: each item is yielded before the items of its drop-down,
        /// recursively, so submenus at any depth are reached; items that aren't ToolStripMenuItem
        /// are yielded but not descended into.
        /// </summary>
        static IEnumerable<ToolStripItem> Items(ToolStripItemCollection items)
        {
            foreach (ToolStripItem i in items)
            {
                yield return i;
                ToolStripMenuItem m = i as ToolStripMenuItem;
                if (m != null)
                    foreach (ToolStripItem d in Items(m.DropDownItems)) yield return d;
            }
        }

        /// <summary>
        /// Every descendant control, each parent before its children, so a dialog's buttons are
        /// found however deep in panels they sit.
        /// </summary>
        static IEnumerable<Control> All(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control d in All(child)) yield return d;
            }
        }

        /// <summary>
        /// Answers the modal dialogs the editor opens next, from a timer that ticks inside their
        /// message loop: each step in turn is tried on the shown dialog until it acts.
        /// </summary>
        class Answers : IDisposable
        {
            /// <summary>
            /// A Windows Forms timer raises Tick through the thread's message loop, and ShowDialog
            /// runs its own loop on the same thread, so ticks keep coming while the menu click is
            /// blocked.
            /// </summary>
            readonly Timer timer = new Timer();
            /// <summary>
            /// Index of the next step to try, and so the count of steps that acted; a test reads it
            /// to prove that no dialog came up (it stays 0).
            /// </summary>
            public int Done;

            public Answers(Func<Form, bool>[] steps)
            {
                // 50 ms between tries; a dialog not shown yet, or without the button yet, is
                // simply tried again on a later tick.
                timer.Interval = 50;
                timer.Tick += (s, e) =>
                {
                    // Open forms are copied to an array because a step that closes a dialog
                    // changes Application.OpenForms while it is walked. Only forms shown modally
                    // and visible are tried, at most one step acts per tick (the break), and once
                    // Done reaches steps.Length later ticks do nothing.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                        if (Done < steps.Length && f.Modal && f.Visible && steps[Done](f))
                        {
                            Done++;
                            break;
                        }
                };
                // Started before the click, so the first tick can already arrive inside the
                // dialog's loop.
                timer.Start();
            }

            public void Dispose()
            {
                // Disposing stops the timer, so steps not used by then can't act on a dialog
                // opened by a later click.
                timer.Dispose();
            }
        }

        static Answers Answer(params Func<Form, bool>[] steps)
        {
            return new Answers(steps);
        }

        static Answers Answer(params string[] buttons)
        {
            // Each button text becomes a Press step; Answer("Yes", "Open") clicks Yes on the first
            // modal dialog, then Open on the next one.
            return new Answers(buttons.Select(Press).ToArray());
        }

        /// <summary>
        /// A step that clicks the dialog's button with the given text.
        /// </summary>
        static Func<Form, bool> Press(string text)
        {
            return f =>
            {
                // Only a visible button whose text matches exactly counts; when none does, the
                // step returns false and is retried on the next tick.
                Button b = All(f).OfType<Button>().FirstOrDefault(x => x.Text == text && x.Visible);
                if (b == null) return false;
                b.PerformClick();
                return true;
            };
        }

        /// <summary>
        /// Sets the file name of one of the editor's file dialogs, as typed into its name box.
        /// </summary>
        static void FileName(MainBuilderForm form, string dialog, string file)
        {
            // The dialog is a private field of the form, reached by reflection; presetting its
            // FileName means that when the menu handler shows it, accepting with Open or Save
            // takes this file.
            FileDialog d = (FileDialog)typeof(MainBuilderForm)
                .GetField(dialog, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            d.FileName = file;
        }

        /// <summary>
        /// Opens the editor with a new empty scene, as File / New scene answered with Yes.
        /// </summary>
        static MainBuilderForm NewScene()
        {
            MainBuilderForm form = Ui.Editor();
            // The editor asks before discarding the current scene, and only Yes empties it.
            using (Answer("Yes"))
                Click(form, "newSceneToolStripMenuItem");
            Directory.CreateDirectory(Dir);
            return form;
        }

        /// <summary>
        /// Creates one object through its creator panel: picks the kind in the New tab, types
        /// the name and position and presses Create, then types back what the panel held.
        /// </summary>
        static void Create(MainBuilderForm form, string kind, string name, string position)
        {
            // Selecting the New tab and then the kind's tree node shows that kind's creator panel;
            // DoEvents lets the selection handlers run before the panel's controls are read.
            Find<TabControl>(form, "tabTools").SelectedTab = Find<TabPage>(form, "NewObjecttabPage");
            CreateObjectBrowser browser = Find<CreateObjectBrowser>(form, "createObjectBrowser1");
            // Nodes[kind] looks a node up by its key, so kind must be the node's Name, such as
            // "Camera" or "Sphere".
            CreateNewItem item = (CreateNewItem)browser.ObjectTree.Nodes[kind];
            browser.ObjectTree.SelectedNode = item;
            Application.DoEvents();
            ObjectCreationBase panel = item.BaseCreator;
            TextBox nameBox = Find<TextBox>(panel, "textBoxName");
            TransformationControl tc = Find<TransformationControl>(panel, "transformationControl1");
            // The same panel serves every later Create of this kind, so its name and position are
            // kept here and typed back afterwards; without that, the next Create would start from
            // this object's values.
            string oldName = nameBox.Text, oldPosition = tc.textBoxPos.Text;
            nameBox.Text = name;
            tc.textBoxPos.Text = position;
            // Called after the text is set, so the position typed as "x : y : z", such as "1 : 2 :
            // 3", is taken up before Create reads it.
            tc.UpdateToPosition();
            Find<Button>(panel, "buttonCreate").PerformClick();
            nameBox.Text = oldName;
            tc.textBoxPos.Text = oldPosition;
            tc.UpdateToPosition();
        }

        /// <summary>
        /// Writes a one-square model of two triangles, each with its own material: "skin" with
        /// a texture next to the library, and "paint", the library's last entry.
        /// </summary>
        static string WriteModel(string name)
        {
            string dir = Path.Combine(Dir, "model");
            Directory.CreateDirectory(dir);
            // Four corners of a unit square with matching UVs and one +Z normal; with v/vt/vn
            // indices the triangles (1,2,3) and (1,3,4) cover it, the first drawn in skin and the
            // second in paint.
            File.WriteAllLines(Path.Combine(dir, name + ".obj"), new[]
            {
                "mtllib " + name + ".mtl",
                "v 0 0 0", "v 1 0 0", "v 1 1 0", "v 0 1 0",
                "vt 0 0", "vt 1 0", "vt 1 1", "vt 0 1",
                "vn 0 0 1",
                "usemtl skin", "f 1/1/1 2/2/1 3/3/1",
                "usemtl paint", "f 1/1/1 3/3/1 4/4/1",
            });
            // The texture is named relative to the library, so it is looked for beside the .mtl;
            // paint is blue (Kd 0 0 1), which the import test reads back as ColorByte(0, 0, 255).
            File.WriteAllLines(Path.Combine(dir, name + ".mtl"), new[]
            {
                "newmtl skin", "Kd 1 1 1", "map_Kd " + name + ".png",
                "newmtl paint", "Kd 0 0 1",
            });
            // A 4×4 solid red PNG, a file the loader can read as the skin's diffuse texture.
            using (Bitmap bmp = new Bitmap(4, 4))
            {
                using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.Red);
                bmp.Save(Path.Combine(dir, name + ".png"), System.Drawing.Imaging.ImageFormat.Png);
            }
            return Path.Combine(dir, name + ".obj");
        }

        static Node Import(MainBuilderForm form, string file)
        {
            FileName(form, "openFileDialogImport", file);
            using (Answer("Open"))
                Click(form, "importToolStripMenuItem");
            // The model is expected as a top-level scene node named after the file without its
            // extension, "box" for box.obj.
            return form.Scene[Path.GetFileNameWithoutExtension(file)];
        }

        /// <summary>
        /// Path, type, place and material of every node below root, one line each, sorted.
        /// </summary>
        static List<string> Describe(Node root)
        {
            List<string> d = new List<string>();
            Describe(root, "", d);
            // Ordinal sorting makes two descriptions equal whatever order the children are
            // enumerated in, with no culture rules reordering the lines.
            d.Sort(StringComparer.Ordinal);
            return d;
        }

        static void Describe(Node node, string path, List<string> d)
        {
            foreach (Node n in node)
            {
                // Paths join names with '/', such as "/Ball/renderableBall", so same-named nodes
                // under different parents stay distinct lines.
                string p = path + "/" + n.Name;
                // A node without a transformation is described at a default-constructed vector
                // instead of failing on null.
                Vector3 pos = n.Trans == null ? new Vector3() : n.Trans.Position;
                NodeMesh mesh = n as NodeMesh;
                // Only NodeMesh nodes carry a material; every other node is described as "-".
                d.Add(p + ": " + n.GetType().Name + " at " + pos + " with " + Describe(mesh == null ? null : mesh.Material));
                Describe(n, p, d);
            }
        }

        static string Describe(IRenderMaterial m)
        {
            if (m == null) return "-";
            // Name and type, plus the diffuse colour when one is set and " textured" when a
            // diffuse texture is, so a colour or texture lost on reload changes the line.
            return m.Name + " " + m.MaterialType
                + (m.HasColorElement(MaterialElement.Diffuse) ? " " + m.GetColorElement(MaterialElement.Diffuse) : "")
                + (m.HasTextureElement(MaterialElement.Diffuse) ? " textured" : "");
        }

        /// <summary>
        /// The size of the box around a created object's drawn vertices: its own, or those of its
        /// renderable child when it was made as a rigid body.
        /// </summary>
        static Vector3 Extent(Node node)
        {
            // A shape created as a plain geometry node is measured directly; one created as a
            // rigid body is measured through its child named "renderable" plus its name, such as
            // "renderableBall" under "Ball".
            GeometryNode n = node as GeometryNode ?? (GeometryNode)node["renderable" + node.Name];
            // CreateMesh builds RenderMesh so its vertex buffer can be read; the extent is the box
            // maximum minus minimum, so corners (-1, 0, -1) and (1, 3, 1) give (2, 3, 2).
            n.CreateMesh();
            IVertexBuffer v = n.RenderMesh.Vertices;
            VisiMath.Geometry.AABox box = VisiMath.Geometry.AABox.ConstructFromPositions(
                Enumerable.Range(0, v.Count).Select(i => v.ReadElement(i).Position).ToList());
            return box.Maximum - box.Minimum;
        }

        static TreeNodeCollection Browser(MainBuilderForm form)
        {
            // The first top-level node is the scene root, with one child for each top-level
            // object.
            return Find<TreeView>(form, "treeViewScene").Nodes;
        }

        [Fact]
        public void NewScene_EmptiesTheSceneAndItsBrowserOnlyWhenConfirmed()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = NewScene();
                Create(form, "Camera", "Eye", "0 : -5 : 1");
                SceneRoot scene = form.Scene;

                // No must keep both the same scene object and its contents.
                using (Answer("No"))
                    Click(form, "newSceneToolStripMenuItem");
                Assert.Same(scene, form.Scene);
                Assert.NotNull(scene["Eye"]);

                using (Answer("Yes"))
                    Click(form, "newSceneToolStripMenuItem");
                // Yes replaces the scene object rather than emptying it, and also clears the
                // selection, the browser root's children and the camera list that Eye had filled.
                Assert.NotSame(scene, form.Scene);
                Assert.Empty(form.Scene);
                Assert.Null(form.SelectedNode);
                Assert.Equal(0, Browser(form)[0].Nodes.Count);
                Assert.Equal(0, Find<ComboBox>(form, "comboBoxCameras").Items.Count);
            });
        }

        [Fact]
        public void Save_AsksForAFileNameOnlyWhileTheSceneHasNone()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = NewScene();
                Create(form, "Sphere", "Ball", "1 : 2 : 3");
                string file = Path.Combine(Dir, "save.vsb");
                File.Delete(file);

                // The scene has no file name yet, so Save must show the save dialog, which opens
                // with this name preset.
                FileName(form, "saveFileDialogScene", file);
                using (Answer("Save"))
                    Click(form, "saveSceneToolStripMenuItem");
                Assert.Equal(file, form.Scene.FileName);
                // The saved text holds the node name as an id attribute.
                Assert.Contains("id=\"Ball\"", File.ReadAllText(file));

                Create(form, "Pyramid", "Peak", "4 : 0 : 0");
                // With a file name set, Save writes straight to it: Done staying 0 shows no dialog
                // came up for Cancel, and the file then holds Peak, which was added after the
                // first save.
                using (Answers any = Answer("Cancel"))
                {
                    Click(form, "saveSceneToolStripMenuItem");
                    Assert.Equal(0, any.Done);
                }
                Assert.Contains("id=\"Peak\"", File.ReadAllText(file));
            });
        }

        [Fact]
        public void SaveAsAndLoad_BringBackEveryKindOfObject()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = NewScene();
                Create(form, "Sphere", "Ball", "1 : 2 : 3");
                Create(form, "Pyramid", "Peak", "4 : 0 : 0");
                Create(form, "Quad", "Tile", "0 : 0 : -2");
                // The camera is saved ahead of the nodes after it, so they are read only when the
                // camera is read whole.
                Create(form, "Camera", "Eye", "0 : -5 : 1");
                Create(form, "Light", "Lamp", "0 : 0 : 5");
                Create(form, "Skybox", "Sky", "0 : 0 : 0");
                string model = WriteModel("box");
                Import(form, model);
                // The descriptions and the pyramid's mesh extent are taken before saving, to
                // compare with the scene loaded into a fresh editor scene.
                List<string> before = Describe(form.Scene);
                Vector3 peak = Extent(form.Scene["Peak"]);

                string file = Path.Combine(Dir, "all.vsb");
                File.Delete(file);
                FileName(form, "saveFileDialogScene", file);
                using (Answer("Save"))
                    Click(form, "saveAsToolStripMenuItem");
                Assert.True(File.Exists(file));

                // The scene is emptied before loading, so the checks can pass only if everything
                // came back from the file.
                using (Answer("Yes"))
                    Click(form, "newSceneToolStripMenuItem");
                FileName(form, "openFileDialogScene", file);
                // Load first asks to drop the current scene (Yes), then shows the open dialog
                // (Open).
                using (Answer("Yes", "Open"))
                    Click(form, "loadSceneToolStripMenuItem");

                Assert.Equal(before, Describe(form.Scene));
                Assert.Equal(peak, Extent(form.Scene["Peak"]));
                // The imported node keeps the full path of the model it came from.
                Assert.Equal(model, ((ImportedNode)form.Scene["box"]).FileName);
                Assert.Equal("Scene", Browser(form)[0].Text);
                // Seven top-level nodes: Ball, Peak, Tile, Eye, Lamp, Sky and the imported box.
                Assert.Equal(7, Browser(form)[0].Nodes.Count);
                // Eye is the only camera, so the list holds one entry.
                Assert.Equal(1, Find<ComboBox>(form, "comboBoxCameras").Items.Count);
            });
        }

        [Fact]
        public void Load_ReadsASceneWhoseMaterialLibraryIsEmpty()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = NewScene();
                Create(form, "Skybox", "Sky", "0 : 0 : 0");
                Create(form, "Camera", "Eye", "0 : -5 : 1");
                List<string> saved = Describe(form.Scene);
                // The copy's name contains a space, so loading also goes through such a path.
                string file = Path.Combine(Dir, "nomaterials.vsb"), copy = Path.Combine(Dir, "nomaterials copy.vsb");
                File.Delete(file);
                FileName(form, "saveFileDialogScene", file);
                using (Answer("Save"))
                    Click(form, "saveAsToolStripMenuItem");
                // As written when no material is used by two nodes, into a copy of the file.
                File.WriteAllText(copy, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(file),
                    "<MaterialLibrary version=\"1.0\">.*</MaterialLibrary>", "<MaterialLibrary version=\"1.0\" />",
                    System.Text.RegularExpressions.RegexOptions.Singleline));

                // The copy was written with Singleline, so the greedy .* crossed line breaks and
                // replaced everything from the library's opening tag to its closing tag with one
                // empty self-closed element.
                FileName(form, "openFileDialogScene", copy);
                using (Answer("Yes", "Open"))
                    Click(form, "loadSceneToolStripMenuItem");

                Assert.Equal(saved, Describe(form.Scene));
                // The scene takes the name of the file it was loaded from, here the copy.
                Assert.Equal(copy, form.Scene.FileName);
            });
        }

        [Fact]
        public void Reload_ForgetsTheChangesSinceTheLastSave()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = NewScene();
                Create(form, "Light", "Lamp", "0 : 0 : 5");
                // With no file name yet there is nothing to reload, and a message answered with OK
                // leaves the scene as it was.
                using (Answer("OK"))
                    Click(form, "reloadToolStripMenuItem");
                Assert.NotNull(form.Scene["Lamp"]);

                string file = Path.Combine(Dir, "reload.vsb");
                File.Delete(file);
                FileName(form, "saveFileDialogScene", file);
                using (Answer("Save"))
                    Click(form, "saveAsToolStripMenuItem");
                List<string> saved = Describe(form.Scene);
                // The renderer's light count before reloading; reloading must not leave the Lamp's
                // light registered twice.
                int lights = VisimEngine.Instance.Renderer.LightMan.GetAllKeys().Length;
                // Moving the lamp and adding Ball are changes that were never saved.
                form.Scene["Lamp"].Trans.Position = new Vector3(9, 9, 9);
                Create(form, "Sphere", "Ball", "1 : 2 : 3");

                // Yes confirms that the unsaved changes are dropped.
                using (Answer("Yes"))
                    Click(form, "reloadToolStripMenuItem");

                Assert.Equal(saved, Describe(form.Scene));
                Assert.Null(form.SelectedNode);
                Assert.Equal(1, Browser(form)[0].Nodes.Count);
                Assert.Equal(lights, VisimEngine.Instance.Renderer.LightMan.GetAllKeys().Length);
            });
        }

        [Fact]
        public void Import_AddsTheModelWithItsMaterialsTextureAndUVs()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = NewScene();
                Node model = Import(form, WriteModel("tex"));

                ImportedNode imported = Assert.IsType<ImportedNode>(model);
                Assert.Equal("obj", imported.FileFormat);
                // Each usemtl group becomes its own child geometry node, so the two-material
                // square gives two blocks.
                List<GeometryNode> blocks = model.Cast<GeometryNode>().ToList();
                Assert.Equal(2, blocks.Count);
                IRenderMaterial skin = blocks.Select(b => b.Material).Single(m => m.Name == "skin");
                Assert.True(skin.HasTextureElement(MaterialElement.Diffuse));
                IRenderMaterial paint = blocks.Select(b => b.Material).Single(m => m.Name == "paint");
                Assert.Equal(new ColorByte(0, 0, 255), paint.GetColorElement(MaterialElement.Diffuse));
                Assert.Equal("tex", Browser(form)[0].Nodes[0].Text);

                GeometryNode block = blocks.Single(b => b.Material == skin);
                block.CreateMesh();
                IVertexBuffer verts = block.RenderMesh.Vertices;
                // UV (1,0) belongs to corner 2 and (1,1) to corner 3, both in the skin triangle f
                // 1/1/1 2/2/1 3/3/1, so finding them shows the vt lines were used.
                List<Vector2> uvs = Enumerable.Range(0, verts.Count)
                    .Select(i => verts.ReadElement(i).TexCoord2).ToList();
                Assert.Contains(new Vector2(1, 0), uvs);
                Assert.Contains(new Vector2(1, 1), uvs);

                // A quad of positions alone, and a material whose texture file isn't there.
                string bare = Path.Combine(Dir, "model", "bare.obj");
                // A face of four bare vertex indices, with no vt or vn and no texture file beside
                // the library.
                File.WriteAllLines(bare, new[] { "mtllib bare.mtl", "v 0 0 0", "v 1 0 0", "v 1 1 0", "v 0 1 0", "usemtl gone", "f 1 2 3 4" });
                File.WriteAllLines(Path.Combine(Dir, "model", "bare.mtl"), new[] { "newmtl gone", "Kd 0 1 0", "Ns 40", "map_Kd gone.png" });
                GeometryNode plain = Assert.IsType<GeometryNode>(Assert.Single(Import(form, bare)));
                // gone.png is missing, so the material has no texture but keeps Kd 0 1 0, read as
                // ColorByte(0, 255, 0).
                Assert.False(plain.Material.HasTextureElement(MaterialElement.Diffuse));
                Assert.Equal(new ColorByte(0, 255, 0), plain.Material.GetColorElement(MaterialElement.Diffuse));
                // Shininess isn't reachable from the material's interface, so its non-public
                // ColorValues field is read to check that Ns 40 arrived.
                FieldInfo colours = plain.Material.GetType().GetField("ColorValues", BindingFlags.Instance | BindingFlags.NonPublic);
                Assert.Equal(40f, ((StandardColorValues)colours.GetValue(plain.Material)).Shininess);
                plain.CreateMesh();
                // Split into two triangles, each corner its own vertex.
                Assert.Equal(6, plain.RenderMesh.Vertices.Count);
                // With no vn line, the last vertex still gets +Z, the cross product of the edges
                // (1,0,0) × (1,1,0) = (0,0,1) for corners taken counter-clockwise in the z = 0
                // plane.
                Assert.Equal(Vector3.UnitZ, plain.RenderMesh.Vertices.ReadElement(5).Normal);

                // No material line at all: the default material.
                string triangle = Path.Combine(Dir, "model", "triangle.obj");
                // No mtllib or usemtl line, so the single geometry node takes the material named
                // "default".
                File.WriteAllLines(triangle, new[] { "v 0 0 0", "v 1 0 0", "v 0 1 0", "f 1 3 2" });
                Assert.Equal("default", Assert.IsType<GeometryNode>(Assert.Single(Import(form, triangle))).Material.Name);
            });
        }

        [Fact]
        public void ImportSettings_ApplyToTheNextImportOnlyOnOK()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = NewScene();
                // NodeFactory.Settings is static, so it is kept and restored in finally to leave
                // later tests at the default scale.
                NodeImportSettings keep = NodeFactory.Settings;
                try
                {
                    // Edits the import settings dialog's own Settings object before any button is
                    // pressed, so Cancel and OK decide whether the edit is kept.
                    Func<Form, bool> scale3 = f =>
                    {
                        ImportModelSettings d = f as ImportModelSettings;
                        if (d == null) return false;
                        d.Settings.DefaultScale = 3;
                        return true;
                    };
                    using (Answer(scale3, Press("Cancel")))
                        Click(form, "importSettingsToolStripMenuItem");
                    // Cancel threw the edit away, so the scale is still 1.
                    Assert.Equal(1, NodeFactory.Settings.DefaultScale);

                    using (Answer(scale3, Press("OK")))
                        Click(form, "importSettingsToolStripMenuItem");
                    // OK applied it, so the next import uses scale 3.
                    Assert.Equal(3, NodeFactory.Settings.DefaultScale);

                    RenderableNode model = (RenderableNode)Import(form, WriteModel("big"));
                    VisiMath.Geometry.AABox box = (VisiMath.Geometry.AABox)model.BoundingObject;
                    // The unit square scaled by 3 reaches (3, 3, 0) in its bounding box; z stays 0
                    // because the model is flat.
                    Assert.Equal(new Vector3(3, 3, 0), box.Maximum);
                }
                finally
                {
                    NodeFactory.Settings = keep;
                }
            });
        }

        [Fact]
        public void Quit_ClosesTheEditorOnlyWhenConfirmed()
        {
            Ui.Run(() =>
            {
                MainBuilderForm form = NewScene();
                // IsDisposed shows whether the editor closed: after No it is still open.
                using (Answer("No"))
                    Click(form, "quitToolStripMenuItem");
                Assert.False(form.IsDisposed);

                using (Answer("Yes"))
                    Click(form, "quitToolStripMenuItem");
                // After Yes the editor window is closed and disposed.
                Assert.True(form.IsDisposed);
            });
        }
    }
}
