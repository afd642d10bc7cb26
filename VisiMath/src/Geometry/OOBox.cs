using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using VisiMath;
using VisiMath.Geometry;
using VisiMath.Collisions;

namespace VisiMath.Geometry
{
	/// <summary>
	/// Oriented bounding box in space.
	/// This must not be used to represent quad primitive.
	/// </summary>
	public class OOBox : BaseGeometry, IConvexObject
	{
		/// <summary>
		/// Center of the box.
		/// </summary>
		public Vector3 _Center;
		/// <summary>
		/// Half sizes along each of the box axes.
		/// </summary>
		public Vector3 HalfSize;
		/// <summary>
		/// Box's principal axes.
		/// </summary>
		public Vector3[] Axes = new Vector3[3];
		/// <summary>
		/// Blank constructor.
		/// </summary>
		public OOBox() : base()
		{
			
		}
		public OOBox(XmlReader reader) : base(reader)
		{

		}
				#region Collisions
		/// <summary>
		/// Returns a point on surface of this OOBox which is the closest to the given point.
		/// </summary>
		public void ClosestPoint(ref Vector3 point, out Vector3 target)
		{
			// The offset from the center is projected onto each axis, clamped to the half-extent,
			// then added back along that axis. A point inside is returned unchanged. Axes are
			// assumed unit-length and orthogonal.
			Vector3 Line = point;
			Line.Substract(ref _Center);
			target = _Center;
			for (int i = 0; i < 3; i++)
			{
				float distance = Line.Dot(ref Axes[i]);
				MathTools.Clamp(ref distance, -HalfSize[i], HalfSize[i]);
				target.AddScaled(ref Axes[i],distance);
			}
		}
		/// <summary>
		/// Returns a point on surface of this OOBox which is the closest to the point.
		/// </summary>
		public Vector3 ClosestPoint(ref Vector3 point)
		{
			Vector3 res;
			ClosestPoint(ref point, out res);
			return res;
		}
		/// <summary>
		/// Gets closest point of line segment
		/// </summary>
		public Vector3 ClosestPointLine(ref Vector3 l1, ref Vector3 l2)
		{
			Vector3 pos, dir;
			CollisionSolver.ClosestPoint.LineSegmentOOBox(ref l1, ref l2, this, out pos, out dir);
			return pos;
		}


		/// <summary>
		/// Returns minimal squared distance of the point to the box's surface.
		/// If the point is inside the OOBox, the distance is zero.
		/// </summary>
		public float SquaredDistance(ref Vector3 point)
		{
			Vector3 Line = point;
			Line.Substract(ref _Center);
			float sum = 0.0f;
			for (int i = 0; i < 3; i++)
			{
				float delta = 0.0f;
				float distance = Line.Dot(ref Axes[i]);
				// Only the part of the projection beyond the half-extent counts. For example, with
				// HalfSize 2 and projection 5 the delta is 3; inside the range the delta is 0.
				if (distance < (-HalfSize[i]))
					delta = distance + HalfSize[i];
				else if (distance > HalfSize[i])
					delta = distance - HalfSize[i];
				sum += delta * delta;
			}
			return sum;
		}
		/// <summary>
		/// Returns minimal distance of the point to the box's surface.
		/// If the point is inside the OOBox, the distance is zero.
		/// </summary>
		public override float Distance(ref Vector3 point)
		{
			return MathTools.Sqrt(SquaredDistance(ref point));
		}


