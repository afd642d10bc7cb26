/*
 * Holds one material's lighting colors, shininess and alpha flag. Both constructors give ambient
 * and diffuse one shared color. The first also sets specular and emissive to black and shininess
 * to zero.
 */
using VisimBox.Scene;
using VisiMath;
using VisiMath.Geometry;

namespace VisimBox.Renderer
{
    public struct StandardColorValues
    {
        public ColorByte Emissive;
        public ColorByte Ambient;
        public ColorByte Diffuse;
        public ColorByte Specular;
        public float Shininess;
        public bool Alpha;

        public StandardColorValues(ColorByte color, bool alpha = false)
        {
            this.Ambient = this.Diffuse = color;
            this.Specular = this.Emissive = ColorByte.Black;
            this.Shininess = 0f;
            this.Alpha = alpha;
        }
        /// <summary>
        /// Unlike the first constructor, shininess defaults to 1 here and the specular and emissive
        /// colors are chosen by the caller.
        /// </summary>
        public StandardColorValues(ColorByte color, ColorByte specular, ColorByte emissive, float shiny = 1f, bool alpha = false)
        {
            this.Ambient = this.Diffuse = color;
            this.Specular = specular;
            this.Emissive = emissive;
            this.Shininess = shiny;
            this.Alpha = alpha;
        }
        /// <summary>
        /// White ambient and diffuse, black specular and emissive, zero shininess and no alpha.
        /// </summary>
        public static StandardColorValues Default()
        {
            return new StandardColorValues(ColorByte.White, false);
        }
    }
}
