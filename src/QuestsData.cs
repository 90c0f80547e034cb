/*
 * Reads quest definitions from XML/quests_data, loaded on first access, and finds each quest by
 * its quest_id text. The getters return a quest's type, three numeric parameters, rewards and
 * follow-up quest ids. GetQuestDescription combines the type and the parameters into localized
 * text, and AllQuestIDs lists every id in the file. No per-quest getter checks for a null node, so
 * an unknown id throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestsData
{
	public enum QUEST_TYPE
	{
		/// <summary>
		/// Starting at 1 makes PRODUCE_UNITS 2, KILL_UNITS 3 and so on; these are the integers cast
		/// from each quest's type field.
		/// </summary>
		COMPLETE_MODES = 1,
		PRODUCE_UNITS,
		KILL_UNITS,
		CAPTURE_TOWERS,
		KILL_BOSS,
		RESEARCH_SKILLS,
		ACTIVATE_SKILLS,
		COLLECT_RESOURCE,
		WATCH_VIDEO,
		POST_FACEBOOK,
		POST_TWITTER
	}

	private static XMLHelper _helper;

	private static XMLHelper helper
	{
		get
		{
			if (QuestsData._helper == null)
			{
				QuestsData._helper = new XMLHelper();
				QuestsData._helper.ReadXML("XML/quests_data", false);
			}
			return QuestsData._helper;
		}
	}

	public static QuestsData.QUEST_TYPE GetType(int id)
	{
		Node node = QuestsData.helper.FindItemWithValues("quest_id", id.ToString());
		// A number outside the enum still casts without error and gives an unnamed value.
		return (QuestsData.QUEST_TYPE)Convert.ToInt32(node.GetValue("type"));
	}

	public static int GetValue_1(int id)
	{
		Node node = QuestsData.helper.FindItemWithValues("quest_id", id.ToString());
		return Convert.ToInt32(node.GetValue("value_1"));
	}

	public static int GetValue_2(int id)
	{
		Node node = QuestsData.helper.FindItemWithValues("quest_id", id.ToString());
		return Convert.ToInt32(node.GetValue("value_2"));
	}

	public static int GetValue_3(int id)
	{
		Node node = QuestsData.helper.FindItemWithValues("quest_id", id.ToString());
		return Convert.ToInt32(node.GetValue("value_3"));
	}

	public static int GetCrystallReward(int id)
	{
		Node node = QuestsData.helper.FindItemWithValues("quest_id", id.ToString());
		return Convert.ToInt32(node.GetValue("crystall_reward"));
	}

	public static int GetStarReward(int id)
	{
		Node node = QuestsData.helper.FindItemWithValues("quest_id", id.ToString());
		return Convert.ToInt32(node.GetValue("stars_reward"));
	}

	public static int[] GetNextQuestsId(int id)
	{
		Debug.Log("GetNextQuests for: " + id);
		Node node = QuestsData.helper.FindItemWithValues("quest_id", id.ToString());
		string value = node.GetValue("next");
		// An empty next field gives an empty array rather than an error.
		if (value.Length == 0)
		{
			return new int[0];
		}
		// "4,7" gives {4, 7}. Convert.ToInt32 tolerates surrounding spaces, so "4, 7" also works,
		// but a trailing comma leaves an empty piece that throws.
		string[] id_texts = value.Split(new char[]
		{
			','
		});
		int[] ids = new int[id_texts.Length];
		for (int i = 0; i < ids.Length; i++)
		{
			ids[i] = Convert.ToInt32(id_texts[i]);
		}
		return ids;
	}

	public static string GetQuestDescription(int id)
	{
		// The localization key is "#quest_descr_" plus the type number, for example
		// "#quest_descr_3" for KILL_UNITS. The text's val_1 to val_3 placeholders then receive the
		// quest's three values.
		string description = Localization.instance.Get("#quest_descr_" + (int)QuestsData.GetType(id));
		description = description.Replace("val_1", QuestsData.GetValue_1(id).ToString());
		description = description.Replace("val_2", QuestsData.GetValue_2(id).ToString());
		description = description.Replace("val_3", QuestsData.GetValue_3(id).ToString());
		return description;
	}

	public static List<int> AllQuestIDs()
	{
		List<int> list = new List<int>();
		for (int i = 0; i < QuestsData.helper.nodesCount; i++)
		{
			Node node = QuestsData.helper.GetNode(i);
			// Only top-level nodes named quest_id contribute, each parsed from its val text.
			if (node.name == "quest_id")
			{
				list.Add(Convert.ToInt32(node.val));
			}
		}
		return list;
	}
}
