using System;
using System.Xml.Serialization;

namespace VisiMath.Geometry
{
    /// <summary>
    /// Common contract of all geometric objects: conversion to primitive forms, distances,
    /// intersection tests and XML serialisation. The XML element carries the class name in its
    /// "type" attribute, which GeoFactory.ReadXml uses to pick the class to read.
    /// </summary>
    public interface IGeometry : IXmlSerializable
    {
        IGeometry GetCopy();

        /// <summary>
        /// True for objects made directly of primitives (points, lines, triangles, quads).
        /// </summary>
        bool IsPrimitive { get; }

        Vector3 Center { get; }

        /// <summary>
        /// The primitive type this object is best rendered or converted as.
        /// </summary>
        PrimitiveTypes PreferredPrimitive { get; }

        /// <summary>
        /// Vertex type used by the conversions that are not given a vertex type.
        /// </summary>
        Type PreferredVertexType { get; }

        #region Conversions

        /// <summary>
        /// Conversions return null when the object has no such form (for example a point has no
        /// triangles). quality runs from 0 to 1 for shapes that are tessellated; vertexlimit of 0
        /// means no limit.
        /// </summary>
        Point3DList ToPoints(Type VertexType, float quality = 0, int vertexlimit = 0);
        LineList ToLines(Type VertexType, float quality = 0, int vertexlimit = 0);
        TriangleList ToTriangles(Type VertexType, float quality = 0, int vertexlimit = 0);
        IndexedMesh ToIndexedMesh(Type VertexType, float quality = 0, int vertexlimit = 0);

        Point3DList ToPoints(float quality = 0, int vertexlimit = 0);
        LineList ToLines(float quality = 0, int vertexlimit = 0);
        TriangleList ToTriangles(float quality = 0, int vertexlimit = 0);
        IndexedMesh ToIndexedMesh(float quality = 0, int vertexlimit = 0);
        IndexedMesh ToIndexedMesh<T>(float quality = 0, int vertexlimit = 0) where T : IVertex, new();

        #endregion

        #region Distances

        float Distance(IGeometry obj);
        float Distance(Vector3 pos);
        float Distance(ref Vector3 pos);
        float Distance(Ray ray, bool frontOnly = false);
        float DistanceLineSegment(ref Vector3 pos1, ref Vector3 pos2);
        float DistanceLineSegment(Vector3 pos1, Vector3 pos2);
        float DistanceLineSegment(LineSegment3D line);
        float DistanceSphere(ref Vector3 center, float radius);
        float DistanceTriangle(ref Vector3 pos1, ref Vector3 pos2, ref Vector3 pos3);
        float DistanceTriangle(Triangle triangle);
        float DistanceQuad(Quad quad);

        /// <summary>
        /// Distance to geometry made of line segments, measured segment by segment.
        /// </summary>
        float DistanceLines(IGeometry lines, float quality = 0, int vertexlimit = 0);

        /// <summary>
        /// Distance to geometry made of triangles, measured triangle by triangle.
        /// </summary>
        float DistanceTriangles(IGeometry triangles, float quality = 0, int vertexlimit = 0);

        /// <summary>
        /// Distance to geometry made of quads, measured quad by quad.
        /// </summary>
        float DistanceQuads(IGeometry quads, float quality = 0, int vertexlimit = 0);

        #endregion

        #region Tests and intersections

        bool Intersects(IGeometry obj);
        bool Intersects(Ray ray);
        bool ContainsPosition(Vector3 pos);

        /// <summary>
        /// Records the hit in inters only when it is nearer than inters.Distance; returns true
        /// when it did.
        /// </summary>
        bool GetIntersectionInfo(Ray obj, ref IIntersectionInfo inters);

        /// <summary>
        /// Sweeps a sphere of the given radius from the ray origin along the ray. Returns the
        /// distance travelled to the first contact, or -1 when there is none within maxdistance.
        /// </summary>
        float IntersectsMoving(float radius, Ray ray, float maxdistance);

        #endregion
    }
}
