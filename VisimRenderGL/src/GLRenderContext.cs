/*
 * Renders through OpenTK's fixed-function OpenGL onto a Windows Forms GLControl, as the GL
 * implementation of RenderContext. A frame runs StartFrame (make the context current, clear, set
 * the viewport's projection, load the camera view into the modelview), then any draw calls, then
 * EndFrame (a 2D overlay, then SwapBuffers). 3D geometry reaches GL by one of three paths:
 * immediate-mode calls per vertex, client-side arrays read from a pinned vertex array, or GL
 * buffer objects named by InternalID. The range-taking draw methods share one rule: a count of 0
 * means "from startindex to the end". 2D drawing must sit between Start2DRender and Stop2DRender,
 * which push and pop both matrix stacks. The fog flags, the current texture and the 2D flag are
 * state shared across calls.
 */
using System;
using System.Drawing;
using OpenTK.Graphics.OpenGL;
using VisimBox.Renderer;

using VisimBox.Renderer.Render2D;
using VisiMath;
using VisiMath.Geometry;

using VisimBox.Renderer.RenderObjects;


using OpenTK.Graphics;
using OpenTK.Input;
using OpenTK.Platform;


using System.Windows.Forms;


namespace VisimRenderGL
{
    /// <summary>
    /// Holds one GLControl and its graphics context. GL calls go to whichever context is current,
    /// which the constructor and StartFrame set to this control's.
    /// </summary>
    internal class GLRenderContext : RenderContext
    {
        private IGraphicsContext tkgc;
        /// <summary>
        /// Supplies the client size for the 2D projection and for screenshots, and is the target of
        /// MakeCurrent and SwapBuffers.
        /// </summary>
        private OpenTK.GLControl glcontrol;

        /// <summary>
        /// Last color sent to GL.ClearColor. StartFrame compares it with the settings, so
        /// ClearColor is issued again only after the setting changes.
        /// </summary>
        private ColorByte backColor;


        public override void SetColor(ref ColorByte col)
        {            
            // Passes the address of R, so GL reads four bytes starting there. This relies on G, B
            // and A following R in memory.
            GL.Color4(ref col.R);   
        }
        public override void SetTransformation(ref Matrix4 mat)
        {
            // With a camera, the modelview becomes view times model: the view is loaded first and
            // mat is multiplied onto it, so mat places the object in world space. Without a
            // camera, mat is used as it stands.
            if (MainCamera!=null)
            {

                Matrix4 camInverse = MainCamera.GetViewTransformation();
                LoadMatrix(ref camInverse);
                MultMatrix(ref mat);
            }
            else
                LoadMatrix(ref mat);
        }

        /// <summary>
        /// Switches off lighting, texturing and color-material tracking, so primitives show the
        /// plain current color.
        /// </summary>
        public void SetSimpleMaterial()
        {
            GL.Disable(EnableCap.Lighting);
            GL.Disable(EnableCap.Texture2D);
            GL.Disable(EnableCap.ColorMaterial);
        }


        /// <summary>
        /// Needs MainCamera to be set, because its view and position are read without a check.
        /// Draws up to six textured quads on a box around the camera.
        /// </summary>
        public override void DrawSkybox(ref SkyboxData skybox)
        {

            bool f = Fog;
            // Going through the Fog property disables GL fog only if it was on. The saved value is
            // written back at the end, so the box is never fogged and the caller's fog state
            // returns.
            Fog = false;
            // Lighting is turned off for the skybox and turned on again at the end if it was on.
            bool lit = GL.IsEnabled(EnableCap.Lighting);
            // Culling is off so the box faces show from inside whatever their winding. The
            // lighting state is saved just above so it can be restored.
            GL.Disable(EnableCap.CullFace);
            GL.Disable(EnableCap.Lighting);
            GL.Enable(EnableCap.Texture2D);

            GL.Color3(System.Drawing.Color.White);

            // The box gets its own modelview: the camera view, then a translation to the camera
            // position. The box therefore stays centred on the viewer. PushMatrix/PopMatrix keep
            // the caller's modelview.
            GL.PushMatrix();
            Matrix4 camInverse = MainCamera.GetViewTransformation();
            LoadMatrix(ref camInverse);

            Vector3 camPos = MainCamera.Position;
            GL.Translate(camPos.X, camPos.Y, camPos.Z);
            GL.Scale(skybox.Scale.X, skybox.Scale.Y, skybox.Scale.Z);
            // Texture coordinates run from tiling (0) to end (1). Where they are negated, u runs
            // from 0 to -1 instead.
            float tiling = 0.000f;
            float end = 1f;
            // Each quad reaches 0.5% past the unit cube's edges, so neighbouring faces overlap at
            // the corners.
            float size = 1.005f;

            // Texture slots map to faces: 1 is y=+1, 0 is y=-1, 3 is x=-1, 2 is x=+1, 4 is z=+1
            // and 5 is z=-1. A slot that returns null leaves that face undrawn.
            Texture t;
            if ((t = skybox.GetTexture(1)) != null)
            {
                t.Activate(this);
                GL.Begin(BeginMode.Quads);
                GL.TexCoord2(-tiling, end); GL.Vertex3(-size, 1, -size);
                GL.TexCoord2(-tiling, tiling); GL.Vertex3(-size, 1, size);
                GL.TexCoord2(-end, tiling); GL.Vertex3(size, 1, size);
                GL.TexCoord2(-end, end); GL.Vertex3(size, 1, -size);
                GL.End();
            }

            if ((t = skybox.GetTexture(0)) != null)
            {
                t.Activate(this);
                GL.Begin(BeginMode.Quads);
                GL.TexCoord2(tiling, end); GL.Vertex3(-size, -1, -size);
                GL.TexCoord2(tiling, tiling); GL.Vertex3(-size, -1, size);
                GL.TexCoord2(end, tiling); GL.Vertex3(size, -1, size);
                GL.TexCoord2(end, end); GL.Vertex3(size, -1, -size);
                GL.End(); 
            }

            if ((t = skybox.GetTexture(3)) != null)
            {
                t.Activate(this);
                GL.Begin(BeginMode.Quads);
                
                GL.TexCoord2(-tiling, tiling); GL.Vertex3(-1, -size, size);
                GL.TexCoord2(-end, tiling); GL.Vertex3(-1, size, size);
                GL.TexCoord2(-end, end); GL.Vertex3(-1, size, -size);
                GL.TexCoord2(-tiling, end); GL.Vertex3(-1, -size, -size);

                GL.End();
            }
            if ((t = skybox.GetTexture(2)) != null)
            {
                t.Activate(this);
                GL.Begin(BeginMode.Quads);
                GL.TexCoord2(tiling, tiling); GL.Vertex3(1, -size, size);
                GL.TexCoord2(end, tiling); GL.Vertex3(1, size, size);
                GL.TexCoord2(end, end); GL.Vertex3(1, size, -size);
                GL.TexCoord2(tiling, end); GL.Vertex3(1, -size, -size);

                GL.End();
            }

            if ((t = skybox.GetTexture(4)) != null)
            {
                t.Activate(this);
                GL.Begin(BeginMode.Quads);
                
                GL.TexCoord2(-end, end); GL.Vertex3(size, -size, 1);
                GL.TexCoord2(-tiling, end); GL.Vertex3(size, size, 1);
                GL.TexCoord2(-tiling, tiling); GL.Vertex3(-size, size, 1);
                GL.TexCoord2(-end, tiling); GL.Vertex3(-size, -size, 1);

                GL.End();
            }
            if ((t = skybox.GetTexture(5)) != null)
            {
                t.Activate(this);
                GL.Begin(BeginMode.Quads);
                
                GL.TexCoord2(end, end); GL.Vertex3(size, -size, -1);	
                GL.TexCoord2(tiling, end); GL.Vertex3(size, size, -1);	
                GL.TexCoord2(tiling, tiling); GL.Vertex3(-size, size, -1);	
                GL.TexCoord2(end, tiling); GL.Vertex3(-size, -size, -1);
                GL.End();
            }
            // Restores the modelview. Texturing ends off and culling on, and lighting is turned on
            // again only if it was on before.
            GL.PopMatrix();
            GL.Disable(EnableCap.Texture2D);
            GL.Enable(EnableCap.CullFace);
            if (lit) GL.Enable(EnableCap.Lighting);

            Fog = f;

        }

