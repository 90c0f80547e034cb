// Stand-in for Unity's Resources and TextAsset: text files under the Resources folder load as
// TextAssets, blank art placeholders as blank assets of their type; a test or the host may put
// an object (a prefab) at a path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset() : this("") { }

		public TextAsset(string text) { this.text = text ?? ""; }

		public string text { get; private set; }

		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static string s_root = Path.Combine(AppContext.BaseDirectory, "Resources");

		// Stand-in control: the folder of the data files.
		public static string root
		{
			get { return s_root; }
			set
			{
				s_root = value;
				s_loaded.Clear();
			}
		}

		static Dictionary<string, Object> s_put = new Dictionary<string, Object>();
		static Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

		static readonly string[] s_text = { ".xml", ".txt", ".html", ".json" };
		static readonly string[] s_audio = { ".ogg", ".wav", ".mp3" };

		// Stand-in control: Load(path) returns obj. A GameObject put here becomes a prefab: it
		// leaves the scene (no life cycle, not found, kept by level loads) and serves Instantiate.
		public static void Put(string path, Object obj)
		{
			s_put[path] = obj;
			GameObject go = obj as GameObject;
			if ((object)go != null && !go.m_isPrefab && (object)go.transform.parent == null)
			{
				go.m_isPrefab = true;
				Engine.RefreshActive(go);
			}
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		// Null when there is nothing of that type at the path.
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Object obj;
			if (!s_put.TryGetValue(path, out obj) && !s_loaded.TryGetValue(path, out obj))
			{
				obj = LoadFile(path);
				if ((object)obj != null) s_loaded[path] = obj;
			}
			if ((object)obj == null || obj.m_destroyed) return null;
			return systemTypeInstance == null || systemTypeInstance.IsInstanceOfType(obj) ? obj : null;
		}

		static Object LoadFile(string path)
		{
			string file = FindFile(path, s_text);
			if (file != null) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
			Object asset = null;
			if (FindFile(path, s_audio) != null) asset = new AudioClip();
			else if (FindFile(path, new[] { ".mat" }) != null) asset = new Material();
			else if (FindFile(path, new[] { ".png" }) != null) asset = new Texture2D(1, 1);
			if ((object)asset != null) asset.name = Path.GetFileName(path);
			return asset;
		}

		// The file at root/path with one of the extensions; a case-insensitive match when there is
		// no exact one.
		static string FindFile(string path, string[] extensions)
		{
			foreach (string ext in extensions)
			{
				string exact = Path.Combine(root, path + ext);
				if (File.Exists(exact)) return exact;
			}
			string dir = root;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length - 1; i++)
			{
				if (!Directory.Exists(dir)) return null;
				string next = null;
				foreach (string d in Directory.GetDirectories(dir))
					if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) next = d;
				if (next == null) return null;
				dir = next;
			}
			if (!Directory.Exists(dir)) return null;
			string last = parts[parts.Length - 1];
			foreach (string ext in extensions)
				foreach (string f in Directory.GetFiles(dir))
					if (string.Equals(Path.GetFileName(f), last + ext, StringComparison.OrdinalIgnoreCase)) return f;
			return null;
		}

		internal static void Clear()
		{
			s_put.Clear();
			s_loaded.Clear();
		}
	}
}
