/*
 * Computes level crystal rewards from XML/level_reward, keyed by mode number, and achievement
 * tiers from XML/level_reward_achieve, grouped by key_desc. Init loads both files once, and each
 * lookup runs it on demand. The tier lookups return a two-element array of {crystals, threshold},
 * which is {0, 0} when no tier applies.
 */
using System;
using UnityEngine;

public class RewardLevelData : MonoBehaviour
{
	private static XMLHelper helper = new XMLHelper();

	private static XMLHelper achieve_helper = new XMLHelper();

	private static bool inited;

	public static void Init()
	{
		if (!RewardLevelData.inited)
		{
			RewardLevelData.helper.ReadXML("XML/level_reward", false);
			RewardLevelData.achieve_helper.ReadXML("XML/level_reward_achieve", false);
			RewardLevelData.inited = true;
		}
	}

	public static int GetDefaultCrystalCount(int level_number, Level.LevelMode mode)
	{
		int firstLevelCrystalCount = RewardLevelData.GetFirstLevelCrystalCount(mode);
		// The cast applies before the multiplication, so the fraction is dropped early. Level 10
		// with 8 base crystals gives (int)23 = 23, then 23 × 8 = 184, then 184 / 4 = 46 by integer
		// division.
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
		Node[] nodesWithParam = RewardLevelData.achieve_helper.GetNodesWithParam("key_desc", key);
		if (nodesWithParam.Length == 0)
		{
			return new int[2];
		}
		int best_value = 0;
		int best_crystals = 0;
		for (int i = 0; i < nodesWithParam.Length; i++)
		{
			int value = Convert.ToInt32(nodesWithParam[i].GetValue("value"));
			int crystals = Convert.ToInt32(nodesWithParam[i].GetValue("crystal"));
			// Picks the highest threshold the user has reached: with tiers 10, 50 and 100 and a
			// count of 60, the 50 tier wins. Because the comparison is strict, the first of two
			// equal thresholds is kept.
			if (value > best_value && user_count >= value)
			{
				best_value = value;
				best_crystals = crystals;
			}
		}
		return new int[]
		{
			best_crystals,
			best_value
		};
	}

	public static int[] GetLessCrystalCount(string key, int user_count)
	{
		if (!RewardLevelData.inited)
		{
			RewardLevelData.Init();
		}
		Node[] nodesWithParam = RewardLevelData.achieve_helper.GetNodesWithParam("key_desc", key);
		if (nodesWithParam.Length == 0)
		{
			return new int[2];
		}
		// Starting at 10000 means a threshold of 10000 or more is never chosen.
		int best_value = 10000;
		int best_crystals = 0;
		for (int i = 0; i < nodesWithParam.Length; i++)
		{
			int value = Convert.ToInt32(nodesWithParam[i].GetValue("value"));
			int crystals = Convert.ToInt32(nodesWithParam[i].GetValue("crystal"));
			// Picks the smallest threshold still at or above the count: with tiers 10, 50 and 100
			// and a count of 30, the 50 tier wins.
			if (value < best_value && user_count <= value)
			{
				best_value = value;
				best_crystals = crystals;
			}
		}
		return new int[]
		{
			best_crystals,
			best_value
		};
	}
}
