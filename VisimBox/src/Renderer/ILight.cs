using VisiMath;
using VisimBox.Renderer.RenderObjects;
using System.Xml.Serialization;
using VisiMath.Geometry;
using VisimBox.Resources;

namespace VisimBox.Renderer
{
    /// <summary>
    /// The type of the ligth
    /// </summary>
    public enum LightTypes
    {
        /// <summary>
        /// Ambient light
        /// </summary>
        Ambient,
        /// <summary>
        /// Light with Position and Direction
        /// </summary>
        Directional,
        /// <summary>
        /// Only light with Position
        /// </summary>
        Position,
        /// <summary>
        /// Light with Direction and Angle
        /// </summary>
        Spot
    }

    /// <summary>
    /// A serializable light resource. Which of Position, Direction and the spot values apply
    /// depends on LightType.
    /// </summary>
    public interface ILight : IResource, System.Xml.Serialization.IXmlSerializable
    {
        string Name { get; set; }
        ColorByte Ambient { get; set; }
        ColorByte Diffuse { get; set; }
        ColorByte Specular { get; set; }
        LightTypes LightType { get; set; }
        Vector3 Position { get; set; }
        Vector3 Direction { get; set; }
        /// <summary>
        /// Used only by Spot lights.
        /// </summary>
        float SpotAngle { get; set; }
        float SpotIntensity { get; set; }
        /// <summary>
        /// Attenuation in a sphere is specified in following x / (1 + y * r + z * r^2) 
        /// </summary>
        Vector3 Attenuation { get; set; }
        /// <summary>
        /// Radius of the light
        /// </summary>
        float Radius { get; set; }
        /// <summary>
        /// Limits where the light has effect; IsActive tests geometry or a point against it.
        /// </summary>
        IGeometry ActiveArea { get; set; }
        ILight GetCopy();
        /// <summary>
        /// The argument is the renderer's light slot to bind this light to.
        /// </summary>
        void Activate(int light);
        bool IsActive(IGeometry area);
        bool IsActive(Vector3 pos);
    }


}
