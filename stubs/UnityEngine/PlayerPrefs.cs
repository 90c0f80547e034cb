// Stand-in for Unity's PlayerPrefs: the keys are kept in a text file (one "type key value" line
// each, with tabs, newlines and backslashes escaped) so that they survive a new process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Keys load from the file on first use, and each Set, DeleteKey and DeleteAll rewrites the
	/// whole file at once; Unity instead keeps such changes in memory and writes them to disk on
	/// Save or when the application quits.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly object s_lock = new object();
		static string s_path = Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");
		// Values as stored: "s", "i" or "f" and the text.
		static Dictionary<string, KeyValuePair<string, string>> s_values;

		// Stand-in control: the file the keys are kept in; setting it reloads from that file.
		public static string path
		{
			get { return s_path; }
			set
			{
				lock (s_lock)
				{
					s_path = value;
					s_values = null;
				}
			}
		}

		public static bool HasKey(string key)
		{
			lock (s_lock) return Values().ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			lock (s_lock)
			{
				Values().Remove(key);
				Write();
			}
		}

		public static void DeleteAll()
		{
			lock (s_lock)
			{
				Values().Clear();
				Write();
			}
		}

		public static void Save()
		{
			lock (s_lock) Write();
		}

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue)
		{
			string v;
			return TryGet(key, "s", out v) ? v : defaultValue;
		}

		public static void SetString(string key, string value) { Set(key, "s", value ?? ""); }

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			string v;
			int i;
			return TryGet(key, "i", out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, "i", value.ToString(CultureInfo.InvariantCulture)); }

		public static float GetFloat(string key) { return GetFloat(key, 0f); }

		public static float GetFloat(string key, float defaultValue)
		{
			string v;
			float f;
			return TryGet(key, "f", out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : defaultValue;
		}

		public static void SetFloat(string key, float value) { Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture)); }

		// A key of another type reads as missing, as in Unity.
		static bool TryGet(string key, string type, out string value)
		{
			lock (s_lock)
			{
				KeyValuePair<string, string> v;
				if (key != null && Values().TryGetValue(key, out v) && v.Key == type)
				{
					value = v.Value;
					return true;
				}
				value = null;
				return false;
			}
		}

		static void Set(string key, string type, string value)
		{
			lock (s_lock)
			{
				Values()[key] = new KeyValuePair<string, string>(type, value);
				Write();
			}
		}

		static Dictionary<string, KeyValuePair<string, string>> Values()
		{
			if (s_values != null) return s_values;
			s_values = new Dictionary<string, KeyValuePair<string, string>>();
			if (!File.Exists(s_path)) return s_values;
			foreach (string line in File.ReadAllLines(s_path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				s_values[Unescape(parts[1])] = new KeyValuePair<string, string>(parts[0], Unescape(parts[2]));
			}
			return s_values;
		}

		static void Write()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, KeyValuePair<string, string>> kv in Values())
				sb.Append(kv.Value.Key).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
			string dir = Path.GetDirectoryName(Path.GetFullPath(s_path));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(s_path, sb.ToString());
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'r' ? '\r' : n == 'n' ? '\n' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
