/*
 * Treats a flat vertex array as a list of independent triangles, with each three consecutive
 * vertices forming one and no vertices shared between triangles. Conversions to points, lines,
 * other vertex types and indexed meshes, the distance and ray queries, and the triangle indexer
 * all walk the array in steps of three. Queries that look for a minimum start from float.MaxValue
 * and keep the smallest result from any triangle.
 */
using System;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

namespace VisiMath.Geometry
{
	public class TriangleList : Geometry,ISurfaceGeo,IGeoContainer<Triangle>
	{
			#region IGeometry
			public override IGeometry GetCopy ()
			{
				// The result wraps Vertices.GetCopy() in a plain TriangleList, even when called on
				// a subclass.
				return new TriangleList (Vertices.GetCopy ());
			}
			#endregion
			#region Construct
			public TriangleList (XmlReader reader) : base (reader)
			{
			}

			public TriangleList (IVertexArray source) : base (source)
			{
					// The count check runs after the base constructor has taken the source; for
					// example, 7 vertices throw because 7 % 3 is 1.
					if (source.Count % 3 != 0)
							throw new ArgumentException ("TriangleList requires source array with tripplets of vertices for each triangle!");
			}

			public TriangleList (Type VertexType, IVertexArray source) : base (VertexType, source)
			{
					if (source.Count % 3 != 0)
							throw new ArgumentException ("TriangleList requires source array with tripplets of vertices for each triangle!");
			}

			/// <summary>
			/// count is a number of triangles, so the base receives three times as many vertices;
			/// 18 gives 54.
			/// </summary>
			public TriangleList (int count) : base (count * 3)
			{
			}

			public TriangleList (Type vertextype, int count) : base (vertextype, count * 3)
			{
			}
			#endregion
			#region IGeometry

			public override bool IsPrimitive {
					get {
							return true;
					}
			}

			public override 
			PrimitiveTypes PreferredPrimitive {
					get {
							return PrimitiveTypes.TriangleList;
					}
			}

			public override bool IsContainer {
					get {
							return true;
					}
			}

			public override Point3DList ToPoints (Type VertexType, float quality = 0, int vertexlimit = 0)
			{
					return new Point3DList (VertexType, Vertices);
			}

			public override LineList ToLines (Type VertexType, float quality = 0, int vertexlimit = 0)
			{
					// Each triangle becomes three segments stored as six vertices, for edges 0-1,
					// 1-2 and 2-0; two triangles give 12 vertices.
					IVertexArray outarray = VertexFactory.CreateArray (VertexType, (Vertices.Count / 3) * 6);
					int j = 0;
					for (int i = 0; i < Vertices.Count / 3; i++) {
							outarray [j] = VertexFactory.CopyVertex (Vertices [i * 3], VertexType);
							outarray [j + 1] = VertexFactory.CopyVertex (Vertices [i * 3 + 1], VertexType);
							outarray [j + 2] = VertexFactory.CopyVertex (Vertices [i * 3 + 1], VertexType);
							outarray [j + 3] = VertexFactory.CopyVertex (Vertices [i * 3 + 2], VertexType);
							outarray [j + 4] = VertexFactory.CopyVertex (Vertices [i * 3 + 2], VertexType);
							outarray [j + 5] = VertexFactory.CopyVertex (Vertices [i * 3], VertexType);

							j += 6;

					}
					return new LineList (outarray);
			}

			public override TriangleList ToTriangles (Type VertexType, float quality = 0, int vertexlimit = 0)
			{
					// With a matching vertex type the same instance is returned, not a copy, so
					// changes made through the result reach this list.
					if (VertexType == PreferredVertexType)
							return this;
					return new TriangleList (VertexType, Vertices);
			}
	
			public override IndexedMesh ToIndexedMesh (Type VertexType, float quality = 0,int vertexlimit = 0)
			{
					IVertexArray array;
					VertexFactory.CopyVertexArray (VertexType, Vertices, out array);
					// Indices are simply 0 to Count-1, so the mesh keeps every vertex separately
					// and no duplicate vertices are merged.
					int[] triangles = new int[Vertices.Count];
					for (int i = 0; i < Vertices.Count; i++) {
							triangles [i] = i;
					}
					return new IndexedMesh (array, triangles);
			}

			public override float DistanceLineSegment (ref Vector3 pos1, ref Vector3 pos2)
			{
					// With no triangles the result stays float.MaxValue.
					float mindist = float.MaxValue;
					for (int i = 0; i < Vertices.Count/3; i++) {
							float dist = MathTools.DistanceLineSegmentTriangle (pos1, pos2, GetPosition (i*3), GetPosition (i*3 + 1), GetPosition (i*3 + 2));
							if (dist < mindist) {
									mindist = dist;
							}
					}
					return mindist;
			}
	
			public override float DistanceSphere (ref Vector3 center, float radius)
			{
					float mindist = float.MaxValue;
					for (int i = 0; i < Vertices.Count/3; i++) {
							float dist = MathTools.DistanceSphereTriangle (center, radius, GetPosition (i*3), GetPosition (i*3 + 1), GetPosition (i*3 + 2));
							if (dist < mindist) {
									mindist = dist;
							}
					}
					return mindist;
			}
	
			public override float DistanceTriangle (ref Vector3 pos1, ref Vector3 pos2, ref Vector3 pos3)
			{
					float mindist = float.MaxValue;
					for (int i = 0; i < Vertices.Count / 3; i++) {
							float dist = MathTools.DistanceTwoTriangles (pos1, pos2, pos3, GetPosition (i*3), GetPosition (i*3 + 1), GetPosition (i*3 + 2));
							if (dist < mindist) {
									mindist = dist;
							}
					}
					return mindist;
			}

