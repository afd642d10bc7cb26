using VisimBox.Resources;
using VisiMath;

namespace VisimBox.Renderer
{
    /// <summary>
    /// Materials contain information about surface colors and textures. Physical
    /// properties are currently not part of the renderer object model.
    /// </summary>
    public interface IRenderMaterial : IXmlFileObject
    {
        /// <summary>
        /// Lets a material be kept loaded; see RenderMaterial for the base behavior.
        /// </summary>
        bool AlwaysStay { get; set; }
        /// <summary>
        /// This event is launched when the object is activated.
        /// </summary>
        event RendererEvent Activating;

        /// <summary>
        /// Gets the description of this material.
        /// </summary>
        string Description { get; set; }
        /// <summary>
        /// Returns true if the material contains alpha less than 1.
        /// </summary>
        bool HasAlpha { get; }
        /// <summary>
        /// Returns the type of this material.
        /// </summary>
        RenderMaterialType MaterialType { get; }

        /// <summary>
        /// Returns true, if this material is colored.
        /// </summary>
        bool HasColorElement(MaterialElement element);
        /// <summary>
        /// Return true, if this material has a texture assigned.
        /// </summary>
        bool HasTextureElement(MaterialElement element);

        /// <summary>
        /// Activates this material. Call before rendering with a material. It updates color+texture properties in the
        /// provised effects.
        /// </summary>
        void Activate(RendererEventArgs args);

        #region Getters Setters
        /// <summary>
        /// Returns a color.
        /// </summary>
        ColorByte GetColorElement(MaterialElement element);
        /// <summary>
        /// Returns a texture.
        /// </summary>
        Texture GetTextureElement(MaterialElement element);
        /// <summary>
        /// Sets a color.
        /// </summary>
        void SetColorElement(MaterialElement element, ColorByte color);
        /// <summary>
        /// Sets a texture.
        /// </summary>
        void SetTextureElement(MaterialElement element, Texture tex);
        /// <summary>
        /// Copies the current material. The caller takes responsibility of disposal of
        /// the new object.
        /// </summary>
        IRenderMaterial CreateCopy(string newname);
        #endregion

        #region ISystemCoupling
        /// <summary>
        /// Disposes this material.
        /// </summary>
        void Dispose();
        #endregion
    }
}
