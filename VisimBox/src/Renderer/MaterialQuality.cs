/*
 * Option sets for the quality of materials, shading and texturing; ViewQuality starts from
 * Advanced materials, PerVertex shading and Advanced texturing.
 */
namespace VisimBox.Renderer
{
    public enum MaterialQuality {
        Default,
        Simple,
        Advanced,
        Parallax,
        ParallaxGloss,
    }
    public enum MaterialType
    {
        Default,
        Phong,
        Transparent,
        Wire,
        MinIntens
    }
    public enum ShadingType
    {
        Flat,
        PerVertex,
        PerPixel,
    }
    public enum TexturingType
    {
        None,
        Direct,
        Advanced,
        Parallax,
    }

}
