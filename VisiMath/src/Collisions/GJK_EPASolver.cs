/*
 * Tests two convex shapes for overlap with GJK and, when they overlap, measures the penetration
 * with EPA, working in the first shape's local frame. Init stores the shapes and the matrices that
 * carry directions into, and points out of, the second shape's frame. GJKCollisionTest then grows
 * a simplex of margin-inflated Minkowski-difference support points until it encloses the origin,
 * finds a separating direction, or repeats a direction recorded in HashTable. EPAPenetration
 * relies on the simplex exactly as the last test left it: EncloseOrigin pads it to a solid, and a
 * linked list of faces is pushed outward until the closest face settles, giving normal, depth and
 * a contact point on each shape. All of this lives in instance fields, so each query overwrites
 * the previous one's state.
 */
namespace VisiMath.Collisions
{
	using VisiMath;
	using VisiMath.Geometry;

	public class GJK_EPASolver {		// "Collision detection system in Physics capable to finding collisions of 2 convex shapes. Contains GJK and EPA algorithms."
		#region GJK constant fields
		/// <summary>
		/// Must stay a power of two: HashMask, size minus one, turns the hash into a bucket index
		/// from 0 to 127 with a single AND.
		/// </summary>
		private static readonly int HashTabSize = 128;
		private static readonly int HashMask = HashTabSize - 1;

		/// <summary>
		/// Tolerance for the side tests in the simplex solvers; the squared form is compared with
		/// squared cross-product lengths in SolveSimplex2.
		/// </summary>
		private static readonly float GJKSimplexEpsilon = 0.01f;
		private static readonly float GJKSimplexEpsilonSQ = GJKSimplexEpsilon * GJKSimplexEpsilon;

		/// <summary>
		/// Slack in SetFace, so the origin's projection falling just outside a triangle's edge
		/// still counts as inside.
		/// </summary>
		private static readonly float EPAFaceEpsilon = 0.01f;

		/// <summary>
		/// When GJK reaches its cap it reports no collision; EPA keeps the face it last examined.
		/// </summary>
		private static readonly int GJKMaxIterations = 128;
		private static readonly int EPAMaxIterations = 256;
		#endregion

		#region GJK tables
		/// <summary>
		/// mod3[e + 1] and mod3[e + 2] give the two edge indices after e (0..2) without a division.
		/// </summary>
		private static int[] mod3 = { 0, 1, 2, 0, 1 };
		/// <summary>
		/// Chained buckets of directions already queried in the current GJK run; cleared at its
		/// start so a repeated direction shows lack of progress.
		/// </summary>
		private HashTabItem[] HashTable = new HashTabItem[HashTabSize];
		#endregion

		#region Supportive fields
		/// <summary>
		/// Slots 0..GJKOrder hold the GJK simplex with the newest vertex at the highest index; the
		/// fifth slot is filled only by EncloseOrigin.
		/// </summary>
		private MinkowskiVertice[] Simplex = new MinkowskiVertice[5];
		/// <summary>
		/// Row 0 holds shape 0's support points and row 1 shape 1's, one for each vertex of EPA's
		/// closest face.
		/// </summary>
		private Vector3[,] Features = new Vector3[2, 3];
		public bool EPAFailed = false;
		protected IConvexObject[] Shapes = new IConvexObject[2];
		protected Vector3[] Positions = new Vector3[2];
		/// <summary>
		/// Index of the newest simplex vertex: -1 empty, 3 tetrahedron, 4 the five-vertex solid.
		/// </summary>
		protected int GJKOrder = -1;
		/// <summary>
		/// Every support point is pushed this far along its direction, inflating the Minkowski
		/// difference; EPA subtracts it from the depth.
		/// </summary>
		public float GJKMargin = 0.05f;
		/// <summary>
		/// EPA stops when a new support point passes the closest face by no more than this; the
		/// face's normal may lean by about this much across the face, and a body resting on it
		/// rolls down that lean.
		/// </summary>
		public float EPAAccuracy = 0.00001f;
		/// <summary>
		/// Applied to shape 1's support points to bring them into shape 0's frame.
		/// </summary>
		protected Matrix4 MatrixTo0;
		/// <summary>
		/// Applied to a direction before shape 1 is queried, turning it from shape 0's frame into
		/// shape 1's.
		/// </summary>
		protected Matrix3 MatrixTo1;
		protected Matrix4 Identity = Matrix4.Identitity;
		/// <summary>
		/// Current GJK search direction, normalized at the top of each pass.
		/// </summary>
		protected Vector3 _Ray;
		public int GJKIterations;
		public int EPAIterations;
		#endregion

