/*
 * Models a solid sphere by its centre and radius and answers distance, containment, ray and
 * swept-sphere queries with closed formulas or MathTools routines. ToIndexedMesh builds a
 * latitude/longitude mesh, and the point, line and triangle conversions all build that mesh first
 * and then convert it. As a spatial index, the Contains methods test whether another shape reaches
 * into the sphere, while the ContainsFully methods require the whole shape to lie inside. Both
 * families dispatch on the runtime type of the index. ReadXml and WriteXml share a type attribute
 * and the Center and Radius elements.
 */
using System;
using System.Xml;
using System.Xml.Serialization;


using VisiMath.Collisions;

namespace VisiMath.Geometry
{
	#region Sphere

	public class  Sphere   : BaseGeometry, IVolumetric, IConvexObject, ISpatialIndex
	{
		#region Variables

		/// <summary>
		/// Public so that callers and other spheres can pass it by ref. No query here caches
		/// anything derived from the centre or radius.
		/// </summary>
		public  Vector3 _Center;
		public float Radius;
		
		/// <summary>
		/// Holds the last value computed by Volume; nothing else here reads it.
		/// </summary>
		protected float _volume = 0;

		#endregion

		#region Construct/Copy/Destruct

		public Sphere(Vector3 cen, float rad) 
		{
			_Center = cen;
			Radius = rad;
		}
		/// <summary>
		/// The fields start at their defaults and are then filled in by ReadXml.
		/// </summary>
		public Sphere  (XmlReader reader)  
		{ 
			ReadXml (reader); 
		}

		#endregion
		#region Properties

		public override Type PreferredVertexType 
		{
			get { return typeof (TexturedVertex); }
		}

		public override bool IsPrimitive 
		{
			get { return false; }
		}
		public override bool IsContainer 
		{
			get { return false; }
		}

		public override Vector3 Center 
		{
			get { return _Center; }
		}

		#endregion

		#region Distance

		/// <summary>
		/// Returns the gap from pos to the surface, clamped to 0 inside: a centre 10 away with
		/// radius 3 gives 7.
		/// </summary>
		public override float Distance(ref Vector3 pos)
		{
			float dist = _Center.Distance (ref pos);
			if (dist < Radius) return 0;
			return dist-Radius;
		}
		public override float Distance(Ray ray, bool frontOnly = false )
		{
			float dist = ray.Distance (_Center,true);
			if (dist < Radius) return 0;
			return dist-Radius;
		}
		/// <summary>
		/// Measures from obj to the centre and subtracts the radius, clamping the result to 0.
		/// </summary>
		public override float Distance(IGeometry obj)
		{
			float dist = obj.Distance (_Center);
			if (dist < Radius) return 0;
			return dist-Radius;
		}
		public override float DistanceLineSegment(ref Vector3 pos1, ref Vector3 pos2) 
		{
			return MathTools.DistanceLineSegmentSphere (ref pos1, ref pos2, ref _Center, Radius);
		}
		public override float DistanceSphere(ref Vector3 center, float radius)
		{
			return MathTools.DistanceTwoSpheres(ref center, radius, ref _Center, Radius);
		}

		public override float DistanceTriangle(ref Vector3 pos1, ref Vector3 pos2, ref Vector3 pos3)
		{
			return MathTools.DistanceSphereTriangle(ref _Center, Radius, ref pos1, ref pos2, ref pos3);
		}

		#endregion

		#region Contains

		/// <summary>
		/// A point counts as inside when the reported distance is exactly 0.
		/// </summary>
		public override bool ContainsPosition(Vector3 pos)
		{
			if (Distance (pos) == 0) return true;
			return false;
		}

		#endregion

		#region Intersections

