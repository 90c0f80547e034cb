// Stand-in for the Facebook plugin (FacebookAndroid, FacebookManager, Facebook,
// ResultLogger): no account, so a login fails (loginFailedEvent on the next
// frame, as the game subscribes after asking) and no session is valid. Every
// call of the family is recorded in FacebookAndroid.calls and logged (posts as
// "Facebook.postImage ...").
// testLoginSucceeds (test code alone sets this): logins raise
// loginSucceededEvent instead, isSessionValid() is true, and
// Facebook.instance.post* call their completion handler with (null, a result).
using System;
using System.Collections.Generic;

public static class FacebookAndroid
{
	public static List<string> calls = new List<string>();
	public static bool testLoginSucceeds;

	public static void init(string appId)
	{
		PluginCalls.Record(calls, "FacebookAndroid", "init", appId);
	}

	public static bool isSessionValid()
	{
		PluginCalls.Record(calls, "FacebookAndroid", "isSessionValid");
		return testLoginSucceeds;
	}

	public static void loginWithRequestedPermissions(string[] permissions)
	{
		PluginCalls.Record(calls, "FacebookAndroid", "loginWithRequestedPermissions", (object)permissions);
		bool succeeds = testLoginSucceeds;
		PluginCalls.NextFrame(() => {
			if (succeeds) {
				FacebookManager.RaiseLoginSucceeded();
			} else {
				FacebookManager.RaiseLoginFailed("no Facebook account on this device");
			}
		});
	}

	public static void Reset()
	{
		calls.Clear();
		testLoginSucceeds = false;
		FacebookManager.ClearEvents();
	}
}

public static class FacebookManager
{
	public static event Action loginSucceededEvent;
	public static event Action<string> loginFailedEvent;

	internal static void RaiseLoginSucceeded()
	{
		if (loginSucceededEvent != null) {
			loginSucceededEvent();
		}
	}

	internal static void RaiseLoginFailed(string reason)
	{
		if (loginFailedEvent != null) {
			loginFailedEvent(reason);
		}
	}

	internal static void ClearEvents()
	{
		loginSucceededEvent = null;
		loginFailedEvent = null;
	}
}

public class Facebook
{
	static Facebook _instance;

	public static Facebook instance
	{
		get {
			if (_instance == null) {
				_instance = new Facebook();
			}
			return _instance;
		}
	}

	public void postImage(byte[] image, string message, Action<string, object> completionHandler)
	{
		PluginCalls.Record(FacebookAndroid.calls, "Facebook", "Facebook.postImage", image, message);
		Answer(completionHandler);
	}

	public void postMessageWithLinkAndLinkToImage(string message, string link, string linkName, string linkToImage, string caption, Action<string, object> completionHandler)
	{
		PluginCalls.Record(FacebookAndroid.calls, "Facebook", "Facebook.postMessageWithLinkAndLinkToImage", message, link, linkName, linkToImage, caption);
		Answer(completionHandler);
	}

	// With a session the post goes through; without one the request fails.
	void Answer(Action<string, object> completionHandler)
	{
		if (completionHandler == null) {
			return;
		}
		if (FacebookAndroid.testLoginSucceeds) {
			Dictionary<string, object> result = new Dictionary<string, object>();
			result["id"] = "post_1";
			completionHandler(null, result);
		} else {
			completionHandler("no valid Facebook session", null);
		}
	}
}

public static class ResultLogger
{
	public static void logObject(object result)
	{
		UnityEngine.Debug.Log("ResultLogger: " + PluginCalls.Describe(result));
	}
}
