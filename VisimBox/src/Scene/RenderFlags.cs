using System;
namespace VisimBox.Scene
{
    /// <summary>
    /// Describes what Render Flags are available
    /// </summary>
    [Flags]
    public enum RenderFlags : ulong
    {
        None            = 0,
        /// <summary>
        /// Bits 0-3 and 11 are skipped.
        /// </summary>
        Normal          = 1 << 4,
        BoundingObject  = 1 << 5,
        Light           = 1 << 6,
        Camera          = 1 << 7,
        HierarchyNode   = 1 << 8,
        AreaOfEfect     = 1 << 9,
        DataObject      = 1 << 10,
        PhysicalBody    = 1 << 12,
        PhysicalCollision = 1 << 13,
        PhysicalObject  = 1 << 14,
        /// <summary>
        /// Draws the scene with the bounding volumes of its nodes.
        /// </summary>
        ShowBoundingVolumes = Normal | BoundingObject,

        /// <summary>
        /// All sets every bit, including the unnamed bits 0-3, 11 and 15-63, so tests against it
        /// match any future flag.
        /// </summary>
        All             = ulong.MaxValue
    }
}
