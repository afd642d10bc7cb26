/*
 * Camera contract that is also a transformation and XML-serializable, with projection, view,
 * viewing-normal and picking-ray queries.
 */
using System.Xml.Serialization;
using VisiMath;
using VisiMath.Geometry;

namespace VisimBox.Renderer
{
    public interface ICamera : ITransformation, IXmlSerializable
    {
        Matrix4 GetProjectionTransformation(int width, int height);
        Matrix4 GetViewTransformation();
        Ray GetPickingRay(float mousex, float mousey);
        /// <summary>
        /// This overload takes a caller's Ray rather than returning one, and returns a bool.
        /// </summary>
        bool GetPickingRay(float mousex, float mousey, Ray ray);
        Vector3 GetViewingNormal();
        void LookAt(Vector3 position);
    }
}
