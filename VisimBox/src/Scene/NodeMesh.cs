/*
 * Scene node that draws a shared render mesh with a material, taking references on both through
 * AddReference and releasing them with RemoveReference in the Material setter, Dispose and XML
 * reading. As a resource consumer it drops a mesh or material that is being disposed, and it swaps
 * in a replacement of the same kind. The material is also passed to the node's BufferedItem
 * whenever that exists. XML reading and writing cover only the material, by name.
 */
using System;
using System.Xml;
using VisimBox.Resources;
using System.ComponentModel;
using VisimBox.Renderer.RenderObjects;
using VisimBox.Renderer;

namespace VisimBox.Scene
{
    /// <summary>
    /// object that stores rendermesh and has your standard coolisions and etc
    /// </summary>
    public class NodeMesh : RenderableNode, IResourceConsumer
    {
        /// <summary>
        /// rendering mesh
        /// </summary>
        protected Mesh _RenderMesh;

        /// <summary>
        /// rendering mesh material
        /// at this moment is only render manager reponsible for releasing material - OnDisposing is not called
        /// </summary>
        protected IRenderMaterial _Material = null;

        private bool _ForceSaveMesh = false;
        /// <summary>
        /// if true, will force saving of the mesh geometry to XML
        /// </summary>
        [Category("Settings")]
        [Description("if true, will force saving of the mesh geometry to XML")]
        public bool ForceSaveMesh
        {
            get { return _ForceSaveMesh; }
            set { _ForceSaveMesh = value; }
        }   

