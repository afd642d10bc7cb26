/*
 * Contract for renderable objects: bounding geometry, center and render callbacks taking
 * RendererEventArgs.
 */
using VisiMath;
using VisiMath.Geometry;

namespace VisimBox.Renderer.RenderObjects
{
    public interface IRenderable
    {
        IGeometry GetBoundingObject();
        Vector3 GetCenter();
        void OnRender(RendererEventArgs args);
        void RenderGeometry(RendererEventArgs args);
    }
}
