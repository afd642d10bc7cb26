using System.Collections.Generic;

namespace VisiMath.Geometry
{
    /// <summary>
    /// Result of a ray intersection: the distance along the ray, the geometry hit and the point of
    /// the hit.
    /// </summary>
    public interface IIntersectionInfo
    {
        float Distance { get; set; }
        IGeometry GeoObject { get; set; }
        Vector3 IntersectionPoint { get; set; }
    }

    /// <summary>
    /// Geometry that is a surface (triangles or quads) and encloses no volume of its own.
    /// </summary>
    public interface ISurfaceGeo : IGeometry
    {
    }

    /// <summary>
    /// Geometry that encloses a volume.
    /// </summary>
    public interface IVolumetric : IGeometry
    {
        float Volume { get; }
    }

    /// <summary>
    /// Geometry made of a sequence of elements of type T, enumerated as IGeometry.
    /// </summary>
    public interface IGeoContainer<T> : IEnumerable<IGeometry> where T : IGeometry
    {
        T this[int index] { get; set; }
        int Count { get; }
    }
}
