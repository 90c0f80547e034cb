/*
 * Looks up locked islands in XML/locked_islands by "island_" plus the numeric id, so id 3 matches
 * "island_3". It returns the localized name or the unlock price. The file loads on first access,
 * and an unknown id gives an empty name or a price of 0.
 */
using System;
using UnityEngine;

public class LockedIslandData
{
	private static XMLHelper _helper;

	private static XMLHelper helper
	{
		get
		{
			if (LockedIslandData._helper == null)
			{
				LockedIslandData._helper = new XMLHelper();
				LockedIslandData._helper.ReadXML("XML/locked_islands", false);
			}
			return LockedIslandData._helper;
		}
	}

	public static string GetName(int id)
	{
		Node node = LockedIslandData.helper.FindItemWithValues("id", "island_" + id);
		if (node == null)
		{
			return string.Empty;
		}
		string value = node.GetValue("name");
		// The name field holds a localization key, which is resolved to display text here.
		return Localization.instance.Get(value);
	}

	public static int GetPrice(int id)
	{
		Node node = LockedIslandData.helper.FindItemWithValues("id", "island_" + id);
		if (node == null)
		{
			return 0;
		}
		int result = Convert.ToInt32(node.GetValue("unlock_price"));
		return result;
	}
}