        /// <summary>
        /// Sends the attributes the descriptor declares before the position. In immediate mode, the
        /// Vertex3 call emits a vertex with whatever color, normal and texcoord are current, so
        /// this order matters.
        /// </summary>
        protected void DrawImmediateVertex(ref IVertex point, ref VertexDescriptor vd)
        {
            if (vd.HasColor())
            {
                ColorByte col = point.Color;
                GL.Color4(ref col.R);
            }
            if (vd.HasNormal())
            {
                Vector3 normal = point.Normal;
                GL.Normal3(ref normal.X);
            }
            if (vd.HasTexCoord())
            {
                Vector2 tctmp = point.TexCoord2;
                GL.TexCoord2(ref tctmp.X);
            }
            Vector3 position = point.Position;
            GL.Vertex3(ref position.X); 
        }
        /// <summary>
        /// Sends only a position, so the color, normal and texcoord already current in GL apply to
        /// this vertex.
        /// </summary>
        protected void DrawImmediateVertex(ref Vector3 point)
        {           
            GL.Vertex3(ref point.X);
        }
        public override void DrawPoint3D(IVertex point)
        {
            GL.Begin(BeginMode.Points);
            // The descriptor is looked up from the vertex's runtime type, so it matches the
            // attributes that vertex actually has.
            VertexDescriptor vd = VertexFactory.GetDescriptor(point.GetType());
            DrawImmediateVertex(ref point, ref vd);
            
            GL.End();
        }
        public override void DrawPoint3D(ref Vector3 vec)
        {
            GL.Begin(BeginMode.Points);
            DrawImmediateVertex(ref vec);
            GL.End();
        }
        public override void DrawLine3D(IVertex first, IVertex second)
        {
            GL.Begin(BeginMode.Lines);
            // One descriptor, taken from the first vertex's type, is used for both. Both vertices
            // must therefore be of the same type.
            VertexDescriptor vd = VertexFactory.GetDescriptor(first.GetType());
            DrawImmediateVertex(ref first, ref vd);
            DrawImmediateVertex(ref second, ref vd);
            GL.End();
        }

        public override void DrawLine3D(ref Vector3 first, ref Vector3 second)
        {
            GL.Begin(BeginMode.Lines);
            DrawImmediateVertex(ref first);
            DrawImmediateVertex(ref second);
            GL.End();
        }
        /// <summary>
        /// The Vector3 overloads send positions only, so the whole quad takes the color, normal and
        /// texcoord already current.
        /// </summary>
        public override void DrawQuad3D(ref Vector3 first, ref Vector3 second, ref Vector3 third, ref Vector3 fourth)
        {
            GL.Begin(BeginMode.Quads);
            DrawImmediateVertex(ref first);
            DrawImmediateVertex(ref second);
            DrawImmediateVertex(ref third);
            DrawImmediateVertex(ref fourth);
            GL.End();
        }
        public override void DrawTriangle3D(ref Vector3 first, ref Vector3 second, ref Vector3 third)
        {
            GL.Begin(BeginMode.Triangles);
            DrawImmediateVertex(ref first);
            DrawImmediateVertex(ref second);
            DrawImmediateVertex(ref third);
            GL.End();
        }
        public override void DrawTriangle3D(IVertex first, IVertex second, IVertex third)
        {
            GL.Begin(BeginMode.Triangles);

            // As in DrawLine3D, the first vertex's type decides which attributes are read from all
            // three.
            VertexDescriptor vd = VertexFactory.GetDescriptor(first.GetType());
            DrawImmediateVertex(ref first, ref vd);
            DrawImmediateVertex(ref second, ref vd);
            DrawImmediateVertex(ref third, ref vd);

            GL.End();
        }

        public override void DrawQuad3D(IVertex first, IVertex second, IVertex third, IVertex fourth)
        {
            GL.Begin(BeginMode.Quads);

            VertexDescriptor vd = VertexFactory.GetDescriptor(first.GetType());
            DrawImmediateVertex(ref first, ref vd);
            DrawImmediateVertex(ref second, ref vd);
            DrawImmediateVertex(ref third, ref vd);
            DrawImmediateVertex(ref fourth, ref vd);
            GL.End();
        }

        /// <summary>
        /// Reads which attributes to send from the array's descriptor, then delegates. The caller
        /// must already be inside GL.Begin.
        /// </summary>
        protected void RenderArrayImmediate(IVertexArray varray, int startindex = 0, int count = 0)
        {
            VertexDescriptor vd = varray.Descriptor;
            bool hascol = vd.HasColor();
            bool hasnorm = vd.HasNormal();
            bool hastc = vd.HasTexCoord();
            
            RenderArrayImmediate(varray, hascol, hasnorm, hastc, startindex, count);
        }

