using System;
using System.Xml;
using System.Collections.Generic;

namespace VisiMath.Geometry
{
	/// <summary>
	/// Each segment uses two consecutive index slots, so segment i runs from position i*2 to i*2+1
	/// and Count is half the current index count.
	/// </summary>
	public class IndexedLines : IndexedGeo, IGeoContainer<LineSegment3D>
	{
		/// <summary>
		/// Returns a copy of this object
		/// </summary>
		public override IGeometry GetCopy()
		{
			return new IndexedLines(this);
		}

		/// <summary>
		/// Xml constructor
		/// </summary>
		public IndexedLines(System.Xml.XmlReader reader)
			:base(reader)
		{
				
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		public IndexedLines(IndexedLines copy)
			:base((IndexedGeo)copy)
		{
				
		}

		/// <summary>
		/// Returns the PrimitiveTypes value to use for rendering
		/// </summary>
		public override PrimitiveTypes MeshType
		{
			get { return PrimitiveTypes.IndexedLines; }
		}

		/// <summary>
		/// Two indices form one line segment; Count and every per-segment loop here rely on this
		/// pairing.
		/// </summary>
		public override int IndicesPerElement
		{
			get {
				return 2;
				}
		}

		public IndexedLines(int vertexcount, int indexcount)
			: base(vertexcount, indexcount)
		{}
		public IndexedLines(int vertexcount, int indexsets, int[] indexcounts)
			: base(vertexcount, indexsets, indexcounts)
		{}
		public IndexedLines(Type vertextype, int vertexcount, int indexcount)
			: base(vertextype, vertexcount, indexcount)
		{}
		public IndexedLines(Type vertextype, int vertexcount, int indexsets, int[] indexcounts)
			: base(vertextype, vertexcount, indexsets, indexcounts)
		{}

		public IndexedLines(IVertexArray source, int indexcount)
			: base(source, indexcount)
		{}
		public IndexedLines(IVertexArray source, int indexsets, int[] indexcounts)
			: base(source, indexsets, indexcounts)
		{}
		public IndexedLines(IVertexArray source, int[] indices)
			: base(source, indices)
		{}
		public IndexedLines(IVertexArray source, int[][] indices)
			: base(source, indices)
		{}


		public override bool IsPrimitive
		{
			get {
				return true;
				}
		}

		public override bool IsContainer
		{
			get {
				return true;
				}
		}

		
		/// <summary>
		/// Calculates the distance from this object to a position in space
		/// </summary>
		public override float Distance(ref Vector3 pos)
		{
			// With no segments the loop does not run and float.MaxValue is returned, meaning
			// nothing was found.
			float dist = float.MaxValue;
			for (int i = 0; i < Count; i++)
			{
				Vector3 p1 = GetPosition(i * 2);
				Vector3 p2 = GetPosition(i * 2 + 1);
				float d = MathTools.DistanceVectorLineSegment(ref p1, ref p2, ref pos);
				if (d < dist) dist = d;
			}
			return dist;
		}

		/// <summary>
		/// Calculates the distance from this object to a Ray in space
		/// </summary>
		public override float Distance(Ray ray, bool frontOnly = false)
		{
			float dist = float.MaxValue;
			for (int i = 0; i < Count; i++)
			{
				Vector3 p1 = GetPosition(i * 2);
				Vector3 p2 = GetPosition(i * 2 + 1);
				float d = ray.DistanceToLineSegment(ref p1, ref p2, frontOnly);
				// This test never filters anything, since NaN compares unequal to every value
				// including itself; a NaN result is dropped by the next comparison instead,
				// because d < dist is false for NaN.
				if (d != float.NaN)
				{
					if (d < dist) dist = d;
				}
			}
			return dist;
		}

		/// <summary>
		/// Calculates the distance from this object to a line segment in space
		/// </summary>
		public override float DistanceLineSegment(ref Vector3 pos1, ref Vector3 pos2)
		{
			float dist = float.MaxValue;
			// This loop walks index pairs, so only the real segments are measured; the same holds
			// for the triangle and sphere versions below.
			for (int i = 0; i < Count; i++)
			{
				Vector3 p1 = GetPosition(i * 2);
				Vector3 p2 = GetPosition(i * 2 + 1);
				float d = MathTools.DistanceTwoLineSegments(ref p1, ref p2, ref pos1, ref pos2);
				if (d < dist) dist = d;
			}
			return dist;
		}

		/// <summary>
		/// Calculates the distance from this object to a triangle in space
		/// </summary>
		public override float DistanceTriangle(ref Vector3 pos1, ref Vector3 pos2, ref Vector3 pos3)
		{
			float dist = float.MaxValue;
			for (int i = 0; i < Count; i++)
			{
				Vector3 p1 = GetPosition(i * 2);
				Vector3 p2 = GetPosition(i * 2 + 1);
				float d = MathTools.DistanceLineSegmentTriangle(ref p1, ref p2, ref pos1, ref pos2, ref pos3);
				if (d < dist) dist = d;
			}
			return dist;
		}

		/// <summary>
		/// Calculates the distance from this object to a sphere in space
		/// </summary>
		public override float DistanceSphere(ref Vector3 center, float radius)
		{
			float dist = float.MaxValue;
			for (int i = 0; i < Count; i++)
			{
				Vector3 p1 = GetPosition(i * 2);
				Vector3 p2 = GetPosition(i * 2 + 1);
				float d = MathTools.DistanceLineSegmentSphere(ref p1, ref p2, ref center, radius);
				if (d < dist) dist = d;
			}
			return dist;
		}

		/// <summary>
		/// Calculates the distance from this object to another object in space
		/// </summary>
		public override float Distance(IGeometry obj)
		{
			// Double dispatch: the other object measures against these lines with its own segment
			// test.
			return obj.DistanceLines(this, 0, 0);
		}

		/// <summary>
		/// Determines whether this object contains a point in space
		/// </summary>
		public override bool ContainsPosition(Vector3 pos)
		{
			for (int i = 0; i < Count; i++)
			{
				if (MathTools.PointOnLineSegment(GetPosition(i * 2), GetPosition(i * 2 + 1), pos))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Calculates the intersection of the pick ray with these lines
		/// </summary>
		/// <param name="obj">The pick ray</param>
		/// <param name="inters">The IIntersectionInfo structure that holds the results</param>
		/// <returns>True if intersected, false if not.</returns>
		public override bool GetIntersectionInfo(Ray obj, ref IIntersectionInfo inters)
		{
			// A hit is kept only if it is nearer than the distance already in inters, so the
			// caller must set inters.Distance beforehand, for example to float.MaxValue.
			float dist;
			Vector3 ipoint;
			bool intersected = false;
			for (int i = 0; i < Count; i++)
			{
				if (MathTools.IntersectionRayLineSegment(obj.Origin, obj.Direction, GetPosition(i * 2), GetPosition(i * 2 + 1), out dist, out ipoint))
				{
					if (dist < inters.Distance)
					{
						inters.Distance = dist;
						inters.IntersectionPoint = ipoint;
						inters.GeoObject = this;
						intersected = true;
					}
				}
			}
			return intersected;
		}

		/// <summary>
		/// Calculates if the object with the specified radius will intersect this
		/// object while moving in the specified direction. returns the intersection long position.
		/// </summary>
		public override float IntersectsMoving(float radius, Ray ray, float maxdistance)
		{
			// The sweep is the capsule from the ray origin to the point maxdistance along the ray,
			// with the given radius.
			Vector3 ray2 = Vector3.MoveInDirection(ref ray.Origin, ref ray.Direction, maxdistance);
			float ret;
			float mindist = float.MaxValue;
			for (int i = 0; i < Count; i++)
			{
				Vector3 a = GetPosition(i * 2);
				Vector3 b = GetPosition(i * 2 + 1);
				if (MathTools.IntersectionSegmentCapsule(ref a, ref b, ref ray.Origin, ref ray2, radius, out ret))
				{
					// The capsule test returns a fraction of the sweep; multiplying by maxdistance
					// turns it into a distance, e.g. 0.25 of 8 gives 2.
					float distance = ret * maxdistance;
					mindist = MathTools.Min(mindist, distance);
				}
			}
			// -1 signals that no segment is touched within maxdistance.
			if (mindist == float.MaxValue) return -1;
			return mindist;
		}

		/// <summary>
		/// Prefered primitive type to convert this object to if renderable
		/// </summary>
		public override PrimitiveTypes PreferredPrimitive
		{
			get { return PrimitiveTypes.LineList; }
		}
		/// <summary>
		/// Returns the smoothest representation of the given geometry as a point cloud
		/// </summary>
		public override Point3DList ToPoints(Type VertexType, float quality = 0, int vertexlimit = 0)
		{
			// All vertices are returned, including any that no index refers to.
			return new Point3DList(VertexType, Vertices);
		}
		/// <summary>
		/// Returns the smoothest representation of the given geometry as line segments.
		/// Empty interface if not implemented.
		/// </summary>
		public override LineList ToLines(Type VertexType, float quality = 0, int vertexlimit = 0)
		{
			// Segments are expanded in index order into a plain list of 2*Count vertices, so
			// shared vertices are duplicated.
			IVertexArray v = VertexFactory.CreateArray(VertexType, Count * 2);
			int vi = 0;
			for (int i = 0; i < Count; i++)
			{
				v[vi] = GetVertex(i * 2);
				v[vi + 1] = GetVertex(i * 2 + 1);
				vi += 2;
			}
			return new LineList(v);
		}

		/// <summary>
		/// Returns the smoothest representation of the given geometry as triangles.
		/// Empty interface if not implemented.
		/// </summary>
		public override TriangleList ToTriangles(Type VertexType, float quality = 0, int vertexlimit = 0)
		{
			return null;
		}

		/// <summary>
		/// Returns the smoothest representation of the given geometry as an indexed mesh.
		/// Empty interface if not implemented.
		/// </summary>
		public override IndexedMesh ToIndexedMesh(Type VertexType, float quality = 0, int vertexlimit = 0)
		{
			return null;
		}

		#region IGeoContainer<LineSegment3D> Members
		/// <summary>
		/// Index is a segment number, not a vertex number; reading builds a new LineSegment3D from
		/// the two vertices.
		/// </summary>
		public LineSegment3D this[int index]
		{
			get
			{ return new LineSegment3D(GetVertex(index * 2), GetVertex(index * 2 + 1)); }
			set
			{ Vertices[CurrentIndices[index * 2]] = value.Vertices[0];
			Vertices[CurrentIndices[index * 2 + 1]] = value.Vertices[1]; }
		}

		public int Count
		{
			get { return CurrentIndices.Length / 2; }
		}

		public void Add(LineSegment3D geoobject)
		{
		}

		public IEnumerator<IGeometry> GetEnumerator()
		{
			return new GeoEnumerator<LineSegment3D>(this);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			// The non-generic enumerator yields vertices, whereas the generic one yields segments.
			return Vertices.GetEnumerator();
		}
		#endregion
	}
}
