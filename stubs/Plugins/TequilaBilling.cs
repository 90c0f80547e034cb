// Stand-in for the 'Tequila' store's billing controller (TequilaController):
// no store account, so no item has store data (GetItemById gives an invalid
// item priced "0") and a purchase goes through only when testPaid is set (test
// code alone sets this); the game listens for no answer, so either way the
// purchase is only recorded in TequilaController.calls and logged. The
// instance is made on demand on a new GameObject.
using System.Collections.Generic;
using UnityEngine;

public class TequilaController : MonoBehaviour
{
	public static List<string> calls = new List<string>();
	public static bool testPaid;

	static TequilaController _instance;

	public static TequilaController instance
	{
		get {
			if (_instance == null) {
				_instance = new GameObject("TequilaController").AddComponent<TequilaController>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
	}

	public static purchasableItemStruct_Mine GetItemById(int id)
	{
		PluginCalls.Record(calls, "TequilaController", "GetItemById", id);
		return new purchasableItemStruct_Mine(id, "0", 0, false);
	}

	public void getPurchasableItems()
	{
		PluginCalls.Record(calls, "TequilaController", "getPurchasableItems");
	}

	public void buyItem(int id)
	{
		PluginCalls.Record(calls, "TequilaController", "buyItem", id, testPaid ? "paid" : "unpaid");
	}

	public static void Reset()
	{
		calls.Clear();
		testPaid = false;
		_instance = null;
	}
}
