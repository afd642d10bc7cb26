/*
 * Holds vertex data in an OpenGL array buffer, with an optional CPU-side vertex array kept by the
 * base class as a cache. Creation generates and binds a buffer name, uploads the data, and checks
 * that GL reports the expected byte size. The cache methods and per-element accessors pin managed
 * memory and copy ranges or single vertices between it and the buffer. Each binds the buffer
 * first, because GL buffer calls act on whatever is bound to the array target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VisimBox.Renderer;
using VisiMath;
using VisimBox;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using VisimBox.Resources;

namespace VisimRenderGL
{
    class GLVertexBuffer: VertexBuffer
    {
        #region Public constructors
        public GLVertexBuffer(Type vertexType, int count, ResourceUsage usage = ResourceUsage.Static):
            base(vertexType, count, false, usage)
        {
        }

        public GLVertexBuffer(Type vertexType, int count, bool usecache = false, ResourceUsage usage = ResourceUsage.Static):
            base(vertexType, count, usecache, usage)
        {
        }

        public GLVertexBuffer(IVertex[] values, bool cache = false, bool useArrayAsCache = false, ResourceUsage usage = ResourceUsage.Static): 
            base(values, cache, useArrayAsCache, usage)
        {
        }

        public GLVertexBuffer(ICollection<IVertex> values, bool cache = false, ResourceUsage usage = ResourceUsage.Static):
            base(values, cache, usage)
        {
        }

		public GLVertexBuffer(IVertexArray varray, bool cache = false, ResourceUsage usage = ResourceUsage.Static) :
			base(usage)
		{
            // The vertex type is taken from the runtime type of the first element.
            VertexType = varray[0].GetType();
			CreateBuffer(varray);
			// cache copy
			if (cache)
			{
				_cached = true;
				// With caching on, the vertices are kept as an array so that WriteCache can upload
				// them again later.
				_cache = varray.ToArray();
			} else {
				_cached = false;
			}
		}
        #endregion

        public override void Dispose()
        {
            ReleaseBuffer();
            base.Dispose();
        }

		#region Buffer creation (protected)
		protected void CreateBuffer(IVertexArray varray)
		{
            // This only generates and binds a buffer, without allocating storage. The bind matters
            // because SetBuffer's BufferData acts on the buffer currently bound to the array
            // target.
            ConstructBuffer(0, true);
            SetBuffer(varray);
		}

        protected void SetBuffer(IVertexArray varray)
        {
			descriptor = varray.Descriptor;
			
			IntPtr arr_ptr = varray.GetPointer();
			
			int size, check;
			size = varray.GetSize();
			_count = varray.Count;
			// Storage is sized by the array's byte size, not its vertex count. FreePointer is
			// called only after GL has copied the data.
			GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)size, arr_ptr, GetHint(_usage));
			varray.FreePointer();
			
			// A size mismatch means the upload failed. The GL buffer is deleted before the
			// exception, so this object holds no partly filled buffer.
			GL.GetBufferParameter(BufferTarget.ArrayBuffer, BufferParameterName.BufferSize, out check);
			if (size != check) {
				ReleaseBuffer();
				
				throw new ApplicationException("VertexBufferManager.CreateBuffer: Error when uploading vertex buffer!");
			}
        }

        /// <summary>
        /// Maps the engine's usage flags to GL usage hints; any value not listed falls back to
        /// DynamicCopy.
        /// </summary>
        public static BufferUsageHint GetHint(ResourceUsage usage)
        {
            switch (usage)
            {
                case ResourceUsage.Static: return BufferUsageHint.StaticDraw;
                case ResourceUsage.Dynamic: return BufferUsageHint.DynamicDraw;
                case ResourceUsage.Streamed: return BufferUsageHint.StreamDraw;
				
				case ResourceUsage.WritedOnce_ReadRepeatedly: return BufferUsageHint.DynamicRead;
				case ResourceUsage.WritedOnce_ReadNever: return BufferUsageHint.StreamRead;
				case ResourceUsage.WritedRepeatedly_ReadRepeatedly: return BufferUsageHint.DynamicCopy;

				case ResourceUsage.WritedStreamed_ReadNever: return BufferUsageHint.StreamCopy;
                default: return BufferUsageHint.DynamicCopy;
            }
        }

        protected override void ConstructBuffer(int count, bool justPrepare = false)
        {
            uint buffer;

			// An existing buffer is deleted first, so rebuilding does not leak the old GL name.
			if (_internalID != 0) ReleaseBuffer();
			
	        buffer = 0;
	        GL.GenBuffers(1, out buffer);
            GL.BindBuffer(BufferTarget.ArrayBuffer, buffer);
			
			if (buffer != 0)
			{
				_internalID = buffer;
			} else {
				throw new InvalidOperationException("Can't construct opengl vertex buffer");
			}
			
			if (justPrepare) return;

			int size;
			size = count;
			// count is used directly as a byte size: a count of 3200 allocates 3200 bytes of
			// uninitialised storage.
			GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)size, IntPtr.Zero, GetHint(_usage));
        }
        protected void ReleaseBuffer()
        {
			// Does nothing when no buffer exists, so a second call deletes nothing.
			if (_internalID != 0) {
				GL.DeleteBuffers(1, ref _internalID);
				_internalID = 0;
			}
        }
		#endregion
		#region Accessors (protected)
		public override uint InternalID
        {
            get { return _internalID; }
        }
		#endregion
		#region Cache methods
		public override void WriteCache()
		{
			if (!_cached) return;
			if (_cache == null) return;
			
			BindBuffer();
			// The cache is pinned so the GC cannot move it while GL reads from its address.
			var ptr = System.Runtime.InteropServices.GCHandle.Alloc(_cache, System.Runtime.InteropServices.GCHandleType.Pinned);
			IntPtr buf_ptr = ptr.AddrOfPinnedObject();
			int size, check;
			// The byte size is the marshalled size of the first element times the element count;
			// for example, 100 vertices of 32 bytes give 3200 bytes.
			size = System.Runtime.InteropServices.Marshal.SizeOf(_cache[0]) * _cache.Length;
			
			GL.BufferData(BufferTarget.ArrayBuffer, (IntPtr)size, buf_ptr, GetHint(_usage));
			ptr.Free();
			
			GL.GetBufferParameter(BufferTarget.ArrayBuffer, BufferParameterName.BufferSize, out check);
			if (size != check) {
				ReleaseBuffer();
				
				throw new ApplicationException("VertexBufferManager.CreateBuffer: Error when uploading vertex buffer!");
			}
		}

		public override void ReadCache(int start, int count)
		{
			if (!_cached || _cache == null) return;
			// The range is counted in elements. Start 10 and count 5 on a 32-byte vertex copy
			// bytes 320 to 479 of the buffer into the same offset of the cache.
			if (start < 0 || start + count > _cache.Length)
				throw new ArgumentException("Wrong start/count for reading cache!");
			
			BindBuffer();

			int i_start = System.Runtime.InteropServices.Marshal.SizeOf(_cache[0]) * start,
					i_count = System.Runtime.InteropServices.Marshal.SizeOf(_cache[0]) * count;
			var ptr = System.Runtime.InteropServices.GCHandle.Alloc(_cache, System.Runtime.InteropServices.GCHandleType.Pinned);
			IntPtr buf_ptr = IntPtr.Add(ptr.AddrOfPinnedObject(), i_start);
			
			GL.GetBufferSubData(BufferTarget.ArrayBuffer, (IntPtr)i_start, (IntPtr)i_count, buf_ptr);
			ptr.Free();
		}

		public override void WriteCache(int start, int count)
		{
			BindBuffer();
			if (!_cached || _cache == null) return;
			// Uses the same element range rule as ReadCache, but copies from the cache into the
			// buffer.
			if (start < 0 || start + count > _cache.Length)
				throw new ArgumentException("Wrong start/count for reading cache!");

			BindBuffer();

			int i_start = System.Runtime.InteropServices.Marshal.SizeOf(_cache[0]) * start,
					i_count = System.Runtime.InteropServices.Marshal.SizeOf(_cache[0]) * count;
			var ptr = System.Runtime.InteropServices.GCHandle.Alloc(_cache, System.Runtime.InteropServices.GCHandleType.Pinned);
			IntPtr buf_ptr = IntPtr.Add(ptr.AddrOfPinnedObject(), i_start);
			
			GL.BufferSubData(BufferTarget.ArrayBuffer, (IntPtr)i_start, (IntPtr)i_count, buf_ptr);
			ptr.Free();
		}
		#endregion
		#region Direct operations
		public override IVertex ReadElement(int position)
		{
			if ((position > _count) || (position < 0))
				throw new ArgumentException("ReadElement called with wrong position parameter");
			if (VertexType == null)
				throw new ArgumentException("ReadElement: VertexType is not set");
			
			// not sure about this 
			BindBuffer();
			
			// The byte offset uses VertexFactory's size for the vertex type; for example, element
			// 4 of a 24-byte vertex starts at byte 96.
			int eSize = VertexFactory.GetByteSize(VertexType);
			int i_start = eSize * position;
			
			IVertex value = VertexFactory.CreateNewVertex(VertexType);
			
			
			// The new vertex is pinned, and eSize bytes from the buffer are copied into it in
			// place.
			var ptr = System.Runtime.InteropServices.GCHandle.Alloc(value, System.Runtime.InteropServices.GCHandleType.Pinned);
			IntPtr buf_ptr = ptr.AddrOfPinnedObject();
			
			GL.GetBufferSubData(BufferTarget.ArrayBuffer, (IntPtr)i_start, (IntPtr)eSize, buf_ptr);
			ptr.Free();
			
			return value;
		}

		public override void WriteElement(int position, ref IVertex value)
		{
			if ((position > _count) || (position < 0))
				throw new ArgumentException("WriteElement called with wrong position parameter");
			// The value must have exactly the buffer's vertex type, so that the byte size used
			// below matches what is stored.
			if (VertexType != value.GetType())
				throw new ArgumentException("WriteElement: VertexType of buffer is not the same as specified value");
			
			// not sure about this 
			BindBuffer();
			
			int eSize = VertexFactory.GetByteSize(VertexType);
			int i_start = eSize * position;
			
			var ptr = System.Runtime.InteropServices.GCHandle.Alloc(value, System.Runtime.InteropServices.GCHandleType.Pinned);
			IntPtr buf_ptr = ptr.AddrOfPinnedObject();
			
			GL.BufferSubData(BufferTarget.ArrayBuffer, (IntPtr)i_start, (IntPtr)eSize, buf_ptr);
			ptr.Free();
		}
		#endregion
		#region Binding
		/// <summary>
		/// Binds this vertex buffer - should be called before rendering with it.
		/// </summary>
        public override void BindBuffer()
        {
            // When there is no GL buffer, as after ReleaseBuffer, binding is skipped and the
            // current binding is left unchanged.
            if (_internalID == 0) return;
            GL.BindBuffer(BufferTarget.ArrayBuffer, _internalID);
        }
		#endregion
        #region IFileResource
        public override string FileName
        {
            // Vertex buffers are not loaded from files, so there is no file name and setting one
            // has no effect.
            get { return null; }
            set { }
        }
		#endregion
    }
}