        protected void RenderArrayImmediate(IVertexArray varray, bool docolors,bool donormals,bool dotexcoor, int startindex = 0, int count = 0)
        {
            // startindex must lie inside the array. This also makes the default count below at
            // least 1.
            if (startindex >= varray.Count)
                throw new ArgumentException("RenderArrayImmediate: starting index too high!");

            // Example: Count 10, startindex 4, count 0 gives count 6, so the loop visits indices 4
            // to 9.
            if (count == 0)
                count = varray.Count - startindex;

            if (count < 0)
                throw new ArgumentException("RenderArrayImmediate: count is too high!");

            
            
            // Emits one GL vertex per array entry, with no Begin/End of its own, so it joins
            // whatever primitive the caller started.
            for (int i = startindex; i < startindex + count; i++)
            {
                
                IVertex v = varray[i];
                Vector3 pos = v.Position;
                if (docolors)
                {
                    // The color goes through SetColor rather than straight to GL.
                    SetColor(v.Color);
                }

                if (donormals)
                {
                    Vector3 normal = v.Normal;
                    GL.Normal3(ref normal.X);
                }

                if (dotexcoor)
                {
                    Vector2 tctmp = v.TexCoord2;
                    GL.TexCoord2(ref tctmp.X);
                }

                GL.Vertex3(ref pos.X); 
            }
        }

        /// <summary>
        /// Points GL's client-side arrays at interleaved vertex data. The stride is the
        /// descriptor's vertex size, and each attribute starts at basePointer plus its offset in
        /// the vertex. With vertexbuffer 0, basePointer is a real memory address. With a buffer
        /// bound, basePointer is zero and the offsets become byte offsets into that buffer.
        /// </summary>
        protected void SetArrayPointers(VertexDescriptor vd, IntPtr basePointer, uint vertexbuffer = 0, uint indexbuffer = 0)
        {
            bool hascol = vd.HasColor();
            bool hasnorm = vd.HasNormal();
            bool hastc = vd.HasTexCoord();
            IntPtr ptr, ptr2, ptr3, ptr4;
            
            int vertsize = vd.SizeInBytes;

            GL.EnableClientState(ArrayCap.VertexArray);
            if (indexbuffer != 0)
                GL.EnableClientState(ArrayCap.IndexArray);
            else
                GL.DisableClientState(ArrayCap.IndexArray);

            // These arrays are never fed here, so they are switched off to keep state left by
            // other code out of the draw.
            GL.DisableClientState(ArrayCap.FogCoordArray);
            GL.DisableClientState(ArrayCap.SecondaryColorArray);
            GL.DisableClientState(ArrayCap.EdgeFlagArray);

            // Binding buffer 0 unbinds any previous buffer. That makes the pointers below client
            // addresses rather than buffer offsets.
            GL.BindBuffer(BufferTarget.ArrayBuffer, vertexbuffer);
            GL.BindBuffer(BufferTarget.ElementArrayBuffer, indexbuffer);
            ptr = basePointer + vd.GetOffset(VertexElementUsage.Position);
            // Positions are three floats. Colors, below, are four unsigned bytes; normals are
            // floats; texcoords are two floats. Vertex layouts must match these formats.
            GL.VertexPointer(3, VertexPointerType.Float, vertsize, ptr);
            

            if (hascol)
            {
                ptr3 = basePointer + vd.GetOffset(VertexElementUsage.Color);
                
                GL.EnableClientState(ArrayCap.ColorArray);
                GL.ColorPointer(4, ColorPointerType.UnsignedByte, vertsize, ptr3);

            }
            else
            {
                GL.DisableClientState(ArrayCap.ColorArray);
            }

            if (hasnorm)
            {
                ptr2 = basePointer + vd.GetOffset(VertexElementUsage.Normal);
                GL.EnableClientState(ArrayCap.NormalArray);
                GL.NormalPointer(NormalPointerType.Float, vertsize, ptr2);
            }
            else
            {
                GL.DisableClientState(ArrayCap.NormalArray);
            }

            if (hastc)
            {
                ptr4 = basePointer + vd.GetOffset(VertexElementUsage.TexCoord);
                GL.EnableClientState(ArrayCap.TextureCoordArray);
                GL.TexCoordPointer(2, TexCoordPointerType.Float, vertsize, ptr4);
            }
            else
            {
                GL.DisableClientState(ArrayCap.TextureCoordArray);
            }

        }
        /// <summary>
        /// Turns off the four attribute arrays that SetArrayPointers may have enabled, so the next
        /// array setup starts from them off. Bound buffers are left as they are.
        /// </summary>
        protected void ResetArrayPointers()
        {
            GL.DisableClientState(ArrayCap.TextureCoordArray);
            GL.DisableClientState(ArrayCap.VertexArray);
            GL.DisableClientState(ArrayCap.NormalArray);
            GL.DisableClientState(ArrayCap.ColorArray);

        }
        /// <summary>
        /// Draws a range of a vertex array as primitives of mode bm. vertperelement is the multiple
        /// the vertex count must be.
        /// </summary>
        protected void RenderArray(BeginMode bm, IVertexArray varray, int vertperelement, int startindex=0, int count=0)
        {        
            if (startindex >= varray.Count)
                throw new ArgumentException("RenderArray: starting index too high!");

            if (count == 0)
                count = varray.Count - startindex;

            if (count < 0)
                throw new ArgumentException("RenderArray: count is too high!");   

            // Example: quads need 4 per element, so a count of 10 throws and a count of 12 draws
            // three quads.
            if (count % vertperelement != 0)
                throw new ArgumentException("RenderArray - vertex array doesn't contain correct number of vertices");            

            // A pinnable array is drawn from its own memory. The pointer is taken, used by
            // DrawArrays, and only then released. GL.Finish waits for GL to complete the draw
            // before returning.
            if (varray.IsPinnable)
            {
                IntPtr ptr = varray.GetPointer();
                SetArrayPointers(varray.Descriptor, ptr);
                GL.DrawArrays(bm, startindex, count);
                varray.FreePointer();
                ResetArrayPointers();
                GL.Finish();
                
            }
            else
            {
                // Otherwise each vertex goes through immediate mode inside a single Begin/End.
                GL.Begin(bm);
                RenderArrayImmediate(varray, startindex, count);
                GL.End();
            }
        }

