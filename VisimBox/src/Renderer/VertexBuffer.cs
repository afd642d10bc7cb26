/*
 * A vertex buffer on top of HWBuffer<IVertex> that records the vertex type and its descriptor.
 * Constructors either take a type and a count, sizing the base in bytes, or take vertex data,
 * reading the type and descriptor from the first element. CreateCache builds a typed array and
 * therefore needs that type. Subclasses supply BindBuffer.
 */
using System;
using VisimBox.Resources;

namespace VisimBox.Renderer
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using VisiMath;

    public abstract class VertexBuffer : HWBuffer<IVertex>, IVertexBuffer
    {
        protected VertexDescriptor descriptor;
        protected Type VertexType;

        public abstract void BindBuffer();

        public virtual VertexDescriptor Descriptor
        {
            get { return descriptor; }
        }

        /// <summary>
        /// Throws when no vertex type is known, as with the usage-only constructor.
        /// </summary>
        protected override void CreateCache()
        {
            if (VertexType == null)
            {
                throw new ArgumentException("Can't create vertexbuffer cache without vertextype");
            }

            _cache = VertexFactory.CreateNormalArray(VertexType, _count);
            _cached = true;
        }

        public VertexBuffer(ResourceUsage usage)
            : base(usage) { }

        /// <summary>
        /// The byte size is the count times the unmanaged size of the type. Example: 100 vertices
        /// of a 32-byte struct pass 3200 to the base. These type-and-count constructors leave
        /// descriptor unset.
        /// </summary>
        public VertexBuffer(Type vertexType, int count, ResourceUsage usage = ResourceUsage.Static)
            : base(count*Marshal.SizeOf(vertexType), false, usage)
        {
            VertexType = vertexType;
        }

        public VertexBuffer(Type vertexType, int count, bool usecache = false, ResourceUsage usage = ResourceUsage.Static)
            : base(count*Marshal.SizeOf(vertexType), usecache, usage)
        {
            VertexType = vertexType;
        }

        /// <summary>
        /// Only the first element sets the type and descriptor, so an empty array throws
        /// IndexOutOfRangeException.
        /// </summary>
        protected VertexBuffer(
            IVertex[] values, bool cache = false, bool useArrayAsCache = false, ResourceUsage usage = ResourceUsage.Static)
            : base(values, cache, useArrayAsCache, usage) {
            
            descriptor = VertexFactory.GetDescriptor(values[0].GetType());
            VertexType = values[0].GetType();
        }

        protected VertexBuffer(ICollection<IVertex> values, bool cache = false,
            ResourceUsage usage = ResourceUsage.Static)
            : base(values, cache, usage)
        {
            // First() throws InvalidOperationException on an empty collection.
            var first = values.First();
            VertexType = first.GetType();
            descriptor = VertexFactory.GetDescriptor(first.GetType());
        }

        /// <summary>
        /// The base is forced to create a cache so each vertex can be copied into it. WriteCache
        /// then runs, and the cache is kept only when cache is true; otherwise it is disposed.
        /// </summary>
        protected VertexBuffer(IVertexArray values, bool cache = false, ResourceUsage usage = ResourceUsage.Static)
            : base(values.Count, true, usage)
        {
            VertexType = values[0].GetType();
            descriptor = VertexFactory.GetDescriptor(values[0].GetType());

            for (int i = 0; i < _count; i++)
            {
                _cache[i] = values[i];
            }

            WriteCache();

            if (cache)
            {
                _cached = true;
            }
            else
            {
                DisposeCache();
            }
        }

        public override ResourceType ResourceType
        {
            get { return ResourceType.VertexBuffer; }
        }
    }
}
