/*
 * Starts the engine, adds the planet scene to the main scene, sets the main context's render flags
 * and enters the engine's run loop, adding the scene after Initialize and before Run.
 */
using System;
using System.Windows.Forms;

using VisimBox;

namespace EarthAttacks
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            VisimEngine.Instance.Initialize();
        
           VisimEngine.Instance.MainScene.AddNode(new EarthAttack(), "EarthDemo");

           VisimEngine.Instance.Renderer.MainContext.RenderFlags = 16ul;
           VisimEngine.Instance.Run();
        }
    }
}
