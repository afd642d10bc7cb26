/*
 * Creates rendering materials through abstract factory methods and stores them under unique keys.
 * It also copies, renames and swaps materials, and saves or loads them as an XML library. Each Add
 * overload first passes the key through GetUniqueName and then creates the material under that
 * key. The returned material carries the final name, which may differ from the one requested.
 * Overloads that take texture names load the texture through the owner renderer's TextureMan. When
 * that load returns null, they return null and register nothing. Loading builds each material with
 * placeholder values, fills it with ReadXml, and can merge it with an existing one of the same
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VisiMath;
using VisimBox.Resources;
using System.IO;
using System.Xml;

namespace VisimBox.Renderer
{
    /// <summary>
    /// MaterialManager, allows for creation of materials from supported material types. Allows unified access to all resources.
    /// </summary>
    public abstract class MaterialManager : AbstractResMan<IRenderMaterial>
    {
        //We need to know about renderer too
        protected IRenderer owner;

        /// <summary>
        /// The renderer is needed by the texture-name overloads, which load textures through its
        /// TextureMan.
        /// </summary>
        public MaterialManager(IRenderer render)
        {
            owner = render;
        }

        //
        //Abstract material factory
        //
        protected abstract IRenderMaterial CreateSimpleColor(string name, ColorByte color);
        protected abstract IRenderMaterial CreateColorMaterial(string name, ref StandardColorValues values);
        protected abstract IRenderMaterial CreateTexturedSimple(string name, Texture tex);
        protected abstract IRenderMaterial CreateTextured(string name, Texture tex, ref StandardColorValues values);

        //
        //Simplified material adding
        //
        public IRenderMaterial Add(string key, ColorByte color)
        {
            key = GetUniqueName(key);
            IRenderMaterial result = CreateSimpleColor(key, color);
            base.Add(key, result);
            return result;
        }

        public IRenderMaterial Add(string key, System.Drawing.Color color)
        {
            return Add(key, new ColorByte(color.ToArgb()));
        }

        public IRenderMaterial Add(string key, ref StandardColorValues values)
        {
            key = GetUniqueName(key);

            IRenderMaterial result = CreateColorMaterial(key, ref values);
            base.Add(key, result);
            return result;
        }

        public IRenderMaterial Add(string key, StandardColorValues values)
        {
            return Add(key, ref values);
        }

        /// <summary>
        /// A null result from the factory leaves the manager unchanged.
        /// </summary>
        public IRenderMaterial Add(string key, Texture tex)
        {
            key = GetUniqueName(key);

            IRenderMaterial result = CreateTexturedSimple(key, tex);
            if (result == null) return null;
            base.Add(key, result);
            return result;
        }

        public IRenderMaterial Add(string key, string tex)
        {
            key = GetUniqueName(key);

            IRenderMaterial result = CreateTexturedSimple(key, tex);
            if (result == null) return null;
            base.Add(key, result);
            return result;
        }

        public IRenderMaterial Add(string key, string texture, ref StandardColorValues values)
        {
            key = GetUniqueName(key);

            IRenderMaterial result = CreateTextured(key, texture, ref values);
            if (result == null) return null;
            base.Add(key, result);
            return result;
        }

        public IRenderMaterial Add(string key, string texture, StandardColorValues values)
        {
            return Add(key, texture, ref values);
        }

        public IRenderMaterial Add(string key, Texture texture, ref StandardColorValues values)
        {
            key = GetUniqueName(key);
            IRenderMaterial result = CreateTextured(key, texture, ref values);
            if (result == null) return null;
            base.Add(key, result);
            return result;
        }

        public IRenderMaterial Add(string key, Texture texture, StandardColorValues values)
        {
            return Add(key, texture, ref values);
        }
        //
        // Utility
        //
        public IRenderMaterial CreateCopy(string originalkey, string newkey = null)
        {
            if (!Contains(originalkey)) return null;

            IRenderMaterial orig = this[originalkey];
            if (newkey == null) newkey = originalkey + "Copy";
            newkey = GetUniqueName(newkey);
            IRenderMaterial result = orig.CreateCopy(newkey);
            base.Add(newkey, result);
            return result;
        }

        /// <summary>
        /// The key actually used comes from the base class. It is written back into the material's
        /// Name so that the key and the name stay the same.
        /// </summary>
        public override string Rename(string key, string newkey, bool uniquename = true)
        {
            string newresult = base.Rename(key, newkey, uniquename);
            if (newresult == null) return null;
            this[newresult].Name = newresult;
            return newresult;
        }
        // 
        // save && load library from/to file
        //
        protected string MatVersionLibrary = "1.0";

        /// <summary>
        /// Writes one Material element per material, and the material writes its own content. With
        /// allmaterials false, materials with fewer than two references are skipped.
        /// </summary>
        public bool SaveLibrary(XmlTextWriter writer, bool allmaterials = true)
        {
            writer.WriteStartElement("MaterialLibrary");
            writer.WriteAttributeString("version", MatVersionLibrary);
            bool result = true;
            foreach (KeyValuePair<string, IRenderMaterial> pair in resources)
            {
                if (!allmaterials && pair.Value.References < 2) continue;
                writer.WriteStartElement("Material");
                pair.Value.WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            if (!result) Console.DebugLine("MaterialManager:SaveLibrary failed");
            return result;
        }

        /// <summary>
        /// Failure to open the file is logged and returns false. Otherwise the document is written
        /// with indented formatting and the stream is closed.
        /// </summary>
        public bool SaveLibrary(string filename, bool allmaterials = true)
        {
            TextWriter txtwr;
            try
            {
                txtwr = new StreamWriter(filename);
            }
            catch
            {
                Console.DebugLine("MaterialManager:SaveLibrary failed - can't open text writer (wrong filename?)");
                return false;
            }
            XmlTextWriter writer = new XmlTextWriter(txtwr);
            writer.WriteStartDocument();
            writer.Formatting = Formatting.Indented;
            bool result = SaveLibrary(writer, allmaterials);
            writer.WriteEndDocument();
            txtwr.Close();
            return result;
        }

        /// <summary>
        /// The reader must be on a Material element that has a type attribute. The type is matched
        /// case-insensitively, so "Colored" selects the "colored" case, and an unknown type returns
        /// false without adding anything. A missing name becomes "unnamedmaterial".
        /// </summary>
        public bool ReadMaterial(XmlTextReader reader, bool merge = true)
        {
            string mattype = reader.GetAttribute("type");
            mattype = mattype.ToLower();
            string matname = reader.GetAttribute("name");

            if (matname == null) matname = "unnamedmaterial";
            IRenderMaterial mat;
            switch (mattype)
            {
                case "simplecolored":
                    mat = CreateSimpleColor(matname, ColorByte.White);
                    break;
                case "simpletextured":
                    mat = CreateTexturedSimple(matname, (Texture)null);
                    break;

                case "textured":
                    mat = CreateTextured(matname, (Texture)null, new StandardColorValues());
                    break;

                case "colored":
                    mat = CreateColorMaterial(matname, new StandardColorValues());
                    break;
                default:
                    return false;
            }

            // The placeholder white color, null texture and default color values are overwritten
            // by what ReadXml reads.
            mat.ReadXml(reader);
            // With merge, a material equal to an existing one of the same name is dropped, and
            // true is returned. In any other case it is registered, under a unique variant of its
            // name if that name is taken.
            if (merge)
            {
                if (resources.ContainsKey(matname))
                {
                    if (CheckMaterialSameness(mat, resources[matname]))
                    {
                        mat.Dispose();
                        return true;
                    }
                }
            }

            matname = GetUniqueName(matname);
            mat.Name = matname;
            base.Add(matname, mat);
            return true;
        }


        /// <summary>
        /// Compares only the material type, the diffuse texture and the ambient, specular, diffuse
        /// and emissive colors. For each of these, both materials must either lack the element or
        /// have equal values. Any other property is not compared.
        /// </summary>
        public bool CheckMaterialSameness(IRenderMaterial mat1, IRenderMaterial mat2)
        {
            if (mat1.MaterialType != mat2.MaterialType) return false;

            //
            //TEXTURE LAYERS

            if (mat1.HasTextureElement(MaterialElement.Diffuse))
            {
                if (!mat2.HasTextureElement(MaterialElement.Diffuse)) return false;

                Texture t1 = mat1.GetTextureElement(MaterialElement.Diffuse);
                Texture t2 = mat2.GetTextureElement(MaterialElement.Diffuse);

                if (t1 != t2) return false;
            }
            else
            {
                if (mat2.HasTextureElement(MaterialElement.Diffuse)) return false;
            }
            //
            //COLOR LAYERS
            //

            if (mat1.HasColorElement(MaterialElement.Ambient))
            {
                if (!mat2.HasColorElement(MaterialElement.Ambient)) return false;

                ColorByte c1 = mat1.GetColorElement(MaterialElement.Ambient);
                ColorByte c2 = mat2.GetColorElement(MaterialElement.Ambient);
                if (c1 != c2) return false;
            }
            else
            {
                if (mat2.HasColorElement(MaterialElement.Ambient)) return false;
            }
            if (mat1.HasColorElement(MaterialElement.Specular))
            {
                if (!mat2.HasColorElement(MaterialElement.Specular)) return false;

                ColorByte c1 = mat1.GetColorElement(MaterialElement.Specular);
                ColorByte c2 = mat2.GetColorElement(MaterialElement.Specular);
                if (c1 != c2) return false;
            }
            else
            {
                if (mat2.HasColorElement(MaterialElement.Specular)) return false;
            }
            if (mat1.HasColorElement(MaterialElement.Diffuse))
            {
                if (!mat2.HasColorElement(MaterialElement.Diffuse)) return false;

                ColorByte c1 = mat1.GetColorElement(MaterialElement.Diffuse);
                ColorByte c2 = mat2.GetColorElement(MaterialElement.Diffuse);
                if (c1 != c2) return false;
            }
            else
            {
                if (mat2.HasColorElement(MaterialElement.Diffuse)) return false;
            }
            if (mat1.HasColorElement(MaterialElement.Emmissive))
            {
                if (!mat2.HasColorElement(MaterialElement.Emmissive)) return false;

                ColorByte c1 = mat1.GetColorElement(MaterialElement.Emmissive);
                ColorByte c2 = mat2.GetColorElement(MaterialElement.Emmissive);
                if (c1 != c2) return false;
            }
            else
            {
                if (mat2.HasColorElement(MaterialElement.Emmissive)) return false;
            }

            return true;
        }

        /// <summary>
        /// The version attribute must equal MatVersionLibrary as an exact string.
        /// </summary>
        public bool LoadLibrary(XmlTextReader reader, bool merge = true)
        {
            string vers = reader.GetAttribute("version");
            if (vers != MatVersionLibrary)
            {
                Console.DebugLine("MaterialManager: load library - uncompatible version");
                return false;
            }
            // An empty library element has no end tag to read up to.
            if (reader.IsEmptyElement) return true;
            while (reader.Read())
            {
                // The MaterialLibrary end tag ends the load with true. Any other node that is not a
                // Material start element ends the load with false, unless the reader skips it.
                if (reader.IsStartElement("Material"))
                {
                    if (!ReadMaterial(reader, merge)) return false;
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.Name == "MaterialLibrary") return true;
                else return false;
            }
            return true;
        }

        /// <summary>
        /// Scans the document for MaterialLibrary nodes. The first library that loads successfully
        /// ends the scan with true, while a library that fails lets the scan go on. The file is
        /// closed in both cases.
        /// </summary>
        public bool LoadLibrary(string filename, bool merge = true)
        {
            //openfile
            TextReader trdr;
            try
            {
                trdr = new StreamReader(filename);
            }
            catch
            {
                Console.DebugLine("MaterialManager:LoadLibrary failer, can't open file!");
                return false;
            }

            //make xml reader and dive in it
            XmlTextReader reader = new XmlTextReader(trdr);
            // DTDs are ignored and no resolver is set, so no external resources are fetched while
            // parsing.
            reader.DtdProcessing = DtdProcessing.Ignore;
            reader.XmlResolver = null;
            bool result = false;
            while (reader.Read())
            {
                if (reader.Name == "MaterialLibrary")
                {
                    if (LoadLibrary(reader, merge))
                    {
                        result = true;
                        break;
                    }

                }
            }
            trdr.Close();
            return result;
        }

        //
        // Replacing utilities for net editing
        //
        public void ReplaceMaterial(IRenderMaterial mat1, IRenderMaterial mat2, bool deleteold = false)
        {
            if (mat2.References > 1) throw new ArgumentException("ReplaceMaterial - new material has references!");
            if (!resources.ContainsValue(mat1) || !resources.ContainsValue(mat2))
            {
                throw new ArgumentException("ReplaceMaterial - one of the materials is not registered!!!");
            }
            //just in case
            mat1.RemoveReference(this);
            mat2.RemoveReference(this);

            // Entries are removed by their current names before the names are swapped, so that
            // each material can be re-added under its new key.
            if (!resources.Remove(mat1.Name) || !resources.Remove(mat2.Name))
            {
                throw new ArgumentException("ReplaceMaterial - material replacing failed!!!");
            }
            //swap names
            string temp = mat1.Name;
            mat1.Name = mat2.Name;
            mat2.Name = temp;

            bool success = true;

            if (mat1.References > 0)
            {
                //notify all mesh rendering objects to change their material, etc
                if (!mat1.ReplaceReferences(mat2)) success = false;
            }

            // A consumer that refuses is only logged, and the swap still completes, so that
            // consumer keeps using mat1.
            if (!success)
            {
                Console.DebugLine("Material replace - one of consumers refused to accept change!");
            }

            //first mat2 is added, then mat1
            //yeah, its stupid and slow, but easy solution for net editing
            // - one material is going to be deleted anyway so don't care
            base.Add(mat2.Name, mat2);
            if (deleteold)
            {
                mat1.Dispose();
            }
            else
            {
                base.Add(mat1.Name, mat1);
            }
        }

        //
        // OBSOLETE UTILITIES
        //

        protected IRenderMaterial CreateSimpleColor(string name, System.Drawing.Color color)
        {   
            return CreateSimpleColor(name, new ColorByte(color.ToArgb()));
        }

        protected IRenderMaterial CreateColorMaterial(string name, StandardColorValues values)
        {
            return CreateColorMaterial(name, ref values);
        }

        /// <summary>
        /// Returns null when the texture cannot be loaded through the owner's TextureMan.
        /// </summary>
        protected IRenderMaterial CreateTexturedSimple(string name, string texture)
        {
            Texture tex = owner.TextureMan.Load(texture);
            if (tex == null) return null;
            return CreateTexturedSimple(name, tex);
        }

        protected IRenderMaterial CreateTextured(string name, Texture tex, StandardColorValues values)
        {
            return CreateTextured(name, tex, ref values);
        }

        protected IRenderMaterial CreateTextured(string name, string texture, ref StandardColorValues values)
        {
            Texture tex = owner.TextureMan.Load(texture);
            if (tex == null) return null;
            return CreateTextured(name, tex, ref values);
        }

        protected IRenderMaterial CreateTextured(string name, string texture, StandardColorValues values)
        {
            return CreateTextured(name, texture, ref values);
        }
    }
}
