/*
 * Holds the source file name, format and import settings of a model node, writes them to XML,
 * reads them back and copies them to other nodes. ReadXml then reimports the model into the node
 * using the stored settings, with no other step needed. FileFormat and ImportedSettings are
 * optional and are written only when set.
 */
using System;

namespace VisimBox.Scene
{
    /// <summary>
    /// Node that stores where its model came from and rebuilds its geometry by reimporting the file
    /// whenever it is read from XML.
    /// </summary>
    public class ImportedNode : RenderableNode
    {
        string _filename;

        [System.ComponentModel.Description("Imported file name"),
        System.ComponentModel.Category("Imported data")]
        public string FileName
        {
            get { return _filename; }
            set { _filename = value; }
        }

        string _fileformat;
        [System.ComponentModel.Description("File format of the imported model"),
        System.ComponentModel.Category("Imported data")]
        public string FileFormat
        {
            get { return _fileformat; }
            set { _fileformat = value; }
        }

        /// <summary>
        /// A null value means ReadXml imports with a fresh default NodeImportSettings rather than
        /// the current global one.
        /// </summary>
        NodeImportSettings _importedsettings;

        /// <summary>
        /// Settings used to import the model
        /// </summary>
        [System.ComponentModel.Description("Settings used to import data"), 
        System.ComponentModel.Category("Imported data")]
        public NodeImportSettings ImportedSettings
        {
            get { return _importedsettings; }
            set { _importedsettings = value; }
        }

        public override RenderFlags DefaultRenderFlags
        {
            get
            {
                return RenderFlags.Normal;
            }
        }

        public ImportedNode()
        {
            DontSave = false;
        }

        /// <summary>
        /// Stores the file and format the model is reimported from.
        /// </summary>
        public ImportedNode(string filename, string format = null)
        {
            DontSave = false; //Default is we want to save this node too
            FileName = filename;
            FileFormat = format;
        }

        public ImportedNode(System.Xml.XmlReader reader)
            : base(reader)
        {
            DontSave = false;
        }

        public override void WriteInternalData(System.Xml.XmlWriter writer)
        {
            base.WriteInternalData(writer);
            // FileName is always written, while the two optional fields are skipped when null, so
            // reading them back leaves those properties null.
            writer.WriteElementString("FileName", FileName);
            if (FileFormat != null)
            {
                writer.WriteElementString("FileFormat", FileFormat);
            }
            if (ImportedSettings != null)
            {
                // The settings are wrapped in an ImportSettings element, which is the name
                // ReadInternalData checks for before it builds NodeImportSettings from the reader.
                writer.WriteStartElement("ImportSettings");
                ImportedSettings.WriteXml(writer);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// The settings are deep-copied through the copy constructor, so the two nodes never share
        /// one settings object. When the source has no settings, the target keeps its own.
        /// </summary>
        protected override void CopyData(Node targetNode)
        {
            base.CopyData(targetNode);
            ImportedNode i = targetNode as ImportedNode;
            if (i == null)
            {
                // The base data has already been copied at this point; only the import fields are
                // skipped for a non-ImportedNode target.
                Console.DebugLine(this.FullName + " asked to do copy to different node type!");
                return;
            }
            i.FileFormat = this.FileFormat;
            i.FileName = this.FileName;
            if (ImportedSettings != null) i.ImportedSettings = new NodeImportSettings(ImportedSettings);
        }

        /// <summary>
        /// The base class gets the first chance at each element. Returning false tells the caller
        /// the element was not consumed here.
        /// </summary>
        public override bool ReadInternalData(System.Xml.XmlReader reader)
        {
            if (base.ReadInternalData(reader)) return true;
            if (reader.Name == "FileName")
            {
                FileName = reader.ReadString();
                return true;
            }
            if (reader.Name == "FileFormat")
            {
                FileFormat = reader.ReadString();
                return true;
            }
            if (reader.Name == "ImportSettings")
            {
                ImportedSettings = new NodeImportSettings(reader);
                return true;
            }
            return false;
        }

        public override void ReadXml(System.Xml.XmlReader reader)
        {
            // The import below uses whatever FileName, FileFormat and ImportedSettings hold once
            // base reading has finished.
            base.ReadXml(reader);
            // NodeFactory.Settings is global. It is swapped for this import and restored
            // afterwards, so other imports keep their settings.
            NodeImportSettings tmp = NodeFactory.Settings;
            if (ImportedSettings == null)
                NodeFactory.Settings = new NodeImportSettings();
            else
                NodeFactory.Settings = ImportedSettings;
            // A failed reimport is only logged. The global settings are still restored and the
            // node keeps the data it has read.
            if (!NodeFactory.ImportToNode(this, FileName, FileFormat))
            {
                Console.DebugLine("Imported node " + this.FullName + " failed to reimport model!");
            }
            NodeFactory.Settings = tmp;
        }

        public override void RenderGeometry(Renderer.RendererEventArgs args)
        {
           
        }
    }
}
