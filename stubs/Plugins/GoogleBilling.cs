// Stand-in for the Google Play in-app billing plugin (IABAndroid,
// IABAndroidManager): no store account, so a purchase fails:
// purchaseFailedEvent(productId, reason) on the next frame (the game subscribes
// after asking). Each call is recorded in IABAndroid.calls and logged.
// testPaid (test code alone sets this): purchases succeed instead,
// purchaseSucceededEvent(productId, "") on the next frame.
using System;
using System.Collections.Generic;

public static class IABAndroid
{
	public static List<string> calls = new List<string>();
	public static bool testPaid;

	public static void init(string publicKey)
	{
		PluginCalls.Record(calls, "IABAndroid", "init", publicKey);
		IABAndroidManager.RaiseBillingSupported(testPaid);
	}

	public static void purchaseProduct(string productId)
	{
		PluginCalls.Record(calls, "IABAndroid", "purchaseProduct", productId);
		bool paid = testPaid;
		PluginCalls.NextFrame(() => {
			if (paid) {
				IABAndroidManager.RaisePurchaseSucceeded(productId, string.Empty);
			} else {
				IABAndroidManager.RaisePurchaseFailed(productId, "no store account on this device");
			}
		});
	}

	public static void stopBillingService()
	{
		PluginCalls.Record(calls, "IABAndroid", "stopBillingService");
	}

	public static void Reset()
	{
		calls.Clear();
		testPaid = false;
		IABAndroidManager.ClearEvents();
	}
}

public static class IABAndroidManager
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string, string> purchaseSucceededEvent;
	public static event Action<string, string> purchaseFailedEvent;

	internal static void RaiseBillingSupported(bool supported)
	{
		if (billingSupportedEvent != null) {
			billingSupportedEvent(supported);
		}
	}

	internal static void RaisePurchaseSucceeded(string productId, string developerPayload)
	{
		if (purchaseSucceededEvent != null) {
			purchaseSucceededEvent(productId, developerPayload);
		}
	}

	internal static void RaisePurchaseFailed(string productId, string reason)
	{
		if (purchaseFailedEvent != null) {
			purchaseFailedEvent(productId, reason);
		}
	}

	internal static void ClearEvents()
	{
		billingSupportedEvent = null;
		purchaseSucceededEvent = null;
		purchaseFailedEvent = null;
	}
}
