/*
 * Represents a flat four-vertex surface. The vertices are stored in order as 0..3 and treated
 * everywhere as two triangles split along the 0–2 diagonal: 0-1-2 and 2-3-0. Ray distance, point
 * containment, ray picking, swept-sphere tests and triangle conversion all evaluate those two
 * halves and combine the results. Distances to points, segments, spheres and triangles go to
 * MathTools quad routines, which get the four positions. The constructor fixes the vertex type,
 * and the conversion methods build new vertex arrays of a type the caller chooses.
 */
using System;
using System.Xml;
using VisiMath.Collisions;



namespace VisiMath.Geometry
{	
	public class Quad : Geometry, ISurfaceGeo
	{
		#region Copy

		/// <summary>
		/// Builds the new quad from Vertices.GetCopy() rather than handing over this quad's own
		/// array.
		/// </summary>
		public override IGeometry GetCopy ()
		{
			return new Quad (Vertices.GetCopy ());
		}

		#endregion
		#region Constructors


		public Quad (XmlReader reader):base (reader)
		{
		}

		public Quad () : base(4) { }
		public Quad (Type vertextype) : base (vertextype, 4) { }
		/// <summary>
		/// The vertex type is taken from the first vertex, and all four vertices are stored as
		/// given, in order.
		/// </summary>
		public Quad (IVertex first, IVertex second, IVertex third, IVertex fourth)  : this (first.GetType ())
		{
			Vertices [0] = first;
			Vertices [1] = second;
			Vertices [2] = third;
			Vertices [3] = fourth;
		}
		/// <summary>
		/// Uses the default vertex type set up by base(4) and asks each slot's vertex to create one
		/// of the same type at the given position.
		/// </summary>
		public Quad (Vector3 first, Vector3 second, Vector3 third, Vector3 fourth)  : this ()
		{
			Vertices [0] = Vertices [0].CreateNew (first);
			Vertices [1] = Vertices [1].CreateNew (second);
			Vertices [2] = Vertices [2].CreateNew (third);
			Vertices [3] = Vertices [3].CreateNew (fourth);
		}
		/// <summary>
		/// Fewer than four vertices throw ArgumentException, after the base constructor has already
		/// run.
		/// </summary>
		public Quad (IVertexArray vert) : base (vert)
		{
			if (vert.Count < 4) 
				throw new ArgumentException ("Quad - specified vertex array doesn't contain enought vertices for triangle!");		
		}
		/// <summary>
		/// Copies four consecutive vertices starting at startingindex, with the vertex type taken
		/// from vert[0]. With 6 vertices, start 2 reads indices 2..5, while start 3 would need
		/// index 6 and throws.
		/// </summary>
		public Quad (IVertexArray vert, int startingindex) : base (vert [0].GetType (), 4)
		{
			if (!(startingindex + 4 <= vert.Count)) throw new ArgumentException ("Quad : Not enougth vertices in the source vertex array");

			for (int i =0; i<4; i++)
			{		
				Vertices[i] = vert[startingindex+i];
			}
		}

		#endregion		

		public override bool IsPrimitive {
			get { return true; }
		}
		public override PrimitiveTypes PreferredPrimitive {
			get { return PrimitiveTypes.Quad; }
		}

		public override bool IsContainer 
		{
			get { return false; }
		}

		#region Intersections

