/*
 * Defines a lit material built from ambient, diffuse, specular and emissive colours plus
 * shininess, held in a StandardColorValues. CalcValues turns the colours into float arrays, and
 * OnActivate passes those arrays to OpenGL's fixed-function material state for front faces. For
 * that reason, the constructor, SetColorElement and ReadXml rerun CalcValues after setting
 * colours. ReadXml and WriteXml store the same colours as XML elements, and ReadXml derives a
 * blending flag from the diffuse alpha.
 */
using System;
using VisimBox.Renderer;
using VisiMath;
using OpenTK.Graphics.OpenGL;
using VisimBox;
using System.Xml;

namespace VisimRenderGL
{
    class GLMaterialColored:RenderMaterial
    {
        protected StandardColorValues ColorValues;
        /// <summary>
        /// Float copies of the four colours as GetFloats returns them, ready for GL.Material; they
        /// go stale if ColorValues changes without a CalcValues call.
        /// </summary>
        protected float[] ambient, diffuse, specular, emissive;

        public GLMaterialColored(string name, ref StandardColorValues values)
        {
            _materialType = RenderMaterialType.Colored;

            this.Name = name;
            ColorValues = values;
            // Blending follows the Alpha flag in the supplied values, not the colour alphas.
            HasAlpha = ColorValues.Alpha;
            CalcValues();
        }

        public override IRenderMaterial CreateCopy(string newname)
        {
            // The copy starts from this material's current colour values and computes its own
            // float arrays; Description is not passed on.
            return new GLMaterialColored(newname, ref ColorValues);
        }

        protected void CalcValues()
        {
            ambient = ColorValues.Ambient.GetFloats();
            diffuse = ColorValues.Diffuse.GetFloats();
            specular = ColorValues.Specular.GetFloats();
            emissive = ColorValues.Emissive.GetFloats();
        }

        public override void OnActivate(RendererEventArgs args)
        {

            // Lighting is turned on and texturing off so the material colours alone decide the
            // surface, and blending follows HasAlpha.
            GL.Enable(EnableCap.Lighting);
            GL.Disable(EnableCap.Texture2D);
            if (HasAlpha) GL.Enable(EnableCap.Blend);
            else GL.Disable(EnableCap.Blend);

            // The diffuse colour is also set as the current context colour, besides the lighting
            // material parameters below.
            args.RC.SetColor(ref ColorValues.Diffuse);

            GL.Material(MaterialFace.Front, MaterialParameter.Ambient, ambient);
            GL.Material(MaterialFace.Front, MaterialParameter.Diffuse, diffuse);
            GL.Material(MaterialFace.Front, MaterialParameter.Specular, specular);
            GL.Material(MaterialFace.Front, MaterialParameter.Emission, emissive);
            // Shininess is passed as stored, without conversion.
            GL.Material(MaterialFace.Front, MaterialParameter.Shininess, ColorValues.Shininess);
            
        }

        public override bool HasColorElement(MaterialElement element)
        {
            switch (element)
            {
                case MaterialElement.Ambient: return true;
                case MaterialElement.Diffuse: return true;
                case MaterialElement.Emmissive: return true;
                case MaterialElement.Specular: return true;
            }
            // Any other element reports no colour, and GetColorElement then gives white.
            return false;
        }

        public override bool HasTextureElement(MaterialElement element)
        {
            return false;
        }

        public override ColorByte GetColorElement(MaterialElement element)
        {
            switch (element)
            {
                case MaterialElement.Ambient: return ColorValues.Ambient;
                case MaterialElement.Diffuse: return ColorValues.Diffuse;
                case MaterialElement.Emmissive: return ColorValues.Emissive;
                case MaterialElement.Specular: return ColorValues.Specular;
            }
            return ColorByte.White;
        }

        public override Texture GetTextureElement(MaterialElement element)
        {
            return null;
        }

        public override void SetColorElement(MaterialElement element, ColorByte color)
        {
            switch (element)
            {
                case MaterialElement.Ambient: ColorValues.Ambient = color; break;
                case MaterialElement.Diffuse: ColorValues.Diffuse = color; break;
                case MaterialElement.Emmissive: ColorValues.Emissive = color; break;
                case MaterialElement.Specular: ColorValues.Specular = color; break;
            }
            // The arrays are rebuilt on every call, even for an element that is not stored;
            // HasAlpha is not recomputed, so an alpha change here does not switch blending.
            CalcValues();
        }

        public override void SetTextureElement(MaterialElement element, Texture tex)
        {
        }

        protected ColorByte ReadColor(XmlReader reader)
        {
            // An attribute that is missing or not a number from 0 to 255 leaves that component of
            // R, G or B as a new ColorByte holds it, and alpha falls back to 255, opaque.
            ColorByte color = new ColorByte();
            string sr = reader.GetAttribute("R");
            string sg = reader.GetAttribute("G");
            string sb = reader.GetAttribute("B");
            string sa = reader.GetAttribute("A");

            byte bR;
            if (byte.TryParse(sr, out bR)) color.R = bR;
            if (byte.TryParse(sg, out bR)) color.G = bR;
            if (byte.TryParse(sb, out bR)) color.B = bR;
            if (byte.TryParse(sa, out bR)) color.A = bR;
            else color.A = 255;

            return color;
        }

        public override void ReadXml(XmlReader reader)
        {
            // Reading runs until the first node that is not a start element, such as the
            // material's closing tag or text content, and then finishes the material.
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    if (reader.Name == "Description")
                    {
                        this.Description = reader.ReadString();
                    }
                    else if (reader.Name == "Ambient")
                    {
                        ColorValues.Ambient = ReadColor(reader);
                    }
                    else if (reader.Name == "Diffuse")
                    {
                        ColorValues.Diffuse = ReadColor(reader);
                    }
                    else if (reader.Name == "Specular")
                    {
                        ColorValues.Specular = ReadColor(reader);
                    }
                    else if (reader.Name == "Emmisive")
                    {
                        // The element name is spelled Emmisive here and in WriteXml, so the two
                        // stay compatible; any other spelling would be ignored.
                        ColorValues.Emissive = ReadColor(reader);
                    }

                }
                else
                {
                    // A translucent diffuse colour turns blending on, as the importer does.
                    if (ColorValues.Diffuse.A != 255) HasAlpha = ColorValues.Alpha = true;
                    // The float arrays are rebuilt only once all colours are read; HasAlpha is
                    // never cleared here, so an opaque file keeps a flag already set.
                    CalcValues();
                    break;
                }
            }
        }

        public override void WriteXml(System.Xml.XmlWriter writer)
        {
            // Name
            writer.WriteAttributeString("name", this.Name);
            // Type
            writer.WriteAttributeString("type", "Colored");

            // write description if it's not an empty string
            if (this.Description != null && Description != "")
            {
                writer.WriteStartElement("Description");
                writer.WriteString(Description);
                writer.WriteEndElement();
            }

            // Each colour gets its own element whose name ReadXml matches, and ColorByte.WriteXml
            // writes the colour's attributes.
            writer.WriteStartElement("Ambient");
            ColorValues.Ambient.WriteXml(writer, true);
            writer.WriteEndElement();

            writer.WriteStartElement("Diffuse");
            ColorValues.Diffuse.WriteXml(writer);
            writer.WriteEndElement();

            writer.WriteStartElement("Specular");
            ColorValues.Specular.WriteXml(writer, true);
            writer.WriteEndElement();

            writer.WriteStartElement("Emmisive");
            ColorValues.Emissive.WriteXml(writer, true);
            writer.WriteEndElement();
        }
    }
}