		/// <summary>
		/// Solves the ray-sphere quadratic in half-b form, with the squared-term coefficient taken
		/// as 1. Example: origin (0,0,-5), centre at the origin, radius 1 and direction (0,0,1)
		/// give m=(0,0,-5), b=-5, c=24, disc=1 and t=4. A negative disc means the line misses. t is
		/// the nearer root and is recorded only when it is not beyond inters.Distance.
		/// </summary>
		public override bool GetIntersectionInfo (Ray obj, ref IIntersectionInfo inters)
		{
			Vector3 m   = obj.Origin;
			m.Substract (ref _Center);
			float b  = m.Dot (ref obj.Direction);
			float c  = m.Dot (ref m) - Radius*Radius;
			float disc = b*b - c;

			if (disc < 0.0f) 
			{
				return false;
			}
			else 
			{
				// Origin outside the sphere with the ray pointing away from it: no hit ahead.
				if (c > 0.0f && b > 0.0f) return false;

				float t = -b - MathTools.Sqrt (disc);

				if (t > inters.Distance) return false;

				inters.Distance = t;
				inters.IntersectionPoint = obj.TravelTo (inters.Distance);
				inters.GeoObject = this;

				return true;
			}
		}
		
		/// <summary>
		/// Finds the point of the swept segment closest to the centre. When that gap exceeds both
		/// radii together the result is -1; otherwise it is the travel distance to that closest
		/// point, lambda times maxdistance.
		/// </summary>
		public override float IntersectsMoving(float radius, Ray ray, float maxdistance)
		{
			float lambda;
			Vector3 end = Vector3.MoveInDirection(ref ray.Origin, ref ray.Direction, maxdistance);
			float dist = MathTools.DistanceVectorLineSegment(ref ray.Origin, ref end, ref _Center, out lambda);
			if (dist - radius - Radius > 0) return -1;

			return lambda * maxdistance;
		}

		#endregion

		#region Conversion