		#region Static methods
		private static void SwapSimplex(ref MinkowskiVertice ver1, ref MinkowskiVertice ver2) {
			MinkowskiVertice tmp = ver1;
			ver1 = ver2;
			ver2 = tmp;
		}
		#endregion

		#region Collisions
		/// <summary>
		/// Both poses are the identity, so the shapes' local frames are treated as one.
		/// </summary>
		public bool Collide(IConvexObject shape1, IConvexObject shape2) {
			Init(shape1, ref Identity, shape2, ref Identity);
			return GJKCollisionTest();
		}
		public bool Collide(IConvexObject shape1, ref Matrix4 mat1, IConvexObject shape2, ref Matrix4 mat2) {
			Init(shape1, ref mat1, shape2, ref mat2);
			return GJKCollisionTest();
		}
		/// <summary>
		/// Only reports contacts when GJK finds overlap and EPA succeeds; EPA returns false before
		/// writing, so info is unchanged then.
		/// </summary>
		public bool Collide(IConvexObject shape1, ref Matrix4 mat1, IConvexObject shape2, ref Matrix4 mat2, ref CollisionInfo info) {
			if (!Collide(shape1, ref mat1, shape2, ref mat2)) return false;
			if (!EPAPenetration(ref info)) return false;
			// EPA answers in the first shape's frame; callers take contacts in world space.
			mat1.TransformFast(ref info.ContactPoint1);
			mat1.TransformFast(ref info.ContactPoint2);
			mat1.TransformNormal(ref info.ContactNormal);
			return true;
		}
		/// <summary>
		/// Returns 0 for overlapping shapes; otherwise runs EPA on the simplex GJK stopped with and
		/// measures between the two witness points it yields.
		/// </summary>
		public float ClosestDistance(IConvexObject shape1, ref Matrix4 mat1, IConvexObject shape2, ref Matrix4 mat2) {
			if (Collide(shape1, ref mat1, shape2, ref mat2)) return 0;
			var info = new CollisionInfo();
			EPAPenetration(ref info);
			return info.ContactPoint1.Distance(ref info.ContactPoint2);
		}
		private void Init(IConvexObject shape1, ref Matrix4 mat1, IConvexObject shape2, ref Matrix4 mat2) {
			Shapes[0] = shape1;
			Shapes[1] = shape2;
			Matrix3 r0 = mat1.Rotation;
			MatrixTo1 = mat2.Rotation;
			MatrixTo1 = Matrix3.TransposeMultiply(ref MatrixTo1, ref r0);
			MatrixTo0 = Matrix4.InverseMul(ref mat1, ref mat2);
		}
		private bool GJKCollisionTest() {
			// The first probe direction is fixed and its result is ignored; with GJKOrder reset,
			// that vertex lands in slot 0.
			_Ray = new Vector3(0, 0, 1);
			GJKOrder = -1;
			for (int i = 0; i < HashTable.Length; i++)
				HashTable[i] = null;
			FetchSupport();
			_Ray = -Simplex[0].Vertice;
			for (GJKIterations = 0; GJKIterations < GJKMaxIterations; GJKIterations++) {
				float ray_length = _Ray.Length;
				// A zero ray, meaning the first vertex lies on the origin, is left undivided.
				if (ray_length > 0)
					_Ray.Divide(ray_length);
				// A point that does not pass the origin along the ray, or a repeated direction,
				// ends the test with the shapes apart.
				if (FetchSupport()) {
					Vector3 minusLastRay, diffA, diffB;
					// The newest vertex plays A: each case passes AO, the negated newest vertex,
					// and the edges from A to older vertices; a solver returning true means the
					// origin is enclosed.
					switch (GJKOrder) {
						case 1:
							minusLastRay = new Vector3(ref Simplex[1].Vertice, -1);
							diffA = Vector3.Substract(ref Simplex[0].Vertice, ref Simplex[1].Vertice);
							if (SolveSimplex2(ref minusLastRay, ref diffA))
								return true;
							break;
						case 2:
							minusLastRay = new Vector3(ref Simplex[2].Vertice, -1);
							diffA = Vector3.Substract(ref Simplex[1].Vertice, ref Simplex[2].Vertice);
							diffB = Vector3.Substract(ref Simplex[0].Vertice, ref Simplex[2].Vertice);
							if (SolveSimplex3(ref minusLastRay, ref diffA, ref diffB))
								return true;
							break;
						case 3:
							minusLastRay = new Vector3(ref Simplex[3].Vertice, -1);
							diffA = Vector3.Substract(ref Simplex[2].Vertice, ref Simplex[3].Vertice);
							diffB = Vector3.Substract(ref Simplex[1].Vertice, ref Simplex[3].Vertice);
							Vector3 diffC = Vector3.Substract(ref Simplex[0].Vertice, ref Simplex[3].Vertice);
							if (SolveSimplex4(ref minusLastRay, ref diffA, ref diffB, ref diffC))
								return true;
							break;
					}
				} else {
					return false;
				}
			}
			return false;
		}
		/// <summary>
		/// Turns the simplex GJK ended with into a solid around the origin for EPA; a single point
		/// gives false.
		/// </summary>
		private bool EncloseOrigin() {
			//Point
			if (GJKOrder == 0)
				return false;
				//Line
			else if (GJKOrder == 1){
				Vector3 axis = Vector3.Substract(ref Simplex[1].Vertice, ref Simplex[0].Vertice);
				// Crossing the axis with each coordinate axis and keeping the longest result gives
				// a perpendicular far from zero length.
				Vector3 perp1 = axis.Cross(Vector3.UnitX);
				Vector3 perp2 = axis.Cross(Vector3.UnitY);
				Vector3 perp3 = axis.Cross(Vector3.UnitZ);
				float l1 = perp1.LengthSquared;
				float l2 = perp2.LengthSquared;
				float l3 = perp3.LengthSquared;

				axis.Normalize();
				// The perpendicular and its two successive rotations about the segment by this
				// angle give three support directions around it.
				Matrix4 m = Matrix4.CreateRotationAxisAngle(axis, MathTools.DoublePi / 3f);

				Vector3 supportDir;
				if (l1 > l2){
					if (l1 > l3)
						supportDir = perp1;
					else
						supportDir = perp3;
				}
				else{
					if (l2 > l3)
						supportDir = perp2;
					else
						supportDir = perp3;
				}

				supportDir.Normalize();
				// The new points go to slots 4, 2 and 3, so with the segment ends in 0 and 1 the
				// five-vertex face table applies.
				Support(ref supportDir, ref Simplex[4]);
				m.TransformNormalFast(ref supportDir);

				supportDir.Normalize();
				Support(ref supportDir, ref Simplex[2]);
				m.TransformNormalFast(ref supportDir);
				Support(ref supportDir, ref Simplex[3]);
				GJKOrder = 4;
				return true;
			}
				//Triangle
			else if (GJKOrder == 2){
				// Probing along the triangle's normal both ways adds an apex on each side, giving
				// the same five-vertex layout.
				Vector3 supportDir = Vector3.Normalize(Vector3.Cross(Simplex[1].Vertice - Simplex[0].Vertice,
																	 Simplex[2].Vertice - Simplex[0].Vertice));
				Support(ref supportDir, ref Simplex[3]);
				supportDir.Mul(-1f);
				Support(ref supportDir, ref Simplex[4]);
				GJKOrder = 4;
				return true;
				}
				//Tetrahedron
			else if (GJKOrder == 3){
				return true;
				}
				//Hexahedron
			else if (GJKOrder == 4){
				return true;
				}
			return false;
		}
		/// <summary>
		/// Expands the polytope until the face closest to the origin cannot be pushed out by more
		/// than EPAAccuracy, then reads normal, depth and contact points from that face.
		/// </summary>
		private bool EPAPenetration(ref CollisionInfo info) {
			Face bestFace = null;
			int markid = 1;

			RootFace = null;
			Faces = 0;

			EPAFailed = false;
			if (EncloseOrigin()) {
				int numv = 0;
				int nume = 0;
				Face[] f = new Face[6];
				// Face-table rows name three vertex slots; edge-table rows are {face, edge,
				// neighbour face, neighbour edge} glued by LinkFace.
				if (GJKOrder == 3) {
					fidx = new int[,] { 
                        {2,1,0},
                        {3,0,1},
                        {3,1,2},
                        {3,2,0}
                    };
					eidx = new int[,] { 
                        {0,0,2,1},
                        {0,1,1,1},
                        {0,2,3,1},
                        {1,0,3,2},
                        {2,0,1,2},
                        {3,0,2,2}
                    };
					numv = 4;
					nume = 6;
				} else {
					fidx = new int[,] { 
                        {2,0,4},
                        {4,1,2},
                        {1,4,0},
                        {0,3,1},
                        {0,2,3},
                        {1,3,2}
                    };
					eidx = new int[,] { 
                        {0,0,4,0},
                        {0,1,2,1},
                        {0,2,1,2},
                        {1,1,5,2},
                        {1,0,2,0},
                        {2,2,3,2},
                        {3,1,5,0},
                        {3,0,4,2},
                        {5,1,4,1}
                    };
					numv = 6;
					nume = 9;
				}

				for (int i = 0; i <= GJKOrder; i++) {
					EPAbasemkv[i].Vertice = Simplex[i].Vertice;
					EPAbasemkv[i].Ray = Simplex[i].Ray;
				}
				// Every face is built and linked so adjacency is complete, though NewFace lists
				// only those the origin projects into.
				for (int i = 0; i < numv; i++) {
					f[i] = NewFace(ref EPAbasemkv[fidx[i, 0]], ref EPAbasemkv[fidx[i, 1]], ref EPAbasemkv[fidx[i, 2]]);
				}
				for (int i = 0; i < nume; i++) {
					LinkFace(ref f[eidx[i, 0]], eidx[i, 1], ref f[eidx[i, 2]], eidx[i, 3]);
				}
			}
			if (Faces == 0)
				return false;

			MinkowskiVertice minkoVert;
			minkoVert = new MinkowskiVertice();
			for (EPAIterations = 0; EPAIterations < EPAMaxIterations; EPAIterations++) {
				Face f = FindBest();
				if (f != null) {
					bestFace = f;
					// Face normals point in towards the origin, so the polytope grows against them.
					Vector3 outward = -f.Normal;
					Support(ref outward, ref minkoVert);
					float EPA = outward.Dot(minkoVert.Vertice) - f.Distance;
					// Example: a face at distance 0.5 and a new point 0.5000001 along its outward
					// normal leave a gap of 1e-7, below the default accuracy, so EPA stops.
					if (EPA > EPAAccuracy) {
						Face cf = null;
						Face ff = null;
						var num = 0;
						// The face is unlinked and stamped with a fresh mark so the horizon walk
						// from its three neighbours treats it as removed; new faces carry mark 0
						// and never match.
						DetachFaces(ref f);
						markid = markid + 1;
						f.Mark = markid;
						for (int i = 0; i < 3; i++)
							num += BuildHorizon(markid, ref minkoVert, ref f.Faces[i],
												f.e[i], ref cf, ref ff);
						// Three or more new faces form a closed fan around the new point, and its
						// last face is glued to its first; fewer ends the search with the current
						// best face.
						if (num > 2) {
							LinkFace(ref cf, 1, ref ff, 2);
						} else
							break;
					} else
						break;
				} else {
					break;
				}
			}
			if (bestFace == null) {
				EPAFailed = true;
				return false;
			}

			info.ContactNormal = bestFace.Normal;
			// The distance includes the margin added to every support point in Support, so it is
			// taken off to give the true depth.
			info.Penetration = bestFace.Distance - GJKMargin;
			// Barycentric weights of the origin's projection on the best face, used to blend each
			// shape's support points into a witness point.
			Vector3 v = GetCoordinates(bestFace);

			// Re-querying the shapes along each vertex's stored direction recovers shape points
			// without the margin.
			for (int i = 0; i < 3; i++) {
				LocalSupport0(bestFace.Vertices[i].Ray, out Features[0, i]);
				LocalSupport1(-bestFace.Vertices[i].Ray, out Features[1, i]);
			}
		
			info.ContactPoint1 = new Vector3(ref Features[0, 0], v.X);
			info.ContactPoint1.AddScaled(ref Features[0, 1], v.Y);
			info.ContactPoint1.AddScaled(ref Features[0, 2], v.Z);
			info.ContactPoint2 = new Vector3(ref Features[1, 0], v.X);
			info.ContactPoint2.AddScaled(ref Features[1, 1], v.Y);
			info.ContactPoint2.AddScaled(ref Features[1, 2], v.Z);
			return true;
		}
		/// <summary>
		/// Linear scan of the live face list for the smallest distance; ties keep the face met
		/// first, an empty list gives null.
		/// </summary>
		private Face FindBest() {
			Face bestFace = null;
			if (RootFace != null) {
				Face f = RootFace;
				var bd = float.PositiveInfinity;
				do {
					if (f.Distance < bd) {
						bd = f.Distance;
						bestFace = f;
					}
					Face ft = f.Next;

					f = ft;
				} while (null != f);
			}
			return bestFace;
		}
		/// <summary>
		/// Only valid faces are pushed onto the list front and counted; invalid ones are returned
		/// unlisted but can still be linked as neighbours.
		/// </summary>
		private Face NewFace(ref MinkowskiVertice a, ref MinkowskiVertice b, ref MinkowskiVertice c) {
			Face newface = new Face();
			if (SetFace(newface, ref a, ref b, ref c)) {
				if (RootFace != null)
					RootFace.Previous = newface;
				newface.Previous = null;
				newface.Next = RootFace;
				RootFace = newface;
				Faces++;
			} else {
				newface.Next = newface.Previous = null;
			}

			return newface;
		}
		private bool SetFace(Face face, ref MinkowskiVertice a, ref MinkowskiVertice b, ref MinkowskiVertice c) {
			Vector3 query = Vector3.Substract(ref b.Vertice, ref a.Vertice);
			query = query.Cross(Vector3.Substract(ref c.Vertice, ref a.Vertice));
			float query_length = query.Length;
			// Each term weighs one edge, seen from the origin, against the normal; all three at or
			// above -EPAFaceEpsilon put the origin's projection inside or near the triangle.
			bool valid = a.Vertice.Cross(ref b.Vertice).Dot(ref query) >= -EPAFaceEpsilon &&
						 b.Vertice.Cross(ref c.Vertice).Dot(ref query) >= -EPAFaceEpsilon &&
						 c.Vertice.Cross(ref a.Vertice).Dot(ref query) >= -EPAFaceEpsilon;

			face.Vertices[0] = a;
			face.Vertices[1] = b;
			face.Vertices[2] = c;
			face.Mark = 0;
			// A degenerate triangle gets a zero normal and so distance 0.
			if (query_length > 0)
				face.Normal = query.NormalizedCopy();
			else
				face.Normal = Vector3.Zero;
			// With the normal facing the origin, -n·a is the origin's distance from the plane;
			// negatives clamp to 0.
			var dist = -face.Normal.Dot(ref a.Vertice);
			face.Distance = MathTools.Max(0, dist);
			return valid;
		}
		/// <summary>
		/// Links both ways and stores in each face the other's edge index, so the horizon walk can
		/// cross back.
		/// </summary>
		private void LinkFace(ref Face f0, int e0, ref Face f1, int e1) {
			f0.Faces[e0] = f1;
			f1.e[e1] = e0;
			f1.Faces[e1] = f0;
			f0.e[e0] = e1;
		}
		/// <summary>
		/// A face with neither neighbour pointer set is treated as unlisted and left alone, keeping
		/// the count unchanged.
		/// </summary>
		private void DetachFaces(ref Face face) {
			if (face.Previous != null || face.Next != null) {
				Faces--;
				if (face == RootFace) {
					RootFace = face.Next;
					RootFace.Previous = null;
				} else {
					if (face.Next == null) {
						face.Previous.Next = null;
					} else {
						face.Previous.Next = face.Next;
						face.Next.Previous = face.Previous;
					}
				}

				face.Previous = face.Next = null;
			}
		}
		/// <summary>
		/// Weights come from unsigned sub-triangle areas around p, the origin's projection; the
		/// area opposite a vertex weighs that vertex. At the centroid each is 1/3; a degenerate
		/// triangle gives zeros.
		/// </summary>
		private Vector3 GetCoordinates(Face face) {
			Vector3 returns;
			Vector3 tmp = new Vector3(ref face.Normal, -face.Distance);
			float a, b, c, sum;
			Vector3 temp = Vector3.Cross(face.Vertices[0].Vertice - tmp, face.Vertices[1].Vertice - tmp);
			a = temp.Length;
			temp = Vector3.Cross(face.Vertices[1].Vertice - tmp, face.Vertices[2].Vertice - tmp);
			b = temp.Length;
			temp = Vector3.Cross(face.Vertices[2].Vertice - tmp, face.Vertices[0].Vertice - tmp);
			c = temp.Length;
			sum = a + b + c;
			if (sum > 0) {
				sum = 1f/ sum;
				return new Vector3(sum*b, sum*c, sum*a);
			} else {
				return returns = new Vector3();
			}
		}
		/// <summary>
		/// Crosses edge e into f; if f keeps, a new face on their shared edge joins the fan,
		/// otherwise f is removed and the walk continues through its other two edges. Returns the
		/// faces created.
		/// </summary>
		private int BuildHorizon(int markid, ref MinkowskiVertice w, ref Face f, int e, ref Face cf, ref Face ff) {
			int res = 0;
			if (f.Mark != markid) {
				int e1 = mod3[e + 1];
				// n·w + d is positive on the origin's side of f's plane, so f cannot see w and
				// edge e lies on the horizon.
				if (((f.Normal.Dot(ref w.Vertice)) + f.Distance) > 0) {
					// The edge is taken reversed so the new face winds like f: its edge 0 is
					// shared with f, edge 2 links to the previous fan face, edge 1 waits for the
					// next.
					Face nf = NewFace(ref f.Vertices[e1], ref f.Vertices[e], ref w);
					LinkFace(ref nf, 0, ref f, e);
					if (cf != null)
						LinkFace(ref cf, 1, ref nf, 2);
					else
						ff = nf;
					cf = nf;
					res = 1;
				} else {
					int e2 = mod3[e + 2];
					DetachFaces(ref f);
					f.Mark = markid;
					res += BuildHorizon(markid, ref w, ref f.Faces[e1], f.e[e1], ref cf, ref ff);
					res += BuildHorizon(markid, ref w, ref f.Faces[e2], f.e[e2], ref cf, ref ff);
				}
			}

			return res;
		}
		#endregion

