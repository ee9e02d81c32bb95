/*
 * Serializes any object to an XML string with an XmlSerializer built for its runtime type, so
 * properties of a derived type are included.
 */
using System.IO;
using System.Xml.Serialization;

namespace WelraRix.Eftpos.WindcaveHIT.Helpers
{
	public static class GeneralHelper
	{
		public static string SerializeToXML(this object obj)
		{
			string result = "";
			using (StringWriter sww = new StringWriter())
			{
				XmlSerializer serializer = new XmlSerializer(obj.GetType());
				serializer.Serialize(sww, obj);
				result = sww.ToString();
			}
			return result;
		}
	}
}
