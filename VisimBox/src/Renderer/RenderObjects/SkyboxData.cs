/*
 * Holds the six face texture names of a skybox, its scale, and the Texture objects loaded for
 * those names. Each loaded texture has this object registered as a consumer, so disposal and
 * replacement reach it. Setting a face property reloads that one face through the engine's texture
 * manager. Most constructors only store names, and LoadTextures does the loading. The XML form is
 * one child element per named face with a Texture attribute, followed by a Scale element.
 */
using System;
using VisimBox.Resources;

using VisiMath;
using System.Drawing.Design;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using System.ComponentModel;

namespace VisimBox.Renderer.RenderObjects
{
    public class SkyboxData : IXmlSerializable, IResourceConsumer, IDisposable
    {
        /// <summary>
        /// Names are indexed 0 to 5 as Left, Right, Front, Back, Top, Bottom and line up with
        /// SkyboxTextures. A null name is skipped both by LoadTextures and by WriteXml.
        /// </summary>
        public string[] Textures;
        private Vector3 _scale;
        [Description("Scale used for skybox (how far the skybox will extend, should be set on limit of visibility"), TypeConverter(typeof(VectorConvertor))]
        public Vector3 Scale
        {
            get { return _scale; }
            set { _scale = value; }
        }

        /// <summary>
        /// Each slot holds the loaded texture for the same index. A slot is null when it has no
        /// name, when its load failed, or after its texture was disposed.
        /// </summary>
        private Texture[] SkyboxTextures;

        [Description("Left side texture")]
        public string LeftTexture
        {
            get { return Textures[0]; }
            set { ChangeTexture(0, value); }
        }
        [Description("Right side texture")]
        public string RightTexture
        {
            get { return Textures[1]; }
            set { ChangeTexture(1, value); }
        }
        [Description("Front side texture")]
        public string FrontTexture
        {
            get { return Textures[2]; }
            set { ChangeTexture(2, value); }
        }
        [Description("Back side texture")]
        public string BackTexture
        {
            get { return Textures[3]; }
            set { ChangeTexture(3, value); }
        }
        [Description("Top side texture")]
        public string TopTexture
        {
            get { return Textures[4]; }
            set { ChangeTexture(4, value); }
        }
        [Description("Bottom side texture")]
        public string BottomTexture
        {
            get { return Textures[5]; }
            set { ChangeTexture(5, value); }
        }

        /// <summary>
        /// There is no bounds check, so an index outside 0 to 5 throws. The result is null for a
        /// face that is not loaded.
        /// </summary>
        public Texture GetTexture(int index)
        {
            return SkyboxTextures[index];
        }

        /// <summary>
        /// An index outside 0 to 5 only logs a message and leaves both arrays unchanged. On a
        /// successful load, this object registers as a consumer of the new texture.
        /// </summary>
        protected void ChangeTexture(int index, string newtexture)
        {
            if (index < 0 || index > 5)
            {
                Console.DebugLine("Attempt to change nonexisting texture in skybox!");
                return;
            }

            Textures[index] = newtexture;
            // The old texture is released before loading, so a failed load leaves the slot empty.
            if (SkyboxTextures[index] != null)
            {
                SkyboxTextures[index].RemoveReference(this);
                SkyboxTextures[index] = null;
            }
            Texture tex = Singleton<VisimEngine>.Instance.Renderer.TextureMan.Load(Textures[index]);
            if (tex != null)
            {
                SkyboxTextures[index] = tex;
                SkyboxTextures[index].AddReference(this);
            }
        }

        /// <summary>
        /// The names are stored but no texture is loaded until LoadTextures is called.
        /// </summary>
        public SkyboxData(string left, string right, string front, string back, string top, string bottom, Vector3 scale)
        {
            Textures = new string[6];
            Textures[0] = left;
            Textures[1] = right;
            Textures[2] = front;
            Textures[3] = back;
            Textures[4] = top;
            Textures[5] = bottom;
            Scale = scale;
            SkyboxTextures = new Texture[6];
            for (int c = 0; c < SkyboxTextures.Length; c++) SkyboxTextures[c] = null;
        }

        /// <summary>
        /// The caller's array is stored without copying, so later changes to it show up here. Any
        /// length other than 6 throws ArgumentException.
        /// </summary>
        public SkyboxData(string[] textures, Vector3 scale)
        {
            if (textures.Length != 6) throw new ArgumentException("SkyboxData requires array of 6 textures");
            Textures = textures;
            Scale = scale;
            SkyboxTextures = new Texture[6];
            for (int c = 0; c < SkyboxTextures.Length; c++) SkyboxTextures[c] = null;
        }

