// Stand-in for the Amazon in-app purchasing plugin (AmazonIAP, AmazonIAPManager,
// AmazonReceipt): no store account, so a purchase fails: purchaseFailedEvent
// with a reason on the next frame (the game subscribes after asking). Each call
// is recorded in AmazonIAP.calls and logged.
// testPaid (test code alone sets this): purchases succeed instead,
// purchaseSuccessfulEvent with a new AmazonReceipt on the next frame.
using System;
using System.Collections.Generic;

public static class AmazonIAP
{
	public static List<string> calls = new List<string>();
	public static bool testPaid;

	public static void initiateItemDataRequest(string[] items)
	{
		PluginCalls.Record(calls, "AmazonIAP", "initiateItemDataRequest", (object)items);
	}

	public static void initiatePurchaseRequest(string sku)
	{
		PluginCalls.Record(calls, "AmazonIAP", "initiatePurchaseRequest", sku);
		bool paid = testPaid;
		PluginCalls.NextFrame(() => {
			if (paid) {
				AmazonIAPManager.RaisePurchaseSuccessful(new AmazonReceipt());
			} else {
				AmazonIAPManager.RaisePurchaseFailed("no store account on this device");
			}
		});
	}

	public static void Reset()
	{
		calls.Clear();
		testPaid = false;
		AmazonIAPManager.ClearEvents();
	}
}

public static class AmazonIAPManager
{
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action<string> purchaseFailedEvent;

	internal static void RaisePurchaseSuccessful(AmazonReceipt receipt)
	{
		if (purchaseSuccessfulEvent != null) {
			purchaseSuccessfulEvent(receipt);
		}
	}

	internal static void RaisePurchaseFailed(string reason)
	{
		if (purchaseFailedEvent != null) {
			purchaseFailedEvent(reason);
		}
	}

	internal static void ClearEvents()
	{
		purchaseSuccessfulEvent = null;
		purchaseFailedEvent = null;
	}
}

// A purchase receipt; the game only passes it on.
public class AmazonReceipt
{
}
