// Stand-in for NGUI 2.x localization and its companions: Localization, UILocalize,
// UILocalizeFonts and UIPopupList. Language files are "key = value" text assets in Resources.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	// Names of the language assets that languages holds by default, as a scene's Localization lists
	// the game's language files.
	public static List<string> languageNames = new List<string> { "English", "Russian" };

	static Localization mInstance;

	TextAsset[] mLanguages;
	string mLanguage;
	Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	// The Localization of the scene; one is made when there is none (or it was destroyed).
	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = Object.FindObjectOfType(typeof(Localization)) as Localization;
				if (mInstance == null)
				{
					GameObject go = new GameObject("Localization");
					Object.DontDestroyOnLoad(go);
					mInstance = go.AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}

	// The language assets; by default those that Resources gives for languageNames.
	public TextAsset[] languages
	{
		get
		{
			if (mLanguages == null)
			{
				List<TextAsset> list = new List<TextAsset>();
				foreach (string n in languageNames)
				{
					TextAsset asset = Resources.Load(n) as TextAsset;
					if (asset != null) list.Add(asset);
				}
				mLanguages = list.ToArray();
			}
			return mLanguages;
		}
		set { mLanguages = value; }
	}

	// The current language; the first read takes the saved choice, else English. Setting it loads
	// that language, saves the choice and tells every root object ("OnLocalize").
	public string currentLanguage
	{
		get
		{
			if (mLanguage == null)
			{
				string saved = PlayerPrefs.GetString("Language", "English");
				if (!Load(saved))
				{
					mLanguage = saved;
					mDictionary.Clear();
				}
			}
			return mLanguage;
		}
		set
		{
			if (string.IsNullOrEmpty(value) || value == mLanguage) return;
			if (!Load(value))
			{
				Debug.LogWarning("Localization: no language file for " + value);
				return;
			}
			PlayerPrefs.SetString("Language", value);
			UIRoot.Broadcast("OnLocalize", this);
		}
	}

	void Awake ()
	{
		if (mInstance == null) mInstance = this;
	}

	void OnDestroy ()
	{
		if (mInstance == this) mInstance = null;
	}

	// The text of key in the current language, or key itself when it has none.
	public string Get (string key)
	{
		// The first read of currentLanguage loads the language.
		if (mLanguage == null && currentLanguage == null) return key;
		string val;
		if (key != null && mDictionary.TryGetValue(key, out val)) return val;
		return key;
	}

	// Reads the named language from languages, else from Resources; false when there is none.
	bool Load (string name)
	{
		TextAsset asset = null;
		TextAsset[] list = languages;
		if (list != null)
		{
			foreach (TextAsset a in list)
			{
				if (a != null && a.name == name) { asset = a; break; }
			}
		}
		if (asset == null) asset = Resources.Load(name) as TextAsset;
		if (asset == null) return false;

		mDictionary = Parse(asset.text);
		mLanguage = name;
		return true;
	}

	// One "key = value" a line (split at the first '='); blank lines and "//" comments skipped;
	// "\n" written in a value becomes a new line.
	static Dictionary<string, string> Parse (string text)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		if (text == null) return dict;
		foreach (string raw in text.Split('\n'))
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("//")) continue;
			int eq = line.IndexOf('=');
			if (eq < 0) continue;
			string key = line.Substring(0, eq).Trim();
			string val = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			if (key.Length > 0) dict[key] = val;
		}
		return dict;
	}
}

// Puts the localized text of key on the label of its object.
public class UILocalize : MonoBehaviour
{
	string mKey = "";
	bool mStarted = false;

	public string key
	{
		get { return mKey; }
		set { mKey = value; Localize(); }
	}

	void Start ()
	{
		mStarted = true;
		// With no key the label's own text is the key.
		if (string.IsNullOrEmpty(mKey))
		{
			UILabel lbl = GetComponent<UILabel>();
			if (lbl != null) mKey = lbl.text;
		}
		Localize();
	}

	void OnLocalize (Localization loc)
	{
		if (mStarted) Localize();
	}

	void Localize ()
	{
		if (string.IsNullOrEmpty(mKey)) return;
		UILabel lbl = GetComponent<UILabel>();
		if (lbl != null) lbl.text = Localization.instance.Get(mKey);
	}
}

// Switches a label's font for the current language; there are no fonts here, so it does nothing.
public class UILocalizeFonts : MonoBehaviour
{
	public void Localize ()
	{
	}

	void OnLocalizeFonts (string param)
	{
		Localize();
	}
}

// A list of choices; changing the selection calls eventReceiver's functionName with it.
public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	public UILabel textLabel;

	string mSelection;

	public string selection
	{
		get { return mSelection; }
		set
		{
			if (mSelection == value) return;
			mSelection = value;
			if (textLabel != null) textLabel.text = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			{
				eventReceiver.SendMessage(functionName, mSelection);
			}
		}
	}
}
