/*
 * Declares LinkedCells, a class with only an empty parameterless constructor.
 */
using VisiMath.Collisions;

namespace VisiMath.Collisions
{
    public class LinkedCells
    {
        public LinkedCells()
        {

        }
    }
}
