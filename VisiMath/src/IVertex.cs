/*
 * Declares a vertex with position, normal, color and one texture coordinate, plus factory methods
 * that create further vertices or an array of them.
 */
using System.Xml.Serialization;

namespace VisiMath
{
    public interface IVertex : IXmlSerializable
    {
        Vector3 Position { get; set; }
        Vector3 Normal { get; set; }
        ColorByte Color { get; set; }
        Vector2 TexCoord2 { get; set; }
        IVertex CreateNew();
        IVertex CreateNew(Vector3 pos);
        IVertexArray CreateArray(int count);

        // Write vertex to xml
        void WriteXml(System.Xml.XmlWriter writer, string rootname);
    }
}