		/// <summary>
		/// Detects collision with another OOBox.
		/// </summary>
		public Boolean Intersects(OOBox another)
		{
         Matrix3 R;
         R = new Matrix3();
			Matrix3 AbsR;
         AbsR = new Matrix3();
			int i;
			int k; float R0; float R1; float R01;

			// Compute rotation matrix expressing b in a's coordinate frame
			for (i = 0; i < 3; i++)
			{
				for (k = 0; k < 3; k++)
				{
					R0 = this.Axes[i].Dot(ref another.Axes[k]);
					R[i, k] = R0;
					// Epsilon is added to every absolute entry so that near-parallel edges, whose
					// cross product is near zero, do not produce a false separation.
					AbsR[i, k] = MathTools.Abs(R0) + MathTools.Epsilon;
				}
			}
			// t is moved into this box's frame so that all 15 separating-axis tests use this box's
			// coordinates.
			Vector3 t = another._Center - _Center;
			// Bring translation into a's coordinate frame
			t = new Vector3(t.Dot(ref Axes[0]), t.Dot(ref Axes[1]), t.Dot(ref Axes[2]));
			// Test axes L = A0, A1, A2
			for (i = 0; i < 3; i++)
			{
				R0 = this.HalfSize[i];
				R1 = another.HalfSize[0] * AbsR[i,0] + another.HalfSize[1] * AbsR[i,1] + another.HalfSize[2] * AbsR[i,2];
				// The three face axes of this box come first. Any axis where the projected
				// distance exceeds the summed projected radii proves separation.
				if (MathTools.Abs(t[i]) > R0 + R1)
					return false;
			}

			// Test axes L = B0, B1, B2
			for (i = 0; i < 3; i++)
			{
				R0 = HalfSize[0] * AbsR[0,i] + HalfSize[1] * AbsR[1,i] + HalfSize[2] * AbsR[2,i];
				R1 = another.HalfSize[i];
				if (MathTools.Abs(t[0] * R[0,i] + t[1] * R[1,i] + t[2] * R[2,i]) > R0 + R1)
					return false;
			}

			// Test axis L = A0 x B0
			R0 = HalfSize[1] * AbsR[2,0] + HalfSize[2] * AbsR[1,0];
			R1 = another.HalfSize[1] * AbsR[0,2] + another.HalfSize[2] * AbsR[0,1];
			if (MathTools.Abs(t[2] * R[1,0] - t[1] * R[2,0]) > R0 + R1)
				return false;

			// Test axis L = A0 x B1
			R0 = HalfSize[1] * AbsR[2,1] + HalfSize[2] * AbsR[1,1];
			R1 = another.HalfSize[0] * AbsR[0,2] +another.HalfSize[2] * AbsR[0,0];
			if (MathTools.Abs(t[2] * R[1,1] - t[1] * R[2,1]) > R0 + R1)
				return false;

			// Test axis L = A0 x B2
			R0 = HalfSize[1] * AbsR[2,2] + HalfSize[2] * AbsR[1,2];
			R1 = another.HalfSize[0] * AbsR[0,1] + another.HalfSize[1] * AbsR[0,0];
			if (MathTools.Abs(t[2] * R[1,2] - t[1] * R[2,2]) > R0 + R1)
				return false;

			// Test axis L = A1 x B0
			R0 = HalfSize[0] * AbsR[2,0] + HalfSize[2] * AbsR[0,0];
			R1 = another.HalfSize[1] * AbsR[1,2] + another.HalfSize[2] * AbsR[1,1];
			if (MathTools.Abs(t[0] * R[2,0] - t[2] * R[0,0]) > R0 + R1)
				return false;

			// Test axis L = A1 x B1
			R0 = HalfSize[0] * AbsR[2,1] + HalfSize[2] * AbsR[0,1];
			R1 = another.HalfSize[0] * AbsR[1,2] + another.HalfSize[2] * AbsR[1,0];
			if (MathTools.Abs(t[0] * R[2,1] - t[2] * R[0,1]) > R0 + R1)
				return false;

			// Test axis L = A1 x B2
			R0 = HalfSize[0] * AbsR[2,2] + HalfSize[2] * AbsR[0,2];
			R1 = another.HalfSize[0] * AbsR[1,1] + another.HalfSize[1] * AbsR[1,0];
			if (MathTools.Abs(t[0] * R[2,2] - t[2] * R[0,2]) > R0 + R1)
				return false;

			// Test axis L = A2 x B0
			R0 = HalfSize[0] * AbsR[1,0] + HalfSize[1] * AbsR[0,0];
			R1 = another.HalfSize[1] * AbsR[2,2] + another.HalfSize[2] * AbsR[2,1];
			if (MathTools.Abs(t[1] * R[0,0] - t[0] * R[1,0]) > R0 + R1)
				return false;

			// Test axis L = A2 x B1
			R0 = HalfSize[0] * AbsR[1,1] + HalfSize[1] * AbsR[0,1];
			R1 = another.HalfSize[0] * AbsR[2,2] + another.HalfSize[2] * AbsR[2,0];
			if (MathTools.Abs(t[1] * R[0,1] - t[0] * R[1,1]) > R0 + R1)
				return false;

			// Test axis L = A2 x B2
			R0 = HalfSize[0] * AbsR[1,2] + HalfSize[1] * AbsR[0,2];
			R1 = another.HalfSize[0] * AbsR[2,1] + another.HalfSize[1] * AbsR[2,0];
			if (MathTools.Abs(t[1] * R[0,2] - t[0] * R[1,2]) > R0 + R1)
				return false;

			// No separating axis found, boxes intersect.
			return true;
		}
      #endregion Collisions
      #region Ineritance-specific code
		/// <summary>
		/// This object is not a primitive.
		/// </summary>
		public override bool IsPrimitive
		{
			get { return false; }
		}

