/*
 * Keeps an index buffer of 32-bit ints in an OpenGL element array buffer object, with an optional
 * CPU-side copy in the base class's cache. ConstructBuffer creates the GL name and storage. The
 * cache methods copy whole or partial ranges between that copy and the GPU, while ReadElement and
 * WriteElement move single indices without the cache. Each transfer binds the buffer to the
 * element array target first, because the GL calls act on whatever is bound there. ReleaseBuffer
 * deletes the GL name and zeroes _internalID, which the other methods check before using it.
 */
using System;
using OpenTK.Graphics.OpenGL;
using VisimBox.Renderer;
using VisimBox.Resources;

namespace VisimRenderGL
{
    class GLIndexBuffer: IndexBuffer
    {
        public GLIndexBuffer(int count, bool cache = false, ResourceUsage usage = ResourceUsage.Static) :
            base(count, cache, usage)
        {
        }
        public GLIndexBuffer(int []indices, bool cache = false, ResourceUsage usage = ResourceUsage.Static) :
            base(indices, false, usage)
        {
        }

        protected override void ConstructBuffer(int count, bool justPrepare = false)
        {
            // An existing GL buffer is deleted first, so calling this again replaces the storage
            // and does not leave the old name behind.
            if (_internalID != 0)
                ReleaseBuffer();

            uint ID = 0;
            GL.GenBuffers(1, out ID);
            GL.BindBuffer(BufferTarget.ElementArrayBuffer, ID);
            // A name of 0 means GenBuffers failed, so it is turned into an exception instead of
            // being stored.
            if (ID != 0)
            {
                _internalID = ID;
            }
            else
                throw new InvalidOperationException("Can't construct opengl index buffer");

            _count = count;
            // With justPrepare the name and count are set but no storage is allocated, so data
            // must be supplied later, for example by WriteCache.
            if (justPrepare) return;
            // The size is in bytes: 6 indices reserve 24 bytes.
            int size = count * sizeof(int);
            // Storage is allocated with a null data pointer, so its contents are undefined until
            // written.
            GL.BufferData(BufferTarget.ElementArrayBuffer, (IntPtr)size, IntPtr.Zero, GLVertexBuffer.GetHint(_usage));
        }

        public override uint InternalID
        {
            get { return _internalID; }
        }

        public override void BindBuffer()
        {
            // A buffer that was never built or was released has ID 0, and binding is skipped,
            // leaving the current element array binding as it was.
            if (_internalID == 0) return;
            GL.BindBuffer(BufferTarget.ElementArrayBuffer, _internalID);
        }
        public override void WriteCache()
        {
            if (!_cached) return;
            if (_cache == null) return;
            BindBuffer();
            // Pinning stops the garbage collector from moving the array while GL reads from its
            // address; the handle is freed right after the upload.
            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(_cache, System.Runtime.InteropServices.GCHandleType.Pinned);
            IntPtr buffer = handle.AddrOfPinnedObject();
            // The size comes from the first element, so the cache must hold at least one index;
            // 100 ints give 400 bytes.
            int datasize = System.Runtime.InteropServices.Marshal.SizeOf(_cache[0]) * _cache.Length;
            // BufferData replaces the whole store with the cache contents, resizing it to the
            // cache length.
            GL.BufferData(BufferTarget.ElementArrayBuffer, (IntPtr)datasize, buffer, GLVertexBuffer.GetHint(_usage));
            handle.Free();

            int testdata;
            // The size GL reports back is compared with what was sent; on a mismatch the buffer is
            // deleted before throwing.
            GL.GetBufferParameter(BufferTarget.ElementArrayBuffer, BufferParameterName.BufferSize, out testdata);
            if (datasize != testdata)
            {
                ReleaseBuffer();
                throw new ApplicationException("IndexBuffer: Error when uploading index buffer!");

            }
        }

