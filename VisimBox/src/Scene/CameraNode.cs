/*
 * Scene node whose transformation object is the camera itself, so moving the node moves the view.
 * Every constructor ends in SetUp. SetUp marks the node visible, gives it a unit bounding sphere,
 * and takes a shared debug material and debug mesh from the engine's managers, creating them by
 * name the first time and registering the node as their consumer. The debug mesh is drawn for
 * other views but skipped when rendering through this camera, and the main camera cannot be
 * picked. Reading recognises camera elements by their type attribute. The node clears or swaps its
 * debug resources when the managers dispose of or replace them.
 */
using System;
using VisimBox.Renderer;
using System.Xml;
using VisimBox.Resources;
using VisiMath.Geometry;
using VisiMath;
using VisimBox.Renderer.RenderObjects;
using System.ComponentModel;

namespace VisimBox.Scene
{
    public class CameraNode : RenderableNode, IResourceConsumer
    {
        
        [Category("Camera data")]
        [Description("Camera object in the node (note, also used for normal transformation)")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ICamera Camera
        {
            // Null when Trans holds a transformation that is not an ICamera.
            get { return Trans as ICamera; }
        }
                
        public override RenderFlags DefaultRenderFlags
        {
            get
            {
                return RenderFlags.Camera;
            }
        }


        public CameraNode(XmlReader reader)
            : base(reader)
        {
            // SetUp runs after the base constructor has read the XML.
            SetUp();
        }

        public CameraNode() { SetUp(); }

        public CameraNode(ICamera camera)
        {
            Trans = camera;            
            SetUp();
        }

        private Mesh DebugMesh;
        private IRenderMaterial DebugMaterial;

        /// <summary>
        /// Requires the engine singleton, its renderer and both managers to exist, since they are
        /// read without checks. The null checks stop a repeated call from taking a second
        /// reference.
        /// </summary>
        protected void SetUp()
        {
            Visible = true;
            base.BoundingObject = new Sphere(new Vector3(), 1f);
            if (DebugMaterial == null)
            {
                MaterialManager man = Singleton<VisimEngine>.Instance.Renderer.MaterialMan;
                // The material and mesh are shared by name across camera nodes, and only the first
                // camera creates them.
                if (man.Contains("CameraDebugMaterial"))
                {
                    DebugMaterial = man["CameraDebugMaterial"];
                }
                else
                {
                    StandardColorValues vals = StandardColorValues.Default();
                    DebugMaterial = man.Add("CameraDebugMaterial", ref vals);
                }
                DebugMaterial.AddReference(this);
            }

            if (DebugMesh == null)
            {
                MeshManager man = Singleton<VisimEngine>.Instance.Renderer.MeshMan;
                if (man.Contains("CameraDebugObject"))
                {
                    DebugMesh = man["CameraDebugObject"];
                }
                else
                {
                    // The debug shape is a box joined with a pyramid into one indexed mesh, stored
                    // once in the mesh manager.
                    IndexedMeshBuilder<NormalVertex> debuggeo = new IndexedMeshBuilder<NormalVertex>(40);
                    IndexedMesh box = GeoFactory.CreateBox<NormalVertex>( new Vector3(),1,1,0.5f);
                    debuggeo.Add(box);
                    Pyramid pyr = new Pyramid(typeof(NormalVertex), new Vector3(1,0,0), new Vector3(0.2f,0,0), 0.8f, 0.8f);
                    debuggeo.Add(pyr);

                    DebugMesh = man.Add(debuggeo.GetMesh(), "CameraDebugObject", 1f);
                }
                // Registering as a consumer means the node hears through ResourceDisposing and
                // ResourceReplaced when the shared mesh is disposed or swapped.
                DebugMesh.AddReference(this);
            }
        }

        public override void CreateRenderBuffer()
        {
            base.CreateRenderBuffer();            
            // The material is attached only after the base has built the render buffer, because
            // BufferedItem is used directly.
            base.BufferedItem.Material = DebugMaterial;
        }

        public override void OnRender(RendererEventArgs args)
        {
            if (args.Camera == this.Camera) return; // automatic visiblity skip, cannot be in the camera view
            base.OnRender(args);
        }

        override public void RenderGeometry(RendererEventArgs args)
        {

            if (DebugMesh != null)
                DebugMesh.Render(args.RC);            
        }


        protected override bool PickNodeInternal(ref VisimBox.Scene.NodeIntersectionInfo intersinfo)
        {
            // Whichever camera is currently the main view is never pickable; other cameras use the
            // base picking.
            if (Singleton<VisimEngine>.Instance.Renderer.MainContext.MainCamera == Camera) return false;
            return base.PickNodeInternal(ref intersinfo);
        }

        #region WriteRead
        override public void WriteInternalData(XmlWriter writer)
        {
            base.WriteInternalData(writer);
            // A node whose transformation is not a camera writes no Camera element.
            if (Camera == null) return;
            writer.WriteStartElement("Camera");
            Camera.WriteXml(writer);
            writer.WriteEndElement();
        }

        override protected void CopyData(Node targetNode)
        {
            base.CopyData(targetNode);
        }

        override public bool ReadInternalData(XmlReader reader)
        {
           
            // The node's Transformation element holds the camera too, under a camera type name
            // that TransformationFactory does not know, so it is read here like Camera.
            if (reader.Name == "Camera" || reader.Name == "Transformation")
            {
                // The type attribute picks the camera class, and that class reads the rest of the
                // element itself.
                string str = reader["type"];
                switch (str)
                {
                    case "QCamera":
                        StandardCamera cam = new StandardCamera();
                        cam.ReadXml(reader);
                        Trans = cam;
                        break;
                    case "FPSCamera":
                        FPSCamera fpscam = new FPSCamera();
                        fpscam.ReadXml(reader);
                        Trans = fpscam;
                        break;
                    default:
                        // An unknown type skips the whole element and still returns true, so it
                        // counts as handled and Trans keeps its previous value.
                        reader.Skip();
                        Console.DebugLine("Unknown type of camera " + str);
                        return true;
                }
                return true;
            }

            return base.ReadInternalData(reader);
        }
        #endregion

        #region IResourceConsumer Members
        public void ResourceDisposing(IResource resource)
        {
            // Cleared by kind, not identity: any material or mesh reported as disposing drops the
            // matching field.
            if (resource is IRenderMaterial)
                DebugMaterial = null;
            if (resource is Mesh)
                DebugMesh = null;
        }

        public bool ResourceReplaced(IResource original, IResource newresource)
        {
            // The material is matched by identity. A replacement that is not an IRenderMaterial
            // leaves the field null but still reports success.
            if (original is IRenderMaterial && original as IRenderMaterial == DebugMaterial)
            {
                DebugMaterial = newresource as IRenderMaterial;
                return true;
            }
            else if (original as Mesh == DebugMesh)
            {
                DebugMesh = newresource as Mesh;
                return true;
            }
            else return false;
        }
        #endregion

    }
}