        public override void RenderQuads(IVertexArray varray, int startindex = 0, int count = 0)
        {
            RenderArray(BeginMode.Quads, varray, 4, startindex, count);
        }
        public override void RenderTriangles(IVertexArray varray, int startindex = 0, int count = 0)
        {
            RenderArray(BeginMode.Triangles, varray, 3, startindex, count);
        }
        public override void RenderPoints(IVertexArray points, int startindex = 0, int count = 0)
        {
            RenderArray(BeginMode.Points, points, 1, startindex, count);
        }

        public override void RenderLines(IVertexArray varray, int startindex = 0, int count = 0)
        {
            RenderArray(BeginMode.Lines, varray, 2, startindex, count);
        }
        /// <summary>
        /// LineStrip joins consecutive vertices into one connected line, so any count of at least
        /// two is meaningful.
        /// </summary>
        public override void RenderLine(IVertexArray varray, int startindex = 0, int count = 0)
        {
            RenderArray(BeginMode.LineStrip, varray, 1, startindex, count);
        }

        public override void RenderPoly(IVertexArray varray, int startindex = 0, int count = 0)
        {
            // GL's Polygon mode draws the whole range as one polygon.
            RenderArray(BeginMode.Polygon, varray, 1, startindex, count);
        }
    
        /// <summary>
        /// Strip and fan types are drawn as strips and fans, so they take any count of vertices
        /// (quad strips an even count).
        /// </summary>
        public void GetBeginMode(PrimitiveTypes type, out BeginMode bm, out int vertperelement)
        {
            // Indexed list types map to the same mode and multiple as their plain forms, because
            // the callers decide how the indices are used. Example: TriangleList gives Triangles
            // and 3, so 9 indices pass the callers' checks and 10 throw. An unsupported type
            // throws before any GL state is touched.
            switch (type)
            {
                case PrimitiveTypes.TriangleList:
                case PrimitiveTypes.IndexedTriangleList:
                    bm = BeginMode.Triangles;
                    vertperelement = 3;
                    break;
                case PrimitiveTypes.TriangleStrip:
                    bm = BeginMode.TriangleStrip;
                    vertperelement = 1;
                    break;
                case PrimitiveTypes.TriangleFan:
                    bm = BeginMode.TriangleFan;
                    vertperelement = 1;
                    break;
                case PrimitiveTypes.QuadList:
                case PrimitiveTypes.IndexedQuadList:
                    bm = BeginMode.Quads;
                    vertperelement = 4;
                    break;
                case PrimitiveTypes.QuadStrip:
                    bm = BeginMode.QuadStrip;
                    vertperelement = 2;
                    break;
                case PrimitiveTypes.Quad:
                    bm = BeginMode.Quads;
                    vertperelement = 4;
                    break;

                case PrimitiveTypes.Lines:
                    bm = BeginMode.Lines;
                    vertperelement = 2;
                    break;
                case PrimitiveTypes.LinesList:
                case PrimitiveTypes.IndexedLineList:
                case PrimitiveTypes.LineList:
                    bm = BeginMode.Lines;
                    vertperelement = 2;
                    break;
                case PrimitiveTypes.LinesStrip:
                    bm = BeginMode.LineStrip;
                    vertperelement = 1;
                    break;
                  
                case PrimitiveTypes.Line:
                    bm = BeginMode.LineStrip;
                    vertperelement = 1;
                    break;
                case PrimitiveTypes.Points:
                case PrimitiveTypes.PointList:
                    bm = BeginMode.Points;
                    vertperelement = 1;
                    break;
                default:
                    throw new ArgumentException("Unsupported type of mesh");
            }
        }
        /// <summary>
        /// Draws vertices picked by an index array, after the same range checks as RenderArray but
        /// counted in indices rather than vertices.
        /// </summary>
        public override void RenderIndexedMesh(IVertexArray varray, int[] indices , PrimitiveTypes type, int startindex = 0, int count = 0)
        {
            BeginMode bm;
            int vertperelement;
            GetBeginMode(type, out bm, out vertperelement);
           

            if (startindex >= indices.Length)
                throw new ArgumentException("RenderIndexedMesh: starting index too high!");

            // count defaults to the number of indices from startindex.
            if (count == 0)
                count = indices.Length - startindex;

            if (count < 0)
                throw new ArgumentException("RenderIndexedMesh: count is too high!");

            if (count % vertperelement != 0)
                throw new ArgumentException("RenderIndexedMesh - vertex array doesn't contain correct number of vertices");

            
            if (varray.IsPinnable)
            {
                // DrawElements with a managed array reads from its first element, so a sub-range
                // is first copied out. Example: 12 indices with startindex 6 and count 0 gives
                // count 6, and indices[6..11] become a new six-element array.
                if ((startindex != 0) || (count != indices.Length))
                {
                    if (count == 0)
                        count = indices.Length - startindex;
                    int[] indicesnew = new int[count];
                    for (int i = startindex; i < startindex + count; i++)
                        indicesnew[i - startindex] = indices[i];
                    indices = indicesnew;
                }

                IntPtr ptr = varray.GetPointer();
                SetArrayPointers(varray.Descriptor, ptr);
                
                GL.DrawElements<int>(bm, indices.Length, DrawElementsType.UnsignedInt, indices);
                
                varray.FreePointer();
                ResetArrayPointers();
                GL.Finish();

            }
            else
            {
                
                // Without pinning, each index looks up its vertex and sends it in immediate mode,
                // using the array's own descriptor.
                VertexDescriptor vd = varray.Descriptor;
                GL.Begin(bm);
                for (int i = startindex; i < startindex + count; i++)
                {
                    IVertex v = varray[indices[i]];
                    DrawImmediateVertex(ref v, ref vd);
                }
                GL.End();
            }
        }
        /// <summary>
        /// The vertices come from a GL buffer, so nothing is pinned or freed. The indices come from
        /// the managed array.
        /// </summary>
        public override void RenderIndexedMesh(IVertexBuffer vertices, int[] indices, PrimitiveTypes type, int startindex = 0, int count = 0)
        {
            BeginMode bm;
            int vertperelement;
            GetBeginMode(type, out bm, out vertperelement);


            if (startindex >= indices.Length)
                throw new ArgumentException("RenderIndexedMesh: starting index too high!");

            if (count == 0)
                count = indices.Length - startindex;

            if (count < 0)
                throw new ArgumentException("RenderIndexedMesh: count is too high!");

            if (count % vertperelement != 0)
                throw new ArgumentException("RenderIndexedMesh - vertex array doesn't contain correct number of vertices");

            

            // No element buffer is bound here, so the index array is read from client memory,
            // starting at indices[startindex].
            SetArrayPointers(vertices.Descriptor, IntPtr.Zero, vertices.InternalID, 0);

            // Passing indices[startindex] by ref makes GL read count indices from that element
            // onward, so no copy is needed.
            GL.DrawElements<int>(bm, count, DrawElementsType.UnsignedInt, ref indices[startindex]);
            


            ResetArrayPointers();
        }
        /// <summary>
        /// Both vertices and indices come from GL buffers. The indices must be 32-bit, as
        /// DrawElementsType.UnsignedInt declares.
        /// </summary>
        public override void RenderIndexedMesh(IVertexBuffer vertices, IIndexBuffer indices, PrimitiveTypes type, int startindex = 0, int count = 0)
        {
            BeginMode bm;
            int vertperelement;
            GetBeginMode(type, out bm, out vertperelement);


            if (startindex >= indices.Count)
                throw new ArgumentException("RenderIndexedMesh: starting index too high!");

            if (count == 0)
                count = indices.Count - startindex;

            if (count < 0)
                throw new ArgumentException("RenderIndexedMesh: count is too high!");

            if (count % vertperelement != 0)
                throw new ArgumentException("RenderIndexedMesh - vertex array doesn't contain correct number of vertices");



            SetArrayPointers(vertices.Descriptor, IntPtr.Zero, vertices.InternalID, indices.InternalID);

            // With an element buffer bound, the last argument is a byte offset into it. Example:
            // startindex 6 gives an offset of 6 × 4 = 24 bytes.
            GL.DrawElements(bm, count, DrawElementsType.UnsignedInt, startindex * sizeof(int));
            

            ResetArrayPointers();
        }

