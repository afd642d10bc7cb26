/*
 * Defines the base that format importers derive from, and the options shared by every import. Each
 * importer carries a NodeImportSettings object that callers assign before importing. The settings
 * class keeps six flat options with its own defaults and a copy constructor, and round-trips them
 * through XML. WriteXml emits one element per option, and ReadXml dispatches on element names, so
 * the order of elements does not matter when reading back.
 */
using VisimBox.Renderer;
using System.Xml;

namespace VisimBox.Scene
{
    /// <summary>
    /// Base class for defining importers from external formats into Node 
    /// hierarchies
    /// </summary>
    public abstract class NodeImporter 
    {
        /// <summary>
        /// Abstract; nothing in this base class reads the value, so each subclass decides what
        /// string it reports.
        /// </summary>
        public abstract string FileFormat { get; }
        /// <summary>
        /// Each subclass defines how the named file is read into the given node and what its bool
        /// result reports.
        /// </summary>
        public abstract bool Import(Node node, string filename);

        /// <summary>
        /// Has no initializer, so Settings stays null until a caller assigns it; an importer that
        /// reads it before then gets null.
        /// </summary>
        private NodeImportSettings _Settings;
        public NodeImportSettings Settings { get { return _Settings; } set { _Settings = value; } }
    }

    /// <summary>
    /// General settings that apply for an asset import
    /// </summary>
    public class NodeImportSettings : System.Xml.Serialization.IXmlSerializable
    {
        /// <summary>
        /// Import and use materials? otherwise imported nodes will be used default material from the renderer
        /// </summary>
        [System.ComponentModel.Description("Import and use materials? otherwise imported nodes will be used default material from the renderer"),
        System.ComponentModel.Category("Import settings")]
        public bool ImportMaterials { get; set; }

        /// <summary>
        /// Default scale for the position vertices (for models made in centimeters/inches)
        /// </summary>
        [System.ComponentModel.Description("Default scale for the position vertices (for models made in centimeters/inches)"),
        System.ComponentModel.Category("Import settings")]
        public float DefaultScale { get; set; }

        /// <summary>
        /// Transformation to use on loaded vertices / normals (after DefaultScale used on positions)
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter)),
        System.ComponentModel.Description("Transformation to use on loaded vertices / normals (after DefaultScale used on positions)"),
        System.ComponentModel.Category("Import settings")]
        public VisiMath.ITransformation DefaultTrans { get; set; }

        /// <summary>
        /// Use geometry nodes for holding imported data, or just use direct
        /// rendering objects?
        /// </summary>
        [System.ComponentModel.Description("Use geometry nodes for holding imported data, or just use direct rendering objects?"),
        System.ComponentModel.Category("Import settings")]
        public bool AsGeometryNodes { get; set; }

        /// <summary>
        /// If true, all subnodes will have their own bounding boxes set
        /// </summary>
        [System.ComponentModel.Category("Import settings"),
        System.ComponentModel.Description("If true, all subnodes will have their own bounding boxes set")]
        public bool BoundingBoxesForSubnodes { get; set; }

        /// <summary>
        /// If true, holder of the imported nodes will have bounding box updated to hold all subnodes
        /// </summary>
        [System.ComponentModel.Category("Import settings"),
        System.ComponentModel.Description("If true, holder of the imported nodes will have bounding box updated to hold all subnodes")]
        public bool BoundingBoxForHolder { get; set; }

        /// <summary>
        /// Starts from the SetDefaults values: materials imported, scale 1, no extra
        /// transformation, geometry nodes, and a bounding box only on the holder.
        /// </summary>
        public NodeImportSettings()
        {
            SetDefaults();
        }
        /// <summary>
        /// Copies the six properties one by one, so a new property must also be added here or
        /// copies will silently keep its type default.
        /// </summary>
        public NodeImportSettings(NodeImportSettings copy)
        {
            ImportMaterials = copy.ImportMaterials;
            DefaultTrans = copy.DefaultTrans;
            DefaultScale = copy.DefaultScale;
            BoundingBoxForHolder = copy.BoundingBoxForHolder;
            BoundingBoxesForSubnodes = copy.BoundingBoxesForSubnodes;
            AsGeometryNodes = copy.AsGeometryNodes;
        }
        /// <summary>
        /// Only ReadXml runs here, not SetDefaults, so any element missing from the XML keeps the
        /// C# default: for example XML with only ImportMaterials yields DefaultScale 0,
        /// AsGeometryNodes false and BoundingBoxForHolder false.
        /// </summary>
        public NodeImportSettings(XmlReader reader)
        {
            ReadXml(reader);
        }

        /// <summary>
        /// Public so an existing instance can be reset; it also runs from the parameterless
        /// constructor.
        /// </summary>
        public void SetDefaults()
        {
            ImportMaterials = true;
            DefaultScale = 1f;
            DefaultTrans = null;
            AsGeometryNodes = true;
            BoundingBoxesForSubnodes = false;
            BoundingBoxForHolder = true;
        }
 
        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Expects the reader on the enclosing element, because the loop starts by calling Read and
        /// so steps past the current node before looking at children.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            while (reader.Read())
            {
                // IsStartElement moves over whitespace and comments; the first node that is not a
                // start element, such as the wrapper's end tag, ends the method.
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "ImportMaterials":
                            ImportMaterials = VisiMath.XMLHelper.ReadAsBool(reader, false);
                            break;
                        case "DefaultScale":
                            DefaultScale = VisiMath.XMLHelper.ReadAsFloat(reader, false);
                            break;
                        case "DefaultTrans":
                            // The factory receives the reader on the DefaultTrans wrapper element
                            // that WriteXml writes around the transformation.
                            DefaultTrans = VisiMath.TransformationFactory.ReadFromXML(reader);
                            break;
                        case "AsGeometryNodes":
                            AsGeometryNodes = VisiMath.XMLHelper.ReadAsBool(reader, false);
                            break;
                        case "BoundingBoxesForSubnodes":
                            BoundingBoxesForSubnodes = VisiMath.XMLHelper.ReadAsBool(reader, false);
                            break;
                        case "BoundingBoxForHolder":
                            BoundingBoxForHolder = VisiMath.XMLHelper.ReadAsBool(reader, false);
                            break;
                        default:
                            // Unknown elements are skipped together with their whole subtree, so
                            // extra data in the file does not stop the read.
                            reader.Skip();
                            break;
                    }
                }
                else return;
            }
        }

        /// <summary>
        /// Writes elements directly into whatever element the caller has opened; booleans go out
        /// through ToString as True or False.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString("ImportMaterials", ImportMaterials.ToString());
            writer.WriteElementString("AsGeometryNodes", AsGeometryNodes.ToString());
            writer.WriteElementString("BoundingBoxesForSubnodes", BoundingBoxesForSubnodes.ToString());
            writer.WriteElementString("BoundingBoxForHolder", BoundingBoxForHolder.ToString());
            VisiMath.XMLHelper.WriteFloat(writer, "DefaultScale", DefaultScale);
            // A null transformation writes nothing, so reading the result back leaves DefaultTrans
            // untouched.
            if (DefaultTrans != null)
            {
                // The cast throws InvalidCastException if the transformation's concrete type does
                // not implement IXmlSerializable.
                writer.WriteStartElement("DefaultTrans");
                ((System.Xml.Serialization.IXmlSerializable)DefaultTrans).WriteXml(writer);
                writer.WriteEndElement();
            }
        }

        #endregion
    }
}
