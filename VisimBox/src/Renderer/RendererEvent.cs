/*
 * Handler type for renderer events, such as IRenderMaterial's Activating event.
 */
namespace VisimBox.Renderer
{
    public delegate void RendererEvent(object sender, RendererEventArgs e);
}