        /// <summary>
        /// Draws a range of a GL vertex buffer directly from the buffer, with no index list.
        /// </summary>
        public override void RenderVertexBuffer(IVertexBuffer vertices, PrimitiveTypes type, int startindex=0, int count=0)
        {
            BeginMode bm;
            int vertperelement;
            GetBeginMode(type, out bm, out vertperelement);

            if (count == 0)
                count = vertices.Count - startindex;

            // Example: 12 vertices, startindex 3, count 0 gives count 9. 3 + 9 fits, and as a
            // triangle list 9 is a multiple of 3, so three triangles are drawn.
            if (startindex + count > vertices.Count)
                throw new ArgumentException("RenderVertexBuffer: starting index too high!");

            if (count % vertperelement != 0)
                throw new ArgumentException("RenderVertexBuffer - vertex array doesn't contain correct number of vertices");

            SetArrayPointers(vertices.Descriptor, IntPtr.Zero, vertices.InternalID,0);
            
            GL.DrawArrays(bm, startindex, count);


            ResetArrayPointers();
        }

        /// <summary>
        /// True between Start2DRender and Stop2DRender. It keeps a second Start from pushing the
        /// matrix stacks twice and a stray Stop from popping them.
        /// </summary>
        protected internal bool _IS2D=false;
        /// <summary>
        /// Lighting state saved by Start2DRender so Stop2DRender can restore it.
        /// </summary>
        bool _lit2D;
        /// <summary>
        /// Expects the modelview matrix mode to be current, as StartFrame and SetViewPort leave it.
        /// The modelview is pushed and set to identity before the projection is pushed and
        /// replaced.
        /// </summary>
        public override void Start2DRender()
        {
            if (_IS2D) return;

            GL.PushMatrix();
            GL.LoadIdentity();

            GL.MatrixMode(MatrixMode.Projection);
            GL.PushMatrix();

          
            // Orthographic projection in window pixels: x runs 0..Width and y runs 0..Height with
            // the origin at the top left, so 2D draw calls take pixel coordinates directly, sprites
            // show their texture rows top down and their quads face the front (clockwise).
            // Depth is limited to -1..1, so the 2D quads must keep z at 0.
            Matrix4 proj2d = Matrix4.CreateOrtographic(0, glcontrol.ClientSize.Width, glcontrol.ClientSize.Height, 0, -1.0f, 1.0f);
            LoadMatrix(ref proj2d);
            GL.MatrixMode(MatrixMode.Modelview);

            // Lighting is off while drawing 2D, so flat overlays are not shaded by the scene's
            // lights.
            _lit2D = GL.IsEnabled(EnableCap.Lighting);
            GL.Disable(EnableCap.Lighting);
            // 2D drawing is filled whatever the view's quality; the next frame's viewport sets
            // the 3D mode again.
            GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Fill);
            _IS2D = true;
        }

        /// <summary>
        /// Pops the projection and then the modelview, mirroring the pushes in Start2DRender, and
        /// leaves modelview mode current.
        /// </summary>
        public override void Stop2DRender()
        {
            if (!_IS2D) return;
            
            
            GL.MatrixMode(MatrixMode.Projection);
            GL.PopMatrix();


            GL.MatrixMode(MatrixMode.Modelview);
            GL.PopMatrix();

            _IS2D = false;
            // Lighting is turned on again only if it was on before Start2DRender.
            if (_lit2D) GL.Enable(EnableCap.Lighting);
        }
        /// <summary>
        /// The 2D primitives take window pixel coordinates and expect Start2DRender to be active.
        /// </summary>
        public override void DrawPoint(int x, int y)
        {
            GL.Begin(BeginMode.Points);
            GL.Vertex2(x, y);
            GL.End();
        }
        public override void DrawLine(int x1, int y1, int x2, int y2)
        {
            GL.Begin(BeginMode.Lines);
            GL.Vertex2(x1, y1);
            GL.Vertex2(x2, y2);
            GL.End();
        }

