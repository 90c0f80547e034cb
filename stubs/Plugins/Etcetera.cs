// Stand-in for the Etcetera plugin (EtceteraAndroid, EtceteraAndroidManager):
// native alerts, progress dialogs, web views, the e-mail composer and the
// rate-app prompt. Nothing is shown: each call is recorded in
// EtceteraAndroid.calls and logged. An alert waits for a button: lastAlert
// keeps the last one shown, and PressAlertButton(text), which test code alone
// calls, raises alertButtonClickedEvent with that button's text.
using System;
using System.Collections.Generic;

public static class EtceteraAndroid
{
	// One alert as the game asked for it (negativeButton null when there is none).
	public class Alert
	{
		public string title;
		public string message;
		public string positiveButton;
		public string negativeButton;
	}

	public static List<string> calls = new List<string>();
	public static Alert lastAlert;

	public static void askForReview(int launchesUntilPrompt, int hoursUntilFirstPrompt, int hoursBetweenPrompts, string title, string message, string packageName, bool isAmazonAppStore)
	{
		PluginCalls.Record(calls, "EtceteraAndroid", "askForReview", launchesUntilPrompt, hoursUntilFirstPrompt, hoursBetweenPrompts, title, message, packageName, isAmazonAppStore);
	}

	public static void askForReviewNow(string title, string message, string packageName, bool isAmazonAppStore)
	{
		PluginCalls.Record(calls, "EtceteraAndroid", "askForReviewNow", title, message, packageName, isAmazonAppStore);
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		PluginCalls.Record(calls, "EtceteraAndroid", "showAlert", title, message, positiveButton, negativeButton);
		lastAlert = new Alert { title = title, message = message, positiveButton = positiveButton, negativeButton = negativeButton };
	}

	public static void showAlert(string title, string message, string positiveButton)
	{
		PluginCalls.Record(calls, "EtceteraAndroid", "showAlert", title, message, positiveButton);
		lastAlert = new Alert { title = title, message = message, positiveButton = positiveButton };
	}

	public static void showProgressDialog(string title, string message)
	{
		PluginCalls.Record(calls, "EtceteraAndroid", "showProgressDialog", title, message);
	}

	public static void hideProgressDialog()
	{
		PluginCalls.Record(calls, "EtceteraAndroid", "hideProgressDialog");
	}

	public static void showWebView(string url)
	{
		PluginCalls.Record(calls, "EtceteraAndroid", "showWebView", url);
	}

	public static void showEmailComposer(string toAddress, string subject, string text, bool isHTML)
	{
		PluginCalls.Record(calls, "EtceteraAndroid", "showEmailComposer", toAddress, subject, text, isHTML);
	}

	// Test control: the user presses the alert button with this text.
	public static void PressAlertButton(string buttonText)
	{
		UnityEngine.Debug.Log("EtceteraAndroid: alert button pressed: " + buttonText);
		EtceteraAndroidManager.RaiseAlertButtonClicked(buttonText);
	}

	public static void Reset()
	{
		calls.Clear();
		lastAlert = null;
		EtceteraAndroidManager.ClearEvents();
	}
}

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;

	internal static void RaiseAlertButtonClicked(string buttonText)
	{
		if (alertButtonClickedEvent != null) {
			alertButtonClickedEvent(buttonText);
		}
	}

	internal static void ClearEvents()
	{
		alertButtonClickedEvent = null;
	}
}
