// Stand-in support shared by the platform plugin stand-ins (no plugin of its own):
// PluginsReset.All() clears every service family's records, test switches and
// event subscribers; PluginCalls records and logs what a service was asked and
// runs an answer on the next frame (Engine.OnFrame) when the game subscribes
// to the answer's event only after making the call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Text;
using UnityEngine;

public static class PluginsReset
{
	// Tests call this between runs.
	public static void All()
	{
		PluginCalls.ClearPending();
		FlurryAndroid.Reset();
		TapjoyAndroid.Reset();
		EtceteraAndroid.Reset();
		FacebookAndroid.Reset();
		TwitterAndroid.Reset();
		IABAndroid.Reset();
		AmazonIAP.Reset();
		TequilaController.Reset();
		AdColony.Reset();
		SponsorPaySDKDemo.Reset();
	}
}

internal static class PluginCalls
{
	static List<Action> pending = new List<Action>();

	// Adds "method arg1 | arg2 ..." to calls and logs it under the service's name.
	public static void Record(List<string> calls, string service, string method, params object[] args)
	{
		string entry = method;
		if (args != null && args.Length > 0) {
			string[] parts = new string[args.Length];
			for (int i = 0; i < args.Length; i++) {
				parts[i] = Describe(args[i]);
			}
			entry += " " + string.Join(" | ", parts);
		}
		calls.Add(entry);
		Debug.Log(service + ": " + entry);
	}

	public static string Describe(object value)
	{
		if (value == null) {
			return "null";
		}
		if (value is string) {
			return (string)value;
		}
		if (value is byte[]) {
			return "<" + ((byte[])value).Length + " bytes>";
		}
		if (value is IDictionary) {
			StringBuilder sb = new StringBuilder("{");
			bool first = true;
			foreach (DictionaryEntry e in (IDictionary)value) {
				if (!first) {
					sb.Append(", ");
				}
				first = false;
				sb.Append(Describe(e.Key)).Append('=').Append(Describe(e.Value));
			}
			return sb.Append('}').ToString();
		}
		if (value is IEnumerable) {
			List<string> items = new List<string>();
			foreach (object o in (IEnumerable)value) {
				items.Add(Describe(o));
			}
			return string.Join(",", items.ToArray());
		}
		return value.ToString();
	}

	// Runs the answer once, on the next Engine.OnFrame.
	public static void NextFrame(Action answer)
	{
		pending.Add(answer);
		Engine.OnFrame -= Tick;
		Engine.OnFrame += Tick;
	}

	public static void ClearPending()
	{
		pending.Clear();
		Engine.OnFrame -= Tick;
	}

	static void Tick()
	{
		Engine.OnFrame -= Tick;
		List<Action> now = pending;
		pending = new List<Action>();
		// Every answer runs; the first failure is passed on to the engine afterwards.
		ExceptionDispatchInfo failure = null;
		foreach (Action a in now) {
			try {
				a();
			} catch (Exception e) {
				if (failure == null) {
					failure = ExceptionDispatchInfo.Capture(e);
				}
			}
		}
		if (failure != null) {
			failure.Throw();
		}
	}
}
