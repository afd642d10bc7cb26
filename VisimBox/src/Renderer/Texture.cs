/*
 * Abstract base for textures. It stores size, format and naming data and keeps a list of the
 * consumers using the texture. Consumers register through AddReference. Dispose tells each
 * consumer that the texture is going away, and ReplaceReferences asks each consumer to switch to
 * another texture, moving those that agree. Subclasses supply Activate and GetBitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using VisiMath;
using VisimBox.Resources;
using System.Xml.Serialization;
using System.Xml;

namespace VisimBox.Renderer
{
    public abstract class Texture : IResource, IDisposable, IXmlSerializable
    {
        protected string _name;
        protected string _filename;
        protected int bytesSize;
        protected ResourceUsage usage;

        protected int _width;
        protected int _height;
        protected int _originalwidth;
        protected int _originalheight;

        private int _centerx, _centery;

        protected TextureFormat _format;

        /// <summary>
        /// Should render texture as wrapped?
        /// </summary>
        private bool _wrappable;

        /// <summary>
        /// Gets name of the texture
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        public string FileName
        {
            get { return _filename; }
            set { _filename = value; }
        }

        public int Width
        {
            get { return _width; }
        }

        public int Height
        {
            get { return _height; }
        }

        public int OriginalWidth
        {
            get { return _originalwidth; }
        }

        public int OriginalHeight
        {
            get { return _originalheight; }
        }

        public int CenterX
        {
            get { return _centerx; }
            set { _centerx = value; }
        }

        public int CenterY
        {
            get { return _centery; }
            set { _centery = value; }
        }

        public virtual bool Wrappable
        {
            get { return _wrappable; }
            set { _wrappable = value; }
        }

        public virtual int SizeInBytes
        {
            get { return bytesSize; }
        }

        public TextureFormat Format
        {
            get { return _format; }
        }

        public virtual bool HasAlpha
        {
            get
            {
                switch (_format)
                {
                    // Only the RGBA, ARGB and LA4 formats report alpha.
                    case TextureFormat.RGBA: return true;
                    case TextureFormat.ARGB: return true;
                    case TextureFormat.LA4: return true;
                    default: return false;
                }
            }
        }

        /// <summary>
        /// The base version only notifies and clears the consumer list. Subclasses override it to
        /// release their own data.
        /// </summary>
        public virtual void Dispose()
        {
            DisposeConsumers();
        }

        private bool _alwaysstay;
        // should this texture be always present in memory (used for sprites and other fixed textures)
        public virtual bool AlwaysStay
        {
            get { return _alwaysstay; }
            set { _alwaysstay = value; }
        }

        // -reference and data management-

        public ResourceType ResourceType
        {
            get { return ResourceType.Texture; }
        }

        public ResourceUsage Usage
        {
            get { return usage; }
        }

        /// <summary>
        /// Each AddReference appends one entry and duplicates are kept, so References counts
        /// registrations, not distinct consumers.
        /// </summary>
        protected List<IResourceConsumer> Consumers = new List<IResourceConsumer>();

        public int References
        {
            get { return Consumers.Count; }
        }

        /// <summary>
        /// Counts null entries, which ReplaceReferences and DisposeConsumers skip.
        /// </summary>
        public int NullReferences
        {
            get
            {
                int c = 0;
                for (int c2 = 0; c2 < Consumers.Count; c2++)
                {
                    if (Consumers[c2] == null) c++;
                }
                return c;
            }
        }

        /// <summary>
        /// There is no duplicate check: a consumer added twice has to be removed twice.
        /// </summary>
        public virtual void AddReference(IResourceConsumer consumer)
        {
            Consumers.Add(consumer);
        }

        /// <summary>
        /// List.Remove drops only the first equal entry, and does nothing if the consumer is not in
        /// the list.
        /// </summary>
        public virtual void RemoveReference(IResourceConsumer consumer)
        {
            Consumers.Remove(consumer);
        }

        /// <summary>
        /// A consumer that accepts is moved to the new texture's list, and one that declines stays
        /// here. Returns false if the replacement is not a Texture or if any non-null consumer
        /// declined.
        /// </summary>
        public virtual bool ReplaceReferences(IResource newresource)
        {
            if (newresource as Texture == null) return false;

            bool success = true;
            // Removing an entry during the loop shifts the remaining items down, so the index is
            // stepped back after each removal.
            for (int c = 0; c < Consumers.Count; c++)
            {
                IResourceConsumer cons = Consumers[c];
                if (cons != null)
                {
                    bool success2 = cons.ResourceReplaced(this, newresource);
                    if (success2)
                    {
                        RemoveReference(cons);
                        c--;
                        if (newresource != null)
                        {
                            newresource.AddReference(cons);
                        }
                    }
                    else success = false;
                }
            }
            return success;
        }

        /// <summary>
        /// Consumers are expected only to clear their own fields in ResourceDisposing, as
        /// SpriteBatch and SkyboxData do. Removing an entry during the callback would shift the
        /// list and skip the next consumer.
        /// </summary>
        protected virtual void DisposeConsumers()
        {
            for (int c = 0; c < Consumers.Count; c++)
            {
                if (Consumers[c] != null)
                {
                    Consumers[c].ResourceDisposing(this);
                }
            }
            Consumers.Clear();
        }

        /// <summary>
        /// Base textures report -1, and subclasses override it with their own identifier.
        /// </summary>
        public virtual int InternalID
        {
            get { return -1; }
        }

        public abstract void Activate(IRenderContext rc);
        public abstract System.Drawing.Bitmap GetBitmap();

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Throws unless a subclass overrides it.
        /// </summary>
        public virtual void ReadXml(XmlReader reader)
        {
            throw new ArgumentException();
        }

        /// <summary>
        /// Always writes the name; the file attribute is written only when FileName is set.
        /// </summary>
        public virtual void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("name", Name);
            if (FileName != null)
            {
                writer.WriteAttributeString("file", FileName);
            }
        }

    }
}
