/*
 * Holds the resource managers and the list of render contexts, and drives frames through the main
 * context. Initialize creates the first context and makes it the main one. Later contexts can be
 * added, and each can be removed and disposed. The base CreateNewContext returns null, so working
 * contexts come from subclasses. Close disposes every manager and every context, and returns the
 * renderer to the uninitialized state.
 */
using System;
using System.Collections.Generic;
using VisiMath;

namespace VisimBox.Renderer
{
    public class Renderer: IRenderer
    {
        protected TextureManager TexMan;
        protected VertexBufferManager _VertexMan;
        protected IndexBufferManager _IndexMan;
        protected MeshManager _MeshMan;
        protected MaterialManager _MaterialMan;
        protected Render2D.FontManager _FontMan;
        protected LightManager _LightMan;

        protected List<IRenderContext> rContexts;
        protected IRenderContext mainContext;

        public IRenderContext MainContext { get { return mainContext;} }

        public Renderer():base()
        {
            rContexts = new List<IRenderContext>();
        }

        protected void AddContext(IRenderContext ctx)
        {
            // A context that is already listed is not added a second time.
            if (!rContexts.Contains(ctx)) rContexts.Add(ctx);
        }

        protected bool initialized = false;

        //
        // Misc/status
        //

        public virtual bool IsIdle()
        {
            return false;
        }

        //
        // New Rendering context creation
        //

        public virtual void Initialize(RenderContextSettings settings)
        {
            if (initialized)
            {
                return;
            }

            IRenderContext context =  CreateNewContext(settings);
            
            AddContext(context);
            mainContext = context;
            initialized = true;

            _MaterialMan.Add("default", System.Drawing.Color.White);

            Console.WriteLine("Renderer initialized.");
        }

        /// <summary>
        /// Additional context (for example to be rendered to texture)
        /// </summary>
        /// <param name="settings"></param>
        public virtual IRenderContext AddNewContext(RenderContextSettings settings)
        {
            if (!initialized) return null;
            IRenderContext context = CreateNewContext(settings);
            AddContext(context);
            return context;
        }

        /// <summary>
        /// Contexts that are not in the list are left alone and are not disposed.
        /// </summary>
        public virtual void RemoveContext(IRenderContext irc)
        {
            if (rContexts.Contains(irc))
            {
                rContexts.Remove(irc);
                irc.Dispose();
            }
        }

        protected virtual IRenderContext CreateNewContext(RenderContextSettings settings) { return null; }

        // begin rendering a frame
        public virtual void StartFrame()
        {
            mainContext.StartFrame();
        }

        public virtual void EndFrame()
        {
            mainContext.EndFrame();
        }

        public void RenderAllContexts()
        {
            foreach (IRenderContext irc in rContexts)
            {
                irc.RenderFrame();
            }
        }

        // close this context
        public virtual void Close()
        {
            if (!initialized) return;

            if (_FontMan != null)
            {
                _FontMan.Dispose();
                _FontMan = null;
            }
            if (_MeshMan != null)
            {
                _MeshMan.Dispose();
                _MeshMan = null;
            }
            if (_VertexMan != null)
            {
                _VertexMan.Dispose();
                _VertexMan = null;
            }
            if (_IndexMan != null)
            {
                _IndexMan.Dispose();
                _IndexMan = null;
            }
            if (_LightMan != null)
            {
                _LightMan.Dispose();
                _LightMan = null;
            }
            if (_MaterialMan != null)
            {
                _MaterialMan.Dispose();
                _MaterialMan = null;
            }
            if (TexMan != null)
            {
                TexMan.Dispose();
                TexMan = null;
            }

            foreach (IRenderContext context in rContexts)
            {
                context.Dispose();
            }
            // initialized is reset, so a second Close returns at the guard.
            rContexts.Clear();
            initialized = false;
        }

        public TextureManager TextureMan
        {
            get { return TexMan; }
        }

        public VertexBufferManager VertexMan
        {
            get { return _VertexMan; }
        }

        public IndexBufferManager IndexMan
        {
            get { return _IndexMan; }
        }

        public MaterialManager MaterialMan
        {
            get { return _MaterialMan; }
        }

        public Render2D.FontManager FontMan
        {
            get { return _FontMan; }
        }

        public MeshManager MeshMan
        {
            get { return _MeshMan; }
        }

        public LightManager LightMan
        {
            get { return _LightMan; }
        }

        public virtual void Dispose()
        {
            Close();
        }
    }
}