		/// <summary>
		/// Gets center of the object.
		/// </summary>
		public override Vector3 Center
		{
			get { return _Center; }
		}
		/// <summary>
		/// IContainer method.
		/// </summary>
		public override bool IsContainer
		{
			get { return false; }
		}
		/// <summary>
		/// True if the position is inside OOBox.
		/// </summary>
		public override bool ContainsPosition(Vector3 pos)
		{
			// Distance is 0 for inside and surface points, so boundary points count as contained.
			return (Distance(ref pos) <= 0);
		}
		/// <summary>
		/// Obtains intersection with ray.
		/// </summary>
		public override bool GetIntersectionInfo(Ray obj, ref IIntersectionInfo inters)
		{
			float i = CollisionSolver.LineTest.LineOOBox(ref obj.Origin, ref obj.Direction, this);
			// NaN means the line misses. A negative value means the hit lies behind the origin.
			// Both report no intersection.
			if ((float.IsNaN(i)) || (i < 0)) return false;
			inters.Distance = i;
			inters.GeoObject = this;
			// The point lies i along the ray. Direction should be unit length for Distance to
			// match world units.
			inters.IntersectionPoint = obj.TravelTo(i);
			return true;
		}

		/// <summary>
		/// Detects eventual collision with moving sphere.
		/// </summary>
		public override float IntersectsMoving(float radius, Ray ray, float maxdistance)
		{
			float linepos;
			Vector3 BoxPos;
			CollisionSolver.ClosestPoint.LineOOBox(ref ray.Origin, ref ray.Direction, this, out BoxPos, out linepos);
			// The closest parameter on the infinite line is limited to the swept segment [0,
			// maxdistance] before the sphere center is tested.
			MathTools.Clamp(ref linepos, 0, maxdistance);
			Vector3 spherePos = ray.TravelTo(linepos);
			// Squared distances avoid a square root. Touching, where the gap equals the radius,
			// counts as a hit. -1 signals no collision.
			if (BoxPos.DistanceSquared(ref spherePos) - radius * radius <= 0)
				return linepos;
			else return -1;
		}
		/// <summary>
		/// Measures the distance of the OOBox and the line. Points behind the line origin give NaN.
		/// </summary>
		public override float Distance(Ray ray, bool frontOnly = false)
		{
			float dist;
			Vector3 p;
			CollisionSolver.ClosestPoint.LineOOBox(ref ray.Origin, ref ray.Direction, this, out p, out dist);
			// A closest approach behind the ray origin is reported as NaN, not as a distance.
			if (dist < 0) return float.NaN;
			Vector3 testPos = ray.TravelTo(dist);
			return Distance(ref testPos);
		}
		/// <summary>
		/// Gets distance between the OOBox and a line segment.
		/// </summary>
		/// <param name="pos1">End 1 of the line.</param>
		/// <param name="pos2">End 2 of the line.</param>
		/// <returns>Distance between the OOBox and line segment.</returns>
		public override float DistanceLineSegment(ref Vector3 pos1, ref Vector3 pos2)
		{
			return CollisionSolver.Distances.OOBoxLineSegment(this, ref pos1, ref pos2);
		}
		/// <summary>
		/// Returns minimal distance of the triangle from OOBox. 
		/// </summary>
		public override float DistanceTriangle(ref Vector3 pos1, ref Vector3 pos2, ref Vector3 pos3)
		{
			return CollisionSolver.Distances.OOBoxTriangle(this, ref pos1, ref pos2, ref pos3);
		}
		/// <summary>
		/// Returns supporting vertex (furthest relative to given direction)
		/// </summary>
		public void GetLocalSupportingVertex(ref Vector3 direction, out Vector3 vertex)
		{
			// Brute force over all 8 corners. The first corner reaching the maximum wins ties. The
			// point is in world coordinates despite the name.
			Vector3[] corners = GetCorners();
				float max = float.NegativeInfinity;
			vertex = new Vector3();
				for (int i = 0; i < corners.Length; i++)
				{
					float dot = corners[i].Dot(ref direction);
					if (dot > max)
					{
						max = dot;
						vertex = corners[i];
					}
				}
		}
		/// <summary>
		/// Returns base type - explicit 
		/// </summary>
			public ConvexObjectType BaseType 
			{
				get
				{
					return ConvexObjectType.Explicit;
				}
			}
			/// <summary>
			/// Returns number of defining vertices - 8
			/// </summary>
			public int VertexCount
			{
				get
				{
					return 8;
				}
			}
		/// <summary>
		/// Returns specified vertex
		/// </summary>
			public void GetVertex(int index, out Vector3 vertex)
			{
				// The corners are rebuilt on every call. index must be in 0..7, or the array
				// access throws.
				Vector3 [] corners = GetCorners();
				vertex = corners[index];
			}
		/// <summary>
		/// Returns preferred primitive - TriangleList.
		/// </summary>
			public override PrimitiveTypes PreferredPrimitive
			{
				get
				{
					return PrimitiveTypes.TriangleList;
				}
			}
		/// <summary>
		/// Returns position vertex.
		/// </summary>
			public override Type PreferredVertexType
			{
				get
				{
					return typeof(PositionVertex);
				}
			}
		#endregion Inheritance-specific code
		#region Points