			public override float Distance (IGeometry obj)
			
			{
					// Hands the work to the other geometry's triangle-distance method, passing
					// this list and two zero arguments.
					return obj.DistanceTriangles (this, 0, 0);
			}

			public override bool ContainsPosition (Vector3 pos)
			{
					for (int i=0; i<Vertices.Count/3; i++) {
							// Returns true as soon as any triangle reports that it contains the
							// point.
							if (MathTools.PointInTriangle (Vertices [i * 3].Position, Vertices [i * 3 + 1].Position, Vertices [i * 3 + 2].Position, pos))
									return true;
					}
					return false;
			}

			public override bool GetIntersectionInfo (Ray obj, ref IIntersectionInfo inters)
			{
					float dist;
					Vector3 ipos;
					bool hasintersections = false;
					for (int i = 0; i < Vertices.Count/3; i++) {
							if (MathTools.IntersectionRayTriangle (obj.Origin, obj.Direction,
											Vertices [i * 3].Position,
											Vertices [i * 3 + 1].Position,
											Vertices [i * 3 + 2].Position,
											out dist, out ipos)) {
									// Only a hit closer than the distance already in inters
									// replaces it, so the caller must preset that distance; the
									// return value says whether this list improved it.
									if (dist < inters.Distance) {
											inters.Distance = dist;
											inters.IntersectionPoint = ipos;
											inters.GeoObject = this;
											hasintersections = true;
									}
							}
					}
					return hasintersections;
			}
			public override bool GetIntersectionInfo (Ray obj, IntersectionList ilist)
			{
					return base.GetIntersectionInfo (obj, ilist);
			}
			public override float Distance (Ray ray,bool frontOnly=false)
			{
					float mindist = float.MaxValue;
					for (int i = 0; i < Vertices.Count / 3; i++) {
							float dist = MathTools.DistanceRayTriangle (ray.Origin, ray.Direction, Vertices [i * 3].Position, Vertices [i * 3 + 1].Position, Vertices [i * 3 + 2].Position,frontOnly);
							if (dist!=float.NaN) {
									if (dist < mindist) {
											mindist = dist;
									}
							}
					}
					// If no usable hit was found, the minimum is still float.MaxValue and is
					// reported as NaN.
					if (mindist == float.MaxValue)
							return float.NaN;
					return mindist;
			}

			public override float Distance (ref Vector3 pos)
			{
					float mindist = float.MaxValue;
					for (int i = 0; i < Vertices.Count / 3; i++) {
							float dist = MathTools.DistanceVectorTriangle (Vertices [i * 3].Position, Vertices [i * 3 + 1].Position, Vertices [i * 3 + 2].Position, pos);
							if (dist < mindist) {
									mindist = dist;
							}
					}
					return mindist;
			}

			public override float IntersectsMoving (float radius, Ray ray, float maxdistance)
			{
					// maxpos is the end of the sweep; each triangle is tested against the capsule
					// that runs from the ray origin to maxpos with the given radius.
					Vector3 maxpos = Vector3.MoveInDirection (ref ray.Origin, ref ray.Direction, maxdistance);
					float dist;
					float retval = float.MaxValue;
					// Count here is the triangle count from the property below, not the vertex
					// count.
					for (int i = 0; i < Count; i++) {
							Vector3 p1 = GetPosition (i * 3);
							Vector3 p2 = GetPosition (i * 3 + 1);

							Vector3 p3 = GetPosition (i * 3 + 2);

							if (MathTools.IntersectionTriangleCapsule (ref p1, ref p2, ref p3, ref ray.Origin, ref maxpos, radius, out dist)) {
									// dist is scaled by maxdistance, so it is treated as a
									// fraction of the sweep: 0.25 over a sweep of 8 gives 2.
									float realdist = (dist) * maxdistance;
									retval = MathTools.Min (retval, realdist);
							}

					}
					// A return of -1 signals that no triangle was hit within the sweep.
					if (retval == float.MaxValue)
							return -1;
					return retval;
			}
			#endregion

			#region IGeoContainer<Triangle> Members

			public Triangle this [int index] {
					get {
							// The Triangle is built over this list's vertex array starting at
							// index * 3, so triangle 2 covers vertices 6, 7 and 8.
							return new Triangle (Vertices, index * 3);
					}
					set {
							for (int j = 0; j < 3; j++)
									Vertices [index * 3 + j] = value.Vertices [j];
					}
			}

			public int Count {
					get {
							return Vertices.Count / 3;
					}
			}

			public void Add (Triangle geoobject)
			{
			}

			#endregion
			#region IEnumerable Members

			/// <summary>
			/// Generic enumeration yields triangles, while the non-generic IEnumerable below yields
			/// vertices.
			/// </summary>
			public new IEnumerator<IGeometry> GetEnumerator ()
			{
					return new GeoEnumerator<Triangle> (this);
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator ()
			{
					return Vertices.GetEnumerator ();
			}
			#endregion

			/// <summary>
			/// Applies flat shading: every vertex of a triangle receives that triangle's face
			/// normal. Each vertex is read, changed and written back through the array indexer.
			/// </summary>
			public void RecalculateNormals ()
			{
					for (int i = 0; i < Count; i++) {
							Vector3 normal = MathTools.CalcTriNormal (
									Vertices [i * 3].Position,
									Vertices [i * 3 + 1].Position,
									Vertices [i * 3 + 2].Position);
							for (int j = 0; j < 3; j++) {
									IVertex v = Vertices [i * 3 + j];
									v.Normal = normal;
									Vertices [i * 3 + j] = v;
							}


					}

			}
	}
}
