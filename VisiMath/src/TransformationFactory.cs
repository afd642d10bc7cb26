/*
 * Reads the type attribute of the current element, creates the matching transformation class and
 * lets it read the rest itself. A missing or unknown type gives null, and the reader is left where
 * it was. Each class's ReadXml checks the same type value that its WriteXml writes.
 */
using System.Xml;

namespace VisiMath
{
	public static class TransformationFactory
	{
		public static ITransformation ReadFromXML(XmlReader reader)
		{
			ITransformation trans;
			string s = reader["type"];
			if (s == "FullTrans")
			{
				trans = new Transformation();
			}
			else if (s == "generic")
			{
				trans = new BaseTransformation();
			}
			else if (s == "MoveTrans")
			{
				trans = new MoveTransformation();
			}
			else if (s == "RPYTrans")
			{
				trans = new RPYTransformation();
			}
			else if (s == "QTrans")
			{
				trans = new QTransformation();
			}
			else
				return null;

			trans.ReadXml(reader);
			return trans;
		}
	}
}
