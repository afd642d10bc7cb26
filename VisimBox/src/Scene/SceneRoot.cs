/*
 * Serves as the root node of a scene, holding scene metadata, a main camera and a physical scene.
 * Nodes added or removed anywhere below the root arrive through OnNodeAdded and OnNodeRemoved, and
 * their whole subtrees are scanned so that rigid bodies and static collisions are registered with
 * or removed from the physical scene. TimeTick advances the children first and then the physics.
 * LoadScene and SaveScene read and write a VisimBoxScene XML document holding the material library
 * followed by this node's own XML. The overrides of WriteInternalData and ReadInternalData add the
 * metadata fields to the base node serialization.
 */
using System;
using System.IO;
using System.Xml;

using VisimBox.Renderer;
using VisimBox.Physics;


namespace VisimBox.Scene
{
    /// <summary>
    /// Container class for managing loaded scene data
    /// </summary>
    public class SceneRoot : Node
    {

        #region Constructors ==================================================

        public SceneRoot()
        {
            // Both dates start at the same moment; the XmlReader constructor sets neither, so
            // their values come from the file.
            _LastUpdate = CreationDate = DateTime.Now;
        }
        public SceneRoot(XmlReader reader)
            : base(reader)
        {
        }
        #endregion
        #region public properties =============================================

        protected DateTime _LastUpdate;

        /// <summary>
        /// File to be saved / reloaded from
        /// </summary>
        [System.ComponentModel.Description("File to be saved / reloaded from"),
        System.ComponentModel.Category("Scene data")]
        public string FileName { get; set; }

        /// <summary>
        /// Name of the scene
        /// </summary>
        [System.ComponentModel.Category("Scene data"),
        System.ComponentModel.Description("Name of the scene")]
        public string SceneName { get; set; }

        /// <summary>
        /// Author of the scene
        /// </summary>
        [System.ComponentModel.Description("Author of the scene"),
        System.ComponentModel.Category("Scene data")]
        public string Author { get; set; }

        /// <summary>
        /// Version text
        /// </summary>
        [System.ComponentModel.Category("Scene data"),
        System.ComponentModel.Description("Version text")]
        public string Version { get; set; }

        /// <summary>
        /// Date of creation
        /// </summary>
        [System.ComponentModel.Description("Date of creation"),
        System.ComponentModel.Category("Scene data")]
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Last time save
        /// </summary>
        [System.ComponentModel.Description("Last time save"),
        System.ComponentModel.Category("Scene data")]
        public DateTime LastUpdate { get { return _LastUpdate; } }

        


        /// <summary>
        /// Main camera of the scene
        /// </summary>
        [System.ComponentModel.Category("Scene data"),
        System.ComponentModel.Description("Main camera of the scene")]
        public ICamera MainCamera { get; set; }



