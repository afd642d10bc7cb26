/*
 * Selects a damping mode for physics: none, linear or timed.
 */
namespace VisimBox.Physics
{
    public enum DampingType
    {
        None,
        Linear,
        Timed
    }
}