			/// <summary>
			/// Gets 8 vertices representing corners of the box.
			/// </summary>
		public Vector3 [] GetCorners()
		{
			Vector3[] res = new Vector3[8];
			// Corners 0-3 and 4-7 each run round one face along Axes[2], in the ring order of
			// AABox: 0 and 3 take the negative side of Axes[0], 0 and 1 that of Axes[1]. The face
			// tables below index these corners as built here.
			for (int i = 0; i < 8; i++)
			{
				Vector3 cur = _Center;
				if (i % 4 == 0 || i % 4 == 3)
					cur.AddScaled(ref Axes[0], -HalfSize.X);
				else
					cur.AddScaled(ref Axes[0], HalfSize.X);
				if (i % 4 < 2)
					cur.AddScaled(ref Axes[1], -HalfSize.Y);
				else
					cur.AddScaled(ref Axes[1], HalfSize.Y);
				if (i < 4)
					cur.AddScaled(ref Axes[2], -HalfSize.Z);
				else
					cur.AddScaled(ref Axes[2], HalfSize.Z);
				res[i] = cur;
			}
			return res;
		}
		/// <summary>
		/// Gets 24 vertices of 6 quads (for drawing)
		/// </summary>
		public Vector3 [] GetQuads()
		{
			Vector3[] c = GetCorners();
			Vector3[] res = new Vector3[24];
			// To front
			res[0] = new Vector3(c[3]);
			res[1] = new Vector3(c[2]);
			res[2] = new Vector3(c[1]);
			res[3] = new Vector3(c[0]);
			// To back
			res[4] = new Vector3(c[4]);
			res[5] = new Vector3(c[5]);
			res[6] = new Vector3(c[6]);
			res[7] = new Vector3(c[7]);
			// To side
			res[8] = new Vector3(c[7]);
			res[9] = new Vector3(c[3]);
			res[10] = new Vector3(c[0]);
			res[11] = new Vector3(c[4]);
			// To other side
			res[12] = new Vector3(c[2]);
			res[13] = new Vector3(c[6]);
			res[14] = new Vector3(c[5]);
			res[15] = new Vector3(c[1]);
			// To top
			res[16] = new Vector3(c[0]);
			res[17] = new Vector3(c[1]);
			res[18] = new Vector3(c[5]);
			res[19] = new Vector3(c[4]);
			// To bottom
			res[20] = new Vector3(c[7]);
			res[21] = new Vector3(c[6]);
			res[22] = new Vector3(c[2]);
			res[23] = new Vector3(c[3]);
			return res;
		}
		#endregion
		#region Conversion
		/// <summary>
		/// Generates 8 points defining this box.
		/// ADDITIONAL PARAMETERS ARE COMPLETELY IGNORED.
		/// </summary>
		public override Point3DList ToPoints(Type vertextype, float quality = 0, int vertexlimit = 0)
		{
			// The vertex array is created with exactly 8 entries to match GetCorners.
			IVertexArray vertices = VertexFactory.CreateArray(vertextype, 8);
			Vector3[] p = GetCorners();
			for (int i = 0; i < p.Length; i++)
			{
				// IVertex may be a struct, so the element is copied out, modified, and written
				// back to make the change stick.
				IVertex curvertex = vertices[i];
				curvertex.Position = p[i];
				vertices[i] = curvertex;
			}
			return new Point3DList(vertices);
		}
		/// <summary>
		/// Generates 24 vertices representing 6 quads of the box.
		/// In the QuadList, TexCoord2 and normals are set. 
		/// As only one texcoord is provided, the image
		/// will be distorted.
		/// ADDITIONAL PARAMETERS ARE COMPLETELY IGNORED.
		/// </summary>
		public QuadList ToQuadList(Type VertexType, float quality = 0, int vertexlimit = 0)
		{
			Vector3[] Pos = GetQuads();
			IVertexArray Vertices = VertexFactory.CreateArray(VertexType, 24);
			bool DoNormals = false;
			if (VertexFactory.HasNormal(VertexType)) DoNormals = true;
			bool DoTexCoord = VertexFactory.HasTexCoord(VertexType);
			for (int i = 0; i < 24; i++)
			{
				IVertex cur = VertexFactory.CreateNewVertex(VertexType);
				if (DoNormals)
				{
					Vector3 Normal;
					// The normals are fixed along the world axes in groups of four, one group per
					// quad from GetQuads. They ignore the box's rotation.
					if (i < 4)
						Normal = new Vector3(0, 0, -1);
					else if (i < 8)
						Normal = new Vector3(0, 0, 1);
					else if (i < 12)
						Normal = new Vector3(-1, 0, 0);
					else if (i < 16)
						Normal = new Vector3(1, 0, 0);
					else if (i < 20)
						Normal = new Vector3(0, -1, 0);
					else Normal = new Vector3(0, 1, 0);
					cur.Normal = Normal;
				}
				if (DoTexCoord)
				{
					// Every quad gets the same 0..1 texture corners in its vertex order.
					switch (i % 4)
					{
						case 0: cur.TexCoord2 = new Vector2(0, 0); break;
						case 1: cur.TexCoord2 = new Vector2(1, 0); break;
						case 2: cur.TexCoord2 = new Vector2(1, 1); break;
						case 3: cur.TexCoord2 = new Vector2(0, 1); break;
					}
				}
				cur.Position = Pos[i];
				Vertices[i] = cur;
			}
			return new QuadList(Vertices);
		}
		/// <summary>
		/// Generates lines representing wireframe box.
		/// ADDITIONAL PARAMETERS ARE COMPLETELY IGNORED.
		/// </summary>
		public override LineList ToLines(Type vertextype, float quality = 0, int vertexlimit = 0)
		{
			// The lines and triangles are derived from the same 24-vertex quad list, so they share
			// its normals and texture coordinates.
			return ToQuadList(vertextype).ToLines();
		}
		/// <summary>
		/// Generates triangles representing filled box.
		/// Expects vertices originally from quads, ie: Normal, TexCoord.
		/// ADDITIONAL PARAMETERS ARE COMPLETELY IGNORED.
		/// </summary>
		public override TriangleList ToTriangles(Type vertextype, float quality = 0, int vertexlimit = 0)
		{
			return ToQuadList(vertextype).ToTriangles();
		}

