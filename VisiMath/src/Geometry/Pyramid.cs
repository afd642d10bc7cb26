/*
 * Builds a pyramid with a rectangular base as six triangles in a TriangleList, from a base center,
 * an apex point, and a base width and height. Construct places the five corner points in a local
 * frame with the base in the XY plane. It then rotates that frame so +Z follows the center-to-apex
 * axis, moves it to the center, and writes the triangle vertices using whatever vertex type the
 * array already holds. The same five points serve the convex-object queries, the containment test
 * and the volume. Reading from XML restores the parameters before calling Construct again.
 */
using System;
using System.Xml;
namespace VisiMath.Geometry
{
		public class Pyramid : TriangleList,IVolumetric,IConvexObject
		{
				private Vector3 PyramidCenter;
				private Vector3 PyramidTop;
				/// <summary>
				/// These are half extents of the base: Construct(center, top, width, height) stores
				/// half the given sizes, so a width of 4 is kept as 2.
				/// </summary>
				private float Width;
				private float Height;
				// calculated directly
				Vector3[] DirectVertices = new Vector3[5];
				public Pyramid (XmlReader reader) : base (reader)
				{
				}
				/// <summary>
				/// Initializes a new instance of the <see cref="VisiMath.Geometry.Pyramid"/> class.
				/// </summary>
				public Pyramid () : base (18)
				{
				}

				public Pyramid (Type VertexType) : base (VertexType, 18)
				{
				}
				/// <summary>
				/// Initializes a new instance of the <see cref="VisiMath.Geometry.Pyramid"/> class.
				/// </summary>
				/// <param name='center'>
				/// center of the pyramids base
				/// </param>
				/// <param name='top'>
				/// top of the pyramid
				/// </param>
				/// <param name='width'>
				/// width of the base(rectangle)
				/// </param>
				/// <param name='height'>
				/// height of the base(rectangle)
				/// </param>
				public Pyramid (Vector3 center, Vector3 top, float width, float height) : this()
				{
						Construct(center,top,width,height);
				}
				/// <summary>
				/// Initializes a new instance of the <see cref="VisiMath.Geometry.Pyramid"/> class.
				/// </summary>
				/// <param name='center'>
				/// center of the pyramids base
				/// </param>
				/// <param name='top'>
				/// top of the pyramid
				/// </param>
				/// <param name='width'>
				/// width of the base(rectangle)
				/// </param>
				/// <param name='height'>
				/// height of the base(rectangle)
				/// </param>
				public Pyramid (Type vertexType,Vector3 center, Vector3 top, float width, float height) : this(vertexType)
				{
						Construct(center,top,width,height);
				}


				public void Construct (Vector3 center, Vector3 top, float width, float height)
				{
						PyramidCenter = center;
						PyramidTop = top;
						// Corners sit at plus and minus these halves around the center, so the
						// full base keeps the requested size.
						width /= 2.0f;
						height /= 2.0f;
						Width = width;
						Height = height;
						Construct ();
				
				}

