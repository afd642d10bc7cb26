using System.Windows.Forms;

using VisimBox;
using VisimBox.Renderer;
using VisiMath;
using VisimBox.Renderer.Render2D;

using OpenTK;
using OpenTK.Graphics;

namespace VisimRenderGL
{
    public class RenderPlugin : Renderer
    {
        /// <summary>
        /// Initializes the OpenGL Renderer
        /// </summary>
        /// <param name="settings">The settings to initialize with</param>
        public override void  Initialize(RenderContextSettings settings)
        {
            // Initialize may be called more than once; later calls return before any manager is
            // replaced.
            if (initialized) return;

            Console.WriteLine("Initializing OpenGL Renderer, creating managers...");

            // The managers are created before base.Initialize so that the base class finds them in
            // place. The material manager takes this renderer.
            TexMan = new GLTextureMan();
            _FontMan = new FontManager();
            _VertexMan = new GLVertexBufferManager();
            _IndexMan = new GLIndexManager();
            _MeshMan = new GLMeshManager();
            _MaterialMan = new GLMaterialMan(this);
            _LightMan = new GLLightMan();

            Console.WriteLine("OpenGL Renderer initialized...");

            base.Initialize(settings);
        }
       /// <summary>
        /// Creates a new render context with the passed RenderContextSettings
        /// </summary>
        /// <param name="settings">The settings used to initialzie the new context</param>
        /// <returns>The newly created context</returns>
        protected override IRenderContext CreateNewContext(RenderContextSettings settings)
        {
            Console.WriteLine("Creating new render context...");

            // Create a new window if the passed settings do not contain one
            if (settings.Window == null)
            {
                BaseRenderWindow w = new BaseRenderWindow(settings);
                w.Show();
            }

            // Cast to a Control
            Control c = (Control)settings.Window;

            // The GL control fills its parent window, and the window takes it together with the
            // new context.
            OpenTK.GLControl rc = new OpenTK.GLControl();
            rc.Parent = c;
            rc.Dock = DockStyle.Fill;
            rc.Visible = true;

            GLRenderContext gl = new GLRenderContext(this, settings, rc);

            settings.Window.AttachContext(gl, rc);

            Console.WriteLine("Render context created.");
            return gl;
        }

        /// <summary>
        /// Returns true as soon as any one context's control reports idle, and false when there are
        /// no contexts. Every context must be a GLRenderContext whose RenderControl is a GLControl,
        /// or the casts throw.
        /// </summary>
        public override bool IsIdle()
        {
            foreach (IRenderContext con in rContexts)
            {
                GLRenderContext context = (GLRenderContext)con;
                GLControl c = (GLControl)context.RenderControl;
                
                if (c.IsIdle) return true;
            }
            return false;
        }
    }
}
