using System.Xml;
using VisiMath;
using VisiMath.Geometry;

namespace VisimBox.Physics
{
    /// <summary>
    /// Class for all geometric sensors.
    /// </summary>
    public abstract class Sensor : PhysNode
    {
        public Sensor()
        {

        }

        /// <summary>
        /// Passes the reader to PhysNode, which does the reading.
        /// </summary>
        public Sensor(XmlReader reader) : base(reader)
        {
            
        }
    }

}
