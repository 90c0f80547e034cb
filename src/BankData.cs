/*
 * Reads shop offers from the XML/bank_data resource and answers lookups keyed by each offer's "id"
 * field: prices, amounts, currency type, display name and store product ids. All methods share one
 * XMLHelper, which the helper property creates and loads on first use. Each single-offer getter
 * finds the matching node, returns a default (0, -1 or an empty string) when the lookup yields
 * null, and otherwise reads one field. Most store product id lookups choose between plain and gold
 * fields according to UserDataStorage.IsPremium.
 */
using System;
using System.Globalization;
using UnityEngine;

public class BankData
{
	private static XMLHelper _helper;

	private static XMLHelper helper
	{
		get
		{
			// The first read creates the helper and loads the file; every later read returns that
			// same instance.
			if (BankData._helper == null)
			{
				BankData._helper = new XMLHelper();
				BankData._helper.ReadXML("XML/bank_data", false);
			}
			return BankData._helper;
		}
	}

	public static float getRealMoneyById(string id)
	{
		if (BankData.helper == null)
		{
			return 0f;
		}
		Node node = BankData.helper.FindItemWithValues("id", id);
		if (node == null)
		{
			return 0f;
		}
		string value = node.GetValue("real_money");
		// Parsed with the invariant culture, so "0.99" gives 0.99f whatever the device's decimal
		// separator is.
		return (float)Convert.ToDouble(value, CultureInfo.InvariantCulture);
	}

	public static int getGameMoneyById(string id)
	{
		if (BankData.helper == null)
		{
			return 0;
		}
		Node node = BankData.helper.FindItemWithValues("id", id);
		if (node == null)
		{
			return 0;
		}
		string value = node.GetValue("game_money");
		// A null field converts to 0, but text that is not an integer throws FormatException.
		return Convert.ToInt32(value);
	}

	public static string getMoneyTypeById(string id)
	{
		if (BankData.helper == null)
		{
			return string.Empty;
		}
		Node node = BankData.helper.FindItemWithValues("id", id);
		if (node == null)
		{
			return string.Empty;
		}
		string value = node.GetValue("money_type");
		return value;
	}

	public static string getMoneyNameById(string id)
	{
		if (BankData.helper == null)
		{
			return string.Empty;
		}
		Node node = BankData.helper.FindItemWithValues("id", id);
		if (node == null)
		{
			return string.Empty;
		}
		string value = node.GetValue("name");
		return value;
	}

	public static string getPurchaseNameById(string id)
	{
		if (BankData.helper == null)
		{
			return string.Empty;
		}
		Node node = BankData.helper.FindItemWithValues("id", id);
		if (node == null)
		{
			return string.Empty;
		}
		// Premium users get the id_for_billing_gold field and everyone else gets id_for_billing.
		string path = (!UserDataStorage.IsPremium) ? "id_for_billing" : "id_for_billing_gold";
		string value = node.GetValue(path);
		return value;
	}

	public static int getPurchaseIDForTequila(string id)
	{
		// A missing helper or offer gives -1 here, where the other getters give 0 or an empty
		// string.
		if (BankData.helper == null)
		{
			return -1;
		}
		Node node = BankData.helper.FindItemWithValues("id", id);
		if (node == null)
		{
			return -1;
		}
		string path = "id_for_tequila";
		string value = node.GetValue(path);
		return Convert.ToInt32(value);
	}

	public static string getPurchaseNameByIdIOS(string id)
	{
		if (BankData.helper == null)
		{
			return string.Empty;
		}
		Node node = BankData.helper.FindItemWithValues("id", id);
		if (node == null)
		{
			return string.Empty;
		}
		string path = (!UserDataStorage.IsPremium) ? "id_for_billing_ios" : "id_for_billing_gold_ios";
		string value = node.GetValue(path);
		return value;
	}

	public static string[] getPurchaseNamesAmazon()
	{
		if (BankData.helper == null)
		{
			return null;
		}
		string path = (!UserDataStorage.IsPremium) ? "id_for_billing_amazon_gold" : "id_for_billing_amazon";
		// Slots are indexed by node position, and a node with an empty field leaves its slot null,
		// so callers must skip null entries.
		string[] array = new string[BankData.helper.nodesCount - 1];
		for (int i = 0; i < BankData.helper.nodesCount - 1; i++)
		{
			string value = BankData.helper.GetNode(i).GetValue(path);
			if (value != string.Empty)
			{
				array[i] = value;
			}
		}
		return array;
	}

	public static string[] getPurchaseNamesApple()
	{
		if (BankData.helper == null)
		{
			return null;
		}
		// Uses the iOS billing fields, with premium selecting the gold variant.
		string path = (!UserDataStorage.IsPremium) ? "id_for_billing_ios" : "id_for_billing_gold_ios";
		string[] array = new string[BankData.helper.nodesCount - 1];
		for (int i = 0; i < BankData.helper.nodesCount - 1; i++)
		{
			string value = BankData.helper.GetNode(i).GetValue(path);
			if (value != string.Empty)
			{
				array[i] = value;
			}
		}
		return array;
	}
}
