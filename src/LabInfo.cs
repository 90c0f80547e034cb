/*
 * Ties each quest type to the laboratory item that opens its quests: a quest is open once that
 * item has been researched. The quests of battle results follow the item that improves them (unit
 * production, attack, first capture, the tower cannon); the others open with the first melee item.
 */
using System.Collections.Generic;

public class LabInfo
{
	// The first lab item of the tree, which opens the quests that no other item is tied to.
	private const string FIRST_ITEM = "spMele";

	private static Dictionary<QuestsData.QUEST_TYPE, string> _items = new Dictionary<QuestsData.QUEST_TYPE, string>()
	{
		{ QuestsData.QUEST_TYPE.PRODUCE_UNITS, "genMele" },
		{ QuestsData.QUEST_TYPE.KILL_UNITS, "atkUnit" },
		{ QuestsData.QUEST_TYPE.CAPTURE_TOWERS, "unitFC" },
		{ QuestsData.QUEST_TYPE.KILL_BOSS, "radCan" }
	};

	/// <summary>
	/// The lab item, at the given level, that opens the quests of type.
	/// </summary>
	public static NUserData.LabItemsData GetLabItemByQuestType(QuestsData.QUEST_TYPE type, int level)
	{
		string id;
		if (!_items.TryGetValue(type, out id))
		{
			id = FIRST_ITEM;
		}
		NUserData.LabItemsData item = new NUserData.LabItemsData();
		item.id = id;
		item.level = level;
		return item;
	}
}
