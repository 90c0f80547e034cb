// Stand-in for Unity's Application and AsyncOperation: level loads end the current scene's objects
// (scenes themselves are not built, so the new one starts empty); quitting sends OnApplicationQuit
// to every live script once (until CancelQuit) and is recorded; opening a URL is only recorded.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		// Stand-in controls: set by Quit; every URL given to OpenURL.
		public static bool isQuitting;
		public static List<string> openedURLs = new List<string>();

		public static string loadedLevelName { get; private set; } = "";

		public static bool isLoadingLevel { get; private set; }

		// The folder that holds the Resources folder.
		public static string dataPath
		{
			get { return Path.GetDirectoryName(Path.GetFullPath(Resources.root).TrimEnd('/', '\\')); }
		}

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		// Takes effect at the end of the frame (at once when called between steps).
		public static void LoadLevel(string name)
		{
			Debug.Log("Application.LoadLevel: " + name);
			isLoadingLevel = true;
			Engine.RequestLevel(name, null);
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			Debug.Log("Application.LoadLevelAsync: " + name);
			AsyncOperation op = new AsyncOperation();
			isLoadingLevel = true;
			Engine.RequestLevel(name, op);
			return op;
		}

		internal static void LevelLoaded(string name)
		{
			loadedLevelName = name;
			isLoadingLevel = false;
		}

		public static void OpenURL(string url)
		{
			openedURLs.Add(url);
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			if (isQuitting) return;
			isQuitting = true;
			Engine.CallAll("OnApplicationQuit");
		}

		public static void CancelQuit()
		{
			isQuitting = false;
			Debug.Log("Application.CancelQuit");
		}

		internal static void Clear()
		{
			isQuitting = false;
			openedURLs.Clear();
			loadedLevelName = "";
			isLoadingLevel = false;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
