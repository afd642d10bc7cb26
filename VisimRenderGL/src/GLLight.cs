/*
 * Drives a fixed-function OpenGL light slot from a Light's properties and loads those properties
 * from XML. Update turns the colour and vector properties into the float arrays OpenGL takes.
 * Activate calls Update first, then enables one of eight light slots and sends a parameter set
 * chosen by the light type. ReadXml fills the properties from an element's attributes and
 * children, so loaded values reach GL on the next Activate.
 */
using System;
using System.Xml;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using VisiMath;
using VisiMath.Geometry;
using VisimBox;
using VisimBox.Renderer;
using VisimBox.Resources;

namespace VisimRenderGL
{
	/// <summary>
	/// Implementace svetla (OLD - pouziva glLight).
	/// </summary>
	class GLLight: Light
	{
		const string XmlAmbientName = "Ambient";
		const string XmlDiffuseName = "Diffuse";
		const string XmlSpecularName = "Specular";
		const string XmlRadiusName = "Radius";
		const string XmlPositionName = "Position";
		const string XmlDirectionName = "Direction";
		const string XmlAttenuationName = "Attenuation";
		const string XmlSpotAngelName = "SpotAngle";
		const string XmlSpotIntensityName = "SpotIntensity";
		const string XmlActiveAreaName = "ActiveArea";
		
		/// <summary>
		/// GL-ready colours, rebuilt from Ambient, Diffuse and Specular on every Update.
		/// </summary>
		protected float[] ambient;
		protected float[] diffuse;
		protected float[] specular;
		
		protected float[] position;
		protected float[] direction;
		/// <summary>
		/// Four zeros, sent for the colour, spot direction and position parameters that a light
		/// type does not use.
		/// </summary>
		protected float[] zeroes = new float[] { 0, 0, 0, 0 };
		
		public GLLight(): base()
		{
			position = new float[4];
			// In OpenGL a position with w = 1 is a point in space. The w = 0 in the direction
			// array makes the same parameter mean a direction, which the Directional case relies
			// on.
			position[3] = 1;
			direction = new float[4];
			direction[3] = 0;
		}
		
		public GLLight(GLLight copy): this()
		{
			_lType = copy._lType;
			_Name = copy.Name;
			if (copy.ActiveArea != null)
				ActiveArea = copy.ActiveArea.GetCopy();

			_typeChanged = true;
			
			Ambient = copy.Ambient;
			Diffuse = copy.Diffuse;
			Specular = copy.Specular;
			
			Position = copy.Position;
			Direction = copy.Direction;
			SpotAngle = copy.SpotAngle;
			SpotIntensity = copy.SpotIntensity;
			Attenuation = copy.Attenuation;
			Radius = copy.Radius;
		}
		
		public void Update()
		{
			ambient = Ambient.GetFloats();
			diffuse = Diffuse.GetFloats();
			specular = Specular.GetFloats();

			// Position is refreshed only for the types that use it, and direction only for
			// Directional and Spot. The other array keeps whatever an earlier Update left in it.
			if (LightType == LightTypes.Position || LightType == LightTypes.Spot)
			{
				position[0] = Position.X;
				position[1] = Position.Y;
				position[2] = Position.Z;
			}
			
			if (LightType == LightTypes.Directional || LightType == LightTypes.Spot)
			{
				direction[0] = Direction.X;
				direction[1] = Direction.Y;
				direction[2] = Direction.Z;
			}
		}
		
		public override ILight GetCopy()
		{
			return new GLLight(this);
		}
		
