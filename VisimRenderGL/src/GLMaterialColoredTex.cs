/*
 * A material that adds one diffuse texture to the colour values inherited from GLMaterialColored,
 * and registers itself as a consumer of that texture. The constructor, SetTextureElement and
 * ReadXml each drop the material from the old texture's references before adding it to the new
 * one. ResourceDisposing and ResourceReplaced let a disposed or swapped texture update the held
 * one. ReadXml and WriteXml carry the colours, description and texture through XML, and OnActivate
 * binds the texture after the base colours.
 */
using System.Xml;

using VisiMath;
using VisimBox;
using VisimBox.Renderer;
using OpenTK.Graphics.OpenGL;
using OpenTK.Graphics;
using VisimBox.Resources;

namespace VisimRenderGL
{
    class GLMaterialColoredTex : GLMaterialColored, IResourceConsumer
    {
        /// <summary>
        /// The diffuse texture. It may be null, and every method checks for that before using it.
        /// </summary>
        Texture Tex;

        public GLMaterialColoredTex(string name, ref StandardColorValues values, Texture tex)
            : base(name, ref values)
        {
            Tex = tex;

            if (tex != null)
            {
                // A texture with alpha turns blending on, but a texture without alpha never turns
                // it off.
                if (tex.HasAlpha) HasAlpha = true;
                tex.AddReference(this);
            }
            // The type is Textured even when tex is null.
            _materialType = RenderMaterialType.Textured;
        }

        public override IRenderMaterial CreateCopy(string newname)
        {
            // The copy holds the same Texture object, and its constructor adds the copy as a
            // second consumer.
            return new GLMaterialColoredTex(newname, ref ColorValues, Tex);
        }

        public override void OnActivate(RendererEventArgs args)
        {
            base.OnActivate(args);
           
            if (Tex == null) return;

            Tex.Activate(args.RC);
        }

        public override bool HasTextureElement(MaterialElement element)
        {
            switch (element)
            {
                // Diffuse is the only texture slot, and it reports true even when no texture is
                // held.
                case MaterialElement.Diffuse: return true;
            }
            return false;
        }

        public override Texture GetTextureElement(MaterialElement element)
        {
            switch (element)
            {
                case MaterialElement.Diffuse: return Tex;
            }
            return null;
        }

        public override void SetTextureElement(MaterialElement element, Texture tex)
        {
            switch (element)
            {
                case MaterialElement.Diffuse:
                    // The old texture is released before the reassignment so that it no longer
                    // lists this material. Any element other than Diffuse is ignored.
                    if (Tex != null) Tex.RemoveReference(this);
                    Tex = tex;
                    if (Tex != null) Tex.AddReference(this);    
                    break;
            }
        }

        public override void ReadXml(XmlReader reader)
        {
            // Reading stops at the first end element that is reached. Start elements with unknown
            // names are skipped.
            while(reader.Read())
            {
                if (reader.IsStartElement())
                {
                    if (reader.Name == "Description") Description = reader.ReadString();
                    else if (reader.Name == "Ambient") ColorValues.Ambient = ReadColor(reader);
                    else if (reader.Name == "Diffuse") ColorValues.Diffuse = ReadColor(reader);
                    else if (reader.Name == "Specular") ColorValues.Specular = ReadColor(reader);
                    else if (reader.Name == "Emmisive") ColorValues.Emissive = ReadColor(reader);
                    else if (reader.Name == "Texture")
                    {
                        string nam = reader.GetAttribute("name");
                        string file = reader.GetAttribute("file");
                        // The texture comes from the engine's texture manager, using the name and
                        // file attributes.
                        Texture tex = Singleton<VisimEngine>.Instance.Renderer.TextureMan.Load(nam,file);

                        if (Tex != null) Tex.RemoveReference(this);
                        Tex = tex;
                        // A texture that failed to load leaves the material with no texture.
                        if (Tex != null) Tex.AddReference(this);
                    }
                }
                else
                {
                    // A translucent diffuse colour turns blending on, as the importer does.
                    if (ColorValues.Diffuse.A != 255) HasAlpha = ColorValues.Alpha = true;
                    // CalcValues runs only after every colour has been read, including a change to
                    // Alpha.
                    CalcValues();
                    return; // end element, we're done
                }
            }
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("name", Name);
            writer.WriteAttributeString("type", "textured");
 
                     if (!(Description == null || Description == ""))
                        {
                        writer.WriteStartElement("Description");
                        writer.WriteString(Description);
                        writer.WriteEndElement();
                        }
                writer.WriteStartElement("Ambient");
                ColorValues.Ambient.WriteXml(writer,true);
                writer.WriteEndElement();
                writer.WriteStartElement("Diffuse");
                ColorValues.Diffuse.WriteXml(writer);
                writer.WriteEndElement();
                writer.WriteStartElement("Specular");
                ColorValues.Specular.WriteXml(writer, true); 
                writer.WriteEndElement();
                // The "Emmisive" spelling must match the name ReadXml looks for, or the emissive
                // colour is lost on reload.
                writer.WriteStartElement("Emmisive");
                ColorValues.Emissive.WriteXml(writer,true);
                writer.WriteEndElement();
                if (Tex != null)
                {
                writer.WriteStartElement("Texture");
                // The Texture element is written only when a texture is held.
                Tex.WriteXml(writer);
                writer.WriteEndElement();
                }
        }

		#region IResourceConsumer Members

		public void ResourceDisposing(IResource resource)
		{
			// The texture is cleared only when the disposing resource is the one this material
			// holds.
			if(resource as Texture == Tex) Tex = null;
		}

		public bool ResourceReplaced(IResource original, IResource newresource)
		{
            // False is returned, and Tex is left unchanged, when the original is not the held
            // texture or when the replacement is not a Texture.
            if (original as Texture != Tex) return false;

            Texture a = newresource as Texture;
            if (a == null) return false;
            
            Tex = a;
            return true;
		}

		#endregion
	}
		}
