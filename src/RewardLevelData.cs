using System;
using UnityEngine;

public class RewardLevelData : MonoBehaviour
{
	private static XMLHelper helper = new XMLHelper();

	private static XMLHelper helper2 = new XMLHelper();

	private static bool inited;

	public static void Init()
	{
		if (!RewardLevelData.inited)
		{
			RewardLevelData.helper.ReadXML("XML/level_reward", false);
			RewardLevelData.helper2.ReadXML("XML/level_reward_achieve", false);
			RewardLevelData.inited = true;
		}
	}

	public static int GetDefaultCrystalCount(int level_number, Level.LevelMode mode)
	{
		int firstLevelCrystalCount = RewardLevelData.GetFirstLevelCrystalCount(mode);
		return (int)((float)level_number * 1.3f + 10f) * firstLevelCrystalCount / 4;
	}

	public static int GetFirstLevelCrystalCount(Level.LevelMode mode)
	{
		if (!RewardLevelData.inited)
		{
			RewardLevelData.Init();
		}
		Node node = RewardLevelData.helper.FindItemWithValues("mode", Convert.ToString((int)mode));
		if (node == null)
		{
			return 0;
		}
		return Convert.ToInt32(node.GetValue("crystals"));
	}

	public static int[] GetMoreCrystalCount(string key, int user_count)
	{
		if (!RewardLevelData.inited)
		{
			RewardLevelData.Init();
		}
		Node[] nodesWithParam = RewardLevelData.helper2.GetNodesWithParam("key_desc", key);
		if (nodesWithParam.Length == 0)
		{
			return new int[2];
		}
		int num = 0;
		int num2 = 0;
		for (int i = 0; i < nodesWithParam.Length; i++)
		{
			int num3 = Convert.ToInt32(nodesWithParam[i].GetValue("value"));
			int num4 = Convert.ToInt32(nodesWithParam[i].GetValue("crystal"));
			if (num3 > num && user_count >= num3)
			{
				num = num3;
				num2 = num4;
			}
		}
		int[] result = new int[]
		{
			num2,
			num
		};
		return result;
	}

	public static int[] GetLessCrystalCount(string key, int user_count)
	{
		if (!RewardLevelData.inited)
		{
			RewardLevelData.Init();
		}
		Node[] nodesWithParam = RewardLevelData.helper2.GetNodesWithParam("key_desc", key);
		if (nodesWithParam.Length == 0)
		{
			return new int[2];
		}
		int num = 10000;
		int num2 = 0;
		for (int i = 0; i < nodesWithParam.Length; i++)
		{
			int num3 = Convert.ToInt32(nodesWithParam[i].GetValue("value"));
			int num4 = Convert.ToInt32(nodesWithParam[i].GetValue("crystal"));
			if (num3 < num && user_count <= num3)
			{
				num = num3;
				num2 = num4;
			}
		}
		int[] result = new int[]
		{
			num2,
			num
		};
		return result;
	}
}
