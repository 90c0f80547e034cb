/*
 * Runs the lab screen's info panel. It shows the selected item's title and description, compares
 * the total price of the active lab items with the user's crystals, and shows either Apply or Skip
 * depending on whether any item is active. Start stores the static instance that ShowItem and
 * HideTooltip use, so HideTooltip does nothing before Start has run. The shown flag is static and
 * read through itemShown, and every show or hide rebuilds the texts from it.
 */
using UnityEngine;

public class LevelLabItemInfo : MonoBehaviour {
	
	public static LevelLabItemInfo instance = null;

	public LevelLabItemBS target = null;
	public UILabel tooltippTF;
	public UILabel tooltipTitleTF;
	public UILabel totalPriceLabel;
	public UILabel userCrystalsLabel;

	private static bool shown = false;
	
	public GameObject _applyBtn;
	public GameObject applyBtn{
		get {
			if (_applyBtn == null) {
				_applyBtn = Util.GetChildByNameHierarchy(transform, "BottomRightAnchor.ApplyBtn");
			}
			
			return _applyBtn;
		}
	}
	
	public GameObject _skipBtn;
	public GameObject skipBtn{
		get{
			if(_skipBtn == null) {
				_skipBtn = Util.GetChildByNameHierarchy(transform, "BottomRightAnchor.SkipBtn");
			}
			
			return _skipBtn;
		}
	}
	
	public GameObject _bankBtn;
	private GameObject bankBtn{
		get {
			if( _bankBtn == null ) {
				_bankBtn = Util.GetChildByNameRecursively(transform, "BottomLeftAnchor.BankBtn");
			}
			
			return _bankBtn;
		}
	}
	
	public GameObject _freeBuyBtn;
	private GameObject freeBuyBtn{
		get{
			if(_freeBuyBtn == null){
				_freeBuyBtn = Util.GetChildByNameRecursively(transform, "BottomLeftAnchor.FreeBtn");
			}
			
			return _freeBuyBtn;	
		}
	}
	
	
	void Start()
	{
		instance = this;

		HideTooltip();
		
		initButtonsAndTexts();
		initCrystalInfo();
	}

	/// <summary>
	/// Dispatches on the clicked object's name and plays the click sound. Any name other than the
	/// two handled is ignored.
	/// </summary>
	void ButtonClick(GameObject button){
		switch(button.name){
			case "FreeBtn" :
				SoundManager.Play( SoundManager.PRESS_BUTTON, SoundManager.click_distance, false, SoundManager.click_sound, null );
				WindowManager.ShowWindow("FreeRewardWindow", true);
				break;
			
			case "BankBtn" :	
				SoundManager.Play( SoundManager.PRESS_BUTTON, SoundManager.click_distance, false, SoundManager.click_sound, null );
				WindowManager.ShowWindow("BankWindow", true);
				break;
		}
	}
	
	public void initCrystalInfo(){
		int total = UserDataStorage.TotalActiveLabItemsPrice;
		bool hasEnough = total <= UserDataStorage.crystals;
		
		// The crystal label turns red when the total exceeds the balance, for example a price of
		// 30 against 20 crystals. The price label is hidden when the total is 0.
		userCrystalsLabel.color =  hasEnough ? Color.white : Color.red;
		totalPriceLabel.text = total.ToString();
		totalPriceLabel.gameObject.active = total > 0;
		userCrystalsLabel.text = UserDataStorage.crystals.ToString();
		
		setApplyBtn();
	}
	
	private void setApplyBtn()
	{
		bool hasItems = UserDataStorage.TotalActiveLabItemsPrice > 0;
		
		// Exactly one of Apply or Skip is visible: Apply when the active items cost more than 0,
		// Skip otherwise.
		applyBtn.SetActiveRecursively(hasItems);
		skipBtn.SetActiveRecursively(!hasItems);
	}
	
	public void OnEnable(){
		setApplyBtn();
	}

	public void initButtonsAndTexts ()
	{	
		string title = string.Empty, desc = string.Empty;
		// Text is shown when an item is selected or when no item is active. With items active and
		// nothing selected, both labels are cleared.
		bool showInfo = itemShown || !(UserDataStorage.TotalActiveLabItemsPrice > 0 );
		if( showInfo ){
			if (itemShown) {

				title = LabData.GetSkillTitle(target._id);
				// With no active items, the generic lab text replaces the item description even
				// when an item is selected. %rep% is then replaced with the value for the target's
				// current level.
				desc = UserDataStorage.TotalActiveLabItemsPrice <= 0 ? Localization.instance.Get("#level_lab_info") : Localization.instance.Get(LabData.GetKey(target._id, "desc"));
				
				float value = LabData.GetValueById(target._id, target.level);	
				desc = desc.Replace("%rep%", value.ToString());
			}
			else {
				desc = UserDataStorage.TotalActiveLabItemsPrice <= 0 ? Localization.instance.Get("#level_lab_info") : string.Empty;
			}

		}
		tooltipTitleTF.text = title;
		tooltippTF.text = desc;
		
	}
	

	public static void ShowItem( LevelLabItemBS script ){
		instance.ShowToolTip(script);
	}
	
	public void ShowToolTip( LevelLabItemBS data_) {
		target = data_;
		shown = true;
		initButtonsAndTexts();
	}
	
	public static void HideTooltip(){
		if (instance == null) return;
		shown = false;
		instance.initButtonsAndTexts();

		
	}
	
	public static bool itemShown{
		get{ return shown; }
	}
}
