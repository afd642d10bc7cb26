/*
 * Declares an Octree type that has only an empty parameterless constructor and holds no state.
 */
using VisiMath.Geometry;

namespace VisiMath.Collisions
{
    public class Octree
    {
        public Octree()
        {
        }
    }
}
