// Stand-in for the Tapjoy offer-wall plugin (TapjoyAndroid, TapjoyAndroidManager):
// each call is recorded in TapjoyAndroid.calls and logged. getTapPoints answers
// on the next frame (the game subscribes after asking) with testPoints, the
// balance of the offer wall (0 by default; test code alone sets it);
// spendTapPoints takes points off that balance.
using System;
using System.Collections.Generic;

public static class TapjoyAndroid
{
	public static List<string> calls = new List<string>();
	public static int testPoints = 0;

	public static void init(string appId, string secretKey, bool enableLogging)
	{
		PluginCalls.Record(calls, "TapjoyAndroid", "init", appId, secretKey, enableLogging);
	}

	public static void getTapPoints()
	{
		PluginCalls.Record(calls, "TapjoyAndroid", "getTapPoints");
		PluginCalls.NextFrame(() => TapjoyAndroidManager.RaiseGetUpdatePoints(testPoints));
	}

	public static void spendTapPoints(int points)
	{
		PluginCalls.Record(calls, "TapjoyAndroid", "spendTapPoints", points);
		testPoints = Math.Max(0, testPoints - points);
	}

	public static void Reset()
	{
		calls.Clear();
		testPoints = 0;
		TapjoyAndroidManager.ClearEvents();
	}
}

public static class TapjoyAndroidManager
{
	public static event Action<int> getUpdatePointsEvent;

	internal static void RaiseGetUpdatePoints(int points)
	{
		if (getUpdatePointsEvent != null) {
			getUpdatePointsEvent(points);
		}
	}

	internal static void ClearEvents()
	{
		getUpdatePointsEvent = null;
	}
}
