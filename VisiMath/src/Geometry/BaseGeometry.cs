using System;
using System.Xml;
using System.Xml.Schema;

namespace VisiMath.Geometry
{
    /// <summary>
    /// Base of all geometric objects. Each shape supplies its conversions, containment, ray hit and
    /// swept-sphere test; the other queries have defaults here that work through those members or
    /// through the shape's primitive form (triangles, else lines, else points).
    /// </summary>
    public abstract class BaseGeometry : IGeometry
    {
        #region Constructors

        protected BaseGeometry()
        {
        }

        /// <summary>
        /// Reads the object from the element the reader is positioned on.
        /// </summary>
        protected BaseGeometry(XmlReader reader)
        {
            ReadXml(reader);
        }

        #endregion

        #region Properties

        public abstract IGeometry GetCopy();
        public abstract bool IsPrimitive { get; }
        public abstract bool IsContainer { get; }
        public abstract Vector3 Center { get; }
        public abstract PrimitiveTypes PreferredPrimitive { get; }
        public abstract Type PreferredVertexType { get; }

        #endregion

        #region Conversions

        public abstract Point3DList ToPoints(Type VertexType, float quality = 0, int vertexlimit = 0);
        public abstract LineList ToLines(Type VertexType, float quality = 0, int vertexlimit = 0);
        public abstract TriangleList ToTriangles(Type VertexType, float quality = 0, int vertexlimit = 0);
        public abstract IndexedMesh ToIndexedMesh(Type VertexType, float quality = 0, int vertexlimit = 0);

        /// <summary>
        /// Converts using PreferredVertexType.
        /// </summary>
        public Point3DList ToPoints(float quality = 0, int vertexlimit = 0)
        {
            return ToPoints(PreferredVertexType, quality, vertexlimit);
        }

        public LineList ToLines(float quality = 0, int vertexlimit = 0)
        {
            return ToLines(PreferredVertexType, quality, vertexlimit);
        }

        public TriangleList ToTriangles(float quality = 0, int vertexlimit = 0)
        {
            return ToTriangles(PreferredVertexType, quality, vertexlimit);
        }

        public IndexedMesh ToIndexedMesh(float quality = 0, int vertexlimit = 0)
        {
            return ToIndexedMesh(PreferredVertexType, quality, vertexlimit);
        }

        public IndexedMesh ToIndexedMesh<T>(float quality = 0, int vertexlimit = 0) where T : IVertex, new()
        {
            return ToIndexedMesh(typeof(T), quality, vertexlimit);
        }

        /// <summary>
        /// Converts to the list form of the given primitive type; null for types with no
        /// conversion.
        /// </summary>
        public virtual IGeometry ConvertToPrimitive(Type VertexType, PrimitiveTypes primType, float quality = 0, int vertexlimit = 0)
        {
            switch (primType)
            {
                case PrimitiveTypes.PointList:
                case PrimitiveTypes.Points:
                    return ToPoints(VertexType, quality, vertexlimit);
                case PrimitiveTypes.LineList:
                case PrimitiveTypes.Lines:
                case PrimitiveTypes.LinesList:
                    return ToLines(VertexType, quality, vertexlimit);
                case PrimitiveTypes.TriangleList:
                    return ToTriangles(VertexType, quality, vertexlimit);
                case PrimitiveTypes.IndexedTriangles:
                    return ToIndexedMesh(VertexType, quality, vertexlimit);
            }
            return null;
        }

        /// <summary>
        /// The simplest primitive form of this object: its triangles, else its lines, else its
        /// points; null when it has none.
        /// </summary>
        IGeometry GetPrimitiveForm()
        {
            IGeometry prim = ToTriangles();
            if (prim == null)
                prim = ToLines();
            if (prim == null)
                prim = ToPoints();
            return prim;
        }

        #endregion

        #region Distances

        /// <summary>
        /// Double dispatch: this object is handed to obj in its primitive form, and obj measures
        /// itself against those triangles, lines or points.
        /// </summary>
        public virtual float Distance(IGeometry obj)
        {
            IGeometry prim = GetPrimitiveForm();
            if (prim == null)
                return float.MaxValue;
            return prim.Distance(obj);
        }

        public float Distance(Vector3 pos)
        {
            return Distance(ref pos);
        }

        public virtual float Distance(ref Vector3 pos)
        {
            IGeometry prim = GetPrimitiveForm();
            if (prim == null)
                return float.MaxValue;
            return prim.Distance(ref pos);
        }

