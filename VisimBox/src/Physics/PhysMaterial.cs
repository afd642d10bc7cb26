/*
 * Holds a surface's dynamic friction, static friction and restitution, each kept between 0 and 1
 * by its setter, so 1.5 is stored as 1 and -0.2 as 0. The values are saved as three float
 * attributes through XMLHelper and read back from the attributes of the reader's current element.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using VisiMath;

namespace VisimBox.Physics
{
    public class PhysMaterial : IXmlSerializable
    {
        private float _Dynamic;
        public float DynamicFriction
        {
            get { return _Dynamic; }
            set { _Dynamic = MathTools.Clamp(value, 0, 1); }
        }

        private float _Static;
        public float StaticFriction
        {
            get { return _Static; }
            set { _Static = MathTools.Clamp(value, 0, 1); }
        }

        private float _Rest;
        public float Restitution
        {
            get { return _Rest; }
            set { _Rest = MathTools.Clamp(value, 0, 1); }
        }

        public PhysMaterial()
        {
            // The default material sets all three coefficients to 0.5.
            Restitution = StaticFriction = DynamicFriction = 0.5f;
        }

        public PhysMaterial(float dynafr, float statfr, float rest)
        {
            DynamicFriction = dynafr;
            StaticFriction = statfr;
            Restitution = rest;
        }

        public PhysMaterial(System.Xml.XmlReader reader)
        {
            ReadXml(reader);
        }

        /// <summary>
        /// Copies through the setters, so the copy holds the same clamped values.
        /// </summary>
        public PhysMaterial(PhysMaterial mat)
        {
            DynamicFriction = mat.DynamicFriction;
            StaticFriction = mat.StaticFriction;
            Restitution = mat.Restitution;
        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads attributes only and does not move the reader, so the reader must sit on the
        /// element that carries them. The attribute names match the ones WriteXml writes.
        /// </summary>
        public void ReadXml(System.Xml.XmlReader reader)
        {
            _Dynamic = XMLHelper.FloatFromString(reader["DynamicFriction"]);
            _Static = XMLHelper.FloatFromString(reader["StaticFriction"]);
            _Rest = XMLHelper.FloatFromString(reader["Restitution"]);
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            XMLHelper.WriteFloatAttribute(writer, "DynamicFriction", DynamicFriction);
            XMLHelper.WriteFloatAttribute(writer, "StaticFriction", StaticFriction);
            XMLHelper.WriteFloatAttribute(writer, "Restitution", Restitution);
        }

        /// <summary>
        /// Wraps the attributes in an element named RootNode, which is the element ReadXml expects
        /// to be positioned on.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer, string RootNode)
        {
            writer.WriteStartElement(RootNode);
            WriteXml(writer);
            writer.WriteEndElement();
        }
    }
}
