using System;
using System.Windows.Forms;
using VisiMath;
using VisimBox.Renderer.Render2D;

namespace VisimBox.Renderer
{
    public enum ShadingType
    {
        No,
        Flat,
        PerVertex,
        PerPixel
    }

    /// <summary>
    /// Shader and material quality levels, from none to full effects.
    /// </summary>
    public enum MaterialQuality
    {
        No,
        Basic, //flats
        Advanced, //perpixel lighting and parallax mapping
        Full //vertex, pixel and per pixel with toon and cuastics
    }

    public enum TexturingType
    {
        No,
        Basic, //only use base texture weirdness
        Advanced, //lighting textures and such (not per pixel!)
        Full // use material maps (pixel processing)
    }

    /// <summary>
    /// Pixel layouts for textures, with bit depths as noted.
    /// </summary>
    public enum TextureFormat
    {
        RGB,    //24 bit - 8 bits for each
        RGBA,   //32 bit - 8 bits for each - with alpha
        GRAY,   //8 bit - white to foat / black to 0
        LA4,    //16 bit - 8bit white to black + 8bit alpha
        FLOAT,  //floating point
        ARGB,   //32 bit - 8 bits for each - alpha first
    }

    /// <summary>
    /// Owns the resource managers shared by all contexts and the list of contexts.
    /// </summary>
    public interface IRenderer : IDisposable
    {
        TextureManager TextureMan { get; }
        FontManager FontMan { get; }
        MaterialManager MaterialMan { get; }

        VertexBufferManager VertexMan { get; }
        IndexBufferManager IndexMan { get; }
        MeshManager MeshMan { get; }
        LightManager LightMan { get; }
        
        IRenderContext MainContext { get; }

        /// <summary>
        /// Sets up the renderer and its main context before any new context is added.
        /// </summary>
        void Initialize(RenderContextSettings settings);
        IRenderContext AddNewContext(RenderContextSettings settings);
        void RemoveContext(IRenderContext irc);

        void Close();

        bool IsIdle();

        /// <summary>
        /// Draws one frame in every context.
        /// </summary>
        void RenderAllContexts();


        void StartFrame();
        void EndFrame();
    }
}