		public override PrimitiveTypes PreferredPrimitive {
			get { return PrimitiveTypes.IndexedTriangles; }
		}
		public override Point3DList	ToPoints(Type VertexType, float quality = 0, int vertexlimit = 0)
		{
			IGeometry mesh = ToIndexedMesh (VertexType, quality, vertexlimit);
			return mesh.ToPoints (VertexType, quality, vertexlimit);
		}	
		public override LineList		ToLines(Type VertexType, float quality = 0, int vertexlimit =0)
		{
			IGeometry mesh = ToIndexedMesh (VertexType, quality, vertexlimit);
			return mesh.ToLines (VertexType, quality, vertexlimit);
		}	
		public override TriangleList	ToTriangles(Type VertexType, float quality = 0, int vertexlimit = 0)
		{
			IGeometry mesh = ToIndexedMesh (VertexType, quality, vertexlimit);
			return mesh.ToTriangles (VertexType, quality, vertexlimit);
		}	
		/// <summary>
		/// Builds 2*steps+1 latitude rings around the Z axis, lying strictly between two poles. It
		/// then joins neighbouring rings with two triangles per slice and links the outermost rings
		/// to the poles.
		/// </summary>
		public override IndexedMesh	ToIndexedMesh(Type VertexType, float quality = 0, int vertexlimit = 0) 
		{
			bool hastexture = VertexFactory.HasTexCoord (VertexType);
			hastexture = true;
			int steps = 2;

			// Clamps quality to 0..1. Without a vertex limit, steps is 20*quality truncated, so
			// 0.5 gives 10 and 0 gives 0.
			if (quality < 0) quality = 0;
			if (quality >1) quality =1;

			if (vertexlimit ==0) {
				steps = (int)(10 * quality * 2.0f);
			} else {
				int count = 0;
				while (true) {
					// Grows steps until the vertex estimate passes the limit, then steps back one.
					// With limit 100, steps 2 gives 62 and steps 3 gives 114, so steps ends at 2.
					count = 8*steps*steps+ 12*steps+6;
					if (count > vertexlimit) { steps--; break; }
					steps++;
				}
			}
			// With steps 0 the shape is still closed: one equator ring of four slices plus the two
			// poles.
			if (steps<0) steps = 0;

			// Slices is 4*(steps+1), so Slices*anglestep spans exactly 2π and each ring closes.
			// Steps 2 gives 12 slices of 30°.
			int Slices = 4*steps+4;

			float anglestep = (MathTools.HalfPi) / (steps+1);

			Vector3 pos;
			pos = new Vector3 ();
			Vector3 normal;

			// In the textured layout each ring holds Slices vertices plus one seam copy, and each
			// pole is repeated Slices+1 times so every column gets its own u. With steps 2 that is
			// 5 rings of 13 vertices, 65, plus 26 pole copies, 91 in all.
			int reqvertices = Slices * (2*steps+1)+2;
			int texshift = 0;
			if (hastexture) {
				reqvertices +=2*steps+1;
				reqvertices += 2 * Slices;
				texshift = 1;
			}


			IVertexArray varray = VertexFactory.CreateArray(VertexType, reqvertices);

			int vindex = 0;

			// Ring i sits at angle i*anglestep from the equator, so rings with negative i lie
			// toward -Z and ring 0 is the equator.
			for (int i =-steps; i<=steps;i++)
			{
				float vangle = anglestep * i;

				float height = Radius * MathTools.Sin (vangle);
				float radius = Radius * MathTools.Cos (vangle);

				// The extra column j=Slices lands on the same position as j=0 but carries u=1, so
				// the texture does not wrap back across the last quad.
				for (int j =0; j<Slices+texshift;j++)
				{
					float slangle = anglestep * j;
					pos.Assign (radius * MathTools.Sin (slangle), radius * MathTools.Cos (slangle), height);

					normal = pos.NormalizedCopy();

					IVertex vert = VertexFactory.CreateNewVertex(VertexType);

					if (hastexture) {
						// v runs from near 1 at the lowest ring to near 0 at the highest. With
						// steps 2, i=-2 gives 0.9 and i=2 gives 0.1, which leaves 0 and 1 for the
						// poles.
						float v =  0.5f - (float)i/(2.0f*steps+1);
						float u = (float)j / (float)Slices;
						vert.TexCoord2 = new Vector2(u,v);
					}

					// The normal was taken before the centre is added, so it points away from the
					// centre wherever _Center lies.
					pos.Add(ref _Center);
					vert.Position = pos;
					vert.Normal = normal;		

					varray[vindex] = vert;
					vindex ++;
				}
			}

			// poleNorth is the index of the first north pole copy; the south pole copies start at
			// poleNorth+(Slices+1).
			int poleNorth = vindex;
			pos.Assign (0, 0, Radius);
			normal = pos.NormalizedCopy();				
			pos.Add (ref _Center);



			IVertex poleV = VertexFactory.CreateNewVertex(VertexType);
			poleV.Position = pos;
			poleV.Normal = normal;

				int boundslices = 1;
				if (hastexture) boundslices = Slices + 1;
				for (int j=0; j<boundslices; j++) {
					poleV.TexCoord2 = new Vector2 ((float)j / (float)Slices, 0);
					varray [vindex] = poleV;
					vindex++;
				}




			pos.Assign (0, 0, -Radius);
			normal = pos.NormalizedCopy();			
			pos.Add(_Center);

			poleV = VertexFactory.CreateNewVertex(VertexType);
			poleV.Position = pos;
			poleV.Normal = normal;
				for (int j=0; j<boundslices; j++) {
					poleV.TexCoord2 = new Vector2 ((float)j / (float)Slices, 1.0f);
					varray [vindex] = poleV;
					vindex++;
				}


			// Allocates 2*steps bands of Slices quads at six indices each, plus six more per slice
			// for the two pole caps together.
			int[] indices = new int[2 * steps * Slices * 6 + Slices * 6];
			int index = 0;

			if (!hastexture) {
				// Without seam columns, rows are Slices apart and (x+1)%Slices wraps the last quad
				// of a band back to column 0.
				for (int y =0; y<2*steps; y++)
				{			
					for (int x = 0; x<Slices; x++)
					{			
						indices[index] = y * Slices + x;
						indices[index+1] = y * Slices + x+Slices;
						indices[index+2] = y * Slices + (x+1)%Slices+Slices;
						indices[index+3] = y * Slices + (x+1)%Slices+Slices;
						indices[index+4] = y * Slices + (x+1)%Slices;
						indices[index+5] = y * Slices + x;
						index+= 6;
					}
				}	
				for (int x =0; x<Slices; x++)
				{
					int lastrow = 2*steps;
					indices[index+2] = lastrow*Slices + x;
					indices[index+1] = lastrow*Slices + (x+1)%Slices;
					indices[index+0] = poleNorth;

					indices[index+3] = x;
					indices[index+4] = (x+1)%Slices;
					indices[index+5] = poleNorth+1;
					index+= 6;
				}
			} else {
				for (int y =0; y<2*steps; y++)
				{			
					for (int x = 0; x<Slices; x++)
					{			
						// Rows are Slices+1 apart. Each quad is split along the diagonal from
						// column x on one ring to column x+1 on the next ring.
						int ind = y * (Slices+1);
						indices[index] = ind + x;
						indices[index+1] = ind + x+(Slices+1);
						indices[index+2] = ind + (x+1)+(Slices+1);
						indices[index+3] = ind + (x+1)+(Slices+1);
						indices[index+4] = ind + (x+1);
						indices[index+5] = ind + x;
						index+= 6;
					}
				}	
				for (int x =0; x<Slices; x++)
				{
					// lastrow is the first index of the highest ring, whose triangles meet north
					// pole copy x. The ring that starts at index 0 is the lowest, and its
					// triangles meet south pole copy x.
					int lastrow = 2*steps*(Slices+1);

					indices[index+2] = lastrow + x;
					indices[index+1] = lastrow + x + 1;
					indices[index+0] = poleNorth + x;
					Vector2 u1 = varray [indices [index]].TexCoord2;
					Vector2 u2 = varray [indices [index + 1]].TexCoord2;
					Vector2 u3 = varray [indices [index + 2]].TexCoord2;

					indices[index+3] = x;
					indices[index+4] = x+1;
					indices[index+5] = poleNorth + (Slices+1) +x;
					Vector2 l1 = varray [indices [index + 5]].TexCoord2;
					Vector2 l2 = varray [indices [index + 3]].TexCoord2;
					Vector2 l3 = varray [indices [index + 4]].TexCoord2;

					index+= 6;
				}
			}

			IndexedMesh mesh = new IndexedMesh (varray, indices);
			return mesh;
		}
		#endregion