		#region GJK support functions
		/// <summary>
		/// Scales each component by its own constant, truncates, XORs, multiplies and masks to a
		/// bucket; FetchSupport's exact Equals check decides whether a direction repeats.
		/// </summary>
		protected int Hash(ref Vector3 v) {
			int h = ((int) (v.X*15461)) ^ ((int) (v.Y*83003)) ^ ((int) (v.Z*15473));
			return (h*169639) & HashMask;
		}
		/// <summary>
		/// Appends the support point for _Ray as the newest vertex unless this exact direction was
		/// queried before, then GJKOrder is lowered and false returned; otherwise true only if the
		/// point passes the origin along _Ray.
		/// </summary>
		protected bool FetchSupport() {
			int h = Hash(ref _Ray);
			HashTabItem it = HashTable[h];
			for (; it != null; it = it.Next) {
				if (it.Ray.Equals(ref _Ray)) {
					GJKOrder--;
					return (false);
				}
			}
			it = new HashTabItem(ref _Ray, HashTable[h]);
			HashTable[h] = it;

			Support(ref _Ray, ref Simplex[++GJKOrder]);
			var dot = _Ray.Dot(ref Simplex[GJKOrder].Vertice);
			if (dot > 0)
				return (true);
			return (false);
		}
		/// <summary>
		/// Point of shape0 minus shape1 farthest along dir, plus dir times GJKMargin; dir is kept
		/// so EPA can re-query the shapes.
		/// </summary>
		private void Support(ref Vector3 dir, ref MinkowskiVertice v) {
			v.Ray.Assign(ref dir);
			Vector3 f;
			LocalSupport0(dir, out f);
			v.Vertice.Assign(ref f);
			LocalSupport1(-dir, out f);
			v.Vertice.Substract(ref f);
			v.Vertice.AddScaled(ref dir, GJKMargin);
		}

