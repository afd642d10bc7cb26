/*
 * Gives renderable nodes a reference to a physical scene and an auto-register flag, and gives them
 * physics render flags by default. When a node is copied, the base data is copied first, and the
 * copy then points to the same scene.
 */
using System;
using System.Xml;
using VisiMath;
using VisimBox.Renderer;
using VisimBox.Scene;

namespace VisimBox.Physics
{
    /// <summary>
    /// Physics-aware renderable. The physical scene reference is shared between copies rather than
    /// duplicated.
    /// </summary>
    public abstract class PhysNode : RenderableNode
    {
        #region properties

        private PhysicalScene _physworld;
        public PhysicalScene PhysWorld { get { return _physworld; } set { _physworld = value; } }

        /// <summary>
        /// Defaults to true. CopyData does not carry it over, so every copy starts at true.
        /// </summary>
        private bool _autoreg = true;
        public bool AutoRegister { get { return _autoreg; } set { _autoreg = value; } }

        #endregion

        public override RenderFlags DefaultRenderFlags
        {
            get
            {
                // Node's constructor reads this virtual property, so new physics nodes start with
                // PhysicalObject flags instead of RenderableNode's Normal ones.
                return RenderFlags.PhysicalObject;
            }
        }

        public PhysNode() { }
        public PhysNode(XmlReader reader) : base(reader) { }

        #region copy

        protected override void CopyData(Node targetNode)
        {
            base.CopyData(targetNode);
            PhysNode n = targetNode as PhysNode;
            // Base data is already copied by this point, so a target of another type misses only
            // the scene reference.
            if (n == null)
            {
                VisimBox.Console.DebugLine(FullName + " asked to do copy to different node type!");
                return;
            }
            // Copies keep pointing to the same PhysicalScene instance.
            if (this.PhysWorld != null) n.PhysWorld = this.PhysWorld;
        }

        #endregion
    }
}
