/*
 * Maps a level mode to icon sprite names and keyed strings from XML/mode_icon, matching rows on
 * mode_id against the enum's integer value. Init reads the file once, and each lookup calls it
 * first when needed. A mode with no row gives an empty string.
 */
using System;
using UnityEngine;

public class IconModeData : MonoBehaviour
{
	private static XMLHelper helper = new XMLHelper();

	private static bool inited;

	public IconModeData()
	{
	}

	public static void Init()
	{
		if (!IconModeData.inited)
		{
			IconModeData.helper.ReadXML("XML/mode_icon", false);
			IconModeData.inited = true;
		}
	}

	public static string GetNormalName(Level.LevelMode mode)
	{
		if (!IconModeData.inited)
		{
			IconModeData.Init();
		}
		Node node = IconModeData.helper.FindItemWithValues("mode_id", Convert.ToString((int)mode));
		if (node != null)
		{
			return node.GetValue("name_icon");
		}
		return string.Empty;
	}

	public static string GetPressedName(Level.LevelMode mode)
	{
		// For a mode with no row this gives just "press_".
		return "press_" + IconModeData.GetNormalName(mode);
	}

	public static string GetKey(Level.LevelMode mode, string key)
	{
		if (!IconModeData.inited)
		{
			IconModeData.Init();
		}
		Node node = IconModeData.helper.FindItemWithValues("mode_id", Convert.ToString((int)mode));
		if (node != null)
		{
			return node.GetValue("key_"+key);
		}
		return string.Empty;
	}
}
