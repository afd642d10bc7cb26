using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Windows.Forms;

using VisimBox;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace VisimBox.Tests
{
    /// <summary>
    /// Runs test code on one thread that lives as long as the tests: the engine's window, its GL
    /// context and WinForms all belong to the thread that made them, as in a program.
    /// </summary>
    public static class Ui
    {
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        static Ui()
        {
            Thread t = new Thread(() => { foreach (Action a in work.GetConsumingEnumerable()) a(); });
            t.IsBackground = true;
            t.SetApartmentState(ApartmentState.STA);
            t.Start();
        }

        /// <summary>
        /// Runs the action on the UI thread and waits; an exception there is thrown here.
        /// </summary>
        public static void Run(Action action)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try { action(); }
                    catch (Exception ex) { error = ex; }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null) throw new Exception("On the UI thread: " + error.Message, error);
        }

        /// <summary>
        /// Initializes the engine with its own render window, as the games start it, and gives it
        /// a new main scene. Call it on the UI thread.
        /// </summary>
        public static VisimEngine Engine()
        {
            if (editor != null && !editor.IsDisposed) editor.Close();
            editor = null;
            VisimEngine engine = VisimEngine.Instance;
            if (engine.Renderer == null || engine.Renderer.MainContext.Settings.Window.IsDisposed)
            {
                engine.Close();
                engine.Initialize();
            }
            engine.NewScene();
            return engine;
        }

        static SymeNia.MainBuilderForm editor;

        /// <summary>
        /// Opens the scene editor's main window as its Program does, which initializes the engine
        /// with the editor's 3D view; the engine of an earlier test is closed first. Call it on the
        /// UI thread.
        /// </summary>
        public static SymeNia.MainBuilderForm Editor()
        {
            if (editor == null || editor.IsDisposed)
            {
                VisimEngine.Instance.Close();
                editor = new SymeNia.MainBuilderForm();
                editor.Show();
                Application.DoEvents();
            }
            return editor;
        }

        /// <summary>
        /// Pumps window messages for the given number of frames, rendering the main scene as the
        /// engine's loop does.
        /// </summary>
        public static void Frames(int count)
        {
            VisimEngine engine = VisimEngine.Instance;
            for (int i = 0; i < count; i++)
            {
                Application.DoEvents();
                engine.TimeTick(0.02);
                engine.Renderer.MainContext.StartFrame();
                engine.Renderer.MainContext.RenderNodes(engine.MainScene);
                engine.Renderer.MainContext.EndFrame();
            }
        }
    }
}