        /// <summary>
        /// rendering mesh
        /// </summary>
        [Category("Rendering data")]
        [Description("Rendering mesh")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public Mesh RenderMesh
        {
            get { return _RenderMesh; }
        }
        /// <summary>
        /// rendering mesh material  
        /// </summary>
        [Category("Rendering data")]
        [Description("Rendering material")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public IRenderMaterial Material
        {
            get { return _Material; }
            // Moves the reference from the old material to the new one; null is allowed and just
            // clears it. The BufferedItem, if created, is updated so rendering picks up the
            // change.
            set 
            {
                if (_Material != null)
                {
                    _Material.RemoveReference(this);
                }
                _Material = value;
                if (_Material != null)
                    _Material.AddReference(this);
                if (BufferedItem != null)
                    BufferedItem.Material = _Material;
            }
        }

        public override RenderFlags DefaultRenderFlags
        {
            get { return RenderFlags.Normal; }
        }

        protected NodeMesh() { }

        /// <summary>
        /// Construct from xml
        /// </summary>
        /// <param name="reader">XML reader</param>
        public NodeMesh(XmlReader reader)
            : base(reader)
        {            
        }

        /// <summary>
        /// Basic constructor
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="rendermesh"></param>
        /// <param name="mat"></param>
        public NodeMesh(Node parent, Mesh rendermesh,IRenderMaterial mat)
            : base(parent)
        {
            // A node built from an in-memory mesh starts unsaved; the OBJ importer then overrides
            // this with whether its holder is an ImportedNode.
            DontSave = true;
            _RenderMesh = rendermesh;
            if(rendermesh != null)
                rendermesh.AddReference(this);
            _Material = mat;
            if(mat != null)
                mat.AddReference(this);
        }

        /// <summary>
        /// basic constructor
        /// adds no parent
        /// </summary>
        public NodeMesh(Mesh rendermesh, IRenderMaterial mat)
            : this(null,rendermesh,mat)
        {
        }

        /// <summary>
        /// Draws nothing once the mesh is gone, for example after ResourceDisposing cleared it.
        /// </summary>
        public override void RenderGeometry(RendererEventArgs args)
        {
            if (_RenderMesh != null)
                _RenderMesh.Render(args.RC);
        }

        /// <summary>
        /// After the base call, the buffered item gets this node's material; the setter and the
        /// consumer callbacks keep it in step afterwards.
        /// </summary>
        public override void CreateRenderBuffer()
        {
            base.CreateRenderBuffer();
            BufferedItem.Material = _Material;
        }
        /// <summary>
        /// Releases this node's references to the mesh and material and clears the fields, so a
        /// second Dispose finds nothing to release.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (_RenderMesh != null)
            {
                _RenderMesh.RemoveReference(this);
                _RenderMesh = null;
            }
            if (_Material != null)
            {
                _Material.RemoveReference(this);
                _Material = null;
            }
        }

        #region res consumer
        /// <summary>
        /// Called for a resource being disposed. The matching field is cleared without
        /// RemoveReference, and a lost material is also removed from BufferedItem. Resources that
        /// match neither field are ignored.
        /// </summary>
        public void ResourceDisposing(IResource resource)
        {
            if (resource is IRenderMaterial && (resource as IRenderMaterial) == _Material)
            {
                if (_Material != null)
                {
                    if (BufferedItem != null)
                    {
                        BufferedItem.Material = null;
                    }
                    Console.DebugLine("Renderable Node lost it's material!");
                    _Material = null;
                }
            }
            if (resource is Mesh && (resource as Mesh) == _RenderMesh)
            {
                if (_RenderMesh != null)
                {
                    _RenderMesh = null;
                    Console.DebugLine("Renderable Node lost it's rendermesh!");
                }
            }
        }

        /// <summary>
        /// Returns true only when original is the held material or mesh and newresource is of the
        /// same kind; otherwise the field keeps its value and false is returned.
        /// </summary>
        public bool ResourceReplaced(IResource original, IResource newresource)
        {
            if (original is IRenderMaterial && (original as IRenderMaterial) == _Material)
            {
                IRenderMaterial newmat = newresource as IRenderMaterial;
                if (newmat != null)
                {
                    _Material = newmat;
                    // BufferedItem may not exist yet, as in ResourceDisposing.
                    if (BufferedItem != null)
                        BufferedItem.Material = newmat;
                    return true;
                }
                return false;
            }
            if (original is Mesh && (original as Mesh) == _RenderMesh)
            {
                Mesh newmat = newresource as Mesh;
                if (newmat != null)
                {
                    _RenderMesh = newmat;
                    return true;
                }
                return false;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// The base class gets the element first; only a RenderMaterial element is handled here,
        /// and any other element returns false.
        /// </summary>
        public override bool ReadInternalData(XmlReader reader)
        {
            if (base.ReadInternalData(reader))
                return true;
            switch (reader.Name)
            {
                case "RenderMaterial":
                    {
                        // The old material's reference is dropped before the lookup, and the new
                        // one gains one. An id the material manager lacks falls back to "default".
                        string matname = reader["id"];
                        if (_Material != null)
                            _Material.RemoveReference(this);
                        MaterialManager matman = Singleton<VisimEngine>.Instance.Renderer.MaterialMan;
                        if (matman.Contains(matname))
                            _Material = matman[matname];
                        else
                        {
                            _Material = matman["default"];
                            Console.DebugLine("RenderableNode import - material manager" +
                                " doesn't contain requested material, using default!");
                        }
                        _Material.AddReference(this);
                    }
                    break;
                default:
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Always writes a RenderMaterial element, so reading it back resolves either the stored
        /// name or "default" for a node without a material.
        /// </summary>
        public override void WriteInternalData(XmlWriter writer)
        {
            base.WriteInternalData(writer);
            writer.WriteStartElement("RenderMaterial");
            if (_Material != null)
            {
                writer.WriteAttributeString("id", _Material.Name);
            }
            else
                writer.WriteAttributeString("id", "default");
            writer.WriteEndElement();
        }

        /// <summary>
        /// The target shares this node's mesh and material objects and is counted as one more
        /// reference on each; a null mesh or material leaves the target's field as it was.
        /// </summary>
        protected override void CopyData(Node targetNode)
        {
            base.CopyData(targetNode);
            NodeMesh target = targetNode as NodeMesh;
            if (target == null)
            {
                Console.DebugLine(FullName + " asked to do copy to different node type!");
                return;
            }
            if (_RenderMesh != null)
            {
                target._RenderMesh = _RenderMesh;
                _RenderMesh.AddReference(target);
            }
            if (_Material != null)
            {
                target._Material = _Material;
                _Material.AddReference(target);
            }
        }
    }
}