		#region IVolumetric

		public float Volume {
			get {
				// Recomputes 4πr³/3 on every read: radius 3 gives 36π, about 113.1.
				_volume = 4.0f * MathTools.Pi * Radius*Radius*Radius / 3.0f;
				return _volume;
			}
		}

		#endregion


		#region IConvexObject

		/// <summary>
		/// Returns the surface point farthest along direction: centre (1,0,0), radius 2 and
		/// direction (0,3,0) give (1,2,0). A near-zero direction is replaced by a fixed one so that
		/// Normalize has something to scale.
		/// </summary>
		public void GetLocalSupportingVertex(ref Vector3 direction, out Vector3 vertex)
		{
			Vector3 shapeaxis = direction;
			if (shapeaxis.LengthSquared < MathTools.Epsilon) 
			{
				shapeaxis.Assign (-1.0f);
			}
			shapeaxis.Normalize ();
			vertex = _Center;
			vertex.AddScaled (ref shapeaxis, Radius);
		}


		/// <summary>
		/// The shape is defined by its centre and radius alone and exposes no vertex list:
		/// VertexCount is 0 and GetVertex returns zero.
		/// </summary>
		public ConvexObjectType BaseType {
			get { return ConvexObjectType.Implicit; }
		}
		public int VertexCount {
			get { return 0; }
		}		
		public void GetVertex(int index, out Vector3 vertex)
		{
			vertex = Vector3.Zero;
		}

		#endregion

		#region ISpatialIndex


