// Stand-in for Unity's platform types: Screen, ScreenOrientation, SleepTimeout, SystemInfo,
// RuntimePlatform, iPhoneSettings and iPhoneNetworkReachability, as a landscape Android device.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum ScreenOrientation
	{
		Unknown = 0,
		LandscapeLeft = 3
	}

	public static class Screen
	{
		public static int width { get { return 1024; } }

		public static int height { get { return 768; } }

		public static ScreenOrientation orientation { get; set; }

		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		static string s_id;

		// The same on every run on this machine.
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_id == null)
				{
					byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes("device:" + Environment.MachineName));
					s_id = Convert.ToHexString(hash).ToLowerInvariant();
				}
				return s_id;
			}
		}
	}

	public enum RuntimePlatform
	{
		Android = 11
	}

	public enum iPhoneNetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaWiFiNetwork = 2
	}

	public static class iPhoneSettings
	{
		// Stand-in control: settable, so that a test can take the device off line.
		public static iPhoneNetworkReachability internetReachability { get; set; } = iPhoneNetworkReachability.ReachableViaWiFiNetwork;
	}
}
