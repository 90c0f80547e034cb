// Shared set-up of the tests: each test starts on a fresh scene, a fresh PlayerPrefs file and the
// game's static state as it was before any test ran; the static state is shared in the process,
// so the tests run one at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
	readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");

	protected GameTest()
	{
		// The data files are read alike in any culture, but the game shows numbers in the current
		// one (a bank price "$0.99"): the tests expect the invariant culture's.
		System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
		Engine.Reset();
		StaticState.Restore();
		PlayerPrefs.path = prefsFile;
	}

	public void Dispose()
	{
		Engine.Reset();
		File.Delete(prefsFile);
	}

	/// <summary>
	/// The object at a path such as "UI/centerUI/Fade", made with its parents where missing.
	/// </summary>
	protected static GameObject Make(string path)
	{
		Transform parent = null;
		foreach (string name in path.Split('/'))
		{
			Transform found = null;
			if (parent != null) found = parent.Find(name);
			else
			{
				foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
					if (t.parent == null && t.name == name) found = t;
			}
			if (found == null)
			{
				found = new GameObject(name).transform;
				found.parent = parent;
			}
			parent = found;
		}
		return parent.gameObject;
	}

	/// <summary>
	/// A component of type T on the object at the path, added where missing.
	/// </summary>
	protected static T Add<T>(string path) where T : Component
	{
		GameObject go = Make(path);
		return go.GetComponent<T>() ?? go.AddComponent<T>();
	}

	protected static void Click(GameObject go)
	{
		go.SendMessage("OnClick");
	}

	protected static void Frames(int count)
	{
		Engine.Step(count);
	}

	protected static void Seconds(float seconds)
	{
		Engine.StepSeconds(seconds);
	}

	/// <summary>
	/// The player's press where the camera shows one point and release where it shows another: the
	/// left button held over a frame step at each.
	/// </summary>
	protected static void Drag(Camera cam, Vector3 from, Vector3 to)
	{
		Input.mousePosition = cam.WorldToScreenPoint(from);
		Input.SetMouseButton(0, true);
		Frames(1);
		Input.mousePosition = cam.WorldToScreenPoint(to);
		Frames(1);
		Input.SetMouseButton(0, false);
		Frames(1);
	}

	/// <summary>
	/// The loaded scene's name after its first underscore: "locations", "level_31".
	/// </summary>
	protected static string Scene()
	{
		string name = Application.loadedLevelName;
		return name.Substring(name.IndexOf('_') + 1);
	}

	/// <summary>
	/// The map scene, requested as the pause window's map button does.
	/// </summary>
	protected static void ToMap()
	{
		Add<PauseWindowScript>("PauseWindow").SendMessage("OnMenuBtnClicked");
	}

	/// <summary>
	/// Makes a test prefab: an object kept out of the scene that Resources.Load gives back under
	/// the path.
	/// </summary>
	protected static GameObject Prefab(string resourcePath, string name)
	{
		GameObject go = new GameObject(name);
		Resources.Put(resourcePath, go);
		return go;
	}
}

/// <summary>
/// Keeps the static fields of the game's classes (all but the engine stand-in's) as they are
/// before the first test and puts them back before each test.
/// </summary>
static class StaticState
{
	static List<Tuple<FieldInfo, object>> saved;

	public static void Restore()
	{
		if (saved == null) Save();
		foreach (Tuple<FieldInfo, object> f in saved)
			f.Item1.SetValue(null, Copy(f.Item2));
	}

	static void Save()
	{
		saved = new List<Tuple<FieldInfo, object>>();
		Assembly game = typeof(UserDataStorage).Assembly;
		foreach (Type type in game.GetTypes())
		{
			if (type.Namespace == "UnityEngine" || type.ContainsGenericParameters) continue;
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
		}
		foreach (Type type in game.GetTypes())
		{
			if (type.Namespace == "UnityEngine" || type.ContainsGenericParameters) continue;
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (f.IsLiteral || f.IsInitOnly) continue;
				saved.Add(Tuple.Create(f, Copy(f.GetValue(null))));
			}
		}
	}

	static object Copy(object value)
	{
		if (value is Array a) return a.Clone();
		if (value is IDictionary d && value.GetType().GetConstructor(Type.EmptyTypes) != null)
		{
			IDictionary c = (IDictionary)Activator.CreateInstance(value.GetType());
			foreach (DictionaryEntry e in d) c.Add(e.Key, e.Value);
			return c;
		}
		if (value is IList l && value.GetType().GetConstructor(Type.EmptyTypes) != null)
		{
			IList c = (IList)Activator.CreateInstance(value.GetType());
			foreach (object o in l) c.Add(o);
			return c;
		}
		return value;
	}
}
