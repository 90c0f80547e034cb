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
		int mode2 = (int)mode;
		Node node = LevelData.lockModesHelper.FindItemWithValues("mode", "mode_" + mode2);
		int num = Convert.ToInt32(node.GetValue("level_lock_plus"));
		int number_real = LocationMapManager.GetLevel(level).number_real;
		// No level with that real number: 0, which names no map level, so none gates the mode.
		Level lock_level = LocationMapManager.GetLevelByRealNum(Math.Min(number_real + num, LocationMapManager._instance._levels.Count));
		int number = lock_level != null ? lock_level.number : 0;
		return number;
	}

	private static Node GetNode(Level.LevelMode mode, int num)
	{
		if (!LevelData.inited)
		{
			LevelData.Init();
		}
		if (!LevelData.helpers.ContainsKey(mode))
		{
			return null;
		}
		return LevelData.helpers[mode].FindItemWithValues("level", Convert.ToString(num));
	}

	public static int GetStarsByLevelMode(int level_num, Level.LevelMode mode, float user_fact_time, float user_time)
	{
		Node node = LevelData.GetNode(mode, level_num);
		if (node == null)
		{
			return 0;
		}
		float num = 0f;
		float num2 = 0f;
		int num3 = Convert.ToInt32(node.GetValue("stars"));
		num = Math.Min((float)Convert.ToDouble(node.GetValue("time_1")), (float)Convert.ToDouble(node.GetValue("time_3")));
		num2 = Math.Max((float)Convert.ToDouble(node.GetValue("time_1")), (float)Convert.ToDouble(node.GetValue("time_3")));
		if (LevelData.HasDefaultStars(level_num, mode))
		{
			return num3;
		}
		if (mode != Level.LevelMode.COLONIZATION)
		{
			switch (num3)
			{
			case 0:
			case 1:
				return num3;
			case 2:
				if (user_time <= num)
				{
					return 2;
				}
				if (user_time > num)
				{
					return 1;
				}
				break;
			case 3:
				if (user_time <= num)
				{
					return 3;
				}
				if (user_time > num && user_time <= num2)
				{
					return 2;
				}
				if (user_time > num2)
				{
					return 1;
				}
				break;
			}
		}
		else
		{
			return 3;
		}
		return 0;
	}

	public static float GetTimeByLevelMode(int level_num, Level.LevelMode mode)
	{
		Node node = LevelData.GetNode(mode, level_num);
		if (node == null)
		{
			return 0f;
		}
		float result = (float)Convert.ToDouble(node.GetValue("time_1"));
		return result;
	}

	public static float GetMaxTimeByLevelMode(int level_num, Level.LevelMode mode)
	{
		Node node = LevelData.GetNode(mode, level_num);
		if (node == null)
		{
			return 0f;
		}
		float result = (float)Convert.ToDouble(node.GetValue("time_3"));
		return result;
	}

	public static bool HasDefaultStars(int level_num, Level.LevelMode mode)
	{
		Node node = LevelData.GetNode(mode, level_num);
		if (node == null)
		{
			return false;
		}
		float num = (float)Convert.ToDouble(node.GetValue("time_1"));
		float num2 = (float)Convert.ToDouble(node.GetValue("time_3"));
		return num == 0f && num2 == 0f;
	}

	public static int MaxStarCountForLevelMode(int level_num, Level.LevelMode mode)
	{
		Node node = LevelData.GetNode(mode, level_num);
		if (node == null)
		{
			return 0;
		}
		int result = Convert.ToInt32(node.GetValue("stars"));
		return result;
	}

	public static int MaxStarSumForLevel(int level_num, Level.LevelMode[] modes)
	{
		int num = 0;
		foreach (Level.LevelMode mode in modes)
		{
			num += LevelData.MaxStarCountForLevelMode(level_num, mode);
		}
		return num;
	}

	public static int GetColonizationStartTimeByLevel(int level_num)
	{
		Node node = LevelData.GetNode(Level.LevelMode.COLONIZATION, level_num);
		if (node == null)
		{
			return 0;
		}
		string value = node.GetValue("time_start");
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
