/*
 * Defines a material that draws with a single texture in the diffuse slot. It registers itself as
 * a consumer on the texture through AddReference and RemoveReference whenever the texture is set
 * or swapped. The texture side calls back through ResourceDisposing and ResourceReplaced.
 * OnActivate hands the work to the texture's own Activate, ReadXml loads the texture through the
 * engine's texture manager, and WriteXml lets the texture write its own description.
 */
using System;
using VisimBox.Renderer;
using VisimBox.Resources;
using VisimBox;
using VisiMath;
using System.Xml;

namespace VisimRenderGL
{
    class GLMaterialSimpleTex : RenderMaterial, IResourceConsumer
    {
        Texture Tex;

        public GLMaterialSimpleTex(string name, Texture tex)
        {
            _materialType = RenderMaterialType.SimpleTextured;
            this.Name = name;
            Tex = tex;
            // A null texture is allowed; the material then registers with nothing and HasAlpha
            // keeps its base value.
            if (Tex != null)
            {
                Tex.AddReference(this);
                HasAlpha = tex.HasAlpha;
            }
        }

        public override IRenderMaterial CreateCopy(string newname)
        {
            // The copy shares the same texture object and registers as a consumer of its own.
            return new GLMaterialSimpleTex(newname, Tex);
        }

        public override void OnActivate(RendererEventArgs args)
        {
            // Without a texture nothing is set, so the previously active GL state stays in effect.
            if (Tex == null) return;
            Tex.Activate(args.RC);
        }

        public override bool HasColorElement(MaterialElement element)
        {
            return false;
        }

        public override bool HasTextureElement(MaterialElement element)
        {
            switch (element)
            {
                case MaterialElement.Diffuse: return true;
            }
            return false;
        }

        public override ColorByte GetColorElement(MaterialElement element)
        {
            // The material has no colours, so white is returned for every element.
            return ColorByte.White;
        }

        public override Texture GetTextureElement(MaterialElement element)
        {
            switch (element)
            {
                case MaterialElement.Diffuse: return Tex;
            }
            return null;
        }

        public override void SetColorElement(MaterialElement element, ColorByte color)
        {
        }

        public override void SetTextureElement(MaterialElement element, Texture tex)
        {
            switch (element)
            {
                case MaterialElement.Diffuse:
                    // The reference on the old texture is removed before the field changes and the
                    // new one is added after, so each texture lists only materials that use it;
                    // HasAlpha is not updated here.
                    if (Tex != null) Tex.RemoveReference(this);
                    Tex = tex;
                    if (Tex != null) Tex.AddReference(this);
                    break;
            }
        }

        public override void ReadXml(XmlReader reader)
        {
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    if (reader.Name == "Description")
                    {
                        this.Description = reader.ReadString();
                    }
                    else if (reader.Name == "Texture")
                    {
                        string name = reader.GetAttribute("name");
                        string filename = reader.GetAttribute("file");

                        // The texture manager is reached through the engine singleton; its Load
                        // can return null when the texture cannot be found or read.
                        Texture tex = Singleton<VisimEngine>.Instance.Renderer.TextureMan.Load(name, filename);

                        // The texture is swapped here as in SetTextureElement, but a failed load
                        // leaves the material with no texture. HasAlpha follows the texture, as in
                        // the constructor.
                        if (Tex != null) Tex.RemoveReference(this);
                        Tex = tex;
                        if (Tex != null) Tex.AddReference(this);
                        HasAlpha = Tex != null && Tex.HasAlpha;
                    }
                }
                else
                {
                    break;
                }
            }
        }

   

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            // Name
            writer.WriteAttributeString("name", this.Name);
            // Type
            writer.WriteAttributeString("type", "simpletextured");

            // write description if it's not an empty string
            if (this.Description != null && Description != "")
            {
                writer.WriteStartElement("Description");
                writer.WriteString(Description);
                writer.WriteEndElement();
            }

            writer.WriteStartElement("Texture");
            // A material with no texture writes an empty Texture element, which reads back as
            // no texture.
            if (Tex != null) Tex.WriteXml(writer);

            writer.WriteEndElement();
        }

        public void ResourceDisposing(IResource resource)
        {
            // Only the texture this material uses is cleared, and no RemoveReference call is made
            // for it.
            if (resource as Texture == Tex) Tex = null;
        }

        public bool ResourceReplaced(IResource original, IResource newresource)
        {
            // False tells the caller this material did not take the replacement, either because
            // the original is not its texture or because the new resource is not a Texture.
            if (original as Texture != Tex) return false;
            Texture newtex = newresource as Texture;
            if (newtex == null) return false;

            // The field switches to the new texture without AddReference or RemoveReference calls
            // and without updating HasAlpha.
            Tex = newtex;
            return true;
        }
    }
}
