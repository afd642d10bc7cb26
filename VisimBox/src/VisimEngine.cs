using System;
using System.Windows.Forms;
using System.Reflection;
using System.Dynamic;
using System.Linq;

using VisimBox.Renderer;
using VisimBox.Scene;
using System.Diagnostics;

namespace VisimBox
{
    /// <summary>
    /// Process-wide engine. It owns one renderer loaded from a plugin and one scene.
    /// </summary>
    public class VisimEngine : Singleton<VisimEngine>, IDisposable
    {


        VisimBox.Renderer.Renderer MainRender = null;
        SceneRoot mainScene = null;

        Stopwatch SimulationTimer;


        #region Accessors
        public Renderer.Renderer Renderer
        {
            get
            {
                return MainRender;
            }
        }

        public SceneRoot MainScene
        {
            get
            {
                return mainScene;
            }
        }

        /// <summary>
        /// Starts or stops the simulation clock. It throws if it is set before InitializeRenderer
        /// has created the timer.
        /// </summary>
        public bool Running
        {
            get
            {
                return running;
            }
            set
            {
                running = value;
                if (!running)
                {
                    SimulationTimer.Stop();
                }
                else
                {
                    SimulationTimer.Start();
                }
            }
        }
        #endregion

        #region Init

        bool initialized = false;
        bool running = false;
        /// <summary>
        /// Initializes the whole VISIMBOX engine.
        /// </summary>
        public void Initialize()
        {
            Initialize(new RenderContextSettings());
        }
        /// <summary>
        /// Initializes the whole VISIMBOX engine.
        /// </summary>
        /// <param name="settings">Settings for initializing the renderer.</param>
        public void Initialize(RenderContextSettings settings)
        {
            // A second call does nothing; Close resets the flag so the engine can be initialized
            // again.
            if (initialized)
                return;

            Console.WriteLine("Initializing Visimbox.");


            // The file system must be ready before the renderer plugin and the scene load
            // resources.
            Singleton<FileSystem>.Instance.Initialize();

            InitializeRenderer(settings);


            NewScene();

            initialized = true;

            Console.WriteLine("Visimbox initilized");
        }

        public void InitializeRenderer(RenderContextSettings settings)
        {

            Assembly visimAssembly;
            // Placeholder type; it is replaced by a found renderer, or an exception is thrown.
            Type rendererType = typeof(Int32); // Need initial type...
            // -- first load GL plugin 
            Console.WriteLine("Initializing renderer - searching for rendering plugin.");
            try
            {
                // Loaded by relative path from the current working directory.
                visimAssembly = Assembly.LoadFrom("VisimRenderGL.dll");
            }
            catch (Exception ex)
            {
                throw new VisimBoxException("Can't load renderer plugin!", ex);
            }

            try
            {
                Type[] types = visimAssembly.GetTypes();
                bool foundRendererClass = false;
                foreach (Type t in types)
                {
                    // The first public class that implements IRenderer is used; if there are
                    // several, the order is set by GetTypes.
                    if (t.IsNotPublic || !t.IsClass)
                        continue;
                    Type[] interfs = t.GetInterfaces();
                    if (interfs.Contains(typeof(IRenderer)))
                    {
                        rendererType = t;
                        foundRendererClass = true;
                        break;
                    }
                }
                // This exception is caught by the block below and wrapped again.
                if (!foundRendererClass)
                    throw new VisimBoxException("Cannot find renderer plugin!");
            }
            catch (Exception ex)
            {
                throw new VisimBoxException("Specified assembly doesn't contain renderer plugin!", ex);
            }


            try
            {
                object renderer = Activator.CreateInstance(rendererType);
                // The class must also derive from Renderer; a class that only implements the
                // interface fails this cast.
                MainRender = (VisimBox.Renderer.Renderer)renderer;
            }
            catch (Exception ex)
            {
                throw new VisimBoxException("Can't create instance of the renderer!", ex);
            }


            Console.WriteLine("Visimbox renderer plugin loaded.");

            MainRender.Initialize(settings);
            



            // The timer exists only after the renderer has loaded, so Running and TimeTick need
            // InitializeRenderer first.
            SimulationTimer = new Stopwatch();
        }
        #endregion

