/*
 * Looks up free rewards in XML/free_rewards_data by their name field and returns the reward amount
 * or its reward_type. A name that is not found gives 0 or an empty string. The file loads on the
 * first access to helper.
 */
using System;
using UnityEngine;

public class RewardData
{
	private static XMLHelper _helper;

	private static XMLHelper helper
	{
		get
		{
			if (RewardData._helper == null)
			{
				RewardData._helper = new XMLHelper();
				RewardData._helper.ReadXML("XML/free_rewards_data", false);
			}
			return RewardData._helper;
		}
	}

	public static int getRewardValueByName(string reward_name)
	{
		if (RewardData.helper == null)
		{
			return 0;
		}
		Node node = RewardData.helper.FindItemWithValues("name", reward_name);
		if (node == null)
		{
			return 0;
		}
		string value = node.GetValue("reward");
		// Text that is not an integer throws FormatException.
		return Convert.ToInt32(value);
	}

	public static string getMoneyTypeByName(string reward_name)
	{
		if (RewardData.helper == null)
		{
			return string.Empty;
		}
		Node node = RewardData.helper.FindItemWithValues("name", reward_name);
		if (node == null)
		{
			return string.Empty;
		}
		return node.GetValue("reward_type");
	}
}