		private void LocalSupport0(Vector3 dir, out Vector3 rval) {
			Shapes[0].GetLocalSupportingVertex(ref dir, out rval);
		}
		private void LocalSupport1(Vector3 dir, out Vector3 rval) {
			MatrixTo1.Transform(ref dir);
			Shapes[1].GetLocalSupportingVertex(ref dir, out rval);
			MatrixTo0.TransformFast(ref rval);
		}
		#endregion

		#region GJK Simplex Solvers
		/// <summary>
		/// Segment case, A in Simplex[1]: if the origin lies ahead of A toward B, the ray becomes
		/// (AB×AO)×AB; otherwise B is dropped and the ray is AO. Example: A=(1,1,0), B=(-1,1,0)
		/// gives AB×AO=(0,0,2) and ray (0,-4,0).
		/// </summary>
		public bool SolveSimplex2(ref Vector3 aOrigin, ref Vector3 aB) {
			var ABdotAO = aOrigin.Dot(ref aB);
			if (ABdotAO >= 0) {
				// check AB x AO x AB ~ 0
				var ab = aB.Cross(ref aOrigin);
				// The origin is taken as lying on the segment when the cross product's squared
				// length is at or below the epsilon squared.
				if (ab.LengthSquared > GJKSimplexEpsilonSQ) {
					_Ray = ab.Cross(ref aB);
				} else {
					return true;
				}
			} else {
				GJKOrder = 0;
				Simplex[0].Ray = Simplex[1].Ray;
				Simplex[0].Vertice = Simplex[1].Vertice;
				_Ray = aOrigin;
			}
			return false;
		}
		public bool SolveSimplex3(ref Vector3 aOrigin, ref Vector3 aB, ref Vector3 aC) {
			var abc = aB.Cross(ref aC);
			return SolveSimplex3(ref aOrigin, ref aB, ref aC, ref abc);
		}
		/// <summary>
		/// Triangle case, A in Simplex[2], B in [1], C in [0]: past edge AB or AC the other vertex
		/// is dropped and the segment case takes over; off the plane the ray is the normal toward
		/// the origin.
		/// </summary>
		public bool SolveSimplex3(ref Vector3 aOrigin, ref Vector3 aB, ref Vector3 aC, ref Vector3 crossabc) {
			if (crossabc.Cross(ref aB).Dot(ref aOrigin) < -GJKSimplexEpsilon) {
				GJKOrder = 1;
				Simplex[0].Vertice = Simplex[1].Vertice;
				Simplex[0].Ray = Simplex[1].Ray;
				Simplex[1].Vertice = Simplex[2].Vertice;
				Simplex[1].Ray = Simplex[2].Ray;
				return SolveSimplex2(ref aOrigin, ref aB);
			} else if (crossabc.Cross(ref aC).Dot(ref aOrigin) > GJKSimplexEpsilon) {
				GJKOrder = 1;
				Simplex[1].Vertice = Simplex[2].Vertice;
				Simplex[1].Ray = Simplex[2].Ray;
				return SolveSimplex2(ref aOrigin, ref aC);
			}
			var d = crossabc.Dot(ref aOrigin);
			if (MathTools.Abs(d) > GJKSimplexEpsilon) {
				if (d > 0) _Ray = crossabc;
				else {
					_Ray = -crossabc;
					// Swapping B and C reverses the winding, so this triangle's AB×AC faces the
					// origin on the next step.
					SwapSimplex(ref Simplex[0], ref Simplex[1]);
				}
				return false;
			}
			// An origin within GJKSimplexEpsilon of the triangle's plane counts as enclosed.
			return true;
		}
		/// <summary>
		/// Tetrahedron case, A in Simplex[3]: BCD is skipped since A was found past it toward the
		/// origin. A face the origin lies in front of becomes the triangle, reordered with A in
		/// slot 2; no such face means the origin is inside.
		/// </summary>
		public bool SolveSimplex4(ref Vector3 ao, ref Vector3 ab, ref Vector3 ac, ref Vector3 ad) {
			var abc = ab.Cross(ref ac);
			if (abc.Dot(ref ao) > GJKSimplexEpsilon) {
				GJKOrder = 2;
				Simplex[0].Vertice = Simplex[1].Vertice;
				Simplex[0].Ray = Simplex[1].Ray;
				Simplex[1].Vertice = Simplex[2].Vertice;
				Simplex[1].Ray = Simplex[2].Ray;
				Simplex[2].Vertice = Simplex[3].Vertice;
				Simplex[2].Ray = Simplex[3].Ray;
				return SolveSimplex3(ref ao, ref ab, ref ac, ref abc);
			}
			var acd = ac.Cross(ref ad);
			if (acd.Dot(ref ao) > GJKSimplexEpsilon) {
				GJKOrder = 2;
				Simplex[2].Vertice = Simplex[3].Vertice;
				Simplex[2].Ray = Simplex[3].Ray;
				return SolveSimplex3(ref ao, ref ac, ref ad, ref acd);
			}
			var adb = ad.Cross(ref ab);
			if (adb.Dot(ref ao) > GJKSimplexEpsilon) {
				GJKOrder = 2;
				Simplex[1].Vertice = Simplex[0].Vertice;
				Simplex[1].Ray = Simplex[0].Ray;
				Simplex[0].Vertice = Simplex[2].Vertice;
				Simplex[0].Ray = Simplex[2].Ray;
				Simplex[2].Vertice = Simplex[3].Vertice;
				Simplex[2].Ray = Simplex[3].Ray;
				return SolveSimplex3(ref ao, ref ad, ref ab, ref adb);
			}
			return true;
		}
		#endregion