        /// <summary>
        /// Clear builds a replacement with these same constructor arguments, so the two places must
        /// be kept identical.
        /// </summary>
        private PhysicalScene _PhysScene = new PhysicalScene(20, 100, 200, 4) { CalculateIterations = true };
        /// <summary>
        /// Physical scene associated to scene
        /// </summary>
        [System.ComponentModel.Description("Physical scene associated to scene"),
        System.ComponentModel.Category("Scene data"),
        System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
        public PhysicalScene PhysScene { get { return _PhysScene; } }

        #endregion

        #region override functions =========================================
        public override RenderFlags DefaultRenderFlags
        {
            get
            {
                // The root enables every render flag, whatever its subclasses might otherwise
                // default to.
                return RenderFlags.All;
            }
        }
        #endregion
        #region Scene management functions
        /// <summary>
        /// Renders scene as seen from currently given
        /// </summary>
        public void RenderScene(RendererEventArgs args)
        {
            args.RC.RenderNodes(this);
        }

        
        /// <summary>
        /// Delegates to the physical scene, so only bodies and static collisions registered there
        /// can take part in the check.
        /// </summary>
        public bool CheckPhysicalCollision(RigidBody node)
        {
            return _PhysScene.CheckRigidBodyCollision(node);
        }

        #region Children events
        /// <summary>
        /// Every AddNode reports here, on this root or deeper in the tree, so the added child gets
        /// checked for destination.
        /// </summary>
        public override void OnNodeAdded(Node tonode, Node newchild)
        {
            // The base handler runs first; the added child is then scanned together with all of
            // its descendants, because a whole subtree can arrive in a single add.
            base.OnNodeAdded(tonode, newchild);
            CheckNodeAdded(newchild);
        }
        public override void OnNodeRemoved(Node fromnode, Node removed)
        {
            base.OnNodeRemoved(fromnode, removed);
            CheckNodeRemoved(removed);
        }
        /// <summary>
        /// Recurses through the removed subtree; unlike CheckNodeAdded, it unregisters every
        /// RigidBody regardless of AutoRegister.
        /// </summary>
        protected void CheckNodeRemoved(Node newnode)
        {
            RigidBody body = newnode as RigidBody;
            if (body != null) PhysScene.UnregisterBody(body);
            StaticCollision col = newnode as StaticCollision;
            if (col != null) PhysScene.UnRegisterStaticCol(col);
            foreach (Node subnode in newnode)
            {
                CheckNodeRemoved(subnode);
            }
        }
        protected void CheckNodeAdded(Node newnode)
        {
            RigidBody body = newnode as RigidBody;
            // A body whose owner registers it in its own physical scene is left to the owner.
            if (body != null && body.AutoRegister) PhysScene.RegisterBody(body);
            StaticCollision col = newnode as StaticCollision;
            if (col != null) PhysScene.RegisterStaticCol(col);
            foreach (Node subnode in newnode)
            {
                CheckNodeAdded(subnode);
            }
        }
        #endregion
        /// <summary>
        /// Time-Tick scene and notify all the children about passed interval
        /// </summary>
        public override bool TimeTick(double time)
        {
            // The base result is ignored and true is always returned; StartFrame is called before
            // each physics step.
            base.TimeTick(time);
            PhysScene.StartFrame();
            PhysScene.TimeTick((float)time);
            return true;
        }
        #endregion

        #region Loading / Saving functions

        /// <summary>
        /// Physics registrations are dropped all at once by clearing and replacing the physical
        /// scene rather than node by node; MainCamera, FileName and the metadata are left as they
        /// were.
        /// </summary>
        public void Clear()
        {
            this._children.Clear();
            _PhysScene.Clear();
            _PhysScene = new PhysicalScene(20, 100, 200, 4) { CalculateIterations = true };
        }

        /// <summary>
        /// Only the VSB format is accepted, and any other format throws. The scene is cleared
        /// before the file is opened, so a failed open still leaves the scene empty and returns
        /// false.
        /// </summary>
        public bool LoadScene(string filename, string Format = "VSB")
        {
            if (Format != "VSB") throw new ArgumentException("Load scene: Other format then VSB not implemented!");
            Clear();

            TextReader sr;
            try { sr = new StreamReader(filename); }
            catch
            {
                Console.DebugLine("Load scene failed, cannot load file " + filename);
                return false;
            }
            FileName = filename;
            XmlTextReader reader = new XmlTextReader(sr);
            // With no resolver, external resources referenced by the document are not fetched.
            reader.XmlResolver = null;
            reader.Read();
            bool created = true;
            // IsStartElement moves past the XML declaration and whitespace to the first element,
            // which must be VisimBoxScene or the load returns false.
            if (reader.IsStartElement("VisimBoxScene"))
            {
                // Reads every node to the end of the document. Unknown elements are only logged
                // and not skipped, so their child elements are also checked against the names
                // below.
                while (reader.Read())
                {
                    if (reader.IsStartElement())
                    {
                        switch (reader.Name)
                        {
                            case "MaterialLibrary":
                                Singleton<VisimEngine>.Instance.Renderer.MaterialMan.LoadLibrary(reader, true);
                                break;
                            case "SceneRoot":
                                // ReadXml can restore a FileName stored in the file, so it is set
                                // again right after to the path actually loaded.
                                this.ReadXml(reader);
                                FileName = filename;
                                break;
                            case "VisimBoxScene":
                                continue;
                            default:
                                Console.DebugLine("Ignored - Unknown type of root data " + reader.Name + " in file " + filename);
                                break;
                        }
                    }
                }
            }
            else
            {
                Console.DebugLine("Not a VisimBoxScene!");
                created = false;
            }
            reader.Close();
            sr.Close();
            // True as soon as the root element matched, even if the file held no SceneRoot.
            return created;
        }


        /// <summary>
        /// With FileName null, the StreamReader constructor throws, the catch returns false, and
        /// the scene has already been cleared.
        /// </summary>
        public bool ReloadScene()
        {
            return this.LoadScene(FileName);
        }


        public bool SaveScene()
        {
            return SaveScene(FileName);
        }

        public bool SaveScene(string filename, string Format = "VSB")
        {
            if (Format != "VSB") throw new ArgumentException("Scene Save: Other format then VSB not implemented!");

            // For example, SaveScene(null) with FileName unset saves to Visimbox.VSB;
            // SaveScene("a.VSB") also updates FileName; SaveScene(null) with FileName set keeps
            // it.
            if (filename == null && FileName == null) FileName = "Visimbox.VSB";
            else if (filename != null) FileName = filename;

            TextWriter sw;
            try
            {
                sw = new StreamWriter(FileName);
            }
            catch
            {
                Console.WriteLine("Save scene failed, can't create file " + FileName +"!");
                return false;
            }
            // Set before writing so the LastUpdate stored in the file matches this save.
            _LastUpdate = DateTime.Now;
            XmlTextWriter writer = new XmlTextWriter(sw);
            writer.WriteStartDocument();
            writer.Formatting = Formatting.Indented;
            writer.WriteStartElement("VisimBoxScene");
            // The library is written before the scene node, so LoadScene meets and loads
            // MaterialLibrary before it reads SceneRoot.
            Singleton<VisimEngine>.Instance.Renderer.MaterialMan.SaveLibrary(writer, false);
            // Uses the runtime type name: for SceneRoot this gives the SceneRoot element that
            // LoadScene looks for, but a subclass would write its own name, which LoadScene logs
            // as unknown.
            writer.WriteStartElement(this.GetType().Name);
            WriteXml(writer);
            writer.WriteEndElement();

            writer.WriteEndElement();
            writer.WriteEndDocument();
            Console.WriteLine("Scene saved");
            sw.Close();
            return true;
        }

#endregion

#region XML Reader / writer implementation
        public override void WriteInternalData(XmlWriter writer)
        {
            base.WriteInternalData(writer);
            // FileName is written unconditionally, unlike the three optional strings that follow.
            writer.WriteElementString("FileName", FileName);
            if (SceneName != null) writer.WriteElementString("SceneName", SceneName);
            if (Author != null) writer.WriteElementString("Author", Author);
            if (Version != null) writer.WriteElementString("Version", Version);
            // Dates are formatted with XMLHelper.CF, the same format ReadInternalData parses with,
            // so the two must stay the same.
            writer.WriteElementString("CreationDate", CreationDate.ToString(VisiMath.XMLHelper.CF));
            writer.WriteElementString("LastUpdate", LastUpdate.ToString(VisiMath.XMLHelper.CF));
        }

        public override Node CreateCopy()
        {
            Console.DebugLine("Cannot create whole copy of the scene!");
            // A scene cannot be copied, so callers of CreateCopy on a root receive null.
            return null;
        }

        public override bool ReadInternalData(XmlReader reader)
        {
            // The base gets the first chance at each element, so an element name it handles never
            // reaches the cases below.
            if (base.ReadInternalData(reader))
                return true;
            else
            {
                switch (reader.Name)
                {
                    case "FileName":
                        FileName = reader.ReadString();
                        break;
                    case "SceneName":
                        SceneName = reader.ReadString();
                        break;
                    case "Author":
                        Author = reader.ReadString();
                        break;
                    case "Version":
                        Version = reader.ReadString();
                        break;
                    case "CreationDate":
                        CreationDate = Convert.ToDateTime(reader.ReadString(), VisiMath.XMLHelper.CF);
                        break;
                    case "LastUpdate":
                        _LastUpdate = Convert.ToDateTime(reader.ReadString(), VisiMath.XMLHelper.CF);
                        break;
                    default:
                        // Returning false tells the caller this element was not consumed here.
                        return false;
                }
                return true;
            }
        }
#endregion
    }
}
