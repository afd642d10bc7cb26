/*
 * Entry point: shows the settings dialog and, only if it closes with OK, initializes the engine
 * and builds a MarsTerrain from the dialog's terrain size, boulder counts and robot mode. It then
 * adds the terrain to the main scene as MarsDemo, turns on bounding volume display and runs the
 * engine.
 */
using System;
using VisimBox;
using VisimBox.Renderer;
using VisimBox.Scene;
using VisiMath.Geometry;

using VisimBox.Renderer.RenderObjects;
using VisiMath;


namespace MarsRover
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>


        [STAThread]
        static void Main()
        {

            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

            Form1 f1 = new Form1();

            // Cancel or close exits before the engine is initialized.
            if (f1.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            Singleton<VisimEngine>.Instance.Initialize();

            MarsTerrain mt = new MarsTerrain(f1.TerrainSize, f1.TotalBoulders, f1.UniqueBoulders, !f1.ManualRobot);

            Singleton<VisimEngine>.Instance.MainScene.AddNode(mt, "MarsDemo");


            Singleton<VisimEngine>.Instance.Renderer.MainContext.RenderFlags = (uint)RenderFlags.ShowBoundingVolumes;


            Singleton<VisimEngine>.Instance.Run();


        }



    }
}
