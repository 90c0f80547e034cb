// Stand-in for the AdColony video-ad plugin (AdColony, AdColonyManager): no ad
// is available, so IsVideoAvailable is false and ShowVideoAd shows nothing.
// Every call of the family is recorded in AdColony.calls and logged
// (AdColonyManager's as "AdColonyManager.Init").
// testVideoAvailable (test code alone sets this): IsVideoAvailable is true and
// ShowVideoAd calls OnVideoStarted, then OnVideoFinished. AdColonyManager's
// instance is made on demand on a new GameObject.
using System.Collections.Generic;
using UnityEngine;

public static class AdColony
{
	public delegate void VideoStartedDelegate();
	public delegate void VideoFinishedDelegate();

	public static List<string> calls = new List<string>();
	public static bool testVideoAvailable;

	public static VideoStartedDelegate OnVideoStarted;
	public static VideoFinishedDelegate OnVideoFinished;

	public static bool IsVideoAvailable(string zoneId)
	{
		PluginCalls.Record(calls, "AdColony", "IsVideoAvailable", zoneId);
		return testVideoAvailable;
	}

	public static void ShowVideoAd(string zoneId)
	{
		PluginCalls.Record(calls, "AdColony", "ShowVideoAd", zoneId);
		if (!testVideoAvailable) {
			return;
		}
		if (OnVideoStarted != null) {
			OnVideoStarted();
		}
		if (OnVideoFinished != null) {
			OnVideoFinished();
		}
	}

	public static void Reset()
	{
		calls.Clear();
		testVideoAvailable = false;
		OnVideoStarted = null;
		OnVideoFinished = null;
		AdColonyManager.ClearInstance();
	}
}

public class AdColonyManager : MonoBehaviour
{
	static AdColonyManager _instance;

	public static AdColonyManager instance
	{
		get {
			if (_instance == null) {
				_instance = new GameObject("AdColonyManager").AddComponent<AdColonyManager>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
	}

	public void Init()
	{
		PluginCalls.Record(AdColony.calls, "AdColony", "AdColonyManager.Init");
	}

	internal static void ClearInstance()
	{
		_instance = null;
	}
}
