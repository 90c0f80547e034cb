/*
 * Drives the shared tooltip panel and its top-bar buttons on the laboratory and location screens.
 * Start registers this component as the static instance that the static ShowItem and HideTooltip
 * calls go through. ShowToolTip stores the selected shop or lab item as target and sets the static
 * shown flag, and both the show and hide paths rebuild the panel through initButtonsAndTexts.
 * ButtonClick routes clicks by the button's GameObject name; with no item shown, the buy button
 * pays for a laboratory reset instead of a purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemInfo : MonoBehaviour {

	
	public static ItemInfo instance = null;
	private Vector3 prevPos;
	public MonoBehaviour target;
	public Camera renderCamera;
	public GameObject tooltipp;
	public UILabel tooltippTF;
    public UILabel tooltipTitleTF;
    public GameObject tooltippBG;
	public GameObject fade;
    
	public GameObject _bankBtn;
	/// <summary>
	/// Each lazy button property searches under tooltipp on first read and caches the result in its
	/// public field, so a reference already set in that field is used as is.
	/// </summary>
	GameObject bankBtn {
        get{
            if(_bankBtn == null) {
                _bankBtn = Util.GetChildByNameRecursively(tooltipp.transform, "BankBtn");
            }
            return _bankBtn;
        }
    }
	
    public GameObject _freeBuyBtn;
	GameObject freeBuyBtn {
        get{
            if(_freeBuyBtn == null) {
                _freeBuyBtn = Util.GetChildByNameRecursively(tooltipp.transform, "FreeBtn");
            }
            return _freeBuyBtn;
        }
    }
	
    public GameObject _buyBtn;
	GameObject buyBtn {
        get{
            if(_buyBtn == null) {
                _buyBtn = Util.GetChildByNameRecursively(tooltipp.transform, "BuyBtn");
            }
            return _buyBtn;
        }
    }
	
    public GameObject _mapBtn;
	GameObject mapBtn {
        get{
            if(_mapBtn == null) {
                _mapBtn = Util.GetChildByNameRecursively(tooltipp.transform, "MapBtn");
            }
            return _mapBtn;
        }
    }

    public GameObject _premiumAccBtn;
	GameObject premiumAccBtn {
        get{
            if(_premiumAccBtn == null) {
                // These two find their buttons by a path under TopLeftAnchor instead of by a
                // recursive name search.
                _premiumAccBtn = Util.GetChildByNameHierarchy(tooltipp.transform, "TopLeftAnchor/PremiumAccBtn");
            }
            return _premiumAccBtn;
        }
    }

    public GameObject _questionLabBtn;
	GameObject questionLabBtn {
        get{
            if(_questionLabBtn == null) {
                _questionLabBtn = Util.GetChildByNameHierarchy(tooltipp.transform, "TopLeftAnchor/QuestionLabBtn");
            }
            return _questionLabBtn;
        }
    }

    public List<GameObject> interactiveObjects;

    static Color RED_COLOR = new Color(247f / 255f, 63f / 255f, 31f / 255f, 1f);
    public static Color DARK_RED_COLOR = new Color(120f / 255f, 0f / 255f, 0f / 255f, 1f);

    public  UILabel BuyOrUpgLabel;
	
	/// <summary>
	/// Static, so itemShown reflects the last ShowToolTip or HideTooltip call across all instances.
	/// </summary>
	private static bool shown = false;

	// Use this for initialization
	void Start () {
		// Must be set before HideTooltip, which returns early while instance is null. As written,
		// the panel is reset once inside HideTooltip and again by the explicit call below.
		instance = this;
		
		HideTooltip();

        initButtonsAndTexts();

        // Reading each property here forces its lookup, so all six buttons are resolved at
        // startup.
        interactiveObjects = new List<GameObject>(new GameObject[] {
            bankBtn,
            freeBuyBtn,
            buyBtn,
            mapBtn,
            premiumAccBtn,
            questionLabBtn
        });

        AdjustPremiumBtn();

        // AdColony is initialised only when a connection is reported and the manager exists; in
        // every other case a log line is written instead.
        if(ErrorWindowScript.HasInternetConnection()) {
            if(AdColonyManager.instance != null) {
                AdColonyManager.instance.Init();
            }else {
                Debug.Log("AdColonyManager Instance IS NULL");
            }
        }else {
            Debug.Log("NO INTERNET CONNECTION");
        }
	}

    public void AdjustPremiumBtn() {

        // The premium button shows only on the locations scene and only to users who are not
        // premium.
        premiumAccBtn.SetActiveRecursively(SceneManager.curScene == SceneManager.Scene.LOCATIONS && !UserDataStorage.IsPremium);
    }

	void ButtonClick(GameObject button) {
        // Clicks are ignored while any window is queued, so buttons under an open window do
        // nothing.
        if(WindowManager.instance.windowsQueue.Count > 0) {
            return;
        }

		switch(button.name) {
            case "QuestionLabBtn": 
                SoundManager.Play(SoundManager.PRESS_BUTTON, SoundManager.click_distance, false, SoundManager.click_sound);
                (WindowManager.GetWindow("TutorialWindow") as TutorialWindowScript).showTutorWindow("lab", true);
            break;
            case "PremiumAccBtn": 
                SoundManager.Play(SoundManager.PRESS_BUTTON, SoundManager.click_distance, false, SoundManager.click_sound);
                WindowManager.ShowWindow("PremiumAccountWindow" , true);
            break;
            case "BankBtn": 
                SoundManager.Play(SoundManager.PRESS_BUTTON, SoundManager.click_distance, false, SoundManager.click_sound);
                WindowManager.ShowWindow("BankWindow" , true);
				break;
			case "FreeBtn":
				SoundManager.Play(SoundManager.PRESS_BUTTON, SoundManager.click_distance, false, SoundManager.click_sound);
                WindowManager.ShowWindow("FreeRewardWindow" , true);
				break;		
			case "BuyBtn":
				// With an item selected, the buy button buys that item. Without one, it acts as
				// the laboratory reset button whose crystal price initButtonsAndTexts displays.
				if(itemShown) {
                    if(target is LabItemBS) {
                        // The sound and spark play only when the item is buyable and affordable,
                        // but buyLabItem is called either way and applies its own checks.
                        if((target as LabItemBS).canBuyLabItem   &&    (target as LabItemBS).hasEnoughMoney) {

                            SoundManager.Play(SoundManager.ITEM_PURCHASE, 10, false, 0.7f);
                            BaseWindowScript.showSpark(buyBtn, "spark");
                        }

                        (target as LabItemBS).buyLabItem();
                    }
                    if(target is ShopItemScript) {
                        (target as ShopItemScript).buyItem();
                    }
                    
				}else {
                    // Example: with 12 crystals and a reset price of 10 the reset runs and the
                    // laboratory reloads; with 8 crystals the NoMoneyWindow opens instead.
                    if(UserDataStorage.crystals >= UserDataStorage.ResetLabCrystalPrice) {
                        LabItemManager.ResetLabItems();
                        SceneManager.LoadLaboratory();
                        initButtonsAndTexts();
                    }else {
                        WindowManager.ShowWindow("NoMoneyWindow" , true);
                    }
				}
				break;		
			case "MapBtn":
				SoundManager.Play(SoundManager.PRESS_BUTTON, SoundManager.click_distance, false, SoundManager.click_sound);
				// Lab items are deselected before the scene changes.
				LabItemManager.unChooseAllItems();
				SceneManager.LoadLocation(true);
				break;
		}
	}

  
    
    
    
    /// <summary>
    /// Rebuilds button visibility, texts and price colour from the current scene and selection. It
    /// runs on Start, on every show and hide, and after a reset.
    /// </summary>
    public void initButtonsAndTexts() {
		
        int ResetLabCrystalPrice = UserDataStorage.ResetLabCrystalPrice;

        BuyOrUpgLabel.text = Localization.instance.Get("#reset_talents");
        
        buyBtn.transform.FindChild("PriceRightIco").GetComponent<PriceBS>().SetData(UserDataStorage.MoneyType.CRYSTAL , ResetLabCrystalPrice);
        
        // The reset button and its label appear only in the laboratory, and only when the reset
        // price is positive. On the locations scene the block at the end of this method hides the
        // button again.
        bool show_reset_btn = ResetLabCrystalPrice > 0 && SceneManager.curScene == SceneManager.Scene.LABORATORY;
        buyBtn.SetActiveRecursively(show_reset_btn);
        BuyOrUpgLabel.gameObject.SetActiveRecursively(show_reset_btn);

		string hint = string.Empty;
        string hint_descr = string.Empty;
		Color descr_color = new Color(1f, 1f, 1f);
            
            setPriceColor();

        hint_descr = Localization.instance.Get("#lab_hint");
		hint = Localization.instance.Get("#Hint") + ":";
        bankBtn.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text =  Localization.instance.Get("#more_stars");
        freeBuyBtn.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text =  Localization.instance.Get("#free_stars");

        bankBtn.transform.FindChild("Label").gameObject.GetComponent<UILocalizeFonts>().Localize();
        freeBuyBtn.transform.FindChild("Label").gameObject.GetComponent<UILocalizeFonts>().Localize();



		tooltippTF.GetComponent<UILabel>().color = descr_color;
		tooltippTF.GetComponent<UILabel>().text = hint_descr;
		tooltippTF.GetComponent<UILocalizeFonts>().Localize();
        
        tooltipTitleTF.GetComponent<UILabel>().text = hint;
        tooltipTitleTF.GetComponent<UILocalizeFonts>().Localize();


        // The map button is hidden on the locations scene, the premium button shows only there,
        // and the question button shows only in the laboratory.
        bool show_map_btn = SceneManager.curScene != SceneManager.Scene.LOCATIONS;
        bool show_premium_btn = SceneManager.curScene == SceneManager.Scene.LOCATIONS;
        bool show_question_btn = SceneManager.curScene == SceneManager.Scene.LABORATORY;

        mapBtn.SetActiveRecursively(show_map_btn);
        premiumAccBtn.SetActiveRecursively(show_premium_btn && !UserDataStorage.IsPremium);
        questionLabBtn.SetActiveRecursively(show_question_btn);


        // The background and both text labels are switched off on every call, including right
        // after ShowToolTip. The texts set above are therefore filled in, but this method does not
        // display them.
        tooltippBG.active = false;
		tooltippTF.enabled = false;
		tooltipTitleTF.enabled = false;

        if(show_premium_btn) {
            buyBtn.SetActiveRecursively(false);
            tooltippBG.SetActiveRecursively(false);
        }
	}
    /// <summary>
    /// With an item shown, the price is white when the shop or lab target can be afforded and
    /// LabItemBS.RED_COLOR when it cannot. With no item shown, crystals are compared with the reset
    /// price: for example, 5 crystals against a price of 10 gives red.
    /// </summary>
    private void setPriceColor() {

        if(itemShown) {
            bool enough_money_for_buy = ( isShopItemShown && (target as ShopItemScript).hasEnoughMoney )  ||   (isLabItemShown && (target as LabItemBS).hasEnoughMoney);

            Color price_color =  enough_money_for_buy ? new Color(1f, 1f, 1f, 1f) : LabItemBS.RED_COLOR;
            buyBtn.transform.FindChild("PriceRightIco").GetComponent<PriceBS>()._txt.color = price_color;
        }else {
            bool enough_money_for_buy = UserDataStorage.crystals >= UserDataStorage.ResetLabCrystalPrice;
            Color price_color =  enough_money_for_buy ? new Color(1f, 1f, 1f, 1f) : LabItemBS.RED_COLOR;
            buyBtn.transform.FindChild("PriceRightIco").GetComponent<PriceBS>()._txt.color = price_color;
        }
    }
	
	
	/// <summary>
	/// Static entry point for items; it needs Start to have set instance first.
	/// </summary>
	public static void ShowItem(MonoBehaviour script) {
		instance.ShowToolTip(script);
	}

	public void ShowToolTip(MonoBehaviour data_) {
        // The previous shop item is always deselected. A previous lab item is deselected only when
        // a different object is chosen; a data_ that is not a LabItemBS casts to null and so
        // counts as different.
        if(target != null && target is ShopItemScript) {
            (target as ShopItemScript).unChooseItem();
        }

        if(target != null && target is LabItemBS) {
            if(target != data_ as LabItemBS) {
                (target as LabItemBS).unChooseLabItem();
            }
        }

		target = data_;

		// Set after the deselect above, because unChooseLabItem calls HideTooltip, which clears
		// shown.
		shown = true;

        initButtonsAndTexts();
	}

	/// <summary>
	/// Coroutine that deactivates fade after the given delay in seconds.
	/// </summary>
	IEnumerator OnCompleteHideFade(float time) {
		yield return new WaitForSeconds(time);
		fade.active = false;
	}

    public static void HideTooltip() {

        if(instance == null) {
            return;
        }

        // target is left in place, so itemShown, not target, decides whether the buy button acts
        // on an item.
        shown = false;


        instance.initButtonsAndTexts();
	}
	
	public static bool itemShown {
		get {
			return shown;
		}
	}

    private bool isShopItemShown {
        get {
            // The as-cast yields null when target is another type, which makes the check false.
            return itemShown && target != null && target as ShopItemScript;
        }
    }

    private bool isLabItemShown {
        get {
            return itemShown && target != null && target as LabItemBS;
        }
    }
}
