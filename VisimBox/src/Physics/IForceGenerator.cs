/*
 * Implementers act on a RigidBody given a float time value.
 */
namespace VisimBox.Physics
{
    public interface IForceGenerator
    {
        void Update(RigidBody node, float time);
    }
}
