/*
 * Builds a ring or arc-shaped band as a quad mesh around an axis parallel to Z through a center
 * point, and keeps the parameters it was built from. The constructors and ReadXml all end in the
 * parameterless Construct, which reads only the stored fields and replaces Vertices and the single
 * index set. Without thickness the mesh is just the outer wall. With thickness it also gets an
 * inner wall, a bottom face, a top face and, for a partial arc, two end caps.
 */
using System;
using VisiMath;
using System.Xml;

namespace VisiMath.Geometry
    {	///<summary>A ring with a given thickness</summary>
	public class Ring : IndexedQuads
	{	///<summary>The center of the ring</summary>
		private Vector3 RingCenter;
		///<summary>The vertex type to use</summary>
		private Type VertexType;
		///<summary>The radius of the ring</summary>
		private float Radius;
		///<summary>Half the height of the ring</summary>
		private float Height;
		///<summary>The thickness of the ring</summary>
		private float Thickness;
		///<summary>The number of rectangles to approximate the ring</summary>
		private int Segments;
		///<summary>The angle of the ring part in radians, up to two pi</summary>
		private float Angle;

		/// <summary>
		/// Xml constructor
		/// </summary>
		public Ring(System.Xml.XmlReader reader)
			:base(reader)
		{
				
		}


		///<summary>
		///Constructs a ring with the given parameters.
		///</summary>
		///<param name="center">The center of the ring</param>
		///<param name="radius">The radius of the ring</param>
		///<param name="height">The height of the ring</param>
		///<param name="thickness">The thickness of the ring</param>
		///<param name="segments">The number of rectangles to approximate the ring</param>
		///<param name="angle">The angle of the ring in radians, up to two pi</param>
		public Ring(Vector3 center, float radius, float height, float thickness, int segments = 10, float angle = 0)
			: this(typeof(NormalVertex), center, radius,height, thickness, segments, angle)
		{}

		///<summary>
		///Constructs a ring with the given parameters.
		///</summary>
		///<param name="vertexType">Vertex type to use when generating the ring</param>
		///<param name="center">The center of the ring</param>
		///<param name="radius">The radius of the ring</param>
		///<param name="height">The height of the ring</param>
		///<param name="thickness">The thickness of the ring</param>
		///<param name="segments">The number of rectangles to approximate the ring</param>
		///<param name="angle">The angle of the ring in radians, up to two pi</param>
		public Ring(Type vertexType, Vector3 center, float radius, float height, float thickness, int segments = 10, float angle = 0)
			: base(0,0)
		{
			// The base starts out empty; Construct then assigns Vertices and Indices outright.
			Construct(vertexType, center, radius, height, thickness, segments, angle);
		}

		/// <summary>
		/// Height is halved here, so height 2 puts vertices at Z - 1 and Z + 1.
		/// </summary>
		protected void Construct(Type vertextype, Vector3 center, float radius, float height, float thickness, int segments = 10, float angle = 0)
		{
            RingCenter = center;
			VertexType = vertextype;
			Radius = radius;
			Height = height / 2.0f;
			Thickness = thickness;
			Segments = segments;
			Angle = angle;

			Construct();
		}


		/// <summary>
		/// Uses only the stored fields, which lets ReadXml call it after filling them in. An Angle
		/// of 0 means a full circle, and the absolute value is clamped, so -1 becomes 1 and 7
		/// becomes two pi.
		/// </summary>
		protected void Construct()
		{
			if (Angle == 0) Angle = MathTools.DoublePi;
			Angle = MathTools.ClampMax(MathTools.Abs(Angle), MathTools.DoublePi);
                    int extraColumn = 0;
                    // A full circle closes back onto column 0, so it needs Segments columns. A
                    // partial arc needs one more so that its last column falls exactly on Angle.
                    if (Angle != MathTools.DoublePi)
                    {
                        extraColumn = 1;
                    }
					// voff and indoff keep the vertex and index count of one side and serve as
					// block offsets: outer wall, inner wall, bottom face, top face.
					int vps = (Segments + extraColumn) * 2;
					int tps = (Segments + extraColumn) * 4;
					bool hasThickness = false;
					int voff = vps;
					int indoff = tps;
					if (Thickness != 0)
					{
						// With thickness there are four blocks, plus two four-vertex end caps for
						// a partial arc. For example, 10 segments over pi give voff 22, indoff 44,
						// 96 vertices and 184 indices.
						vps *= 4;
						tps *= 4;
						hasThickness = true;
						if (extraColumn == 1)
						{
							vps += 8;
							tps += 8;
						}
					}
					Vertices = VertexFactory.CreateArray(VertexType, vps);
					this.Indices = new int[1][];
					this.Indices[0] = new int[tps];
					
					IVertex vertex = VertexFactory.CreateNewVertex(VertexType);
					bool hasn = VertexFactory.HasNormal(VertexType);
					bool hasuv = VertexFactory.HasTexCoord(VertexType);
					if (VertexFactory.HasColor(VertexType)) vertex.Color = ColorByte.White;
					int vi = 0;
					int ti = 0;
					for (int s = 0; s < Segments + extraColumn; s++)
                     {
                         // Column s sits at angle s * Angle / Segments. For a full circle the last
                         // column falls one step short of two pi.
                         float ssa = s * (Angle / (float)Segments);
                         float cosa = MathTools.Cos(ssa);
                         float sina = MathTools.Sin(ssa);
                         float x = cosa * Radius;
                         float y = sina * Radius;
						Vector3 p = new Vector3(RingCenter.X + x, RingCenter.Y + y, RingCenter.Z - Height);
						Vector3 p2 = new Vector3(RingCenter.X + x, RingCenter.Y + y, RingCenter.Z + Height);
						if (hasn)
							vertex.Normal = new Vector3(cosa, sina, 0);
						vertex.Position = p;
						// U runs across the columns and V is 0 at the bottom and 1 at the top.
						if (hasuv) vertex.TexCoord2 = new Vector2((float)s/(Segments+extraColumn),0);
						Vertices[vi] = vertex;
						vertex.Position = p2;
						if (hasuv) vertex.TexCoord2 = new Vector2((float)s/(Segments+extraColumn),1);
						Vertices[vi + 1] = vertex;
						// If has thickness, create other side
						if (hasThickness)
						{
							// Inner wall at Radius - Thickness with inward normals, stored at the
							// same column position in the second block.
							x = cosa * (Radius - Thickness);
							y = sina * (Radius - Thickness);
							Vector3 p3 = new Vector3(RingCenter.X + x, RingCenter.Y + y, RingCenter.Z - Height);
							Vector3 p4 = new Vector3(RingCenter.X + x, RingCenter.Y + y, RingCenter.Z + Height);
							if (hasn)
								vertex.Normal = new Vector3(-cosa, -sina, 0);
							if (hasuv) vertex.TexCoord2 = new Vector2((float)s/(Segments+extraColumn),0);
							vertex.Position = p3;
							Vertices[voff + vi] = vertex;
							if (hasuv) vertex.TexCoord2 = new Vector2((float)s/(Segments+extraColumn),1);
							vertex.Position = p4;
							Vertices[voff + vi + 1] = vertex;
							// Bottom and top faces reuse the outer and inner points, facing down
							// and up; here V is 0 on the outer edge and 1 on the inner.
							if (hasn)
								vertex.Normal = new Vector3(0, 0, -1);
							if (hasuv) vertex.TexCoord2 = new Vector2((float)s/(Segments+extraColumn),0);
							vertex.Position = p;
							Vertices[voff * 2 + vi] = vertex;
							if (hasuv) vertex.TexCoord2 = new Vector2((float)s/(Segments+extraColumn),1);
							vertex.Position = p3;
							Vertices[voff * 2 + vi + 1] = vertex;
							if (hasn)
								vertex.Normal = new Vector3(0, 0, 1);
							if (hasuv) vertex.TexCoord2 = new Vector2((float)s/(Segments+extraColumn),0);
							vertex.Position = p2;
							Vertices[voff * 3 + vi] = vertex;
							if (hasuv) vertex.TexCoord2 = new Vector2((float)s/(Segments+extraColumn),1);
							vertex.Position = p4;
							Vertices[voff * 3 + vi + 1] = vertex;

						}
						vi += 2;
					}
                    // One quad joins each column to the next. The inner wall and bottom face list
                    // their corners in reverse order, which flips their winding to match their
                    // opposite facing.
                    for (int s = 0; s < Segments + extraColumn - 1; s++)
                     {
                         CurrentIndices[ti] = s * 2;
                         CurrentIndices[ti + 1] = (s + 1) * 2;
                         CurrentIndices[ti + 2] = (s + 1) * 2 + 1;
                         CurrentIndices[ti + 3] = s * 2 + 1;
						if (hasThickness)
						{
							CurrentIndices[indoff + ti] = voff + s * 2;
							CurrentIndices[indoff + ti + 1] = voff + s * 2 + 1;
							CurrentIndices[indoff + ti + 2] = voff + (s + 1) * 2 + 1;
							CurrentIndices[indoff + ti + 3] = voff + (s + 1) * 2;
							CurrentIndices[indoff * 3 + ti] = voff * 3 + s * 2;
							CurrentIndices[indoff * 3 + ti + 1] = voff * 3 + (s + 1) * 2;
							CurrentIndices[indoff * 3 + ti + 2] = voff * 3 + (s + 1) * 2 + 1;
							CurrentIndices[indoff * 3 + ti + 3] = voff * 3 + s * 2 + 1;
							CurrentIndices[indoff * 2 + ti] = voff * 2 + s * 2;
							CurrentIndices[indoff * 2 + ti + 1] = voff * 2 + s * 2 + 1;
							CurrentIndices[indoff * 2 + ti + 2] = voff * 2 + (s + 1) * 2 + 1;
							CurrentIndices[indoff * 2 + ti + 3] = voff * 2 + (s + 1) * 2;
						}
                        ti += 4;
                    }
                    // For a full circle, a closing quad joins the last column back to column 0.
                    // With 10 segments it uses outer vertices 0, 1, 19 and 18.
                    if (Angle == MathTools.DoublePi)
                    {
                        CurrentIndices[ti] = 0; CurrentIndices[ti + 1] = 1;
                        CurrentIndices[ti + 2] = voff - 1; CurrentIndices[ti + 3] = voff - 2;
						if (hasThickness)
						{
							CurrentIndices[indoff + ti] = voff; CurrentIndices[indoff + ti + 1] = voff + voff - 2;
							CurrentIndices[indoff + ti + 2] = voff + voff - 1; CurrentIndices[indoff + ti + 3] = voff + 1;
							CurrentIndices[indoff * 3 + ti] = voff * 3; CurrentIndices[indoff * 3 + ti + 1] = voff * 3 + 1;
							CurrentIndices[indoff * 3 + ti + 2] = voff * 3 + voff - 1; CurrentIndices[indoff * 3 + ti + 3] = voff * 3 + voff - 2;
							CurrentIndices[indoff * 2 + ti] = voff * 2; CurrentIndices[indoff * 2 + ti + 1] = voff * 2 + voff - 2;
							CurrentIndices[indoff * 2 + ti + 2] = voff * 2 + voff - 1; CurrentIndices[indoff * 2 + ti + 3] = voff * 2 + 1;
						}
					}
					// End caps close a thick partial arc at its first and last columns. Each cap
					// copies four wall corners and gives them one normal from a triangle through
					// three of them. The eight cap vertices come after the four blocks and are
					// indexed in order.
					if (hasThickness && Angle != MathTools.DoublePi)
					{
						Vector3 nrm = MathTools.CalcTriNormal(Vertices[0].Position, Vertices[1].Position, Vertices[voff + 1].Position, true);
						vertex = Vertices[0];
						if (hasn) vertex.Normal = nrm;
						Vertices[voff * 4] = vertex;
						vertex = Vertices[1];
						if (hasn) vertex.Normal = nrm;
						Vertices[voff * 4 + 1] = vertex;
						vertex = Vertices[voff + 1];
						if (hasn) vertex.Normal = nrm;
						Vertices[voff * 4 + 2] = vertex;
						vertex = Vertices[voff];
						if (hasn) vertex.Normal = nrm;
						Vertices[voff * 4 + 3] = vertex;
						nrm = MathTools.CalcTriNormal(Vertices[voff - 1].Position, Vertices[voff - 2].Position, Vertices[voff * 2 - 2].Position, true);
						vertex = Vertices[voff - 1];
						if (hasn) vertex.Normal = nrm;
						Vertices[voff * 4 + 4] = vertex;
						vertex = Vertices[voff - 2];
						if (hasn) vertex.Normal = nrm;
						Vertices[voff * 4 + 5] = vertex;
						vertex = Vertices[voff * 2 - 2];
						if (hasn) vertex.Normal = nrm;
						Vertices[voff * 4 + 6] = vertex;
						vertex = Vertices[voff * 2 - 1];
						if (hasn) vertex.Normal = nrm;
						Vertices[voff * 4 + 7] = vertex;
						for (int s = 0; s < 8; s++) CurrentIndices[indoff * 4 + s] = voff * 4 + s;
					}
				}

        public override bool ContainsPosition(Vector3 pos)
        {
 	          return base.ContainsPosition(pos);
        }

        ///<summary>
		///Returns the center of the ring
		///</summary>
		///<returns>The center as a vector</returns>
		public override Vector3 Center
		{
			// This is the stored axis point, not a value derived from the vertices.
			get { return RingCenter; }
		}


		#region Xml I/O

		public override void WriteXml(XmlWriter writer)
		{
			// ReadXml checks this class name before reading any fields.
			writer.WriteAttributeString("type", this.GetType().Name);

			RingCenter.WriteXml(writer, "RingCenter");
			writer.WriteStartElement("VertexType");
			writer.WriteString(VertexType.ToString());
			writer.WriteEndElement();
			XMLHelper.WriteFloat(writer, "Radius", Radius);
			// The stored half height is read back unchanged and is not halved again. Angle is
			// saved after normalization, so a full ring is written as two pi.
			XMLHelper.WriteFloat(writer, "Height", Height);
			XMLHelper.WriteFloat(writer, "Thickness", Thickness);
			writer.WriteElementString("Segments", Segments.ToString());
			XMLHelper.WriteFloat(writer, "Angle", Angle);
		}

		public override void ReadXml(XmlReader reader)
		{
			if (reader["type"] != this.GetType().Name)
				throw new ArgumentException("IGeometry:ReadXML - wrong xml node type!");

			// Elements may come in any order. A missing one leaves its field unchanged, and the
			// loop stops at the first node that is not a start element.
			while (reader.Read())
			{
				if (reader.IsStartElement())
				{
					if (reader.Name == "RingCenter")
					{
						RingCenter.ReadXml(reader);
					}
					else if (reader.Name == "VertexType")
					{
						VertexType = VertexFactory.GetTypeFromName(reader.ReadString());
					}
					else if (reader.Name == "Radius")
					{
						Radius = XMLHelper.ReadAsFloat(reader, false);
					}
					else if (reader.Name == "Height")
					{
						Height = XMLHelper.ReadAsFloat(reader, false);
					}
					else if (reader.Name == "Thickness")
					{
						Thickness = XMLHelper.ReadAsFloat(reader, false);
					}
					else if (reader.Name == "Segments")
					{
						Segments = XMLHelper.ReadAsInt(reader, false);
						// Keeps the step Angle / Segments from dividing by zero.
						if (Segments == 0) Segments = 1;
					}
					else if (reader.Name == "Angle")
					{
						Angle = XMLHelper.ReadAsFloat(reader, false);
					}
				}
				else
				{
					break;
				}
			}
				
			// Only the parameters are stored, so the mesh is rebuilt from them.
			Construct();
		}
		#endregion
	}
}
