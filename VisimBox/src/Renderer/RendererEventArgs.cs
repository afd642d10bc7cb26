/*
 * Carries the renderer, render context, camera and render-flag mask to render callbacks; the flags
 * default to all 64 bits set.
 */
using System;

namespace VisimBox.Renderer
{
    public class RendererEventArgs : EventArgs
    {
        public IRenderer Renderer;
        public IRenderContext RC;
        public ICamera Camera;
        public ulong RenderFlags;
        public RendererEventArgs(IRenderer ir,IRenderContext irc, ICamera camera, ulong flags = 0xFFFFFFFFFFFFFFFF)
        {
            Renderer = ir;
            RC = irc;
            Camera = camera;
            RenderFlags = flags;
        }
    }
}