		/// <summary>
		/// Ommits additional parameters.
		/// </summary>
		public override IndexedMesh ToIndexedMesh(Type vertextype, float quality = 0, int vertexlimit = 0)
		{
			return ToQuadList(vertextype).ToIndexedMesh();
		}
		#endregion Conversion
		#region XmlSerialization
		/// <summary>
		/// Reads data from xml.
		/// Stops on corresponding end element.
		/// Throws an error if the node belongs to different type.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			// The type attribute must equal the class name written by WriteXml, or reading throws
			// before any data is consumed.
			if (reader["type"] != this.GetType().Name)
				throw new ArgumentException("IGeometry:ReadXML - wrong xml node type!");
			// The loop reads child elements in any order. The first non-start node ends it, so the
			// box's own element must hold only these children. Missing children keep their
			// previous values.
			while (reader.Read())
			{
				if (reader.IsStartElement())
				{
					if (reader.Name == "Center")
					{
						_Center.ReadXml(reader);
					}
					else if (reader.Name == "HalfSize")
					{
						HalfSize.ReadXml(reader);
					}
					else if (reader.Name == "Axis0")
					{
						Axes[0].ReadXml(reader);
					}
					else if (reader.Name == "Axis1")
					{
						Axes[1].ReadXml(reader);
					}
					else if (reader.Name == "Axis2")
					{
						Axes[2].ReadXml(reader);
					}
				}
				else return;
			}
		}
		/// <summary>
		/// Writes this geometry to xml
		/// </summary>
		public override void WriteXml(XmlWriter writer)
		{
			// The type attribute must be written before any child element, since attributes cannot
			// follow content.
			writer.WriteAttributeString("type", this.GetType().Name);
			writer.WriteStartElement("Center");
			_Center.WriteXml(writer);
			writer.WriteEndElement();
			writer.WriteStartElement("HalfSize");
			HalfSize.WriteXml(writer);
			writer.WriteEndElement();
			for (int i = 0; i < 3; i++)
			{
				writer.WriteStartElement("Axis" + i.ToString());
				Axes[i].WriteXml(writer);
				writer.WriteEndElement();
			}
		}
		#endregion
		#region Copy
		/// <summary>
		/// Gets a copy of OOBox.
		/// </summary>
		public override IGeometry GetCopy()
		{
			OOBox res = new OOBox();
			res._Center = _Center;
			// A fresh array is made so that the copy does not share the Axes array with the
			// original.
			res.Axes = new Vector3[3];
			for (int i = 0; i < Axes.Length; i++)
			{
				res.Axes[i] = Axes[i];
			}
			res.HalfSize = HalfSize;
			return res;
		}
		#endregion
	}
}