		#region Helper classes & data
		private class HashTabItem {
			public Vector3 Ray;
			public HashTabItem Next;

			public HashTabItem() {}

			public HashTabItem(ref Vector3 ray, HashTabItem next) {
				Ray.Assign(ref ray);
				Next = next;
			}
		}

		/// <summary>
		/// Copies of the final simplex vertices the starting faces are built from.
		/// </summary>
		private readonly MinkowskiVertice[] EPAbasemkv = new MinkowskiVertice[5];

		/// <summary>
		/// Edge i runs from Vertices[i] to Vertices[(i+1)%3]; Faces[i] is the neighbour across it
		/// and e[i] that edge's index there. Mark is the last expansion round that removed the
		/// face.
		/// </summary>
		private class Face {
			public Vector3 Normal;
			public float Distance;
			public MinkowskiVertice[] Vertices = new MinkowskiVertice[3];
			public Face[] Faces = new Face[3];
			public int[] e = new int[3];
			public int Mark;
			public Face Next;
			public Face Previous;
		}

		private struct MinkowskiVertice {
			public Vector3 Vertice;
			public Vector3 Ray;
		}
		#endregion

		/// <summary>
		/// Face and edge tables chosen by EPAPenetration for the starting solid.
		/// </summary>
		private int[,] fidx;
		private int[,] eidx;
		/// <summary>
		/// Head of the doubly linked list of live faces, and their count.
		/// </summary>
		private Face RootFace;
		private int Faces;
	}
}