		/// <summary>
		/// MathTools.DistanceRayTriangle signals a miss with NaN. The nearer hit of the two halves
		/// wins, and NaN is returned only when both halves miss.
		/// </summary>
		public override float Distance (Ray ray, bool frontOnly = false) {
			float dist1 = MathTools.DistanceRayTriangle (ray.Origin, ray.Direction, Vertices [0].Position, Vertices [1].Position, Vertices [2].Position,frontOnly);
			float dist2 = MathTools.DistanceRayTriangle (ray.Origin, ray.Direction, Vertices [2].Position, Vertices [3].Position, Vertices [0].Position,frontOnly);

			if (float.IsNaN (dist1)) return dist2;
			if (float.IsNaN (dist2)) return dist1;
			return (dist1 < dist2) ? dist1 : dist2;
		}
		public override float Distance (ref Vector3 pos)
		{
			return MathTools.DistanceVectorQuad (GetPosition (0),GetPosition (1),GetPosition (2),GetPosition (3),pos);
		}
		public override float DistanceLineSegment (ref Vector3 pos1, ref Vector3 pos2)
		{
			return MathTools.DistanceLineSegmentQuad (pos1, pos2, GetPosition (0),GetPosition (1),GetPosition (2),GetPosition (3));
		}
		public override float DistanceSphere (ref Vector3 center, float radius)
		{
			return MathTools.DistanceSphereQuad (center, radius, GetPosition (0),GetPosition (1),GetPosition (2),GetPosition (3));
		}
		public override float DistanceTriangle (ref Vector3 pos1, ref Vector3 pos2, ref Vector3 pos3)
		{
			return MathTools.DistanceTriangleQuad (pos1, pos2, pos3, GetPosition (0),GetPosition (1),GetPosition (2),GetPosition (3));
		}

		#endregion
		#region Conversion

		/// <summary>
		/// A quad needs no tessellation, so quality and vertexlimit are not used.
		/// </summary>
		public override Point3DList		ToPoints(Type VertexType, float quality = 0, int vertexlimit = 0)
		{
			return new Point3DList (VertexType, Vertices);
		}	
		public override LineList		ToLines(Type VertexType, float quality =0, int vertexlimit = 0)
		{
			// Puts the quad's own vertices into the array without passing them through
			// VertexFactory.CopyVertex, unlike the triangle and mesh conversions.
			IVertexArray varr = VertexFactory.CreateArray (VertexType, 8);
			// Makes four edges as eight endpoints: 0-1, 1-2, 2-3, 3-0. The array is created
			// with 8 slots.
			varr [0] = Vertices [0];
			varr [1] = Vertices [1];
			varr [2] = Vertices [1];
			varr [3] = Vertices [2];
			varr [4] = Vertices [2];
			varr [5] = Vertices [3];
			varr [6] = Vertices [3];
			varr [7] = Vertices [0];

			return new LineList (varr);
		}	
		/// <summary>
		/// Emits the 0-1-2 and 2-3-0 halves as six separate vertices, each converted to VertexType,
		/// so vertices 0 and 2 each appear twice.
		/// </summary>
		public override TriangleList  ToTriangles(Type VertexType, float quality = 0, int vertexlimit =0)
		{
			IVertexArray varr = VertexFactory.CreateArray (VertexType, 6);
			varr [0] = VertexFactory.CopyVertex (Vertices [0],VertexType);
			varr[1] = VertexFactory.CopyVertex (Vertices [1],VertexType);
			varr[2] = VertexFactory.CopyVertex (Vertices [2],VertexType);
			varr[3] = VertexFactory.CopyVertex (Vertices [2],VertexType);
			varr[4] = VertexFactory.CopyVertex (Vertices [3],VertexType);
			varr[5] = VertexFactory.CopyVertex (Vertices [0],VertexType);

			return new TriangleList (varr);
		}	
		/// <summary>
		/// Uses the same six converted vertices as ToTriangles. The indices address them in order,
		/// so the two triangles share no vertex entry.
		/// </summary>
		public override IndexedMesh		ToIndexedMesh(Type VertexType, float quality = 0, int vertexlimit = 0)
		{
			IVertexArray varr = VertexFactory.CreateArray (VertexType, 6);
			varr [0] = VertexFactory.CopyVertex (Vertices [0],VertexType);
			varr[1] = VertexFactory.CopyVertex (Vertices [1],VertexType);
			varr[2] = VertexFactory.CopyVertex (Vertices [2],VertexType);
			varr[3] = VertexFactory.CopyVertex (Vertices [2],VertexType);
			varr[4] = VertexFactory.CopyVertex (Vertices [3],VertexType);
			varr[5] = VertexFactory.CopyVertex (Vertices [0],VertexType);

			int[] indices= new int[] {0,1,2,    2,3,0};
			return new IndexedMesh (varr, indices);
		}

		#endregion


		#region Distance

		/// <summary>
		/// Hands the work to obj.DistanceQuad, so the other geometry picks the routine that pairs
		/// its own shape with a quad.
		/// </summary>
		public override float Distance (IGeometry obj) {
			return obj.DistanceQuad (this);
		}

