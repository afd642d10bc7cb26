/*
 * A physics node type that can be built empty or from an XML reader passed to its base, and draws
 * no geometry of its own.
 */
using VisimBox.Renderer;
using VisiMath;
using VisimBox.Scene;
using System.Xml;

namespace VisimBox.Physics
{
	public class ForceField : PhysNode
	{
		#region constructors, destructors, ..
		public ForceField()
		{ }
        public ForceField(XmlReader reader)
            : base(reader) { }
        #endregion

        public override void RenderGeometry(RendererEventArgs args)
        {

        }

	}
}