        /// <summary>
        /// Starts from empty names and a scale built from 1.0f before parsing. Textures are not
        /// loaded here; SkyBoxNode calls LoadTextures afterwards.
        /// </summary>
        public SkyboxData(XmlReader reader)
        {
            Textures = new string[6];
            Scale = new Vector3(1.0f);
            SkyboxTextures = new Texture[6];
            ReadXml(reader);
        }

        /// <summary>
        /// The names are copied into a new array and then loaded. The copy therefore holds its own
        /// references on the textures instead of sharing the source's slots.
        /// </summary>
        public SkyboxData(SkyboxData source)
        {
            Textures = new string[6];
            Scale = source.Scale;
            SkyboxTextures = new Texture[6];
            for (int c = 0; c < 6; c++)
            {
                Textures[c] = source.Textures[c];
            }
            LoadTextures();
        }

        /// <summary>
        /// A failed load keeps the texture already in the slot. The old reference is dropped only
        /// once a replacement has loaded. For example, if a face is renamed to a file that fails to
        /// load, the face keeps drawing its previous texture.
        /// </summary>
        public void LoadTextures()
        {
            for (int c = 0; c < Textures.Length; c++)
            {
                if (Textures[c] != null)
                {
                    Texture tex = Singleton<VisimEngine>.Instance.Renderer.TextureMan.Load(Textures[c]);
                    if (tex != null)
                    {
                        if (SkyboxTextures[c] != null)
                        {
                            SkyboxTextures[c].RemoveReference(this);
                        }
                        SkyboxTextures[c] = tex;
                        tex.AddReference(this);
                    }
                }
            }
        }
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads nodes until the first one that is not a start element, usually the closing tag of
        /// the enclosing element. Element names it does not know are ignored, and a face element
        /// without a Texture attribute sets that name to null.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "Left": Textures[0] = reader["Texture"]; break;
                        case "Right": Textures[1] = reader["Texture"]; break;
                        case "Front": Textures[2] = reader["Texture"]; break;
                        case "Back": Textures[3] = reader["Texture"]; break;
                        case "Top": Textures[4] = reader["Texture"]; break;
                        case "Bottom": Textures[5] = reader["Texture"]; break;
                        case "Scale": _scale.ReadXml(reader); break;
                    }
                }
                else return;
            }
        }

        /// <summary>
        /// A face with a null name writes no element, so reading the XML back leaves that name null
        /// as well.
        /// </summary>
        private void WriteOnePart(XmlWriter writer, int index, string texturename)
        {
            if (Textures[index] != null)
            {
                writer.WriteStartElement(texturename);
                writer.WriteAttributeString("Texture", Textures[index]);
                writer.WriteEndElement();
            }
        }
        public void WriteXml(XmlWriter writer)
        {
            WriteOnePart(writer, 0, "Left");
            WriteOnePart(writer, 1, "Right");
            WriteOnePart(writer, 2, "Front");
            WriteOnePart(writer, 3, "Back");
            WriteOnePart(writer, 4, "Top");
            WriteOnePart(writer, 5, "Bottom");

            writer.WriteStartElement("Scale");
            Scale.WriteXml(writer);
            writer.WriteEndElement();
        }



        /// <summary>
        /// Clears every slot holding the disposed texture without calling RemoveReference, because
        /// the texture empties its consumer list itself after notifying.
        /// </summary>
        public void ResourceDisposing(IResource resource)
        {
            for (int c = 0; c < SkyboxTextures.Length; c++)
            {
                if (SkyboxTextures[c] == resource as Texture)
                {
                    SkyboxTextures[c] = null;
                    Console.DebugLine("Skybox lost texture!");
                }
            }
        }

        /// <summary>
        /// Changes only the first matching slot. When one texture fills several faces, this object
        /// is registered once per face. Texture.ReplaceReferences then calls this method once per
        /// registration, and each call moves one more slot.
        /// </summary>
        public bool ResourceReplaced(IResource original, IResource newresource)
        {
            for (int c = 0; c < SkyboxTextures.Length; c++)
            {
                if (SkyboxTextures[c] == original as Texture)
                {
                    SkyboxTextures[c] = newresource as Texture;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Releases every loaded face and also clears the names, so the face properties return null
        /// afterwards.
        /// </summary>
        public void Dispose()
        {
            for (int c = 0; c < SkyboxTextures.Length; c++)
            {
                if (SkyboxTextures[c] != null)
                {
                    SkyboxTextures[c].RemoveReference(this);
                    SkyboxTextures[c] = null;
                }
                Textures[c] = null;
            }
        }
    }
}
