// Stand-in for the SponsorPay offer-wall plugin (SponsorPayPluginMonoBehaviour
// and the SDK's demo behaviour SponsorPaySDKDemo that the game drives): no offer
// wall is shown and no currency comes back; every call of the family is
// recorded in SponsorPaySDKDemo.calls and logged (the plugin behaviour's as
// "SponsorPayPluginMonoBehaviour.Init"). SponsorPaySDKDemo's instance is made
// on demand on a new GameObject.
using System.Collections.Generic;
using UnityEngine;

public class SponsorPayPluginMonoBehaviour : MonoBehaviour
{
	public static void Init()
	{
		PluginCalls.Record(SponsorPaySDKDemo.calls, "SponsorPay", "SponsorPayPluginMonoBehaviour.Init");
	}
}

public class SponsorPaySDKDemo : MonoBehaviour
{
	public static List<string> calls = new List<string>();

	static SponsorPaySDKDemo _instance;

	public static SponsorPaySDKDemo instance
	{
		get {
			if (_instance == null) {
				_instance = new GameObject("SponsorPaySDKDemo").AddComponent<SponsorPaySDKDemo>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
	}

	public void StartToInit()
	{
		PluginCalls.Record(calls, "SponsorPaySDKDemo", "StartToInit");
	}

	public void launchOfferWallNow()
	{
		PluginCalls.Record(calls, "SponsorPaySDKDemo", "launchOfferWallNow");
	}

	public static void Reset()
	{
		calls.Clear();
		_instance = null;
	}
}
