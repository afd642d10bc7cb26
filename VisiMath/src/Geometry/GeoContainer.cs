/*
 * Holds a list of geometry elements and makes the whole list act as one geometry. Each query runs
 * over every element and the answers are combined: distances keep the minimum, yes/no tests return
 * true at the first element that says yes, ray-hit queries pass one info object through all
 * elements, and conversions concatenate each element's vertices. Enumeration goes through
 * GeoEnumerator, which reads elements back through this class's indexer and Count. WriteXml emits
 * a type attribute and one GeoObject element per item, and ReadXml checks that attribute and feeds
 * each child element to GeoFactory. The non-generic subclass holds any IGeometry and asks every
 * element whether it is primitive.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections;

namespace VisiMath.Geometry
{
    public class GeoContainer<T> : BaseGeometry, IGeoContainer<T>
        where T : IGeometry
    {
        /// <summary>
        /// Elements in insertion order. The field is public, so outside code can change it
        /// directly, and Count, the indexer and every query read it live.
        /// </summary>
        public List<T> GeoObjects = new List<T>();

        public GeoContainer()
        {
        }

        public GeoContainer(XmlReader reader)
        {
            ReadXml(reader);
        }

        /// <summary>
        /// Indexes straight into the list with no checks of its own; an out-of-range index throws
        /// from List.
        /// </summary>
        public T this[int index]
        {
            get
            {
                return GeoObjects[index];
            }
            set
            {
                GeoObjects[index] = value;
            }
        }

        public int Count
        {
            get { return GeoObjects.Count; }
        }

        /// <summary>
        /// ReadXml adds through this virtual method too, so an override also runs for elements
        /// loaded from XML, even while the reader constructor is still executing.
        /// </summary>
        public virtual void Add(T geoobject)
        {
            GeoObjects.Add(geoobject);
        }

        /// <summary>
        /// Steps through the container by index and Count, so changes made while iterating are seen
        /// instead of raising the List enumerator's InvalidOperationException.
        /// </summary>
        public IEnumerator<IGeometry> GetEnumerator()
        {
            return new GeoEnumerator<T>(this);
        }

        /// <summary>
        /// The non-generic path uses List's own enumerator, which does throw if the list changes
        /// during iteration.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GeoObjects.GetEnumerator();
        }

        /// <summary>
        /// An empty container reports false; otherwise only the first element is asked and later
        /// elements are not checked.
        /// </summary>
        public override bool IsPrimitive
        {
            get 
            {
                if (Count == 0) return false;
                return this[0].IsPrimitive;
            }
        }

        public override bool IsContainer
        {
            get { return true; }
        }

        /// <summary>
        /// Averages the element centers component by component, e.g. centers (0,0,0) and (2,4,6)
        /// give (1,2,3).
        /// </summary>
        public override Vector3 Center
        {
            get
            {
                float x = 0;
                float y = 0;
                float z = 0;
                Vector3 pos;
                foreach(T geo in GeoObjects)
                {
                    pos = geo.Center;
                    x += pos.X;
                    y += pos.Y;
                    z += pos.Z;
                }
                Vector3 center = new Vector3(x, y, z);
                // Dividing only above one element avoids a division by zero when empty, which
                // returns (0,0,0); with one element the sum already is its center.
                if (GeoObjects.Count > 1)
                {
                    center /= GeoObjects.Count;
                }
                return center;
            }
        }

        /// <summary>
        /// Keeps the smallest of the elements' distances; float.MaxValue is both the start value
        /// and the result for an empty container. The other distance overloads below follow the
        /// same pattern.
        /// </summary>
        public override float Distance(ref Vector3 pos)
        {
            float dist = float.MaxValue;
            float test;
            foreach (T geo in GeoObjects)
            {
                test = geo.Distance(pos);
                if (test < dist) dist = test;
            }
            return dist;
        }

        public override float Distance(Ray ray, bool frontOnly = false)
        {
            float dist = float.MaxValue;
            float test;
            foreach (T geo in GeoObjects)
            {
                test = geo.Distance(ray, frontOnly);
                if (test < dist) dist = test;
            }
            return dist;
        }

        public override float Distance(IGeometry obj)
        {
            float dist = float.MaxValue;
            float test;
            foreach (T geo in GeoObjects)
            {
                test = geo.Distance(obj);
                if (test < dist) dist = test;
            }
            return dist;
        }

        public override float DistanceLineSegment(ref Vector3 pos1, ref Vector3 pos2)
        {
            float dist = float.MaxValue;
            float test;
            foreach (T geo in GeoObjects)
            {
                test = geo.DistanceLineSegment(ref pos1, ref pos2);
                if (test < dist) dist = test;
            }
            return dist;
        }

        public override float DistanceSphere(ref Vector3 center, float radius)
        {
            float dist = float.MaxValue;
            float test;
            foreach (T geo in GeoObjects)
            {
                test = geo.DistanceSphere(ref center, radius);
                if (test < dist) dist = test;
            }
            return dist;
        }

        public override float DistanceTriangle(ref Vector3 pos1, ref Vector3 pos2, ref Vector3 pos3)
        {
            float dist = float.MaxValue;
            float test;
            foreach (T geo in GeoObjects)
            {
                test = geo.DistanceTriangle(ref pos1, ref pos2, ref pos3);
                if (test < dist) dist = test;
            }
            return dist;
        }

        /// <summary>
        /// Hands the same info object to each element in turn, so each can compare with and
        /// overwrite the best hit so far; the segment, line-list and polyline types only overwrite
        /// when their hit is closer. Returns true if any element reported an update, even if a
        /// later one replaced it.
        /// </summary>
        public override bool GetIntersectionInfo(Ray obj, ref IIntersectionInfo inters)
        {
            bool found=false;
            foreach (T geo in GeoObjects)
            {
                if (geo.GetIntersectionInfo(obj, ref inters))
                {
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Collects every element's hit rather than only the nearest: each element gets a fresh
        /// info object, so an earlier hit's distance cannot reject it. One entry is appended per
        /// hitting element; ilist is not cleared first.
        /// </summary>
        public override bool GetIntersectionInfo(Ray obj, IntersectionList ilist)
        {
            bool found = false;
            IIntersectionInfo cache;
            foreach (T geo in GeoObjects)
            {
                cache = IntersectionInfo.CreateNew();
                if (geo.GetIntersectionInfo(obj, ref cache))
                {
                    ilist.Add(cache);
                    found = true;
                }
            }
            return found;
        }

        /// <summary>
        /// Stops at the first element that reports a hit, and an empty container gives false; the
        /// two methods after this work the same way.
        /// </summary>
        public override bool Intersects(Ray ray)
        {
            foreach (T geo in GeoObjects)
            {
                if (geo.Intersects(ray)) return true;
            }
            return false;
        }

        public override bool Intersects(IGeometry obj)
        {
            foreach (T geo in GeoObjects)
            {
                if (geo.Intersects(obj)) return true;
            }
            return false;
        }

        public override bool ContainsPosition(Vector3 pos)
        {
            foreach (T geo in GeoObjects)
            {
                if (geo.ContainsPosition(pos)) return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the nearest-hit search from a fresh info object; NaN signals that no element was
        /// hit.
        /// </summary>
        public override float IntersectionDistance(Ray ray)
        {
            IIntersectionInfo ii = IntersectionInfo.CreateNew();
            if (GetIntersectionInfo(ray, ref ii))
            {
                return ii.Distance;
            }
            else return float.NaN;
        }

        /// <summary>
        /// Unlike IntersectionDistance, the search result is not checked, so on a miss the point
        /// the fresh info object was created with is returned.
        /// </summary>
        public override Vector3 IntersectionPoint(Ray ray)
        {
            IIntersectionInfo ii = IntersectionInfo.CreateNew();
            GetIntersectionInfo(ray, ref ii);
            return ii.IntersectionPoint;
        }

        /// <summary>
        /// Shrinks maxdistance each time an element reports a closer hit, so later elements are
        /// tested only against the remaining range. Example: with maxdistance 10, a first element
        /// returning 6 means the second is asked with 6; if it returns 2, the result is 2. Misses
        /// (negative values) and hits at or beyond the current limit are ignored, and -1 is
        /// returned when nothing hit.
        /// </summary>
        public override float IntersectsMoving(float radius, Ray ray, float maxdistance)
        {
            bool found = false;
            float test;
            foreach (T geo in GeoObjects)
            {
                test = geo.IntersectsMoving(radius, ray, maxdistance);
                if ((test >=0) && (test < maxdistance))
                {
                    maxdistance = test;
                    found = true;
                }
            }
            if (found) return maxdistance;
            else return -1;
        }

        /// <summary>
        /// An empty container falls back to points; otherwise the first element decides for the
        /// whole container.
        /// </summary>
        public override PrimitiveTypes PreferredPrimitive
        {
            get 
            {
                if (GeoObjects.Count == 0)
                {
                    return PrimitiveTypes.Point;
                }
                else return GeoObjects[0].PreferredPrimitive;
            }
        }

        /// <summary>
        /// Same rule as PreferredPrimitive, falling back to PositionVertex when empty.
        /// </summary>
        public override Type PreferredVertexType
        {
            get
            {
                if (GeoObjects.Count == 0)
                {
                    return typeof(PositionVertex);
                }
                else return GeoObjects[0].PreferredVertexType;
            }
        }

        /// <summary>
        /// Concatenates the points of every element into one list of the requested vertex type,
        /// with each element getting its share of the vertex budget.
        /// </summary>
        public override Point3DList ToPoints(Type vertextype, float quality = 0, int vertexlimit = 0)
        {
            VertexList<IVertex> allvertices = VertexFactory.CreateList(vertextype, 100);
            // Splits the vertex budget evenly among the elements, using integer division (e.g. 100
            // across 3 gives 33 each). With no elements the budget is left as it is.
            if (GeoObjects.Count > 0) vertexlimit /= GeoObjects.Count;
            Point3DList points;
            foreach (T geo in GeoObjects)
            {
                points = geo.ToPoints(vertextype, quality, vertexlimit);
                allvertices.AddArray(points.Vertices);
            }
            return new Point3DList(allvertices);
        }

        /// <summary>
        /// Same budget split and concatenation as ToPoints; the joined array keeps each element's
        /// vertex pairs in order, and LineList's constructor rejects an odd total.
        /// </summary>
        public override LineList ToLines(Type vertextype, float quality = 0, int vertexlimit = 0)
        {
            VertexList<IVertex> allvertices = VertexFactory.CreateList(vertextype, 100);
            if (GeoObjects.Count > 0) vertexlimit /= GeoObjects.Count;
            LineList lines;
            foreach (T geo in GeoObjects)
            {
                lines = geo.ToLines(vertextype, quality, vertexlimit);
                allvertices.AddArray(lines.Vertices);
            }
            return new LineList(allvertices);
        }

        /// <summary>
        /// Same pattern, but every element must return a non-null list because .Vertices is read at
        /// once; LineSegment3D, LineList and PolyLine return null here.
        /// </summary>
        public override TriangleList ToTriangles(Type vertextype, float quality = 0, int vertexlimit = 0)
        {
            VertexList<IVertex> allvertices = VertexFactory.CreateList(vertextype, 100);
            if (GeoObjects.Count > 0) vertexlimit /= GeoObjects.Count;
            TriangleList triangles;
            foreach (T geo in GeoObjects)
            {
                triangles = geo.ToTriangles(vertextype, quality, vertexlimit);
                allvertices.AddArray(triangles.Vertices);
            }
            return new TriangleList(allvertices);
        }

        /// <summary>
        /// Goes through ToTriangles, so the per-element budget split happens before the mesh is
        /// built.
        /// </summary>
        public override IndexedMesh ToIndexedMesh(Type vertextype, float quality = 0, int vertexlimit = 0)
        {
            TriangleList tris = ToTriangles(vertextype, quality, vertexlimit);
            return tris.ToIndexedMesh(vertextype);
        }

        /// <summary>
        /// Expects the reader to be on the container's own element. Its type attribute must equal
        /// this object's runtime class name, as WriteXml writes it (GeoContainer`1 for the generic
        /// class, GeoContainer for the subclass); otherwise ArgumentException is thrown.
        /// </summary>
        public override void ReadXml(XmlReader reader)
        {
            if (reader["type"] != GetType().Name)
                throw new ArgumentException("IGeometry:ReadXML - wrong xml node type!");

            // Each child start element is handed to GeoFactory and a non-null result is added.
            // IsStartElement skips whitespace and comments first, and the first non-start node,
            // normally the container's end tag, ends the read.
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    T read = GeoFactory.ReadXml<T>(reader);
                    if (read != null) Add(read);
                }
                else
                    return;
            }
        }

        /// <summary>
        /// Writes into an element the caller has already opened. The type attribute must precede
        /// any child, so it is written first, followed by one GeoObject element per item, each
        /// filled by that item's WriteXml.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("type", GetType().Name);
            foreach (T geoobj in GeoObjects)
            {
                writer.WriteStartElement("GeoObject");
                geoobj.WriteXml(writer);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Copies element by element through each GetCopy. The result is always a plain
        /// GeoContainer&lt;T&gt;, even when called on a subclass, and the cast back to T throws
        /// InvalidCastException if an element's copy has another type.
        /// </summary>
        public override IGeometry GetCopy()
        {
            GeoContainer<T> copy = new GeoContainer<T>();
            foreach (T geoobj in GeoObjects)
            {
                copy.Add((T)geoobj.GetCopy());
            }
            return copy;
        }
    }

    /// <summary>
    /// Elements don't have to be of the same type!
    /// </summary>
    public class GeoContainer : GeoContainer<IGeometry>
    {
        /// <summary>
        /// Only construction from XML is available; the base constructor's ReadXml checks the type
        /// attribute against GeoContainer, this class's name.
        /// </summary>
        public GeoContainer(XmlReader reader)
            : base(reader)
        {
        }

        /// <summary>
        /// Checks every element, not only the first; an empty container counts as primitive here,
        /// whereas the base class returns false.
        /// </summary>
        public override bool IsPrimitive
        {
            get 
            {
                foreach (IGeometry geo in GeoObjects)
                {
                    if (!geo.IsPrimitive) return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Takes the first element's preference without the base class's empty-container fallback,
        /// so at least one element is required.
        /// </summary>
        public override PrimitiveTypes PreferredPrimitive
        {
            get { return this[0].PreferredPrimitive; }
        }
	}
}
