/*
 * A reusable message window for bonuses. Static methods fill its bonus, text and title labels for
 * the daily, sponsor, Flurry and all-modes-completed cases, then ask WindowManager to show
 * "DailyWindow" if it is not already shown. Only ShowAllModesCompletedBonus credits currency
 * itself; the others only display an amount. The close and free buttons both just hide the window.
 */
using UnityEngine;
using System;

public class DailyWindowScript : BaseWindowScript 
{
	
	/// <summary>
	/// Static cache of the window found through WindowManager; while not found it stays null and
	/// the lookup is retried.
	/// </summary>
	private static DailyWindowScript _window;
	private static DailyWindowScript window{
		get{
			if(_window == null){
				_window = WindowManager.GetWindow("DailyWindow") as DailyWindowScript;
			}
			return _window;
		}
	}
	// Use this for initialization
	void Start ()
	{
		// Init runs before buttons are registered and leaves the window hidden and inactive until
		// a Show call.
		Init();
		
		// Setting a function to the "close" button
		AddFuncToButton(Util.GetChildByName(transform, "BtnClose"), 
						new BaseWindowScript.ButtonClickDelegate(OnCloseBtnClicked));
		// Setting function to the "Free" button
		AddFuncToButton(Util.GetChildByName(transform, "FreeBtn"),
						new BaseWindowScript.ButtonClickDelegate(OnFreeBtnClicked));
		
	}
	
	public override void Show()
	{
		base.Show();
	}
	
	/// <summary>
	/// The free button only hides the window; no reward is granted here.
	/// </summary>
	private void OnFreeBtnClicked()
	{
		Hide();
	}

	public static void ShowDailyBonus()
	{
		((UILabel)window.transform.FindChild("bonusTF").GetComponent("UILabel")).text = "+" + UserDataStorage.GetDailyBonus().ToString();
		((UILabel)window.transform.FindChild("textTF").GetComponent("UILabel")).text = Localization.instance.Get("#DailyBonusMessage");
		((UILabel)window.transform.FindChild("titleTF").GetComponent("UILabel")).text = Localization.instance.Get("#DailyBonusTitle");
		
		if(!window.isShown){
			WindowManager.ShowWindow("DailyWindow", true);
		}
	}
	
	public static void ShowSponsorBonus(int reward)
	{
		((UILabel)window.transform.FindChild("bonusTF").GetComponent("UILabel")).text = "+" + reward.ToString();
		((UILabel)window.transform.FindChild("textTF").GetComponent("UILabel")).text = Localization.instance.Get("#SponsorWindowDescr");
		((UILabel)window.transform.FindChild("titleTF").GetComponent("UILabel")).text = Localization.instance.Get("#SponsorWindowTitle");
		
		if(!window.isShown){
			// The sponsor variant passes false as the second argument, where the other methods
			// pass true.
			WindowManager.ShowWindow("DailyWindow", false);
		}
	}
	
	public static void ShowFlurryBonus(int reward)
	{
		((UILabel)window.transform.FindChild("bonusTF").GetComponent("UILabel")).text = "+" + reward.ToString();
		((UILabel)window.transform.FindChild("textTF").GetComponent("UILabel")).text = Localization.instance.Get("#FlurryBonusDescr");
		((UILabel)window.transform.FindChild("titleTF").GetComponent("UILabel")).text = Localization.instance.Get("#FlurryBonusTitle");
		
		if(!window.isShown){
			WindowManager.ShowWindow("DailyWindow", true);
		}
	}
	
	public static void ShowAllModesCompletedBonus(int level){
		// The reward is twice the default crystal count and is credited before it is shown. For
		// example, 15 gives 30 crystals.
		int reward = RewardLevelData.GetDefaultCrystalCount(level, Level.LevelMode.DEFAULT) * 2;
		UserDataStorage.crystals += reward;
		((UILabel)window.transform.FindChild("bonusTF").GetComponent("UILabel")).text = "+" + reward.ToString();
		string description = Localization.instance.Get("#LevelMasteredDescr");
		// The "%lev_name%" placeholder becomes the localized level name. For example, level 3 uses
		// key "#name_level_3".
		description = description.Replace("%lev_name%", Localization.instance.Get("#name_level_" + level));
		((UILabel)window.transform.FindChild("textTF").GetComponent("UILabel")).text = description;
		((UILabel)window.transform.FindChild("titleTF").GetComponent("UILabel")).text = Localization.instance.Get("#LevelMasteredTitle");
		
		if(!window.isShown){
			WindowManager.ShowWindow("DailyWindow", true);
		}

	}
}
