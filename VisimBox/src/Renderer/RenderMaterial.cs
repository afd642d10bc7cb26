/*
 * Abstract base for materials that keeps the name, file name, description, alpha flag and material
 * type, and tracks the consumers that reference the material. Activate raises Activating and then
 * calls the subclass's OnActivate. Dispose notifies every non-null consumer through
 * ResourceDisposing and empties the list. ReplaceReferences asks each consumer to switch to
 * another material and moves the ones that agree. Colors, textures, XML and copying are left to
 * subclasses.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using VisimBox.Resources;

using VisiMath;

namespace VisimBox.Renderer
{
    /// <summary>
    /// Materials contain information about surface colors and textures. Physical
    /// properties are currently not part of the renderer object model.
    /// </summary>
    public abstract class RenderMaterial : IRenderMaterial
    {
        #region Variables
        protected string _name;
        protected string _filename;
        protected string _description;

        protected bool _alpha;
        protected RenderMaterialType _materialType;
        #endregion


        #region Writing - Needs to be implemented by each material
        public abstract void OnActivate(RendererEventArgs args);
        public abstract bool HasColorElement(MaterialElement element);
        public abstract bool HasTextureElement(MaterialElement element);
        public abstract ColorByte GetColorElement(MaterialElement element);
        public abstract Texture GetTextureElement(MaterialElement element);
        public abstract void SetColorElement(MaterialElement element, ColorByte color);
        public abstract void SetTextureElement(MaterialElement element, Texture tex);
        public abstract IRenderMaterial CreateCopy(string newname);
        #endregion

        #region Reading
        public abstract void ReadXml(XmlReader reader);
        #endregion

        #region Writing
        public abstract void WriteXml(XmlWriter writer);
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves the name null and the type at its default, Colored, which is the first
        /// RenderMaterialType member.
        /// </summary>
        protected RenderMaterial()
        {

        }
        protected RenderMaterial(string name, RenderMaterialType type)
        {
            _name = name;
            _materialType = type;
        }
        #endregion

        #region Resource Behaviour

        public virtual bool AlwaysStay { get; set; }
        public ResourceType ResourceType
        {
            // Every material reports the Material resource type and Dynamic usage.
            get { return ResourceType.Material; }
        }

        public ResourceUsage Usage
        {
            get { return ResourceUsage.Dynamic; }
        }

        #region ISystemCoupling
        /// <summary>
        /// Disposes this material and notifies all consumers about it.
        /// </summary>
        public virtual void Dispose()
        {
            DisposeConsumers();
        }
        #endregion


        #region Resource Behaviour
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string FileName
        {
            get { return _filename; }
            set { _filename = value; }
        }
       

        /// <summary>
        /// Counts list entries, so null entries and a consumer added twice are included.
        /// </summary>
        public int References
        {
            get { return Consumers.Count; }
        }
        public int NullReferences
        {
            get
            {
                int rc = 0;
                for (int i = 0; i < Consumers.Count; i++)
                {
                    if (Consumers[i] == null)
                        rc++;
                }
                return rc;
            }
        }

        protected List<IResourceConsumer> Consumers = new List<IResourceConsumer>();
        /// <summary>
        /// There is no duplicate or null check: adding the same consumer twice makes two entries,
        /// and RemoveReference takes out only the first one.
        /// </summary>
        public virtual void AddReference(IResourceConsumer consumer)
        {
            Consumers.Add(consumer);
        }
        public virtual void RemoveReference(IResourceConsumer consumer)
        {
            Consumers.Remove(consumer);
        }
        public virtual bool ReplaceReferences(IResource newresource)
        {
            // A newresource that is not an IRenderMaterial, including null, is rejected before any
            // consumer is asked, and no references change.
            if (newresource as IRenderMaterial == null)
                return false;
            bool rc = true;
            // Walking backwards keeps the indices still to visit valid while RemoveReference
            // shrinks the list. With three consumers where only the second refuses, two move to
            // newresource, the refusing one stays here, and the result is false. Null entries are
            // skipped and remain in the list.
            for (int i = Consumers.Count - 1; i >= 0; i--)
            {
                IResourceConsumer rcon = Consumers[i];

                if (rcon != null)
                {
                    bool success = rcon.ResourceReplaced(this, newresource);
                    if (success)
                    {
                        RemoveReference(rcon);
                        if (newresource != null)
                        {
                            newresource.AddReference(rcon);
                        }
                    }
                    else
                        rc = false;
                }
            }
            return rc;

        }
        protected virtual void DisposeConsumers()
        {
            // Consumers are notified in list order, and the list is cleared afterwards, null
            // entries included, so References is 0 after Dispose.
            for (int i = 0; i < Consumers.Count; i++)
            {
                if (Consumers[i] != null)
                {
                    Consumers[i].ResourceDisposing(this);
                }
            }
            Consumers.Clear();

        }
        #endregion

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        /// <summary>
        /// Returns true if the material contains alpha less than 1.
        /// </summary>
        public virtual bool HasAlpha
        {
            // The setter lets the flag be set directly; this class never derives it from the
            // colors.
            get { return _alpha; }
            set { _alpha = value; }
        }
        /// <summary>
        /// Returns the type of this material.
        /// </summary>
        public RenderMaterialType MaterialType
        {
            get { return _materialType; }
        }
        #endregion

        #region Activating - Commonly shared accross provisions
        /// <summary>
        /// Activates this material. Call before rendering with a material. It updates color+texture properties in the
        /// provised effects.
        /// </summary>
        public virtual void Activate(RendererEventArgs args)
        {
            // Handlers of Activating run before the subclass applies the material in OnActivate.
            if (Activating != null)
                Activating(this, args);

            OnActivate(args);
        }
        /// <summary>
        /// This event is launched when the object is activated.
        /// </summary>
        public event RendererEvent Activating;
        #endregion
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }
    }
}
