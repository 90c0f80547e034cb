// Stand-in for the Flurry analytics plugin (FlurryAndroid): nothing is sent;
// each call is recorded in FlurryAndroid.calls and logged, and sessionStarted
// follows onStartSession/onEndSession.
using System.Collections.Generic;

/// <summary>
/// Reset empties calls and sets sessionStarted and useTestAds back to false; a logEvent's
/// parameters are recorded as one {key=value, ...} entry.
/// </summary>
public static class FlurryAndroid
{
	public static List<string> calls = new List<string>();
	public static bool sessionStarted;
	public static bool useTestAds = false;

	public static void onStartSession(string apiKey, bool initializeAds, bool enableTestAds)
	{
		PluginCalls.Record(calls, "FlurryAndroid", "onStartSession", apiKey, initializeAds, enableTestAds);
		sessionStarted = true;
	}

	public static void onEndSession()
	{
		PluginCalls.Record(calls, "FlurryAndroid", "onEndSession");
		sessionStarted = false;
	}

	public static void logEvent(string eventName)
	{
		PluginCalls.Record(calls, "FlurryAndroid", "logEvent", eventName);
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		PluginCalls.Record(calls, "FlurryAndroid", "logEvent", eventName, parameters, isTimed);
	}

	public static void setLogEnabled(bool enable)
	{
		PluginCalls.Record(calls, "FlurryAndroid", "setLogEnabled", enable);
	}

	public static void Reset()
	{
		calls.Clear();
		sessionStarted = false;
		useTestAds = false;
	}
}
