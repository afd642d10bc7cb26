using System.Xml;

namespace VisimBox.Scene
{
    //Name: AnimatorNode
    //Description: Basic animator node - parent for all types of animations
    /// <summary>
    /// Animator base. Erm... not yet done.
    /// </summary>
    public class AnimatorNode : Node
    {
        /// <summary>
        /// Base for animation nodes; adds nothing to Node yet.
        /// </summary>
        public AnimatorNode()
            : base()
        {

        }

        public AnimatorNode(XmlReader reader)
            : base(reader)
        {

        }
    }
}
