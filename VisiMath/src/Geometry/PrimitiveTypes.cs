namespace VisiMath.Geometry
{
    /// <summary>
    /// Kind of primitive a geometry is made of or rendered as. The Indexed...List names are other
    /// spellings of the same indexed kinds and share their values. Lines, LinesList and Points stay
    /// values of their own, because the renderer's switch labels them next to LineList and
    /// PointList.
    /// </summary>
    public enum PrimitiveTypes
    {
        Point,
        PointList,
        Points,
        Line,
        LineList,
        Lines,
        LinesList,
        LinesStrip,
        PolyLine,
        Triangle,
        TriangleList,
        TriangleStrip,
        TriangleFan,
        Quad,
        QuadList,
        QuadStrip,
        IndexedLines,
        IndexedTriangles,
        IndexedQuads,
        IndexedLineList = IndexedLines,
        IndexedTriangleList = IndexedTriangles,
        IndexedQuadList = IndexedQuads
    }
}
