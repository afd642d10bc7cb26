using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

namespace VisiMath
{
    /// <summary>
    /// Represents a RGBA color with an alpha value using 4 bytes for color
    /// </summary>
    [Serializable]
    public struct ColorByte : IEquatable<ColorByte>, IXmlSerializable
    {
        /// <summary>
        /// Red Color
        /// </summary>
        public byte R;
        /// <summary>
        /// Green Color
        /// </summary>
        public byte G;
        /// <summary>
        /// Blue Color
        /// </summary>
        public byte B;
        /// <summary>
        /// Alpha-Channel
        /// </summary>
        public byte A;

        /// <summary>
        /// Black
        /// </summary>
        public static ColorByte Black = new ColorByte(0, 0, 0);

        /// <summary>
        /// White
        /// </summary>
        public static ColorByte White = new ColorByte(255, 255, 255);

        /// <summary>
        /// Red
        /// </summary>
        public static ColorByte Red = new ColorByte(255, 0, 0);

        /// <summary>
        /// Green
        /// </summary>
        public static ColorByte Green = new ColorByte(0,255, 0);

        /// <summary>
        /// Blue
        /// </summary>
        public static ColorByte Blue = new ColorByte(0, 0, 255);

        /// <summary>
        /// Constructs a RGB value using Bytes, alpha is set to 255
        /// </summary>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        public ColorByte(byte r, byte g, byte b)
        {
            this.R = r; this.G = g; this.B = b;
            A = 255;
        }

        /// <summary>
        /// Construcs a RGBA value using Bytes
        /// </summary>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        /// <param name="a"></param>
        public ColorByte(byte r, byte g, byte b, byte a)
        {
            this.R = r; this.G = g; this.B = b; this.A=a;
        }
               
        /// <summary>
        /// Constructs a RGBA using floats, clamps values between 0 and 1
        /// </summary>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        /// <param name="a"></param>
        public ColorByte(float r, float g, float b, float a)
        {
            // Each channel is scaled by 255 and truncated, so for example 0.5 becomes 127.
            this.R = (byte)(MathTools.Clamp(r, 0, 1) * 255);
            this.G = (byte)(MathTools.Clamp(g, 0, 1) * 255);
            this.B = (byte)(MathTools.Clamp(b, 0, 1) * 255);
            this.A = (byte)(MathTools.Clamp(a, 0, 1) * 255);
        }

        /// <summary>
        /// Constructs a RGBA using floats, clamps values between 0 and 1
        /// </summary>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        public ColorByte(float r, float g, float b)
        {
            this.R = (byte)(MathTools.Clamp(r, 0, 1) * 255);
            this.G = (byte)(MathTools.Clamp(g, 0, 1) * 255);
            this.B = (byte)(MathTools.Clamp(b, 0, 1) * 255);
            this.A = 255;
        }

        /// <summary>
        /// Constructs a RGBA of a ARGB integer
        /// </summary>
        /// <param name="ARGB"></param>
        public ColorByte(int ARGB)
        {
            // BitConverter uses the machine's byte order. This mapping assumes little-endian,
            // where byte 0 is the lowest byte and holds blue.
            byte[] bytes = BitConverter.GetBytes(ARGB);
            B = bytes[0];G = bytes[1];R = bytes[2];A = bytes[3];
        }

        public ColorByte(XmlReader reader)
        {
            // Every field must be assigned before a method can be called on the struct in its
            // constructor.
            A = 255; R = G = B = 0;
            ReadXml(reader);
        }

        #region equstuff
        public int GetARGB()
        {
            // A is shifted into the top bits, so alpha at 128 or above gives a negative int. For
            // example, opaque red is 0xFFFF0000.
            return (A << 24) | (this.R << 16) | (G << 8) | B;
        }
        public void FromARGB(int argb)
        {
            byte[] bytes = BitConverter.GetBytes(argb);
            B = bytes[0]; G = bytes[1]; R = bytes[2]; A = bytes[3];
        }

        /// <summary>
        /// Returns a float[] of 4 elements representing the Color
        /// </summary>
        /// <returns></returns>
        public float[] GetFloats()
        {
            float[] color = new float[4];
            color[0] = this.R / 255f;
            color[1] = G / 255f;
            color[2] = B / 255f;
            color[3] = A / 255f;
            return color;
        }

        public override int GetHashCode()
        {
            // The XOR of four bytes only reaches values from 0 to 255, and swapped channels give
            // the same hash.
            return R.GetHashCode() ^ G.GetHashCode() ^ B.GetHashCode() ^ A.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ColorByte))
                return false;
            ColorByte other = (ColorByte)obj;
            // == calls Equals(ColorByte), so this does not recurse back into Equals(object).
            return (other == this);
        }

        public override string ToString()
        {
            return string.Format("R {0} G {1} B{2} A{3}", R, G, B, A);
        }
        #endregion // equality

        #region operator overloads
        public static bool operator ==(ColorByte left, ColorByte right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(ColorByte left, ColorByte right)
        {
            return !left.Equals(right);
        }
        #endregion // operator overloads

        #region IEquatable

        public bool Equals(ColorByte other)
        {
            return ((R == other.R) && (G == other.G) && (B == other.B) && (A == other.A));
        }

        #endregion // IEquatable
        #region IXmlSerializable
        /// <summary>
        /// Wird nicht verwendet
        /// </summary>
        /// <returns></returns>
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // This default is kept when the A attribute is missing or invalid.
            A = 255;
            // A missing or invalid attribute makes TryParse set the channel to 0. A keeps its
            // default instead, so colours saved without alpha load as opaque.
            byte.TryParse(reader["R"], out R);
            byte.TryParse(reader["G"], out G);
            byte.TryParse(reader["B"], out B);
            byte a;
            if (byte.TryParse(reader["A"], out a))
                A = a;
        }
        /// <summary>
        /// Use for writing with root elements
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="RootName"></param>
        public void WriteXml(XmlWriter writer, string RootName,bool withoutalpha=false)
        {
            writer.WriteStartElement(RootName);
            WriteXml(writer,withoutalpha);
            writer.WriteEndElement();
        }

        public void WriteXml(XmlWriter writer, bool withoutalpha = false)
        {
            writer.WriteAttributeString("R", R.ToString());
            writer.WriteAttributeString("G", G.ToString());
            writer.WriteAttributeString("B", B.ToString());
            if (!withoutalpha)
                writer.WriteAttributeString("A", A.ToString());
        }

        public void WriteXml(XmlWriter writer)
        {
            WriteXml(writer, false);
        }
        #endregion // IXmlSerializable
    }

    
}
