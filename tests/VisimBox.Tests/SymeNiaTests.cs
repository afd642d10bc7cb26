/*
 * Checks that opening the scene editor gives the engine's main render context the editor's 3D view
 * as its window, and that one rendered frame yields a screenshot of the view's client size.
 */
using System.Drawing;
using System.Windows.Forms;

using Xunit;

using VisimBox.Renderer;

namespace VisimBox.Tests
{
    public class SymeNiaTests
    {
        [Fact]
        public void Start_AttachesTheEditorsViewToTheEngineAndRendersAFrame()
        {
            Ui.Run(() =>
            {
                SymeNia.MainBuilderForm form = Ui.Editor();
                IRenderContext rc = VisimEngine.Instance.Renderer.MainContext;
                // The `as` cast gives null when the window is another kind of control, so the next
                // assert fails then.
                VisimBoxControl.VisimBoxControl view = rc.Settings.Window as VisimBoxControl.VisimBoxControl;
                Assert.NotNull(view);
                Assert.Same(form, view.FindForm());
                Assert.Same(rc, view.RenderContext);
                Assert.NotNull(rc.MainCamera);

                Ui.Frames(1);
                using (Bitmap shot = rc.GetScreenShot())
                    Assert.Equal(view.ClientSize, shot.Size);
            });
        }
    }
}
