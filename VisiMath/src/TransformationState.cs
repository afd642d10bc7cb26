namespace VisiMath
{
    /// <summary>
    /// Called after a transformation has changed; caller is the changed transformation.
    /// </summary>
    public delegate void TransformationCallback(ITransformation caller);

    /// <summary>
    /// Position, rotation and per-axis scale of a transformation, as saved by PushState.
    /// </summary>
    public struct TransformationState
    {
        public Vector3 Position;
        public Quaternion Rotation;
        public Vector3 Scale;
    }
}
