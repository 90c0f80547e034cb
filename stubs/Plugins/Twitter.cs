// Stand-in for the Twitter plugin (TwitterAndroid, TwitterAndroidManager): no
// account, so the login dialog answers nothing (the game listens for no
// failure). Each call is recorded in TwitterAndroid.calls and logged.
// testLoginSucceeds (test code alone sets this): showLoginDialog raises
// loginDidSucceedEvent with a user name on the next frame (the game
// subscribes after asking).
using System;
using System.Collections.Generic;

public static class TwitterAndroid
{
	public static List<string> calls = new List<string>();
	public static bool testLoginSucceeds;

	public static void init(string consumerKey, string consumerSecret)
	{
		PluginCalls.Record(calls, "TwitterAndroid", "init", consumerKey, consumerSecret);
	}

	public static void showLoginDialog()
	{
		PluginCalls.Record(calls, "TwitterAndroid", "showLoginDialog");
		if (testLoginSucceeds) {
			PluginCalls.NextFrame(() => TwitterAndroidManager.RaiseLoginDidSucceed("test_user"));
		}
	}

	public static void postUpdate(string update)
	{
		PluginCalls.Record(calls, "TwitterAndroid", "postUpdate", update);
	}

	public static void Reset()
	{
		calls.Clear();
		testLoginSucceeds = false;
		TwitterAndroidManager.ClearEvents();
	}
}

public static class TwitterAndroidManager
{
	public static event Action<string> loginDidSucceedEvent;

	internal static void RaiseLoginDidSucceed(string userName)
	{
		if (loginDidSucceedEvent != null) {
			loginDidSucceedEvent(userName);
		}
	}

	internal static void ClearEvents()
	{
		loginDidSucceedEvent = null;
	}
}
