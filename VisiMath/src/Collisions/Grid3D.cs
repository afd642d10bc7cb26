/*
 * Declares Grid3D, a class with only an empty parameterless constructor.
 */
namespace VisiMath.Collisions
{
    public class Grid3D
    {
        public Grid3D()
        {

        }
    }
}
