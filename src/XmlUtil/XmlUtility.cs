/*
 * Turns an object into XML text and back through the XmlSerializer that SerializerCache keeps for
 * its type. This is the save game's format: NUserData is stored as this text.
 */
using System.IO;
using System.Xml.Serialization;

namespace XmlUtil
{
	public static class XmlUtility
	{
		/// <summary>
		/// The XML text of obj (its run-time type is serialised); empty for null.
		/// </summary>
		public static string Obj2XmlStr(object obj)
		{
			if (obj == null)
			{
				return string.Empty;
			}
			XmlSerializer serializer = SerializerCache.GetSerializer(obj.GetType());
			using (StringWriter writer = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
			{
				serializer.Serialize(writer, obj);
				return writer.ToString();
			}
		}

		/// <summary>
		/// The object of type T read from xml; default(T) for null or empty text. Malformed text
		/// throws, as XmlSerializer does.
		/// </summary>
		public static T XmlStr2Obj<T>(string xml)
		{
			if (string.IsNullOrEmpty(xml))
			{
				return default(T);
			}
			XmlSerializer serializer = SerializerCache.GetSerializer(typeof(T));
			using (StringReader reader = new StringReader(xml))
			{
				return (T)serializer.Deserialize(reader);
			}
		}
	}
}
