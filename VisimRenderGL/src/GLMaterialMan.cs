/*
 * Supplies the material manager with OpenGL material classes: each of the four creation hooks
 * builds the matching GL material from its name, colour values or texture and returns it.
 */
using VisimBox.Renderer;
using VisimBox;
using VisiMath;
using OpenTK.Graphics.OpenGL;

namespace VisimRenderGL
{
    class GLMaterialMan : MaterialManager
    {
        public GLMaterialMan(IRenderer render) :base(render){}
        
        protected override IRenderMaterial CreateSimpleColor(string name, ColorByte color)
        {
            GLMaterialSimpleColor mat = new GLMaterialSimpleColor(name, color);
            return mat;
        }
        protected override IRenderMaterial CreateColorMaterial(string name, ref StandardColorValues values)
        {
            GLMaterialColored mat = new GLMaterialColored(name, ref values);
            return mat;
        }

        /// <summary>
        /// Texture-only materials get GLMaterialSimpleTex, which registers itself with the texture
        /// when one is given.
        /// </summary>
        protected override IRenderMaterial CreateTexturedSimple(string name, Texture tex)
        {
            return new GLMaterialSimpleTex(name, tex);
        }

        protected override IRenderMaterial CreateTextured(string name, Texture tex, ref StandardColorValues values)
        {
            GLMaterialColoredTex mat = new GLMaterialColoredTex(name, ref values, tex);
            return mat;
        }
    }
}