        public virtual float Distance(Ray ray, bool frontOnly = false)
        {
            IGeometry prim = GetPrimitiveForm();
            if (prim == null)
                return float.NaN;
            return prim.Distance(ray, frontOnly);
        }

        public virtual float DistanceLineSegment(ref Vector3 pos1, ref Vector3 pos2)
        {
            IGeometry prim = GetPrimitiveForm();
            if (prim == null)
                return float.MaxValue;
            return prim.DistanceLineSegment(ref pos1, ref pos2);
        }

        public float DistanceLineSegment(Vector3 pos1, Vector3 pos2)
        {
            return DistanceLineSegment(ref pos1, ref pos2);
        }

        public float DistanceLineSegment(LineSegment3D line)
        {
            return DistanceLineSegment(line.GetPosition(0), line.GetPosition(1));
        }

        /// <summary>
        /// Distance to the centre less the radius, and 0 when the sphere reaches this object.
        /// </summary>
        public virtual float DistanceSphere(ref Vector3 center, float radius)
        {
            return MathTools.ClampMin(Distance(ref center) - radius, 0);
        }

        public virtual float DistanceTriangle(ref Vector3 pos1, ref Vector3 pos2, ref Vector3 pos3)
        {
            IGeometry prim = GetPrimitiveForm();
            if (prim == null)
                return float.MaxValue;
            return prim.DistanceTriangle(ref pos1, ref pos2, ref pos3);
        }

        public float DistanceTriangle(Triangle triangle)
        {
            Vector3 p1 = triangle.GetPosition(0);
            Vector3 p2 = triangle.GetPosition(1);
            Vector3 p3 = triangle.GetPosition(2);
            return DistanceTriangle(ref p1, ref p2, ref p3);
        }

        /// <summary>
        /// The quad is measured as its two triangles p1-p2-p3 and p3-p4-p1.
        /// </summary>
        public virtual float DistanceQuad(ref Vector3 p1, ref Vector3 p2, ref Vector3 p3, ref Vector3 p4)
        {
            return MathTools.Min(DistanceTriangle(ref p1, ref p2, ref p3), DistanceTriangle(ref p3, ref p4, ref p1));
        }

        public float DistanceQuad(Quad quad)
        {
            Vector3 p1 = quad.GetPosition(0);
            Vector3 p2 = quad.GetPosition(1);
            Vector3 p3 = quad.GetPosition(2);
            Vector3 p4 = quad.GetPosition(3);
            return DistanceQuad(ref p1, ref p2, ref p3, ref p4);
        }

        /// <summary>
        /// Smallest distance to any segment of the line form of lines; float.MaxValue when it has
        /// none.
        /// </summary>
        public virtual float DistanceLines(IGeometry lines, float quality = 0, int vertexlimit = 0)
        {
            float min = float.MaxValue;
            LineList list = lines.ToLines(quality, vertexlimit);
            if (list == null)
                return min;
            for (int i = 0; i + 1 < list.Vertices.Count; i += 2)
            {
                Vector3 p1 = list.GetPosition(i);
                Vector3 p2 = list.GetPosition(i + 1);
                min = MathTools.Min(min, DistanceLineSegment(ref p1, ref p2));
            }
            return min;
        }

        /// <summary>
        /// Smallest distance to any triangle of the triangle form of triangles; float.MaxValue when
        /// it has none.
        /// </summary>
        public virtual float DistanceTriangles(IGeometry triangles, float quality = 0, int vertexlimit = 0)
        {
            float min = float.MaxValue;
            TriangleList list = triangles.ToTriangles(quality, vertexlimit);
            if (list == null)
                return min;
            for (int i = 0; i + 2 < list.Vertices.Count; i += 3)
            {
                Vector3 p1 = list.GetPosition(i);
                Vector3 p2 = list.GetPosition(i + 1);
                Vector3 p3 = list.GetPosition(i + 2);
                min = MathTools.Min(min, DistanceTriangle(ref p1, ref p2, ref p3));
            }
            return min;
        }

