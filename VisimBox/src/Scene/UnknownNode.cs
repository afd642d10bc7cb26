/*
 * Keeps the XML of a node type the loader does not recognise so it can be written back unchanged.
 * Each child element that the base class does not consume is parsed into a fragment and appended
 * under one root element in XMLData. On saving, those fragments are written out in order, under
 * the original element name when one is known.
 */
using System;
using System.Xml;
using System.ComponentModel;

namespace VisimBox.Scene
{
    /// <summary>
    /// Base node type for unknown nodes
    /// </summary>
    public class UnknownNode : Node
    {
        private string _OriginalName;
        [Description("Name of the node in the original data"), Category("Unknown Node")]
        public string OriginalName
        {
            get { return _OriginalName; }
            set { _OriginalName = value; }
        }

        [Description("Original data in the node"), Category("Unknown Node")]
        public XmlDocument OriginalData
        {
            get { return XMLData; }
        }

        protected XmlDocument XMLData = new XmlDocument();

        public override RenderFlags DefaultRenderFlags
        {
            get { return RenderFlags.DataObject; }
        }

        /// <summary>
        /// Creates the root element that every captured fragment is appended under.
        /// ReadInternalData and WriteInternalData rely on XMLData.FirstChild being this element.
        /// </summary>
        public UnknownNode(string originalname)
        {
            OriginalName = originalname;
            XMLData.AppendChild(XMLData.CreateElement("root"));
        }

        public UnknownNode(XmlReader reader)
            : this("UnknownNode")
        {
            ReadXml(reader);
        }

        protected override void CopyData(Node targetNode)
        {
            base.CopyData(targetNode);
            UnknownNode st = targetNode as UnknownNode;
            if (st == null)
            {
                Console.DebugLine(FullName + " asked to do copy to different node type!");
                return;
            }
            if (XMLData == null) return; // allow copying from node without data (invalid load)
            // A deep clone, so the two nodes never share XML nodes.
            XmlDocument data = (XmlDocument)XMLData.CloneNode(true);
            st.XMLData = data;
        }

        public override bool ReadInternalData(XmlReader reader)
        {
            if (base.ReadInternalData(reader)) return true;
            // ReadOuterXml returns the whole current element and moves the reader past it.
            string xml = reader.ReadOuterXml();
            // The fragment is parsed in its own reader so that ReadNode creates a node owned by
            // XMLData, which can then be appended to its root.
            XmlReader sreader = new XmlTextReader(xml, XmlNodeType.Element, null);
            XmlNode node = XMLData.ReadNode(sreader);
            XMLData.FirstChild.AppendChild(node);
            sreader.Close();
            return true;
        }

        public override void WriteInternalData(XmlWriter writer)
        {
            base.WriteInternalData(writer);
            foreach (XmlNode node in XMLData.FirstChild.ChildNodes)
            {
                node.WriteTo(writer);
            }
        }

        public override string XMLNodeName
        {
            get
            {
                // Saving under the original element name lets the node be read back as the same
                // type, and a null name falls back to the base class's name.
                if (OriginalName != null) return OriginalName;
                return base.XMLNodeName;
            }
        }
    }
}
