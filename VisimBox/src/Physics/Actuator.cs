/*
 * Declares Actuator as a Joint with no state of its own; the XML constructor hands the reader to
 * Joint.
 */
using System.Xml;
using VisimBox.Renderer;
using VisimBox.Renderer.RenderObjects;
using VisiMath;

namespace VisimBox.Physics
{
    public class Actuator : Joint
    {

        public Actuator()
        {
           
        }

        public Actuator(XmlReader reader)
            : base(reader)
        {
            
        }
    }
}