        #region World/Scene Management
        /// <summary>
        /// Initiates mainloop
        /// </summary>
        public void Run()
        {
            // The loop runs until the render window is disposed, then closes the engine.
            Running = true;
            IRenderContext MainContext = MainRender.MainContext;
            while (!MainContext.Settings.Window.IsDisposed)
            {
                Application.DoEvents();
                // Renders back to back while the renderer reports idle, then goes back to pumping
                // window messages.
                while ( MainRender.IsIdle())
                {
                    TimeTick();
                    MainContext.StartFrame();
                    MainContext.RenderNodes(mainScene);
                    MainContext.EndFrame();
                }
            }
            Close();
        }

        /// <summary>
        /// Closes engine.
        /// </summary>
        public void Close()
        {
            // Does nothing before Initialize or after an earlier Close, so Dispose after Run is
            // harmless.
            if (!initialized)
                return;

            Console.WriteLine("Closing Visimbox.");

            // The scene is freed before the renderer closes so that its resources are released
            // while the renderer still exists.
            FreeScene();

            MainRender.Close();
            Singleton<FileSystem>.Instance.Close();
            initialized = false;
        }

        /// <summary>
        /// Closes engine properly
        /// </summary>
        public void Dispose()
        {
            Close();
        }
        /// <summary>
        /// Frees old scene. Any more resources about this current shouldn't be used.
        /// </summary>
        public void FreeScene()
        {
            if (mainScene != null)
            {
                mainScene.Dispose();
                mainScene = null;
            }
        }

        /// <summary>
        /// Creates new scene.
        /// </summary>
        public void NewScene()
        {
            FreeScene();
            mainScene = new SceneRoot();
        }

        /// <summary>
        /// Loads into the current scene; it needs a scene from Initialize or NewScene.
        /// </summary>
        public bool LoadScene(string filename)
        {
            return mainScene.LoadScene(filename, "VSB");
        }

        /// <summary>
        /// Writes scene down in the old location
        /// </summary>
        /// <returns>True, if successful</returns>
        public bool SaveScene()
        {
            return mainScene.SaveScene();
        }
        /// <summary>
        /// Writes scene into new file.
        /// </summary>
        public bool SaveScene(string filename)
        {
            return mainScene.SaveScene(filename,"VSB");
        }

        #endregion

        #region Rendering

        public void RenderScene()
        {
            RenderScene(MainRender.MainContext);
        }

        /// <summary>
        /// Renders the current scene to the main context.
        /// </summary>
        public void RenderScene(IRenderContext context)
        {
            context.StartFrame();
            // ulong.MaxValue is passed as the last argument of the event args.
            RendererEventArgs args = new RendererEventArgs(MainRender, context, context.MainCamera, ulong.MaxValue);
            mainScene.RenderScene(args);
            context.EndFrame();
        }
        #endregion

        #region Simulation

        /// <summary>
        /// Time tick method, using the elapsed system time to calculate the length of the seconds.
        /// This method resets the system clock every time, so that it is the responsibility of the platform
        /// to call the timetick() functions as often as possible.
        /// </summary>
        public double TimeTick()
        {

            // Reads and restarts the clock, so each call returns the time since the previous call.
            // For 16 ms it returns 0.016.
            SimulationTimer.Stop();
            // Elapsed keeps fractions of a millisecond, so short steps are not lost.
            double seconds = SimulationTimer.Elapsed.TotalSeconds;

            SimulationTimer.Reset();
            SimulationTimer.Start();


            TimeTick(seconds);
            return seconds;
        }
        /// <summary>
        /// Throws the timetick event of th elapsed seconds in the scene.
        /// </summary>
        public void TimeTick(double elapsedseconds)
        {
            mainScene.TimeTickHierarchy(elapsedseconds);
        }
        /// <summary>
        /// Sets the timetick of the whole scene.
        /// </summary>
        public void SetTime(double seconds)
        {
            mainScene.SetTimeHierarchy(seconds);
        }
        #endregion


        /// <summary>
        /// Renders without advancing simulation time; TimeTick is not called here.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            if (running)
            {
                IRenderContext MainContext = MainRender.MainContext;
                while ( MainRender.IsIdle())
                {
                    MainContext.StartFrame();
                    MainContext.RenderNodes(mainScene);
                    MainContext.EndFrame();
                }
            }
        }
    }
}