		/// <summary>
		/// Returns the smallest axis-aligned box around the sphere, the centre minus and plus the
		/// radius on each axis.
		/// </summary>
		public AABox AsBox
		{
			get 
			{ 
				Vector3 min = _Center;
				min.Substract (Radius, Radius, Radius);
				Vector3 max = _Center;
				max.Add (Radius, Radius, Radius);
				return new AABox (ref min, ref max);
			}
		}
		public Sphere AsSphere
		{
			get { return this; }
		}
		public Vector3 AsPoint
		{
			get { return Center; }
		}

		/// <summary>
		/// Tries box, sphere, point and segment in that order. Anything else is cast to
		/// IConvexObject, which throws InvalidCastException when the index is none of these types.
		/// </summary>
		public bool Contains (ref ISpatialIndex index)
		{
			AABox aabox = index as AABox;
			if (aabox != null) return Contains (aabox);

			Sphere sphere = index as Sphere;
			if (sphere != null) return Contains (sphere);

			Point3D point = index as Point3D;

			if (point != null) return Contains (point);

			LineSegment3D line = index as LineSegment3D;
			if (line != null) return Contains (line);

			return Contains ((IConvexObject)index);			
		}
		public bool Contains (Vector3 index)
		{
			return ContainsPosition (index);
		}
		public bool Contains (ref Vector3 index)
		{
			return ContainsPosition (index);
		}
		public bool Contains (Point3D index)
		{
			return ContainsPosition (index.GetPosition (0));
		}
		public bool ContainsLine (Vector3 line1, Vector3 line2)
		{
			return (MathTools.DistanceLineSegmentSphere (ref line1, ref line2, ref _Center, Radius) == 0);
		}
		public bool ContainsLine (ref Vector3 line1, ref Vector3 line2)
		{
			return (MathTools.DistanceLineSegmentSphere (ref line1, ref line2, ref _Center, Radius) == 0);
		}
		public bool Contains (LineSegment3D line)
		{
			return ContainsLine (line.GetPosition (0), line.GetPosition(1));
		}		
		public bool Contains (Vector3 center, float radius)
		{
			// True when the two spheres overlap, that is, when the squared distance between
			// centres is below the squared sum of the radii. Spheres that only touch give false.
			if (_Center.DistanceSquared (ref center) < (Radius + radius) * (Radius + radius)) return true;

			return false;
		}
		public bool Contains (ref Vector3 center, float radius)
		{
			if (_Center.DistanceSquared (ref center) < (Radius + radius) * (Radius+radius)) return true;

			return false;
		}
		public bool Contains (Sphere sphere)
		{
			if (_Center.DistanceSquared (ref sphere._Center) < (Radius + sphere.Radius) * (Radius + sphere.Radius)) return true;
			return false;
		}
		public bool ContainsBox (Vector3 min, Vector3 max)
		{
			return (MathTools.Intersects (ref _Center, Radius, ref min, ref max));
		}
		public bool ContainsBox (ref Vector3 min, ref Vector3 max)
		{
			return (MathTools.Intersects (ref _Center, Radius, ref min, ref max));
		}
		public bool Contains (AABox box)
		{
			return (MathTools.Intersects (ref _Center, Radius, ref box.Minimum, ref box.Maximum));
		}
		/// <summary>
		/// Returns true as soon as one vertex of convex lies inside. A shape with no vertices, such
		/// as a sphere, gives false.
		/// </summary>
		public bool Contains (IConvexObject convex)
		{
			int count = convex.VertexCount;
			for (int i=0; i<count; i++)
			{
				Vector3 vert;
				convex.GetVertex (i, out vert);
				if (ContainsPosition (vert)) return true;
			}	
			return false;
		}
		/// <summary>
		/// Uses the same dispatch as Contains. A point has no extent, so plain containment is
		/// enough for it.
		/// </summary>
		public bool  ContainsFully(ref ISpatialIndex index)
		{
			AABox aabox = index as AABox;
			if (aabox != null) return ContainsFully (aabox);

			Sphere sphere = index as Sphere;
			if (sphere != null) return ContainsFully (sphere);

			Point3D point = index as Point3D;

			if (point != null) return Contains (point);


			LineSegment3D line = index as LineSegment3D;
			if (line != null) return ContainsFully (line);

			return ContainsFully ((IConvexObject)index);			
		}
		public bool ContainsFullyLine (Vector3 line1, Vector3 line2)
		{
			return ((ContainsPosition (line1) && ContainsPosition (line2)));
		}
		public bool ContainsFullyLine (ref Vector3 line1, ref Vector3 line2)
		{
			return ((ContainsPosition (line1) && ContainsPosition (line2)));
		}
		public bool ContainsFully (LineSegment3D line)
		{
			return ((ContainsPosition (line.GetPosition (0)) && ContainsPosition (line.GetPosition (1))));
		}
		public bool ContainsFully (Vector3 center, float radius)
		{
			return ContainsFully (ref center, radius);
		}
		public bool ContainsFully (ref Vector3 center, float radius)
		{
			// The smaller sphere fits when its centre is no farther away than Radius minus radius,
			// compared squared. The size check comes first because the squared difference would be
			// positive even when radius is the larger. Example: Radius 5, radius 2 and centres 3
			// apart give 9 <= 9, true.
			if (Radius < radius) return false;
			float dist = _Center.DistanceSquared (ref center);
			if (dist <= ((Radius - radius) * (Radius - radius))) return true;
			return false;
		}
		public bool ContainsFully (Sphere sphere)
		{
			return ContainsFully (ref sphere._Center, sphere.Radius);
		}
		public bool ContainsFullyBox (Vector3 min, Vector3 max)
		{
			return ContainsFullyBox (ref min, ref max);
		}
		public bool ContainsFullyBox (ref Vector3 min, ref Vector3 max)
		{
			// The box corner farthest from the centre is tested; the other seven are nearer.
			Vector3 far = new Vector3 (_Center.X - min.X > max.X - _Center.X ? min.X : max.X,
				_Center.Y - min.Y > max.Y - _Center.Y ? min.Y : max.Y,
				_Center.Z - min.Z > max.Z - _Center.Z ? min.Z : max.Z);
			// With the centre at the origin and a box from (-1,-1,-1) to (3,2,2), the corner
			// tested is (3,2,2).
			return ContainsPosition (far);
		}
		public bool ContainsFully (AABox box)
		{
			return ContainsFullyBox (ref box.Minimum, ref box.Maximum);
		}
		/// <summary>
		/// Every vertex must be inside, so a shape with no vertices gives true.
		/// </summary>
		public bool ContainsFully (IConvexObject convex)
		{
			int count = convex.VertexCount;
			for (int i=0; i<count; i++)
			{
				Vector3 vert;
				convex.GetVertex (i, out vert);
				if (ContainsPosition (vert) == false) return false;
			}	
			return true;
		}

		#endregion

		#region IXmlSerializable

		public override void ReadXml(XmlReader reader)
		{
			// Rejects a node whose type attribute is not this class name. It then reads child
			// elements until the first node that is not a start element, and only Center and
			// Radius are read.
			if (reader["type"] != GetType().Name) throw new ArgumentException ("IGeometry:ReadXML - wrong xml node type!");

			while (reader.Read())
			{
				if (reader.IsStartElement ())
				{
					if (reader.Name == "Center")
					{
						_Center.ReadXml (reader);
					}
					else if (reader.Name == "Radius")
					{
						Radius = XMLHelper.ReadAsFloat (reader, false);					
					}
				}
				else return;
			}	
		}

		public override void WriteXml(XmlWriter writer)
		{
			// Writes the type attribute before any element, as XmlWriter requires, using the same
			// name that ReadXml checks.
			writer.WriteAttributeString("type", this.GetType().Name);
			_Center.WriteXml (writer, "Center");
			XMLHelper.WriteFloat  (writer, "Radius", Radius);
		}

		public override IGeometry GetCopy()
		{
			return new Sphere (_Center, Radius);
		}
		#endregion
	}

	#endregion

}