        /// <summary>
        /// LineLoop closes the outline back to the first corner, so four vertices give all four
        /// edges.
        /// </summary>
        public override void DrawRectangle(int x1, int y1, int width, int height)
        {
            GL.Begin(BeginMode.LineLoop);
            GL.Vertex2(x1, y1);
            GL.Vertex2(x1+width, y1);
            GL.Vertex2(x1+width, y1+height);
            GL.Vertex2(x1, y1+height);
            GL.End();
        }
        /// <summary>
        /// The corners go right, then down, then left, which is clockwise on screen. That matches
        /// FrontFace Cw, so culling keeps the quad. A negative width or height alone reverses the
        /// winding, and with culling on the quad is then dropped.
        /// </summary>
        public override void DrawFilledRectangle(int x1, int y1, int width, int height)
        {
            GL.Begin(BeginMode.Quads);
            GL.Vertex2(x1, y1);
            GL.Vertex2(x1 + width, y1);
            GL.Vertex2(x1 + width, y1 + height);
            GL.Vertex2(x1, y1 + height);
            GL.End();
        }

        /// <summary>
        /// Draws the current texture at its own pixel size, with its top-left corner at (x, y).
        /// CurrentTexture must be set, since its size is read here.
        /// </summary>
        public override void DrawImage(int x, int y)
        {
            GL.PushMatrix();
            GL.Translate((float)x, (float)y, 0f);
            GL.Begin(BeginMode.Quads);


            GL.TexCoord2(0f, 0f); GL.Vertex2(0f, 0f);
            GL.TexCoord2(1f, 0f); GL.Vertex2(_CurrentTexture.Width, 0f);
            GL.TexCoord2(1f, 1f); GL.Vertex2(_CurrentTexture.Width, _CurrentTexture.Height);
            GL.TexCoord2(0f, 1f); GL.Vertex2(0f, _CurrentTexture.Height);
            
            GL.End();
            GL.PopMatrix();
        }

        /// <summary>
        /// Stretches the whole current texture over width by height pixels.
        /// </summary>
        public override void DrawImage(int x, int y, int width, int height)
        {
            
            GL.PushMatrix();
            GL.Translate((float)x, (float)y, 0f);
            GL.Begin(BeginMode.Quads);
            
            GL.TexCoord2(0, 0); GL.Vertex2(0, 0);
            GL.TexCoord2(1, 0); GL.Vertex2(width, 0);
            GL.TexCoord2(1, 1); GL.Vertex2(width, height);
            GL.TexCoord2(0, 1); GL.Vertex2(0, height);
            
            GL.End();
            GL.PopMatrix();
        }

        public override void DrawImagePart(int x, int y, int width, int height,int sourcex,int sourcey,int sourcewidth,int sourceheight)
        {
            GL.PushMatrix();
            GL.Translate((float)x, (float)y, 0f);
            // Converts the source rectangle from texture pixels to 0..1 coordinates. Example: a
            // 256×128 texture and source (64, 32, 32, 32) give tu 0.25, tv 0.25, tuend 0.375 and
            // tvend 0.5.
            float tu = (float)sourcex / _CurrentTexture.Width;
            float tv = (float)sourcey / _CurrentTexture.Height;
            float tuend = (float)(sourcex + sourcewidth) / _CurrentTexture.Width;
            float tvend = (float)(sourcey + sourceheight) / _CurrentTexture.Height;
            GL.Begin(BeginMode.Quads);
            
            GL.TexCoord2(tu, tv); GL.Vertex2(0, 0);
            GL.TexCoord2(tuend, tv); GL.Vertex2(width, 0);
            GL.TexCoord2(tuend, tvend); GL.Vertex2(width, height);
            GL.TexCoord2(tu, tvend); GL.Vertex2(0, height);
            
            GL.End();
            GL.PopMatrix();
        }

        //render sprite on proper coordinates
        public override void DrawSprite(int x, int y, ref SpriteInfo sprite)
        {
            // The translation moves the sprite's own vertex positions, which are relative to the
            // sprite, to (x, y).
            GL.PushMatrix();
            GL.Translate((float)x, (float)y, 0f);
            DrawSprite(ref sprite);
            GL.PopMatrix(); 
        }

        /// <summary>
        /// Sends the sprite's first four vertices as one quad. Each Tex and Pos is passed by its X
        /// field, so GL reads two floats starting there.
        /// </summary>
        protected void DrawSprite(ref SpriteInfo sp)
        {
            GL.Begin(BeginMode.Quads);

            for (int i = 0; i < 4; i++)
            {
                GL.TexCoord2(ref sp.Vertices[i].Tex.X);
                GL.Vertex2(ref sp.Vertices[i].Pos.X);
            }

            GL.End();
        }
        //render array of sprites on proper coordinates
        public override void DrawSprites(int x, int y, SpriteInfo[] sprites)
        {
            // One translation serves every sprite in the array. Each sprite is still its own
            // Begin/End.
            GL.PushMatrix();

            GL.Translate((float)x, (float)y, 0);           
            
            for (int i = 0; i < sprites.Length; i++)
                DrawSprite(ref sprites[i]); 
            
            GL.PopMatrix();
        }
        /// <summary>
        /// Every four consecutive vertices form one quad in a single batch. GL ignores a trailing
        /// group of fewer than four.
        /// </summary>
        public override void Draw2DArray(int x, int y, Vertex2D[] vertices)
        {
            GL.PushMatrix();

            GL.Translate((float)x, (float)y, 0);
            GL.Begin(BeginMode.Quads);
            for (int i = 0; i < vertices.Length; i++)
            {
                GL.TexCoord2(ref vertices[i].Tex.X);
                GL.Vertex2(ref vertices[i].Pos.X);               
            }
            GL.End();
            GL.PopMatrix();
        }
        /// <summary>
        /// Fog state mirrored in fields, so the getters do not need to query GL.
        /// </summary>
        private bool _fog=false;
        private ColorByte _fogColor=ColorByte.Black;
        private float _fogDensity=0.35f;
        /// <summary>
        /// Records whether the fog mode, density, hint and color have been sent to GL. This happens
        /// once, the first time fog is turned on.
        /// </summary>
        private bool _fogSettings = false;
        #region properties