				public void Construct ()
				{
						DirectVertices [0] = new Vector3 (-Width, -Height,0);
						DirectVertices [1] = new Vector3 (Width, -Height,0);
						DirectVertices [2] = new Vector3 (Width, Height,0);
						DirectVertices [3] = new Vector3 (-Width, Height,0);
						// The apex sits on the local Z axis at the center-to-top distance, so
						// after the rotation it lands on top; the base plane is therefore always
						// perpendicular to the center-to-top axis.
						DirectVertices [4] = new Vector3 (0, 0, PyramidCenter.Distance(ref PyramidTop));
						Vector3 normvec = PyramidTop - PyramidCenter;
						normvec.Normalize ();
						// first transform directly
						Matrix4 Trans = Matrix4.CreateRotationNormal (Vector3.UnitZ, normvec);
						// set position:
						Trans.Translation = PyramidCenter;
						// The five corners are transformed in place, so the code below and the
						// convex queries see world coordinates.
						Trans.TransformFast (DirectVertices);
						
						// fill array
						Type vertextype = Vertices [0].GetType ();
						// The vertex type comes from the existing first element, so the array must
						// already be allocated with an element at index 0; each flag decides
						// whether the matching field is set below.
						bool hascolor = VertexFactory.HasColor (vertextype);
						bool hasnormal = VertexFactory.HasNormal (vertextype);
						bool hastexcoord = VertexFactory.HasTexCoord (vertextype);
						// create first;
						IVertex v = VertexFactory.CreateNewVertex (vertextype);
						if (hascolor)
								v.Color = ColorByte.White;
						// The base normal points from the apex toward the center, that is, away
						// from the pyramid through its base.
						Vector3 normal = PyramidCenter - PyramidTop;
						normal.Normalize ();
						// base triangle 1
						v.Position = DirectVertices [0];
						if (hasnormal)
								v.Normal = normal;
						if (hastexcoord)
								v.TexCoord2 = new Vector2 (1, 0);
						// The base triangles use corners 0-3-2 and 2-1-0 and fill slots 0 to 5;
						// the walls follow in slots 6 to 17, one triangle per side with the apex
						// in the middle.
						Vertices [0] = v;
						v.Position = DirectVertices [3];
						if (hasnormal)
								v.Normal = normal;
						if (hastexcoord)
								v.TexCoord2 = new Vector2 (1, 1);
						Vertices [1] = v;
						v.Position = DirectVertices [2];
						if (hasnormal)
								v.Normal = normal;
						if (hastexcoord)
								v.TexCoord2 = new Vector2 (0, 1);
						Vertices [2] = v;
						// base triangle 2
						v.Position = DirectVertices [2];
						if (hasnormal)
								v.Normal = normal;
						if (hastexcoord)
								v.TexCoord2 = new Vector2 (0, 1);
						Vertices [3] = v;
						v.Position = DirectVertices [1];
						if (hasnormal)
								v.Normal = normal;
						if (hastexcoord)
								v.TexCoord2 = new Vector2 (0, 0);
						Vertices [4] = v;
						v.Position = DirectVertices [0];
						if (hasnormal)
								v.Normal = normal;
						if (hastexcoord)
								v.TexCoord2 = new Vector2 (1, 0);
						Vertices [5] = v;
						// wall Quad1 triangle 1
						normal = MathTools.CalcTriNormal (ref DirectVertices [1], ref DirectVertices [4], ref DirectVertices [0],true);
						v.Position = DirectVertices [1];
						if (hasnormal)
								v.Normal = normal;
						if (hastexcoord)
								v.TexCoord2 = new Vector2 (0, 0);
						Vertices [6] = v;
						v.Position = DirectVertices [4];
						if (hasnormal)
								v.Normal = normal;
						if (hastexcoord)
								v.TexCoord2 = new Vector2 (0.5f, 0.5f);
						Vertices [7] = v;
						v.Position = DirectVertices [0];
						if (hasnormal)
								v.Normal = normal;
						if (hastexcoord)
								v.TexCoord2 = new Vector2 (1, 0);
						Vertices [8] = v;
						// wall Quad3 triangle 1
						normal = MathTools.CalcTriNormal (ref DirectVertices [3], ref DirectVertices [4], ref DirectVertices [2],true);
						v.Position = DirectVertices [3];
						if (hasnormal)
								v.Normal = normal;
						if (hastexcoord)
								v.TexCoord2 = new Vector2 (1, 1);
						Vertices [9] = v;
						v.Position = DirectVertices [4];
						if (hasnormal)
								v.Normal = normal;
						if (hastexcoord)
								v.TexCoord2 = new Vector2 (0.5f, 0.5f);
						Vertices [10] = v;
						v.Position = DirectVertices [2];
						if (hasnormal)
								v.Normal = normal;
						if (hastexcoord)
								v.TexCoord2 = new Vector2 (0, 1);
						Vertices [11] = v;

						// wall Quad0 triangle 1
						normal = MathTools.CalcTriNormal (ref DirectVertices [0], ref DirectVertices [4], ref DirectVertices [3],true);
						v.Position = DirectVertices [0];
						if (hasnormal)
								v.Normal = normal;
						if (hastexcoord)
								v.TexCoord2 = new Vector2 (1, 0);
						Vertices [12] = v;
						v.Position = DirectVertices [4];
						if (hasnormal)
								v.Normal = normal;
						if (hastexcoord)
								v.TexCoord2 = new Vector2 (0.5f, 0.5f);
						Vertices [13] = v;
						v.Position = DirectVertices [3];
						if (hasnormal)
								v.Normal = normal;
						if (hastexcoord)
								v.TexCoord2 = new Vector2 (1, 1);
						Vertices [14] = v;
						// wall Quad2 triangle 1
						normal = MathTools.CalcTriNormal (ref DirectVertices [2], ref DirectVertices [4], ref DirectVertices [1],true);
						v.Position = DirectVertices [2];
						if (hasnormal)
								v.Normal = normal;
						if (hastexcoord)
								v.TexCoord2 = new Vector2 (0, 1);
						Vertices [15] = v;
						v.Position = DirectVertices [4];
						if (hasnormal)
								v.Normal = normal;
						if (hastexcoord)
								v.TexCoord2 = new Vector2 (0.5f, 0.5f);
						Vertices [16] = v;
						v.Position = DirectVertices [1];
						if (hasnormal)
								v.Normal = normal;
						if (hastexcoord)
								v.TexCoord2 = new Vector2 (0, 0);
						Vertices [17] = v;
				}

				public override Vector3 Center {
						get {
								return PyramidCenter;
						}
				}

