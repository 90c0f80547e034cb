/*
 * The daily-bonus button of the map's HUD. SetActive shows or hides it; showing it (the map was
 * entered) lets NotifyController count the visit, and on the first visit of a new day the daily
 * bonus (UserDataStorage.GetDailyBonus, in crystals) is added and the daily window shows it. A
 * later visit the same day gives nothing. Until a DailyWindow can be shown the day's bonus waits.
 */
using UnityEngine;

public class DailyButtonScript : MonoBehaviour
{
	private static DailyButtonScript _instance;

	void Awake()
	{
		_instance = this;
	}

	public static void SetActive(bool active)
	{
		if (_instance != null)
		{
			_instance.gameObject.SetActiveRecursively(active);
		}
		if (active)
		{
			GiveDailyBonus();
		}
	}

	static void GiveDailyBonus()
	{
		// Sets hasBonus once a day has passed since the last visit.
		NotifyController.Init();
		if (!NotifyController.hasBonus)
		{
			return;
		}
		// The window needs its manager.
		if (WindowManager.GetInstance() == null || WindowManager.GetWindow("DailyWindow") == null)
		{
			return;
		}
		NotifyController.hasBonus = false;
		UserDataStorage.crystals += UserDataStorage.GetDailyBonus();
		DailyWindowScript.ShowDailyBonus();
	}
}
