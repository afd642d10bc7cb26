using System.Xml;
using System.Xml.Serialization;

using VisimBox.Resources;

using VisiMath;

namespace VisimBox.Renderer
{
    public enum RenderMaterialType
    {
        /// <summary>
        /// A material with a single color - follows the fixed pipeline.
        /// </summary>
        Simple,
        /// <summary>
        /// The polygon will be drawn with a texture - follows the fixed pipeline.
        /// </summary>
        SimpleTextured,
        /// <summary>
        /// The ploygon will use more color options - will use a basic shader.
        /// </summary>
        Colored,
        /// <summary>
        /// The polygon will use more texture options - will use a basic shader.
        /// </summary>
        Textured,
        /// <summary>
        /// Brand new rendering style - will use an advanced shader.
        /// </summary>
        Enhanced,
        /// <summary>
        /// User defined shader is required for this material - will use an advanced or user shader.
        /// </summary>
        User
    }

    /// <summary>
    /// Elements are handled in the Fixed Pipeline as well as in the shaders.
    /// </summary>
    public enum MaterialElement
    {
        /// <summary>
        /// Each element can hold a color, a texture or both; query it with HasColorElement or
        /// HasTextureElement before reading.
        /// </summary>
        Ambient,
        Diffuse, 
        Specular,
        Emmissive,
    }

    /// <summary>
    /// A serializable material resource; its type selects fixed-pipeline or shader rendering, as
    /// the RenderMaterialType values describe.
    /// </summary>
    public interface IRenderMaterial : IResource, System.Xml.Serialization.IXmlSerializable
    {
        RenderMaterialType MaterialType { get; }
        string Name { get; set; }
        string Description { get; set; }
        /// <summary>
        /// Copies the material under a new name, so both can be registered side by side.
        /// </summary>
        IRenderMaterial CreateCopy(string newname);
        bool HasAlpha { get; set; }
        bool HasColorElement(MaterialElement element);
        bool HasTextureElement(MaterialElement element);
        ColorByte GetColorElement(MaterialElement element);
        Texture GetTextureElement(MaterialElement element);
        void SetColorElement(MaterialElement element, ColorByte color);
        void SetTextureElement(MaterialElement element, Texture tex);
        /// <summary>
        /// Sets this material's state on the renderer for drawing, alongside the Activating event.
        /// </summary>
        void Activate(RendererEventArgs args);
        event RendererEvent Activating;
    }

}
