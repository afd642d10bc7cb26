/*
 * Base for renderable meshes that also take part in the resource reference scheme. A mesh holds a
 * vertex buffer and an optional index buffer as their consumer, and keeps its own list of
 * consumers that use it. Building a mesh registers it with both buffers. Dispose releases them,
 * disposing a buffer once its reference count drops to zero, and then notifies and clears the
 * mesh's consumers. ReplaceReferences moves consumers to a new mesh according to their
 * ResourceReplaced answers, and the mesh answers the same calls for its own buffers.
 */
using System;
using System.Collections.Generic;
using VisimBox.Resources;
using VisiMath;
using VisiMath.Geometry;

namespace VisimBox.Renderer.RenderObjects
{
    abstract public class Mesh : IResource, IDisposable, IResourceConsumer
    {
        protected IVertexBuffer _Vertices;
        public IVertexBuffer Vertices { get { return _Vertices; } }

        protected IIndexBuffer _Indices;
        public IIndexBuffer Indices { get { return _Indices; } }


        public PrimitiveTypes PrimitiveType { get; set; }

        /// <summary>
        /// May hold null entries: References counts them along with the rest, and NullReferences
        /// counts only them.
        /// </summary>
        protected List<IResourceConsumer> Consumers = new List<IResourceConsumer>();


        public Mesh(IVertexBuffer vert, IIndexBuffer ind, PrimitiveTypes type)
        {
            _Vertices = vert;
            _Indices = ind;
            // The mesh becomes a consumer of each buffer it receives, and Dispose undoes this.
            if (vert != null) vert.AddReference(this);
            if (Indices != null) Indices.AddReference(this);
            PrimitiveType = type;
        }

        public abstract void Render(IRenderContext irc);

        #region IResource Members

        public ResourceType ResourceType
        {
            get { return ResourceType.Mesh; }
        }

        protected ResourceUsage usage;
        public ResourceUsage Usage
        {
            get { return usage; }
        }


        protected string _FileName;
        public string FileName
        {
            get
            {
                return _FileName;
            }
            set
            {
                _FileName = value;
            }
        }

        public int References
        {
            // Counts every list entry, null or not, including repeated entries for a consumer
            // added more than once.
            get
            { return Consumers.Count; }
        }

        public int NullReferences
        {
            get
            {
                int nrefs = 0;
                for (int i = 0; i < Consumers.Count; i++)
                {
                    if (Consumers[i] == null) nrefs++;
                }
                return nrefs;
            }
        }

        virtual public void AddReference(IResourceConsumer consumer)
        {
            Consumers.Add(consumer);
        }

        virtual public void RemoveReference(IResourceConsumer consumer)
        {
            // Removes only the first matching entry, so a consumer added twice stays registered
            // once.
            Consumers.Remove(consumer);
        }

        /// <summary>
        /// Consumers that accept the swap move to the new mesh; returns false if any refused. The
        /// loop index steps back after a removal, so the entry that slides down is still visited in
        /// that pass.
        /// </summary>
        virtual public bool ReplaceReferences(IResource newresource)
        {
            // Anything other than another Mesh, null included, is refused before any consumer is
            // asked.
            if (!(newresource is Mesh)) return false;

            bool worked = true;
            for (int i = 0; i < Consumers.Count; i++)
            {
                IResourceConsumer consumer = Consumers[i];
                if (consumer != null)
                {
                    bool replaced = consumer.ResourceReplaced(this, newresource);
                    if (replaced)
                    {
                        RemoveReference(consumer);
                        i--;
                        if (newresource != null)
                        {
                            newresource.AddReference(consumer);
                        }
                    }
                    else worked = false;
                }
            }
            return worked;

        }

        virtual protected void DisposeConsumers()
        {
            // Consumers are told first, and the list is then cleared regardless of what they did.
            for (int i = 0; i < Consumers.Count; i++)
            {
                if (Consumers[i] != null)
                {
                    Consumers[i].ResourceDisposing(this);
                }
            }
            Consumers.Clear();
        }

        virtual public void Dispose()
        {
            // Index buffer first, then vertex buffer. Each drops this mesh's reference and is
            // disposed only when no other consumer remains, so buffers shared with other meshes
            // survive.
            if (_Indices != null)
            {
                _Indices.RemoveReference(this);
                if (_Indices.References == 0)
                {
                    _Indices.Dispose();
                }
                _Indices = null;
            }
            if (_Vertices != null)
            {
                _Vertices.RemoveReference(this);
                if (_Vertices.References == 0)
                {
                    _Vertices.Dispose();
                }
                _Vertices = null;
            }

            // Consumers hear of the disposal only after both buffer fields are null.
            DisposeConsumers();
        }


        virtual public void ResourceDisposing(IResource resource)
        {
            // Losing either buffer is reported by throwing, after the matching field has been
            // cleared.
            bool lostBuffer = false;
            if (resource as IVertexBuffer == _Vertices)
            {
                _Vertices = null;
                lostBuffer = true;
            }
            if (resource as IIndexBuffer == _Indices)
            {
                _Indices = null;
                lostBuffer = true;
            }

            if (lostBuffer)
            {
                throw new ArgumentException("Mesh just lost it's buffers unexpectedly!");
            }
        }

        virtual public bool ResourceReplaced(IResource original, IResource newresource)
        {
            // Only the field changes here; the buffers' own reference lists are not touched.
            if (original as IVertexBuffer == _Vertices)
            {
                IVertexBuffer buff = newresource as IVertexBuffer;
                // A null replacement for the vertex buffer is refused, whereas the index branch
                // below accepts null and leaves the mesh without indices.
                if (buff == null) return false;
                _Vertices = buff;
                return true;
            }
            else if (original as IIndexBuffer == _Indices)
            {
                IIndexBuffer buff = newresource as IIndexBuffer;
                _Indices = buff;
                return true;
            }
            else return false;
        }
        #endregion

        private bool alwaysStay = false;
        public virtual bool AlwaysStay { get => alwaysStay; set => alwaysStay = value; }
    }
}
