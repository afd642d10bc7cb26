/*
 * A node type that adds no behavior and can be built empty or from XML.
 */
using System.Xml;

namespace VisimBox.Scene
{
    public class NodeLink : Node 
    {
        public NodeLink() { }
        public NodeLink(XmlReader reader) 
            : base(reader) { }
    }
}