		#endregion
		#region Contains

		/// <summary>
		/// A point is inside when it lies in either half. Points on the shared diagonal are tested
		/// by both halves.
		/// </summary>
		public override bool ContainsPosition (Vector3 pos)
		{	
			if (MathTools.PointInTriangle(Vertices [0].Position, Vertices [1].Position, Vertices [2].Position, pos))
				return true;
			if (MathTools.PointInTriangle (Vertices[2].Position, Vertices[3].Position, Vertices[0].Position, pos))
				return true;
			return false;
		}		

		#endregion	
		#region Intersections

		/// <summary>
		/// Only a hit nearer than inters.Distance is recorded, so one record can be passed through
		/// many geometries to keep the nearest hit. The first half that improves the record returns
		/// at once, and the second half is tested only when the first misses or is not nearer.
		/// </summary>
		public override bool GetIntersectionInfo (Ray obj, ref IIntersectionInfo inters)
		{
			float dist;
			Vector3 pos;
			if (MathTools.IntersectionRayTriangle(obj.Origin, obj.Direction, Vertices [0].Position, Vertices [1].Position, Vertices [2].Position, out dist, out pos,false))
			{
				if (dist < inters.Distance) 
				{
					inters.Distance = dist;
					inters.IntersectionPoint = pos;
					inters.GeoObject = this;
					return true;			
				}	
			}

			if (MathTools.IntersectionRayTriangle(obj.Origin, obj.Direction, Vertices [2].Position, Vertices [3].Position, Vertices [0].Position, out dist, out pos,false))
			{
				if (dist < inters.Distance) 
				{
					inters.Distance = dist;
					inters.IntersectionPoint = pos;
					inters.GeoObject = this;
					return true;			
				}	
			}
			return false;
		}
		
		/// <summary>
		/// Sweeps a sphere of the given radius from ray.Origin for maxdistance along Direction and
		/// tests each half against that capsule. The loop runs once with i = 0, so the halves are
		/// 0-1-2 and 2-3-0. lambda is a fraction of the sweep: lambda 0.25 with maxdistance 8 gives
		/// 2. Returns the smallest such distance, or -1 when neither half is touched.
		/// </summary>
		public override float IntersectsMoving (float radius, Ray ray, float maxdistance)
		{
			Vector3 end = Vector3.MoveInDirection (ref ray.Origin, ref ray.Direction, maxdistance);

			float lambda;
			float min = float.MaxValue;

			for (int i =0; i<1; i++)
			{			
				Vector3 pnt1 = GetPosition (i * 4);
				Vector3 pnt2 = GetPosition (i * 4 + 1);
				Vector3 pnt3 = GetPosition (i * 4 + 2);

				if (MathTools.IntersectionTriangleCapsule(ref pnt1, ref pnt2, ref pnt3, 
														  ref ray.Origin, ref end, radius, out lambda))
				{
					float td = lambda * maxdistance;
					min = MathTools.Min (min, td);
				}


				pnt1 = GetPosition (i * 4 + 2);
				pnt2 = GetPosition (i * 4 + 3);
				pnt3 = GetPosition (i * 4);

				if (MathTools.IntersectionTriangleCapsule(ref pnt1, ref pnt2, ref pnt3, 
														  ref ray.Origin, ref end, radius, out lambda))
				{
					float td = lambda * maxdistance;
					min = MathTools.Min (min, td);
				}
			}

			if (min == float.MaxValue) return -1;
			else return min;
		}

		#endregion

		#region Normales

		/// <summary>
		/// Puts one face normal, taken from the 0-1-2 half, on all four vertices. Each vertex is
		/// written back into the array after the change, so the change is kept whether the array
		/// hands out copies or references.
		/// </summary>
		public void RecalculateNormals ()
		{
			Vector3 normal = MathTools.CalcTriNormal (Vertices[0].Position, Vertices[1].Position, Vertices[2].Position,true);
			for (int i=0; i<4; i++)
			{
				IVertex v = Vertices [i];
				v.Normal = normal;
				Vertices [i] = v;
			}
		}
		
		#endregion

	}

}
