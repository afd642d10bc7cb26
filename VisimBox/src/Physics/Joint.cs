/*
 * Declares Joint as a NodeLink that adds no members; its XmlReader constructor passes the reader
 * straight to the NodeLink constructor.
 */
using VisimBox.Scene;
using VisiMath;
using VisimBox.Renderer;
using VisimBox.Renderer.RenderObjects;
using System.Xml;

namespace VisimBox.Physics
{
    public class Joint : NodeLink
    {
        

        public Joint()
        {
            
        }

        public Joint(System.Xml.XmlReader reader)
            : base(reader)
        {
            
        }
    }
}
