/*
 * Builds fixed-function OpenGL lights as GLLight objects for the light manager. Copies and lights
 * read from XML get a unique name and are registered with Add. The creation methods only build and
 * configure a light; they do not call Add. Lighting is switched on or off globally, and slots 0 to
 * 7 are turned off through GetLightEnable, which throws for any other index.
 */
using System;
using OpenTK.Graphics.OpenGL;
using System.Xml;

using VisimBox;
using VisimBox.Renderer;
using VisiMath;

namespace VisimRenderGL
{
	class GLLightMan: LightManager
	{
		/// <summary>
		/// Registers the copy under a unique name derived from the source name, so copies never
		/// collide with existing lights.
		/// </summary>
		public override ILight CreateCopy(ILight source)
		{
			ILight resultlight = source.GetCopy();
			string name = GetUniqueName(resultlight.Name);
			Add(name, resultlight);
			return resultlight;
		}

		public override ILight ReadFromXml(XmlReader reader)
		{
			GLLight newlight = new GLLight();
			newlight.ReadXml(reader);
			// object with given name exist?
			string name = GetUniqueName(newlight.Name);
			// The light is renamed to its unique key, so its Name matches the name it is
			// registered under.
			newlight.Name = name;
			Add(name, newlight);
			return newlight;
		}
		
		public override void EnableLighting(bool value = true)
		{
			// This global switch alone lights nothing; each slot must still be enabled, as
			// GLLight.Activate does.
			if (value) GL.Enable(EnableCap.Lighting);
			else GL.Disable(EnableCap.Lighting);
		}

		/// <summary>
		/// Maps a light slot to its OpenGL enable flag; indices outside 0 to 7 throw, unlike
		/// GLLight.Activate which silently ignores them.
		/// </summary>
		public static EnableCap GetLightEnable(int index)
		{
			switch (index)
			{
				case 0: return EnableCap.Light0;
				case 1: return EnableCap.Light1;
				case 2: return EnableCap.Light2;
				case 3: return EnableCap.Light3;
				case 4: return EnableCap.Light4;
				case 5: return EnableCap.Light5;
				case 6: return EnableCap.Light6;
				case 7: return EnableCap.Light7;
				default: throw new ArgumentException("GetLight name - index out of bounds");
			}
		}

		#region LightOnlyOge Only
		public override int MaxLights
		{
			// Matches the eight fixed-function slots GL_LIGHT0 to GL_LIGHT7 handled by
			// GetLightEnable.
			get { return 8; }
		}

		public override void DeactiveLight(int index)
		{
			// An index outside 0 to 7 throws ArgumentException from GetLightEnable before any GL
			// call.
			GL.Disable(GetLightEnable(index));
		}
		#endregion

		#region Creational methods
		protected override ILight CreateAmbient(ColorByte color)
		{
			// Only the ambient colour is set, because GLLight.Activate sends zero diffuse and
			// specular for ambient lights anyway.
			ILight l = new GLLight();
			l.LightType = LightTypes.Ambient;
			l.Ambient = color;
			return l;
		}
		protected override ILight CreateDirectional()
		{
			ILight l = new GLLight();
			l.LightType = LightTypes.Directional;
			return l;
		}
		protected override ILight CreateDirectional(Vector3 direction, ColorByte ambient, ColorByte diffuse, ColorByte specular)
		{
			ILight l = new GLLight();
			l.LightType = LightTypes.Directional;
			l.Direction = direction;
			l.Ambient = ambient;
			l.Diffuse = diffuse;
			l.Specular = specular;
			return l;
		}
		protected override ILight CreatePositional()
		{
			ILight l = new GLLight();
			l.LightType = LightTypes.Position;
			return l;
		}
		protected override ILight CreatePositional(Vector3 position, ColorByte ambient, ColorByte diffuse, ColorByte specular)
		{
			ILight l = new GLLight();
			l.LightType = LightTypes.Position;
			l.Position = position;
			l.Ambient = ambient;
			l.Diffuse = diffuse;
			l.Specular = specular;
			return l;
		}
		protected override ILight CreateSpot()
		{
			ILight l = new GLLight();
			l.LightType = LightTypes.Spot;
			return l;
		}
		protected override ILight CreateSpot(Vector3 position, Vector3 direction, float angle, ColorByte ambient, ColorByte diffuse, ColorByte specular)
		{
			// SpotIntensity and Attenuation are not set here, so they keep the values the base
			// Light starts with. The angle is not clamped to 0 to 180 as ReadXml does.
			ILight l = new GLLight();
			l.LightType = LightTypes.Spot;
			l.Position = position;
			l.Direction = direction;
			l.Ambient = ambient;
			l.Diffuse = diffuse;
			l.Specular = specular;
			l.SpotAngle = angle;
			return l;
		}
		#endregion
	}
}
