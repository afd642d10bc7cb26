namespace VisiMath
{
    /// <summary>
    /// What a vertex element holds.
    /// </summary>
    public enum VertexElementUsage
    {
        Position,
        Normal,
        Color,
        TexCoord
    }

    /// <summary>
    /// Data format of a vertex element. Unused means the format is taken from the field type when
    /// the descriptor is built.
    /// </summary>
    public enum VertexElementFormat
    {
        Unused,
        Vector2,
        Vector3,
        Vector4,
        Color
    }
}
