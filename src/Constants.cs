/*
 * Loads name/value pairs from XML/constants into a float dictionary on first use and serves them
 * by name. GetValue and UnitsPart both build the dictionary when inited is false and then index
 * it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

public class Constants
{
	private static Dictionary<string, float> _const = new Dictionary<string, float>();

	private static bool inited;

	private static XMLHelper _helper;

	private static XMLHelper helper
	{
		get
		{
			if (Constants._helper == null)
			{
				Constants._helper = new XMLHelper();
				Constants._helper.ReadXML("XML/constants", false);
			}
			return Constants._helper;
		}
	}

	private static void CreateDictionary()
	{
		Constants._const = new Dictionary<string, float>();
		for (int i = 0; i < Constants.helper.nodesCount; i++)
		{
			Node node = Constants.helper.GetNode(i);
			// The name and value fields are read from each node's root.
			node = node.root;
			string key = node.GetValue("name");
			float value = (float)Convert.ToDouble(node.GetValue("value"), CultureInfo.InvariantCulture);
			// A duplicate name makes Add throw before inited is set, so the next call rebuilds the
			// dictionary and throws again.
			Constants._const.Add(key, value);
		}
		Constants.inited = true;
	}

	public static float GetValue(string key)
	{
		if (!Constants.inited)
		{
			Constants.CreateDictionary();
		}
		// An unknown key throws KeyNotFoundException.
		return Constants._const[key];
	}

	public static float UnitsPart
	{
		get
		{
			if (!Constants.inited)
			{
				Constants.CreateDictionary();
			}
			return Constants._const["units_part"];
		}
	}
}
