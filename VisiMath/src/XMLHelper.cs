/*
 * Reads and writes numbers and booleans in XML, with floats formatted and parsed under a fixed
 * en-US culture so '.' is the decimal separator whatever the machine's settings. The float readers
 * parse through double and narrow to float. On bad input every reader returns 0 or false, or
 * throws ArgumentException when throwonfailure is set.
 */
using System;
using System.Xml;
using System.Globalization;


namespace VisiMath
{
    public static class XMLHelper
    {
        /// <summary>
        /// Standard CultureInfo for en-US
        /// "." is decimal seperator, "," is group separator.
        /// </summary>
        public static readonly CultureInfo CF = new CultureInfo("en-US");
        public static float FloatFromString(string str)
        {
            try
            {
                // Parsing goes through double and is then cast down; a value too large for float,
                // such as "1e39", becomes positive infinity instead of failing.
                double x = Convert.ToDouble(str, CF);
                return (float)x;
            }
            catch
            {
                // Any exception returns 0, so a stored 0 and unreadable text look the same; the
                // out overload below tells them apart.
                return 0;
            }
        }
        public static bool FloatFromString(string str, out float val)
        {
            val = 0;
            try
            {
                val = (float)Convert.ToDouble(str, CF);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static float ReadAsFloat(XmlReader reader, bool throwonfailure = false)
        {
            float se;
            // ReadString consumes the current element's text, so the reader moves on whether or
            // not parsing succeeds.
            if (FloatFromString(reader.ReadString(), out se))
                return se;
            else
            {
                if (throwonfailure)
                    throw new ArgumentException("XML doesn't contain float value");
                return 0f;
            }
        }
        public static int ReadAsInt(XmlReader reader, bool throwonfailure = false)
        {
            int v;
            // Unlike the float readers this calls int.TryParse without CF, so it follows the
            // current culture's number rules.
            if(int.TryParse(reader.ReadString(), out v))
                return v;
            else
            {
                if (throwonfailure)
                    throw new ArgumentException("XML doesn't contain int value");
                return 0;
            }
        }
        public static bool ReadAsBool(XmlReader reader, bool throwonfailure = false)
        {
            string s = reader.ReadString();
            // The comparison is exact and case-sensitive, matching the text bool.ToString
            // produces; "true" or "1" count as failures.
            if (s == "False") return false;
            else if (s == "True") return true;
            else
            {
                if (throwonfailure)
                    throw new ArgumentException("XML doesn't contain bool value");
                return false;
            }
        }
        public static void WriteFloat(XmlWriter writer, string RootNode, float val)
        {
            // Writing with CF gives text that FloatFromString reads back on any machine.
            writer.WriteElementString(RootNode, val.ToString(CF));
        }
        public static void WriteFloatAttribute(XmlWriter writer, string attr, float val)
        {
            writer.WriteAttributeString(attr, val.ToString(CF));
        }



        public static Vector3 ReadVector3(XmlReader reader)
        {
            Vector3 v;
            v = new Vector3();
            v.ReadXml(reader);
            return v;
        }
    }
}