        /// <summary>
        /// Smallest distance to any quad of a quad container; other geometry is measured through
        /// its triangles.
        /// </summary>
        public virtual float DistanceQuads(IGeometry quads, float quality = 0, int vertexlimit = 0)
        {
            IGeoContainer<Quad> container = quads as IGeoContainer<Quad>;
            if (container == null)
                return DistanceTriangles(quads, quality, vertexlimit);
            float min = float.MaxValue;
            for (int i = 0; i < container.Count; i++)
                min = MathTools.Min(min, DistanceQuad(container[i]));
            return min;
        }

        #endregion

        #region Tests and intersections

        public abstract bool ContainsPosition(Vector3 pos);
        public abstract bool GetIntersectionInfo(Ray obj, ref IIntersectionInfo inters);
        public abstract float IntersectsMoving(float radius, Ray ray, float maxdistance);

        /// <summary>
        /// True when the distance between the two objects is zero.
        /// </summary>
        public virtual bool Intersects(IGeometry obj)
        {
            return Distance(obj) <= 0;
        }

        public virtual bool Intersects(Ray ray)
        {
            IIntersectionInfo info = IntersectionInfo.CreateNew();
            return GetIntersectionInfo(ray, ref info);
        }

        /// <summary>
        /// For a ray the nearest hit; otherwise the first point of obj's point form lying in this
        /// object. Vector3.Invalid when there is none.
        /// </summary>
        public virtual Vector3 IntersectionPoint(IGeometry obj)
        {
            Ray ray = obj as Ray;
            if (ray != null)
                return IntersectionPoint(ray);
            Point3DList points = obj.ToPoints();
            if (points != null)
            {
                for (int i = 0; i < points.Vertices.Count; i++)
                {
                    Vector3 p = points.GetPosition(i);
                    if (ContainsPosition(p))
                        return p;
                }
            }
            return Vector3.Invalid;
        }

        /// <summary>
        /// Nearest hit of the ray; Vector3.Invalid when it misses.
        /// </summary>
        public virtual Vector3 IntersectionPoint(Ray ray)
        {
            IIntersectionInfo info = IntersectionInfo.CreateNew();
            GetIntersectionInfo(ray, ref info);
            return info.IntersectionPoint;
        }

        /// <summary>
        /// Distance along the ray to the nearest hit; NaN when it misses.
        /// </summary>
        public virtual float IntersectionDistance(Ray ray)
        {
            IIntersectionInfo info = IntersectionInfo.CreateNew();
            if (GetIntersectionInfo(ray, ref info))
                return info.Distance;
            return float.NaN;
        }

        /// <summary>
        /// Adds the nearest hit of the ray, if any, to ilist.
        /// </summary>
        public virtual bool GetIntersectionInfo(Ray obj, IntersectionList ilist)
        {
            IIntersectionInfo info = IntersectionInfo.CreateNew();
            if (!GetIntersectionInfo(obj, ref info))
                return false;
            ilist.Add(info);
            return true;
        }

        #endregion

        #region IXmlSerializable

        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// The reader is on the element of this object, whose "type" attribute holds the class
        /// name; reading ends on its end tag.
        /// </summary>
        public abstract void ReadXml(XmlReader reader);

        /// <summary>
        /// Writes the "type" attribute and the content into the element the caller has opened.
        /// </summary>
        public abstract void WriteXml(XmlWriter writer);

        #endregion

        #region Vertex helpers

        /// <summary>
        /// Array of count new vertices of the given type, made by CreateNew at the origin, so types
        /// with a normal get +Z and types with a color get white.
        /// </summary>
        internal static IVertexArray CreateVertices(Type vertextype, int count)
        {
            IVertexArray array = VertexFactory.CreateArray(vertextype, count);
            IVertex proto = VertexFactory.CreateNewVertex(vertextype);
            for (int i = 0; i < count; i++)
                array[i] = proto.CreateNew(Vector3.Zero);
            return array;
        }

        /// <summary>
        /// Average of the vertex positions.
        /// </summary>
        internal static Vector3 GetCenter(IVertexArray array)
        {
            Vector3 center = new Vector3();
            for (int i = 0; i < array.Count; i++)
                center.Add(array[i].Position);
            if (array.Count > 0)
                center.Divide(array.Count);
            return center;
        }

        /// <summary>
        /// Vertex type stored in the array: the type of its first vertex, or the array's type
        /// argument when it is empty.
        /// </summary>
        internal static Type GetVertexType(IVertexArray array)
        {
            if (array.Count > 0)
                return array[0].GetType();
            return array.GetType().GetGenericArguments()[0];
        }

        #endregion
    }
}
