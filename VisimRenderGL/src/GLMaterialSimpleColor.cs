/*
 * Provides an unlit material of one flat colour. OnActivate switches lighting, texturing and
 * colour material off, sets the colour on the render context and enables blending when the colour
 * is translucent. The colour is exposed and changed only as the diffuse element. ReadXml and
 * WriteXml keep it in a Color element with R, G, B and A attributes.
 */
using System;
using System.Drawing;
using System.Xml;
using VisimBox;
using VisimBox.Renderer;
using VisiMath;
using OpenTK.Graphics.OpenGL;

namespace VisimRenderGL
{

    class GLMaterialSimpleColor:RenderMaterial
    {
        ColorByte MyColor;

        public GLMaterialSimpleColor(string name, ColorByte col)
        {
            _materialType = RenderMaterialType.Simple;
            this.Name = name;
            MyColor = col;
            // HasAlpha is set here and in ReadXml. SetColorElement can change the alpha later
            // without updating it.
            if (MyColor.A != 255) HasAlpha = true;
            else HasAlpha = false;
        }

        public override IRenderMaterial CreateCopy(string newname)
        {
            return new GLMaterialSimpleColor(newname, MyColor);
        }

        public override void OnActivate(RendererEventArgs args)
        {
            // With lighting and colour material off, the colour set on the context below is used
            // unshaded.
            GL.Disable(EnableCap.Lighting);
            GL.Disable(EnableCap.Texture2D);
            GL.Disable(EnableCap.ColorMaterial);
            args.RC.SetColor(ref MyColor);

            if (HasAlpha) GL.Enable(EnableCap.Blend);
            else GL.Disable(EnableCap.Blend);
        }

        public override bool HasColorElement(VisimBox.Renderer.MaterialElement element)
        {
            switch (element)
            {
                case MaterialElement.Diffuse: return true;
            }
            // Only the diffuse slot exists; other elements report none and read back as white.
            return false;
        }

        public override bool HasTextureElement(VisimBox.Renderer.MaterialElement element)
        {
            return false;
        }

        public override ColorByte GetColorElement(VisimBox.Renderer.MaterialElement element)
        {
            switch (element)
            {
                case MaterialElement.Diffuse: return MyColor;
            }
            return ColorByte.White;
        }

        public override VisimBox.Renderer.Texture GetTextureElement(VisimBox.Renderer.MaterialElement element)
        {
            return null;
        }

        public override void SetColorElement(VisimBox.Renderer.MaterialElement element, ColorByte color)
        {
            switch (element)
            {
                // Other elements are ignored, since the material holds just one colour.
                case MaterialElement.Diffuse: MyColor = color; break;
            }
        }

        public override void SetTextureElement(VisimBox.Renderer.MaterialElement element, VisimBox.Renderer.Texture tex)
        {
        }

        public override void ReadXml(XmlReader reader)
        {
            // Reading stops at the first node that is not a start element, such as the material's
            // end tag.
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    if (reader.Name == "Description")
                    {
                        this.Description = reader.ReadString();
                    }
                    else if (reader.Name == "Color")
                    {
                        string sr = reader.GetAttribute("R");
                        string sg = reader.GetAttribute("G");
                        string sb = reader.GetAttribute("B");
                        string sa = reader.GetAttribute("A");

                        byte bR;
                        // A missing or non-byte attribute keeps the current component.
                        // GLMaterialColored's reader differs: it starts from a new colour and
                        // defaults alpha to 255.
                        if (byte.TryParse(sr, out bR)) MyColor.R = bR;
                        if (byte.TryParse(sg, out bR)) MyColor.G = bR;
                        if (byte.TryParse(sb, out bR)) MyColor.B = bR;
                        if (byte.TryParse(sa, out bR)) MyColor.A = bR;
                        // Blending is derived again from the final alpha: 128 turns it on, 255
                        // turns it off.
                        HasAlpha = MyColor.A != 255;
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
            writer.WriteAttributeString("type", "simplecolored");

            // write description if it's not an empty string
            if (this.Description!= null && Description!="")
            {
                writer.WriteStartElement("Description");
                writer.WriteString(Description);
                writer.WriteEndElement();
            }

            // The four components are written as decimal byte strings, the form ReadXml parses
            // back with byte.TryParse.
            writer.WriteStartElement("Color");
            writer.WriteAttributeString("R", MyColor.R.ToString());
            writer.WriteAttributeString("G", MyColor.G.ToString());
            writer.WriteAttributeString("B", MyColor.B.ToString());
            writer.WriteAttributeString("A", MyColor.A.ToString());
            writer.WriteEndElement();
            
        }
    }
}