				/// <summary>
				/// Accepts the point only when none of the five plane tests gives a negative
				/// distance, so points on a face count as inside. Each plane is built from three
				/// corners, and the orientation of its normal decides which side counts as inside.
				/// </summary>
				public override bool ContainsPosition (Vector3 pos)
				{
						Vector3 normal = MathTools.CalcTriNormal (ref DirectVertices [0], ref DirectVertices [1], ref DirectVertices [2]);
						if (MathTools.DistanceVectorPlane (ref DirectVertices [0], ref normal, ref pos) < 0)
								return false;
						normal = MathTools.CalcTriNormal (ref DirectVertices [3], ref DirectVertices [2], ref DirectVertices [4]);
						if (MathTools.DistanceVectorPlane (ref DirectVertices [3], ref normal, ref pos) < 0)
								return false;
						normal = MathTools.CalcTriNormal (ref DirectVertices [2], ref DirectVertices [1], ref DirectVertices [4]);
						if (MathTools.DistanceVectorPlane (ref DirectVertices [2], ref normal, ref pos) < 0)
								return false;
						normal = MathTools.CalcTriNormal (ref DirectVertices [1], ref DirectVertices [0], ref DirectVertices [4]);
						if (MathTools.DistanceVectorPlane (ref DirectVertices [1], ref normal, ref pos) < 0)
								return false;
						
						// The apex lies on this wall plane as well, so measuring from corner 4
						// gives the same plane as measuring from corner 0.
						normal = MathTools.CalcTriNormal (ref DirectVertices [0], ref DirectVertices [3], ref DirectVertices [4]);
						if (MathTools.DistanceVectorPlane (ref DirectVertices [4], ref normal, ref pos) < 0)
								return false;

						return true;
				}


				#region IIO

				/// <summary>
				/// Writes the type and the vertex type as attributes on the current element, then
				/// the center, the top and the stored half extents as child elements.
				/// </summary>
				public override void WriteXml (XmlWriter writer)
				{

						writer.WriteAttributeString ("type", this.GetType ().Name);
						writer.WriteAttributeString ("VertexType", PreferredVertexType.ToString ());
						PyramidCenter.WriteXml (writer, "PyramidCenter");
						PyramidTop.WriteXml (writer, "PyramidTop");
						// Width and Height are the half extents that Construct() builds the corners from.
						XMLHelper.WriteFloat (writer,"Width",Width);
						XMLHelper.WriteFloat (writer,"Height",Height);
				}

				public override void ReadXml (XmlReader reader)
				{
						// The type attribute must equal the runtime class name, so a node written
						// by another geometry class is rejected before anything else is read.
						if (reader ["type"] != this.GetType ().Name)
								throw new ArgumentException ("IGeometry:ReadXML - wrong xml node type!");
						string vertextype = reader ["VertexType"];
			
						// An unknown or missing vertex type name falls back to NormalVertex, and
						// the array is recreated with 18 vertices before the children are read.
						Type vt = VertexFactory.GetTypeFromName (vertextype);
						if (vt == null)
								vt = typeof(NormalVertex);
			
						Vertices = VertexFactory.CreateArray(vt, 18);
						// Reading stops at the first node that is not a start element.
						while (reader.Read ()) {
								if (reader.IsStartElement ()) {
										if (reader.Name == "PyramidCenter") {
												PyramidCenter.ReadXml (reader);
										} else if (reader.Name == "PyramidTop") {
												PyramidTop.ReadXml (reader);
										}else if(reader.Name=="Width"){
												Width=XMLHelper.ReadAsFloat(reader,false);
										}else if(reader.Name=="Height"){
												Height=XMLHelper.ReadAsFloat(reader,false);
										}

								} else {
										break;
								}
						}
						// The parameterless Construct is used because Width and Height were saved
						// already halved; the four-argument overload would halve them a second
						// time.
						Construct ();

				}

				#endregion

				/// <summary>
				/// Gets the volume.
				/// </summary>
				/// <value>
				/// The volume.
				/// </value>
				public float Volume {
						// For example, half extents of 1 and 2 give a 2 by 4 base of area 8, and
						// an axis of length 3 gives 4*1*2*3/3 = 8.
						get {
								Vector3 axis=this.PyramidTop-this.PyramidCenter;
								// Base area times axis length over three; the base is 2*Width by
								// 2*Height.
								return 4*Width*Height*axis.Length/3.0f;

						}
				}

				public ConvexObjectType BaseType {
					get {
						return ConvexObjectType.Explicit;
					}
				}

				public int VertexCount {
					get {
						// Counts the four base corners and the apex held in DirectVertices, so
						// valid GetVertex indices run from 0 to 4.
						return 5;
					}
				}

				public void GetVertex(int index, out Vector3 vertex) {
					vertex = DirectVertices[index];
				}

				// Returns a support vertex in the given direction.
				public void GetLocalSupportingVertex(ref Vector3 direction, out Vector3 vertex) {
					// Relatively straightforward, we just 'search' in the direction we want by examining the
					// dot product per vertex. The one with the highest dot product value is then returned.
					float dot, largestDot = float.NegativeInfinity;
					vertex = default(Vector3);
					for (int i = 0; i < DirectVertices.Length; i++) {
						Vector3 vect = DirectVertices[i];
						dot = vect.Dot(ref direction);
						// The strict comparison keeps the first of several tied corners. If no dot
						// product beats negative infinity, for example with a NaN direction, the
						// default vector is returned.
						if (dot > largestDot) {
							largestDot = dot;
							vertex = vect;
						}
					}
				}
		}
}
