/*
 * Answers lab upgrade queries from XML/lab_items, matching rows by id: per-level values, star
 * prices, unlock and activation prices, the level cap, and localized titles and descriptions. The
 * file loads on the first access to helper. Level-based getters first clamp the level with
 * getMaxLevel and then read a field named by appending the level to a prefix, such as "value_3" or
 * "price_stars_2". GetSkillDescr chains getMaxLevel, GetKey, Localization and GetValueById to fill
 * in a description template.
 */
using System;
using System.Globalization;
using UnityEngine;

public class LabData
{
	private static XMLHelper _helper;

	private static XMLHelper helper
	{
		get
		{
			if (LabData._helper == null)
			{
				LabData._helper = new XMLHelper();
				LabData._helper.ReadXML("XML/lab_items", false);
			}
			return LabData._helper;
		}
	}

	public static float getValueByIdProcent(string id, int level)
	{
		// Clamp example: with a cap of 5, a request for level 7 reads value_5. An empty field
		// gives 0.
		level = Mathf.Min(level, LabData.getMaxLevel(id));
		Node node = LabData.helper.FindItemWithValues("id", id);
		if (node == null)
		{
			return 0f;
		}
		string value = node.GetValue("value_" + level);
		if (value == string.Empty)
		{
			return 0f;
		}
		// Returns the raw stored value, without the ×100 scaling that GetValueById applies.
		return (float)Convert.ToDouble(value, CultureInfo.InvariantCulture);
	}

	public static bool IsProcent(string id)
	{
		Node node = LabData.helper.FindItemWithValues("id", id);
		if (node == null)
		{
			return false;
		}
		// A null field counts as not a percentage; otherwise Convert.ToBoolean accepts "true" or
		// "false" in any letter case and throws on other text.
		return node.GetValue("is_procent") != null && Convert.ToBoolean(node.GetValue("is_procent"));
	}

	public static float GetValueById(string id, int level)
	{
		level = Mathf.Min(level, LabData.getMaxLevel(id));
		Node node = LabData.helper.FindItemWithValues("id", id);
		if (node == null)
		{
			return 0f;
		}
		string value = node.GetValue("value_" + level);
		if (value == string.Empty)
		{
			return 0f;
		}
		float amount = (float)Convert.ToDouble(value, CultureInfo.InvariantCulture);
		if (node.GetValue("is_procent") != null && Convert.ToBoolean(node.GetValue("is_procent")))
		{
			// Percentage rows store fractions, so 0.15 is returned as 15.
			amount *= 100f;
		}
		return amount;
	}

	public static int GetPrice(string id, int _level)
	{
		int level = Mathf.Min(_level, LabData.getMaxLevel(id));
		Node node = LabData.helper.FindItemWithValues("id", id);
		// Level 0 reads price_stars_0, and an empty field means the level costs nothing.
		string value = node.GetValue("price_stars_" + level);
		if (value == string.Empty)
		{
			return 0;
		}
		return Convert.ToInt32(value);
	}

	public static int GetUnlockPrice(string id)
	{
		Node node = LabData.helper.FindItemWithValues("id", id);
		// Reads the unlock_pice field; an empty value gives 0.
		string value = node.GetValue("unlock_pice");
		if (value == string.Empty)
		{
			return 0;
		}
		return Convert.ToInt32(value);
	}

	public static int GetActivatePrice(string id, int level)
	{
		if (level == 0)
		{
			// Level 0 costs nothing and skips both the clamp and the lookup.
			return 0;
		}
		level = Mathf.Min(level, LabData.getMaxLevel(id));
		Node node = LabData.helper.FindItemWithValues("id", id);
		string value = node.GetValue("activate_price_" + level);
		if (value == string.Empty)
		{
			return 0;
		}
		return Convert.ToInt32(value);
	}

	public static int getMaxLevel(string id)
	{
		Node node = LabData.helper.FindItemWithValues("id", id);
		// Premium users read max_premium and everyone else reads max_level. An unknown id gives a
		// null node here and throws NullReferenceException, which reaches every getter that clamps
		// a level.
		string path = (!UserDataStorage.IsPremium) ? "max_level" : "max_premium";
		string value = node.GetValue(path);
		return Convert.ToInt32(value);
	}

	public static string GetKey(string id, string key)
	{
		if (LabData.helper == null)
		{
			return string.Empty;
		}
		Node node = LabData.helper.FindItemWithValues("id", id);
		if (node == null)
		{
			return string.Empty;
		}
		// The field name is the key plus "_key", so "desc" reads desc_key. The result is a
		// localization key, not display text.
		return node.GetValue(key + "_key");
	}

	public static string GetSkillDescr(string id, int level)
	{
		level = Mathf.Min(level, LabData.getMaxLevel(id));
		string description = Localization.instance.Get(LabData.GetKey(id, "desc"));
		float valueById = LabData.GetValueById(id, level);
		// %rep% takes GetValueById's output, so a percentage skill shows 15 rather than 0.15,
		// formatted with the current culture.
		return description.Replace("%rep%", valueById.ToString());
	}

	public static string GetSkillTitle(string id)
	{
		return Localization.instance.Get(LabData.GetKey(id, "title"));
	}

	public static int GetItemIntId(string id)
	{
		// Ids not listed below fall through to 1, the same number as spMele.
		int result = 1;
		switch (id)
		{
		case "spMele":
			result = 1;
			break;
		case "genMele":
			result = 2;
			break;
		case "spAir":
			result = 3;
			break;
		case "genAir":
			result = 4;
			break;
		case "spSho":
			result = 5;
			break;
		case "genSho":
			result = 6;
			break;
		case "defUnit":
			result = 7;
			break;
		case "atkUnit":
			result = 8;
			break;
		case "unitFC":
			result = 9;
			break;
		case "radCan":
			result = 10;
			break;
		}
		return result;
	}

	public static string descrIconSpriteName(string id)
	{
		// Ids not listed below give an empty sprite name.
		string result = string.Empty;
		switch (id)
		{
		case "spMele":
			result = "boot_icon";
			break;
		case "genMele":
			result = "dudes_icon";
			break;
		case "spAir":
			result = "boot_icon";
			break;
		case "genAir":
			result = "dudes_icon";
			break;
		case "spSho":
			result = "boot_icon";
			break;
		case "genSho":
			result = "dudes_icon";
			break;
		case "defUnit":
			result = "def_icon";
			break;
		case "atkUnit":
			result = "sword_icon";
			break;
		case "unitFC":
			result = "dudes_icon";
			break;
		case "radCan":
			result = "radius_icon";
			break;
		}
		return result;
	}
}