        public override bool Fog
        {
            get
            {
                return _fog;
            }
            set
            {
                // Nothing is sent to GL when the value is unchanged.
                if (_fog == value) return;
                _fog = value;
                if (!value)
                {
                    GL.Disable(EnableCap.Fog);
                }
                else
                {
                    if (!_fogSettings)
                    {
                        // Exponential fog scales visibility by e^(-density × distance). With the
                        // default 0.35, a point 10 units away keeps e^-3.5 ≈ 0.03 of its own color
                        // and takes the rest from the fog color.
                        GL.Fog(FogParameter.FogMode, (int)FogMode.Exp);
                        GL.Fog(FogParameter.FogDensity, (float)FogDensity);                       
                        GL.Hint(HintTarget.FogHint, HintMode.Nicest);
                        GL.Fog(FogParameter.FogColor, (float[])FogColor.GetFloats());
                        GL.ShadeModel(ShadingModel.Smooth);
                        _fogSettings = true;
                    }
                    
                    GL.Enable(EnableCap.Fog);
                }
            }
        }
        /// <summary>
        /// After the first fog setup, color and density changes go straight to GL whether or not
        /// fog is currently on.
        /// </summary>
        public override ColorByte FogColor
        {
            get
            {
                return _fogColor;
            }
            set
            {
                if (_fogColor == value) return;
                _fogColor = value;
                GL.Fog(FogParameter.FogColor, (float[])_fogColor.GetFloats()); 
            }
        }
        public override float FogDensity
        {
            get
            {
                return _fogDensity;
            }
            set
            {
                if (_fogDensity == value) return;
                _fogDensity = value;
                GL.Fog(FogParameter.FogDensity, (float)_fogDensity);
            }
        }
        public override bool ZBufferUsing
        {
            get
            {
                return _zBuffer;
            }
            set
            {
                // GL is only touched when the value changes. The else belongs to the inner if, so
                // a change to false disables the depth test.
                if (_zBuffer != value)
                if (value)
                    GL.Enable(EnableCap.DepthTest);
                else
                    GL.Disable(EnableCap.DepthTest);
                _zBuffer = value;
            }
        }



        public System.Windows.Forms.Control RenderControl
        {
            get
            {
                return glcontrol;
            }
        }

        /// <summary>
        /// Setting null turns off texturing and unbinds the 2D texture. A non-null value is only
        /// stored; this setter does not bind it.
        /// </summary>
        public override Texture CurrentTexture
        {
            get
            {
                return _CurrentTexture;
            }
            set
            {
                _CurrentTexture = value;
                if (value == null)
                {
                    GL.Disable(EnableCap.Texture2D);
                    GL.BindTexture(TextureTarget.Texture2D, 0);
                }
            }
        }
        #endregion
        #region example code
        /// <summary>
        /// Test data built by StartUp. The startup flag is cleared on the first frame that has a
        /// camera.
        /// </summary>
        public VisiMath.RPYTransformation testobj=null;
        private VertexArray<ColoredVertex> testbuffer=null;
        private bool startup = true;
        #endregion
        /// <summary>
        /// The context is made current before any GL call, because ChangeBackColor already issues
        /// GL.ClearColor. force makes that call happen even if backColor already equals the
        /// setting.
        /// </summary>
        public GLRenderContext(RenderPlugin gl, RenderContextSettings set, OpenTK.GLControl glc)
            : base(gl, set)
        {

            tkgc = glc.Context; 
            glcontrol = glc;

            

            
            glc.MakeCurrent();
            ChangeBackColor(settings.BackgroundColor, true);

            _CurrentFont = gl.FontMan.GetDefault();

            // Resizes of the control go through glc_Resize, which applies the size limits from the
            // settings.
            glc.Resize+=new EventHandler(glc_Resize);
            
            StartUp();
        }

        /// <summary>
        /// Works out the allowed client size, applies it to the window, and updates the main
        /// viewport rectangle. The viewport itself is set on GL at the next StartFrame.
        /// </summary>
        private void glc_Resize(object sender, EventArgs e)
        {
            Control c = (Control)sender;
            Size neww = c.Size;
            // A window that is not resizable is always put back to the configured size.
            if (!settings.Resizable)
            {
                neww = new Size(settings.Width, settings.Height);
            }
            else
            {

                // A limit of 0 means no limit on that side.
                if (settings.MinWidth != 0)
                    neww.Width = MathTools.ClampMin(neww.Width, settings.MinWidth);
                if (settings.MaxWidth != 0)
                    neww.Width = MathTools.ClampMax(neww.Width, settings.MaxWidth);
                if (settings.MinHeight != 0)
                    neww.Height = MathTools.ClampMin(neww.Height, settings.MinHeight);
                if (settings.MaxHeight != 0)
                    neww.Height = MathTools.ClampMax(neww.Height, settings.MaxHeight);


                // Height is derived from width using the configured size's ratio. Example: 800×600
                // gives aspect 1.333, so a width of 1000 gives a height of 750. This runs after
                // the clamping, so the derived height can fall outside MinHeight or MaxHeight.
                if (settings.KeepAspectRatio)
                {
                    if (settings.Height != 0)
                    {

                        float aspect = (float)settings.Width / (float)settings.Height;
                        if (aspect > 0.001f)
                        {
                            neww.Height = (int)(neww.Width / aspect);
                        }
                    }
                }
            }
            settings.Window.ClientSize = neww;

            RecalcMainViewPort(neww.Width, neww.Height);
        }

        private void RecalcMainViewPort(int neww, int newh)
        {

            mainViewport.Coordinates = new Rectangle(0, 0, neww, newh);
        }

        /// <summary>
        /// Sends a new clear color to GL only if it differs from the stored one, or if force is
        /// set.
        /// </summary>
        private void ChangeBackColor(ColorByte bcol, bool force = false)
        {
            if (force || (backColor != bcol))
            {
                
                backColor = bcol;
                GL.ClearColor(new Color4(bcol.R, bcol.G, bcol.B, bcol.A));
            }
        }
        /// <summary>
        /// Sets fixed GL state once per context. This includes the depth test and smooth shading;
        /// blending is configured but not enabled here.
        /// </summary>
        public void StartUp()
        {
            GL.ClearDepth(1.0f);

            // Lequal lets a fragment at exactly the stored depth pass, so geometry drawn twice at
            // the same depth still shows.
            GL.DepthFunc(DepthFunction.Lequal);

            GL.Enable(EnableCap.DepthTest);
            GL.Enable(EnableCap.ColorMaterial);

            GL.ShadeModel(ShadingModel.Smooth);


            // Only clockwise faces are drawn. This is the winding the 2D quads and the Vector3
            // quad calls must follow.
            GL.Enable(EnableCap.CullFace);
            GL.FrontFace(FrontFaceDirection.Cw);

            

            

            // Standard alpha blending: source weighted by its alpha, destination by one minus that
            // alpha, once blending is enabled.
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha,BlendingFactorDest.OneMinusSrcAlpha);


            // Builds a test transformation and a twelve-vertex colored array. The color passed
            // changes at indices 6 and 9.
            testobj = new RPYTransformation();
            testobj.Move(new Vector3(10, -2, -10));
          