		public override void Activate(int light)
		{
			Update();
			
			LightName name;
			// Only slots 0 to 7 are handled; any other index returns before anything is enabled or
			// set.
			switch (light) {
				case 0: GL.Enable(EnableCap.Light0); name = LightName.Light0; break;
				case 1: GL.Enable(EnableCap.Light1); name = LightName.Light1; break;
				case 2: GL.Enable(EnableCap.Light2); name = LightName.Light2; break;
				case 3: GL.Enable(EnableCap.Light3); name = LightName.Light3; break;
				case 4: GL.Enable(EnableCap.Light4); name = LightName.Light4; break;
				case 5: GL.Enable(EnableCap.Light5); name = LightName.Light5; break;
				case 6: GL.Enable(EnableCap.Light6); name = LightName.Light6; break;
				case 7: GL.Enable(EnableCap.Light7); name = LightName.Light7; break;
				default: return;
			}
			
			if (_typeChanged) {
				_typeChanged = false;
			}
			switch (LightType) {
				case LightTypes.Ambient:
					{
					// An ambient-only light contributes just its ambient colour. Diffuse and
					// specular are zeroed, attenuation is the constant 1, and a cutoff of 180
					// turns the spot cone off.
					GL.Light(name, LightParameter.Ambient, ambient);
					GL.Light(name, LightParameter.Diffuse, zeroes);
					GL.Light(name, LightParameter.Specular, zeroes);
					GL.Light(name, LightParameter.ConstantAttenuation, 1);
					GL.Light(name, LightParameter.LinearAttenuation, 0);
					GL.Light(name, LightParameter.QuadraticAttenuation, 0);
					GL.Light(name, LightParameter.SpotCutoff, 180);
					GL.Light(name, LightParameter.SpotExponent, 0);
					GL.Light(name, LightParameter.SpotDirection, zeroes);
					GL.Light(name, LightParameter.Position, zeroes);
					break;
					}
				case LightTypes.Directional:
					{
					GL.Light(name, LightParameter.Ambient, ambient);
					GL.Light(name, LightParameter.Diffuse, diffuse);
					GL.Light(name, LightParameter.Specular, specular);
					GL.Light(name, LightParameter.ConstantAttenuation, 1);
					GL.Light(name, LightParameter.LinearAttenuation, 0);
					GL.Light(name, LightParameter.QuadraticAttenuation, 0);
					GL.Light(name, LightParameter.SpotCutoff, 180);
					GL.Light(name, LightParameter.SpotExponent, 0);
					GL.Light(name, LightParameter.SpotDirection, zeroes);
					GL.Light(name, LightParameter.Position, direction); // wtf... :-( ale je to tak, ze ve svetech se podle tohto direction urci smer
					break;
					}
				case LightTypes.Position:
					{
					GL.Light(name, LightParameter.Ambient, ambient);
					GL.Light(name, LightParameter.Diffuse, diffuse);
					GL.Light(name, LightParameter.Specular, specular);
					// Attenuation packs the constant, linear and quadratic factors into X, Y and
					// Z. OpenGL divides the light by constant + linear·d + quadratic·d² for
					// distance d.
					GL.Light(name, LightParameter.ConstantAttenuation, Attenuation.X);
					GL.Light(name, LightParameter.LinearAttenuation, Attenuation.Y);
					GL.Light(name, LightParameter.QuadraticAttenuation, Attenuation.Z);
					GL.Light(name, LightParameter.SpotCutoff, 180);
					GL.Light(name, LightParameter.SpotExponent, 0);
					GL.Light(name, LightParameter.SpotDirection, zeroes);
					GL.Light(name, LightParameter.Position, position);
					break;
					}
				case LightTypes.Spot:
					{
					GL.Light(name, LightParameter.Ambient, ambient);
					GL.Light(name, LightParameter.Diffuse, diffuse);
					GL.Light(name, LightParameter.Specular, specular);
					GL.Light(name, LightParameter.ConstantAttenuation, Attenuation.X);
					GL.Light(name, LightParameter.LinearAttenuation, Attenuation.Y);
					GL.Light(name, LightParameter.QuadraticAttenuation, Attenuation.Z);
					GL.Light(name, LightParameter.Position, position);
					GL.Light(name, LightParameter.SpotDirection, direction);
					// SpotAngle becomes the cone cutoff and SpotIntensity the exponent; ReadXml
					// clamps them to 0–180 and 0–128 when loading.
					GL.Light(name, LightParameter.SpotCutoff, SpotAngle);
					GL.Light(name, LightParameter.SpotExponent, SpotIntensity);
					break;
				}
			}
		}
		
		
		public override void ReadXml(XmlReader reader)
		{	
			{
				// Type and name come from attributes of the current element. An unknown or missing
				// type falls back to Ambient and a missing name to DefaultLight, each with a
				// console message.
				string tt = reader["type"];
				if (tt == LightTypes.Ambient.ToString()) LightType = LightTypes.Ambient;
				else if (tt == LightTypes.Directional.ToString()) LightType = LightTypes.Directional;
				else if (tt == LightTypes.Position.ToString()) LightType = LightTypes.Position;
				else if (tt == LightTypes.Spot.ToString()) LightType = LightTypes.Spot;
				else {
					VisimBox.Console.WriteLine("GLLight ReadXML: unknown type of light, assuming ambient");
					LightType = LightTypes.Ambient;
				}

				_Name = reader["name"];
				if (_Name == null)
				{
					VisimBox.Console.WriteLine("GLLight ReadXML: no name for light, using default");
					_Name = "DefaultLight";
				}
			}


			// Each child start element is matched by name and parsed, and unmatched names are
			// skipped. The first node that is not a start element, such as the closing tag, ends
			// loading. For example, a SpotAngle of 200 is stored as 180.
			while (reader.Read())
			{
				if (reader.IsStartElement())
				{
					if (reader.Name == XmlAmbientName) { Ambient = new ColorByte(reader); }
					else if (reader.Name == XmlDiffuseName) { Diffuse = new ColorByte(reader); }
					else if (reader.Name == XmlSpecularName) { Specular = new ColorByte(reader); }
					else if (reader.Name == XmlRadiusName) { Radius = XMLHelper.ReadAsFloat(reader); }
					else if (reader.Name == XmlPositionName) { Position = XMLHelper.ReadVector3(reader); }
					else if (reader.Name == XmlDirectionName) { Direction = XMLHelper.ReadVector3(reader); }
					else if (reader.Name == XmlAttenuationName) { Attenuation = XMLHelper.ReadVector3(reader); }
					else if (reader.Name == XmlSpotAngelName) { float t = XMLHelper.ReadAsFloat(reader); MathTools.Clamp(ref t, 0, 180); SpotAngle = t; }
					else if (reader.Name == XmlSpotIntensityName) { float t = XMLHelper.ReadAsFloat(reader); MathTools.Clamp(ref t, 0, 128); SpotIntensity = t; }
					else if (reader.Name == XmlActiveAreaName)
					{
						// If the geometry fails to load, the previous ActiveArea stays in place
						// and only a debug message is logged.
						IGeometry geo = GeoFactory.ReadXml(reader);
						if (geo == null) {
							VisimBox.Console.DebugLine("Light loading: loading geometry failed!");
						} else ActiveArea = geo;
					}
				}
				else return;
			}
		}
	}
}