        public override void ReadCache(int start, int count)
        {
            if (!(_cached && _cache!=null)) return;
            if (start < 0 || (start + count) > _cache.Length) throw new ArgumentException("Wrong start/count for reading cache!");
            BindBuffer();

            // count elements are read from element start on. For example, start 2 and count 6
            // read 6 elements from byte offset 8.
            int offset =  System.Runtime.InteropServices.Marshal.SizeOf(_cache[0]) * start;
            int size = System.Runtime.InteropServices.Marshal.SizeOf(_cache[0]) * count;
            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(_cache, System.Runtime.InteropServices.GCHandleType.Pinned);
            // The destination pointer is moved by the same byte offset, so element start of the
            // GPU buffer lands in _cache[start].
            IntPtr buffer = IntPtr.Add(handle.AddrOfPinnedObject(), offset);
            GL.GetBufferSubData(BufferTarget.ElementArrayBuffer, (IntPtr)offset, (IntPtr)size, buffer);
            handle.Free();
        }

        public override void WriteCache(int start, int count)
        {
            BindBuffer();
            if (!(_cached && _cache != null)) return;
            if (start < 0 || (start + count) > _cache.Length) throw new ArgumentException("Wrong start/count for reading cache!");
            BindBuffer();

            int offset = System.Runtime.InteropServices.Marshal.SizeOf(_cache[0]) * start;
            int size = System.Runtime.InteropServices.Marshal.SizeOf(_cache[0]) * count;
            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(_cache, System.Runtime.InteropServices.GCHandleType.Pinned);
            IntPtr buffer = IntPtr.Add(handle.AddrOfPinnedObject(), offset);
            // BufferSubData only overwrites a range inside existing storage, and the range is
            // checked against the cache length only, so the GPU storage must already be at least
            // that large.
            GL.BufferSubData(BufferTarget.ElementArrayBuffer, (IntPtr)offset, (IntPtr)size, buffer);
            handle.Free();
        }

        public override int ReadElement(int position)
        {
            if (!(position <= _count && position >= 0)) throw new ArgumentException("ReadElement called with wrong position parameter");
            BindBuffer();

            int[] dataT = new int[1];
            // Each index is 4 bytes, so position 3 reads bytes 12 to 15 of the buffer.
            int size = System.Runtime.InteropServices.Marshal.SizeOf(dataT[0]);
            int offset = size * position;

            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(dataT, System.Runtime.InteropServices.GCHandleType.Pinned);
            IntPtr buffer = handle.AddrOfPinnedObject();

            // The value is copied straight from the bound buffer; the cache is neither read nor
            // updated.
            GL.GetBufferSubData(BufferTarget.ElementArrayBuffer, (IntPtr)offset, (IntPtr)size, buffer);

            handle.Free();

            return dataT[0];
        }

        public override void WriteElement(int position, ref int value)
        {
            if (!(position <= _count && position >= 0)) throw new ArgumentException("WriteElement called with wrong position parameter");
            BindBuffer();

            int dataT = value;
            int size = System.Runtime.InteropServices.Marshal.SizeOf(dataT);
            int offset = size * position;

            // Alloc on an int boxes it, so the pinned object is a boxed copy of value; value
            // itself is only read.
            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(dataT, System.Runtime.InteropServices.GCHandleType.Pinned);
            IntPtr buffer = handle.AddrOfPinnedObject();

            // Only the GPU copy changes; a cached copy keeps the old index.
            GL.BufferSubData(BufferTarget.ElementArrayBuffer, (IntPtr)offset, (IntPtr)size, buffer);

            handle.Free();
        }

        public override string FileName
        {
            get
            {
                // Index buffers report no file name and ignore assignments.
                return null;
            }
            set
            {
            }
        }

        protected void ReleaseBuffer()
        {
            if (_internalID != 0)
            {
                // Resetting to 0 makes later calls no-ops and lets ConstructBuffer and BindBuffer
                // see the released state.
                GL.DeleteBuffers(1, ref _internalID);
                _internalID = 0;
            }
        }

        public override void Dispose()
        {
            // The GL name is deleted before the base class disposes its own state.
            ReleaseBuffer();
            base.Dispose();
        }
    }
}
