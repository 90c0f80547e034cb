// Stand-in for the small XML pull reader UXMLReader: reads through
// System.Xml the way XMLHelper.ReadXML reads with XmlTextReader (every node in
// turn; attributes of the current element one by one, then Name and Value).
using System.IO;
using System.Xml;

public class UXMLReader
{
	XmlReader reader;

	public UXMLReader(string xml)
	{
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.DtdProcessing = DtdProcessing.Ignore;
		settings.XmlResolver = null;
		reader = XmlReader.Create(new StringReader(xml ?? string.Empty), settings);
	}

	public string Name
	{
		get { return reader.Name; }
	}

	public string Value
	{
		get { return reader.Value; }
	}

	public bool Read()
	{
		return reader.Read();
	}

	public bool MoveToNextAttribute()
	{
		return reader.MoveToNextAttribute();
	}
}
