/*
 * Fills the popup list with the names of Localization's language assets and selects the current
 * language. Start then registers this object by method name, so choosing an item calls
 * OnLanguageSelection, which switches the language; renaming that method would break the link.
 */
using UnityEngine;

/// <summary>
/// This is a quick script that can be attached to the popup list in order to populate it with all the
/// available languages, as well as update the current language based on the UIPopupList's value.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Language Selection")]
[RequireComponent(typeof(UIPopupList))]
public class LanguageSelection : MonoBehaviour
{
	UIPopupList mList;

	void Start ()
	{
		mList = GetComponent<UIPopupList>();
		UpdateList();
		mList.eventReceiver = gameObject;
		mList.functionName = "OnLanguageSelection";
	}

	void UpdateList ()
	{
		// The list is left unchanged when Localization or its languages are not ready yet.
		if (Localization.instance != null && Localization.instance.languages != null)
		{
			mList.items.Clear();

			for (int i = 0, imax = Localization.instance.languages.Length; i < imax; ++i)
			{
				TextAsset asset = Localization.instance.languages[i];

				// Null language slots are skipped, so popup items need not match the indices in
				// languages.
				if (asset != null)
				{
					mList.items.Add(asset.name);
				}
			}

			mList.selection = Localization.instance.currentLanguage;
		}
	}

	void OnLanguageSelection (string language)
	{
		if (Localization.instance != null)
		{
			Localization.instance.currentLanguage = language;
		}
	}
}