            ColorByte color = new ColorByte(System.Drawing.Color.FloralWhite.ToArgb());
            testbuffer = new VertexArray<ColoredVertex>(12);
            testbuffer[0] = new ColoredVertex(new Vector3(4, 0, 0), color);
            testbuffer[1] = new ColoredVertex(new Vector3(-4, +2, 0), color);
            testbuffer[2] = new ColoredVertex(new Vector3(-4, -2, 0), color);

            testbuffer[3] = new ColoredVertex(new Vector3(-4, 4, 0), color);
            testbuffer[4] = new ColoredVertex(new Vector3(-4, -2, 0), color);
            testbuffer[5] = new ColoredVertex(new Vector3(-3.8f, -2, 0), color);
            color.FromARGB(System.Drawing.Color.Yellow.ToArgb());
            testbuffer[6] = new ColoredVertex(new Vector3(-4, 0, 2), color);
            testbuffer[7] = new ColoredVertex(new Vector3(-4, +2, 0), color);
            testbuffer[8] = new ColoredVertex(new Vector3(-4, -2, 0), color);
            color.FromARGB(System.Drawing.Color.Violet.ToArgb());
            testbuffer[9] = new ColoredVertex(new Vector3(-4, 0, 0), color);
            testbuffer[10] = new ColoredVertex(new Vector3(-4, 0, 1), color);
            testbuffer[11] = new ColoredVertex(new Vector3(3, 0, 0), color);

        }
        public override void StartFrame()
        {
            // Makes this control's context current first, so every GL call that follows in the
            // frame goes to it.
            glcontrol.MakeCurrent();
            base.StartFrame();
            



            CheckWindowNameChange();
            CheckFullScreenChange();
            CheckResChange();

            if (backColor != settings.BackgroundColor)
            {
                ChangeBackColor(settings.BackgroundColor);
            }

            // Depth is always cleared. The color buffer is cleared only when ClearBackground is
            // set, so otherwise the last frame's pixels stay under the new one.
            if (!settings.ClearBackground)
                GL.Clear(ClearBufferMask.DepthBufferBit);
            else
                GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);

            // Applies the viewport and loads the projection, then leaves modelview mode current
            // for the camera matrix below.
            SetupMainViewPort();






            GL.MatrixMode(MatrixMode.Modelview);
            ICamera cam = MainCamera;

            if (cam != null)
            {
                if (startup)
                {
                    startup = false;
                }
                // The modelview starts the frame as the camera's view. SetTransformation later
                // reloads that same view before multiplying in each object's matrix.
                Matrix4 camtr = cam.GetViewTransformation();
                
               
                LoadMatrix(ref camtr);
            }
            else
                GL.LoadIdentity();
             
        }
        private void SetupMainViewPort()
        {
            SetViewPort(ref mainViewport);
        }
        private void SetViewPort(ref Viewport viewp)
        {

            GL.Viewport(viewp.Coordinates);
            // Wireframe quality draws polygon edges only, on both faces.
            GL.PolygonMode(MaterialFace.FrontAndBack, viewp.ViewQual.WireFrame ? PolygonMode.Line : PolygonMode.Fill);
            float vDist=viewp.ViewQual.Visibility;

            if (vDist<=0.0f)
            {
                vDist = 10000;
            }

            // The width and height are passed to the camera to build its projection, for example
            // for its aspect ratio.
            int width = viewp.Coordinates.Right-viewp.Coordinates.Left;
            int height = viewp.Coordinates.Bottom-viewp.Coordinates.Top;

            GL.MatrixMode(MatrixMode.Projection);
            // viewp is passed by ref, so a default camera created here stays in mainViewport for
            // later frames.
            if (viewp.Camera == null)
            {
                viewp.Camera = CreateDefaultCamera();
            }
            Matrix4 projectionMat = viewp.Camera.GetProjectionTransformation(width,height);
            
            LoadMatrix(ref projectionMat);            
            GL.MatrixMode(MatrixMode.Modelview);
        }

        /// <summary>
        /// GL reads sixteen floats starting at m00, so the matrix elements must follow it in
        /// memory.
        /// </summary>
        private void LoadMatrix(ref Matrix4 mat) { GL.LoadMatrix(ref mat.m00); }
        private void LoadMatrix(Matrix4 mat) { GL.LoadMatrix(ref mat.m00); }

        private void MultMatrix(ref Matrix4 mat) { GL.MultMatrix(ref mat.m00); }
        private void MultMatrix(Matrix4 mat) { GL.MultMatrix(ref mat.m00); }

        private void CheckResChange()
        {
        }
        private void CheckFullScreenChange()
        {
        }
        private void CheckWindowNameChange()
        {
        }


        public override void EndFrame()
        {
            base.EndFrame();
            
            // The FPS overlay is drawn in 2D on top of the finished 3D frame, before the swap, so
            // it appears in the frame shown.
            Start2DRender();
            if (_showFPS)
            {
                // The FPS counter is drawn at pixel (0,0). With the 2D projection that is the
                // top-left corner.
                SetColor(ColorByte.White);
                DrawText(0,0,fps.ToString());
            }
            Stop2DRender();
            
            // Presents the back buffer. This must stay last, after all 3D and 2D drawing.
            glcontrol.SwapBuffers();
        }

        public override System.Drawing.Bitmap GetScreenShot()
        {

            Bitmap bmp = new Bitmap(glcontrol.ClientSize.Width, glcontrol.ClientSize.Height);
            // A 24bpp bitmap stores pixels as blue, green, red, which matches GL's Bgr read below.
            // Its rows are padded to 4 bytes, as GL's default pack alignment of 4 also assumes.
            System.Drawing.Imaging.BitmapData data = bmp.LockBits(glcontrol.ClientRectangle, System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            // GL returns rows from the bottom of the window upward.
            GL.ReadPixels(0, 0, glcontrol.ClientSize.Width, glcontrol.ClientSize.Height, PixelFormat.Bgr, PixelType.UnsignedByte, data.Scan0);
            bmp.UnlockBits(data);
            // Rotating by 180 degrees and then flipping horizontally amounts to a vertical flip.
            // This puts the bottom-up rows from GL into top-down order.
            bmp.RotateFlip(RotateFlipType.Rotate180FlipX);


            return bmp;
        }
        public override void RenderFrame()
        {
            base.RenderFrame();
        }
    }

    
}
