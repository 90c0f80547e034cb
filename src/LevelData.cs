/*
 * Holds star and time tables for each level mode, with one XMLHelper per mode under
 * XML/time_rewards, plus the locked-modes table. Init fills these once. GetNode runs Init on
 * demand, but GetLockLevelForMode reads lockModesHelper directly, so Init must already have run.
 * Star ratings compare a player's time with a row's time_1 and time_3 fields: the smaller is the
 * three-star limit and the larger is the two-star limit. Getters built on GetNode give 0 or false
 * for modes without a table and for levels without a row.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LevelData
{
	private static Dictionary<Level.LevelMode, XMLHelper> helpers = new Dictionary<Level.LevelMode, XMLHelper>();

	private static bool inited;

	private static XMLHelper lockModesHelper;

	public static void Init()
	{
		if (!LevelData.inited)
		{
			// Fourteen modes get a table here; GetNode returns null for any other mode.
			LevelData.helpers[Level.LevelMode.DEFAULT] = new XMLHelper("XML/time_rewards/default");
			LevelData.helpers[Level.LevelMode.ATTACK] = new XMLHelper("XML/time_rewards/attack");
			LevelData.helpers[Level.LevelMode.ABLEPSIA] = new XMLHelper("XML/time_rewards/blindness");
			LevelData.helpers[Level.LevelMode.BOBBY_FISHER_MODE] = new XMLHelper("XML/time_rewards/bobby_fisher");
			LevelData.helpers[Level.LevelMode.CHESS] = new XMLHelper("XML/time_rewards/chess");
			LevelData.helpers[Level.LevelMode.PAZZLE] = new XMLHelper("XML/time_rewards/pazzle");
			LevelData.helpers[Level.LevelMode.COLONIZATION] = new XMLHelper("XML/time_rewards/colonization");
			LevelData.helpers[Level.LevelMode.DEFENCE] = new XMLHelper("XML/time_rewards/defence");
			LevelData.helpers[Level.LevelMode.HELL] = new XMLHelper("XML/time_rewards/hell");
			LevelData.helpers[Level.LevelMode.KILL_THE_BOSS] = new XMLHelper("XML/time_rewards/kill_boss");
			LevelData.helpers[Level.LevelMode.KING_OF_THE_HILL] = new XMLHelper("XML/time_rewards/king");
			LevelData.helpers[Level.LevelMode.NEED_FOR_SPEED] = new XMLHelper("XML/time_rewards/nfs");
			LevelData.helpers[Level.LevelMode.NOT_ONE_STEP_BACK] = new XMLHelper("XML/time_rewards/not_a_step_back");
			LevelData.helpers[Level.LevelMode.ON_EQUAL] = new XMLHelper("XML/time_rewards/on_equal");
			LevelData.lockModesHelper = new XMLHelper("XML/locked_modes");
			LevelData.inited = true;
		}
	}

	public static int GetLockLevelForMode(int level, Level.LevelMode mode)
	{
		// Lock rows are keyed by "mode_" plus the enum's integer value, for example "mode_4".
		Node node = LevelData.lockModesHelper.FindItemWithValues("mode", "mode_" + (int)mode);
		int lock_plus = Convert.ToInt32(node.GetValue("level_lock_plus"));
		// The unlocking level's real number is the current real number plus level_lock_plus,
		// capped at the level count. For example, real number 4 with level_lock_plus 3 looks up
		// real level 7.
		int number_real = LocationMapManager.GetLevel(level).number_real;
		// No level with that real number: 0, which names no map level, so none gates the mode.
		Level lock_level = LocationMapManager.GetLevelByRealNum(Math.Min(number_real + lock_plus, LocationMapManager._instance._levels.Count));
		return lock_level != null ? lock_level.number : 0;
	}

	private static Node GetNode(Level.LevelMode mode, int level_num)
	{
		if (!LevelData.inited)
		{
			LevelData.Init();
		}
		if (!LevelData.helpers.ContainsKey(mode))
		{
			return null;
		}
		// Rows match on the "level" field written as decimal text.
		return LevelData.helpers[mode].FindItemWithValues("level", Convert.ToString(level_num));
	}

	public static int GetStarsByLevelMode(int level_num, Level.LevelMode mode, float user_fact_time, float user_time)
	{
		Node node = LevelData.GetNode(mode, level_num);
		if (node == null)
		{
			return 0;
		}
		int max_stars = Convert.ToInt32(node.GetValue("stars"));
		// Both times are parsed with the current culture. Taking the min and max means the data
		// may store time_1 and time_3 in either order.
		float min_time = Math.Min((float)Convert.ToDouble(node.GetValue("time_1")), (float)Convert.ToDouble(node.GetValue("time_3")));
		float max_time = Math.Max((float)Convert.ToDouble(node.GetValue("time_1")), (float)Convert.ToDouble(node.GetValue("time_3")));
		// A row with both times zero grants its full star count whatever the player's time.
		if (LevelData.HasDefaultStars(level_num, mode))
		{
			return max_stars;
		}
		if (mode != Level.LevelMode.COLONIZATION)
		{
			switch (max_stars)
			{
			case 0:
			case 1:
				return max_stars;
			// Two-star example with a limit of 60: a time of 60 gives 2 stars and 61 gives 1.
			case 2:
				if (user_time <= min_time)
				{
					return 2;
				}
				if (user_time > min_time)
				{
					return 1;
				}
				break;
			// Three-star example with times 60 and 90: 45 gives 3 stars, 75 gives 2 and 120 gives
			// 1.
			case 3:
				if (user_time <= min_time)
				{
					return 3;
				}
				if (user_time > min_time && user_time <= max_time)
				{
					return 2;
				}
				if (user_time > max_time)
				{
					return 1;
				}
				break;
			}
		}
		else
		{
			// COLONIZATION always gives 3 stars, whatever the row's stars field says.
			return 3;
		}
		// Reached for star counts outside 0 to 3, and for a NaN user_time, because NaN fails every
		// comparison.
		return 0;
	}

	public static float GetTimeByLevelMode(int level_num, Level.LevelMode mode)
	{
		Node node = LevelData.GetNode(mode, level_num);
		if (node == null)
		{
			return 0f;
		}
		// Returns time_1 as stored, which is not necessarily the smaller of the two times.
		return (float)Convert.ToDouble(node.GetValue("time_1"));
	}

	public static float GetMaxTimeByLevelMode(int level_num, Level.LevelMode mode)
	{
		Node node = LevelData.GetNode(mode, level_num);
		if (node == null)
		{
			return 0f;
		}
		return (float)Convert.ToDouble(node.GetValue("time_3"));
	}

	public static bool HasDefaultStars(int level_num, Level.LevelMode mode)
	{
		Node node = LevelData.GetNode(mode, level_num);
		if (node == null)
		{
			return false;
		}
		float time_1 = (float)Convert.ToDouble(node.GetValue("time_1"));
		float time_3 = (float)Convert.ToDouble(node.GetValue("time_3"));
		// Both times zero marks a level with fixed stars; a null field also converts to 0.
		return time_1 == 0f && time_3 == 0f;
	}

	public static int MaxStarCountForLevelMode(int level_num, Level.LevelMode mode)
	{
		Node node = LevelData.GetNode(mode, level_num);
		if (node == null)
		{
			return 0;
		}
		return Convert.ToInt32(node.GetValue("stars"));
	}

	public static int MaxStarSumForLevel(int level_num, Level.LevelMode[] modes)
	{
		// Modes without a table or row add 0 to the sum.
		int sum = 0;
		foreach (Level.LevelMode mode in modes)
		{
			sum += LevelData.MaxStarCountForLevelMode(level_num, mode);
		}
		return sum;
	}

	public static int GetColonizationStartTimeByLevel(int level_num)
	{
		Node node = LevelData.GetNode(Level.LevelMode.COLONIZATION, level_num);
		if (node == null)
		{
			return 0;
		}
		string value = node.GetValue("time_start");
		// Non-integer text such as "1.5" throws FormatException.
		return Convert.ToInt32(value);
	}

	public static int GetColonAddTimeByLevel(int level_num)
	{
		Node node = LevelData.GetNode(Level.LevelMode.COLONIZATION, level_num);
		if (node == null)
		{
			return 0;
		}
		string value = node.GetValue("time_add");
		return Convert.ToInt32(value);
	}
}
