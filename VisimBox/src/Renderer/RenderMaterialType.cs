namespace VisimBox.Renderer
{
    /// <summary>
    /// Base material kinds passed to IRenderContext.CreateMaterial.
    /// </summary>
    public enum RenderMaterialType
    {
        /// <summary>
        /// Standard colored material.
        /// </summary>
        Colored,
        /// <summary>
        /// Standard colored material, but renders in wireframe.
        /// </summary>
        Colored_Wireframe,

        /// <summary>
        /// Colored material with Alpha,transparent.
        /// </summary>
        Transparent,

        /// <summary>
        /// Simple custom material
        /// </summary>
        Custom,
    }
}
