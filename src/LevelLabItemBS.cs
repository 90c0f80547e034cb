/*
 * Drives one lab item on the in-level selection panel. It moves between LOCKED, OPENED and
 * ACTIVATED, and each state change restyles the item and its buy button. Start reads the stored
 * level: an item above 0 is OPENED, otherwise it is LOCKED. Clicking toggles activation, which
 * records the item and its price against the player's stars or crystals. The item then asks the
 * rest of the UI to recolour prices, because the total price of active items has changed. Child
 * widgets are found by name on first access and cached.
 */
using UnityEngine;

public class LevelLabItemBS : MonoBehaviour {

	public string _id;

	public enum LevelLabItemState 
	{
		LOCKED = 0, 
		OPENED = 1,
		ACTIVATED = 2
	}

	Vector3 orig_scale;
	Color TitleOrigColor;
	UISprite _lab_item_frame;
	/// <summary>
	/// Each widget getter looks up its child by name on first access and caches the result.
	/// </summary>
	UISprite lab_item_frame {
		get {
			if (_lab_item_frame == null) {
				_lab_item_frame = Util.GetChildByName(transform, "lab_item_frame").GetComponent<UISprite>();
			}
			return _lab_item_frame;
		}
	}	


	UISprite _active_check;
	UISprite active_check
	{
		get
		{
			if (_active_check == null)
			{
				_active_check = Util.GetChildByName(transform, "active_check").GetComponent<UISprite>();
			}
			return _active_check;
		}
	}
	
	UILabel _stateInfo_TF;
	UILabel stateInfo_TF
	{
		get
		{
			if (_stateInfo_TF == null)
			{
				_stateInfo_TF = Util.GetChildByNameHierarchy(transform, "StateInfo_TF").GetComponent<UILabel>();
			}
			return _stateInfo_TF;
		}
	}

	LevelLabItemState _state;
	LevelLabItemState state
	{
		get
		{
			return _state;
		}
		set
		{
			_state = value;
			SetVisualState();
		}
	}
	
	public GameObject _buyBtn;
	GameObject buyBtn
	{
		get
		{
			if (_buyBtn == null)
			{
				_buyBtn = Util.GetChildByName(transform, "BuyBtn");
			}
			return _buyBtn;
		}
	}	
	
	UISprite _bg;
	UISprite item_bg
	{
		get
		{
			if (_bg == null)
			{
				_bg = Util.GetChildByName(transform, "lab_item_bg").GetComponent<UISprite>();
			}
			return _bg;
		}
	}
	
	UISprite _icon;
	UISprite icon
	{
		get
		{
			if (_icon == null)
			{
				_icon = Util.GetChildByName(transform, "Icon").GetComponent<UISprite>();
			}
			return _icon;
		}
	}
	
	UILabel _skill_descr;
	UILabel skill_descr
	{
		get
		{
			if (_skill_descr == null)
			{
				_skill_descr = Util.GetChildByNameHierarchy(transform, "ItemDescription/SkillDescrLabel").GetComponent<UILabel>();
			}
			return _skill_descr;
		}
	}
	
	UISprite _skill_descr_icon;
	UISprite skill_descr_icon
	{
		get
		{
			if (_skill_descr_icon == null)
			{
				_skill_descr_icon = Util.GetChildByNameHierarchy(transform, "ItemDescription/SkillDescrIcon").GetComponent<UISprite>();
			}
			return _skill_descr_icon;
		}
	}
	
	UILabel _ItemTitle;
	UILabel ItemTitle
	{
		get
		{
			if (_ItemTitle == null)
			{
				_ItemTitle = Util.GetChildByName(transform, "ItemTitle").GetComponent<UILabel>();
				// The title's initial colour is captured here, on first access. Start reads the
				// title before any state change, so this is the colour from the scene and not the
				// locked colour.
				TitleOrigColor = _ItemTitle.color;
			}
			return _ItemTitle;
		}
	}
	
	// sets level and updates the level label and frame
	int _level;
	public int level
	{
		// Writes the level label in Roman form and shows its background only above level 0. The
		// frame is bronze for levels 0 and 1, silver for 2, and gold for 3 and above.
		set
		{
			_level = value;
			lvl_label.text = Int2Roman(_level);
			lvl_bg.enabled = _level > 0;
			lab_item_frame.enabled = true;
			switch(_level)
			{
			   case 0:
					lab_item_frame.spriteName = "frame_bronze";
					break;
			    case 1:
					lab_item_frame.spriteName = "frame_bronze";
					break;
				case 2:
					lab_item_frame.spriteName = "frame_silver";
					break;
				case 3:
					lab_item_frame.spriteName = "frame_gold";
					break;
				default:
					lab_item_frame.spriteName = "frame_gold";
					break;
			}
			
		}
		get
		{
			return _level;
		}
	}
	
	int _max_level;
	public int max_level
	{
		get
		{
			// Zero counts as not loaded, so a zero result from LabData is fetched again on each
			// read.
			if(_max_level == 0)
			{
				_max_level = LabData.getMaxLevel(_id);
			}
			return _max_level;
		}
	}
	
	int _price;
	public int price
	{
		get
		{
			// Level 0 is priced as level 1. The value is fetched fresh on every read, so the
			// cached field is only overwritten.
			int buy_level = level == 0 ? 1 : level;
			_price = LabData.GetActivatePrice(_id, buy_level);
			return _price;
		}
	}
	
	PriceBS _pricer;
	public PriceBS pricer
	{
		get
		{
			if(_pricer == null)
			{
				_pricer = Util.GetChildByName(transform, "PriceRightIco").GetComponent<PriceBS>();
			}
			return _pricer;
		}
	}
	
	UILabel _lvl_label;
	UILabel lvl_label
	{
		get
		{
			if(_lvl_label == null)
			{
				_lvl_label = Util.GetChildByName(transform, "LabItemLevel").GetComponent<UILabel>();
			}
			return _lvl_label;
		}
	}	

	UISprite _lvl_bg;
	UISprite lvl_bg
	{
		get
		{
			if(_lvl_bg == null)
			{
				_lvl_bg = Util.GetChildByName(transform, "LabItemLevelBg").GetComponent<UISprite>();
			}
			return _lvl_bg;
		}
	}	
	
	public Vector3 origBtnPos;
	public Vector3 origBtnScale;
	public Vector3 origStateInfoPos;
	public Color origStateInoColor;

	Vector3 normal_bg_scale = new Vector3(218f, 274f, 1f);
	Vector3 chosen_bg_scale = new Vector3(270f, 324f, 1f);
	Vector3 normal_bg_pos = new Vector3(-2f, -63f, 2f);
	Vector3 chosen_bg_pos = new Vector3(-2f, -65f, 2f);

	public bool locked_by_premium
	{
		get
		{
			// Any id containing "skill" is treated as premium-only.
			return _id.Contains("skill");// Skills must be unlocked in premium version
		}
	}
	
	/// <summary>
	/// Greedy conversion: each value from 1000 down to 1 is subtracted as often as it fits, and its
	/// letters are appended each time. For example, 3 appends the last entry three times. Zero or a
	/// negative number returns an empty string.
	/// </summary>
	string Int2Roman(int data_) 
	{
	    int[] numbers = new int[] {1000,900,500,400,100,90,50,40,10,9,5,4,1};
	    string[] letters = new string[] {"M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "lX","V","lV", "l"};

		string result = string.Empty;
	    for(int i=0; i<numbers.Length; i++)
	    {
	        while(data_ >= numbers[i])
	        {
				result += letters[i].ToString();
	            data_ -= numbers[i];
	        }   
	    }
		return result;	
	}
	
	void checkIfOpened()
	{
		// The stored value is turned into text and parsed as an integer, which becomes the level.
		// Any value above 0 means the item is opened.
		int opened = int.Parse(string.Empty + UserDataStorage.IsLabItemOpened(_id));
		level = opened;
		if (opened > 0)
		{
			state = LevelLabItemState.OPENED;
		}
		else
		{
			state = LevelLabItemState.LOCKED;
			// The +60 offset is applied after InitLevelItem has captured the original position.
			// AdjustButton returns early for locked items, so the offset stays.
			stateInfo_TF.transform.localPosition += new Vector3(60,0,0);
		}
	}
	void Start()
	{
		buyBtn.GetComponent<ButtonListener>().receiver = gameObject;
		
		// Must be set before InitLevelItem, because the state setter applies this scale.
		orig_scale=new Vector3(1,1,1);
		
		if(Util.GetChildByName(transform, "Icon") != null)
		{ 
			icon.spriteName = _id;
		}
		ItemTitle.text = LabData.GetSkillTitle(_id);
		
		InitLevelItem();
		
		skill_descr_icon.enabled = false;
		skill_descr.enabled = true;
		skill_descr_icon.spriteName = LabData.descrIconSpriteName(_id);
	}

	void InitLevelItem()
	{
		if(locked_by_premium)
		{
			// A premium-only item hides itself and stops updating before anything else is
			// captured.
			gameObject.SetActiveRecursively(false);
			this.enabled = false;
			return;
		}
		
		// The button's and label's original layout is captured before checkIfOpened. AdjustButton
		// later restores or offsets this layout.
		origBtnPos = buyBtn.transform.localPosition;
		origBtnScale = buyBtn.transform.localScale;
		origStateInfoPos = stateInfo_TF.transform.localPosition;
		origStateInoColor = stateInfo_TF.color;

		checkIfOpened();
	}

	void ButtonClick()
	{
		OnMouseClick();
	}

	void OnMouseClick()
	{
		SoundManager.Play(SoundManager.PRESS_BUTTON, SoundManager.click_distance, false, SoundManager.click_sound);

		if (state == LevelLabItemState.OPENED)
		{ // item is opened. Buy and activate it or show NoMoneyWindow if the user doesn't have enough money
			if (canActivate)
			{
				activateLabItem();
			} 
			else
			{
				WindowManager.ShowWindow("NoMoneyWindow", true);
			}
		}
		else if (state == LevelLabItemState.ACTIVATED)
		{ // item is activated. Deactivate it, so the user can choose another item
			unactivateLabItem();
		} // item is locked now. Do nothing

		// Runs for every state, locked included. The broadcast recolours every item's price,
		// because the total active price has changed.
		LevelLabItemInfo.instance.initCrystalInfo();
		UIGameBS.Instance.BroadcastMessage("setPriceColor");
	}

    void chooseLevelLabItem()
    {
		SoundManager.Play(SoundManager.PRESS_BUTTON, 10, false, 1f);
        LevelLabItemInfo.ShowItem(this);
    }

    void unChooseLevelLabItem()
    {
      LevelLabItemInfo.HideTooltip();
    }

	void activateLabItem()
	{
		if(canActivate)
		{
			BaseWindowScript.showSpark(gameObject, "spark");
		    state = LevelLabItemState.ACTIVATED;
			// The activation price is charged against the running total of active items, so later
			// items must fit the remaining balance.
			UserDataStorage.AddActiveLabItem(_id, level);
			chooseLevelLabItem();
		}
		else
		{
			WindowManager.ShowWindow("NoMoneyWindow", true);
		}
	}

	void unactivateLabItem()
	{
		state = LevelLabItemState.OPENED;
		UserDataStorage.RemoveActiveLabItem(_id);
        unChooseLevelLabItem();
	}

    void SetVisualState()
    {
		switch(state)
		{
			
			case(LevelLabItemState.OPENED):
				setColors(new Color(1f,1f,1f));
				transform.localScale = orig_scale;
				active_check.enabled = false;
                ItemTitle.color = TitleOrigColor;
				stateInfo_TF.text = Localization.instance.Get("#Activate");
				pricer.SetData(UserDataStorage.MoneyType.CRYSTAL, price);
				break;
			case(LevelLabItemState.LOCKED):
				setColors(new Color(0.4f,0.4f,0.4f));
			  	transform.localScale = orig_scale;
				active_check.enabled = false;
                ItemTitle.color = LabItemBS.TITLE_SUPERLOCKED_COLOR;
				stateInfo_TF.text = Localization.instance.Get("#research_in_lab");
				pricer.SetData(UserDataStorage.MoneyType.CRYSTAL, price);
				Color stateInfoColor = stateInfo_TF.color; stateInfoColor.a = 0.6f;
				stateInfo_TF.color = stateInfoColor;
				break;
			case(LevelLabItemState.ACTIVATED):
				setColors(new Color(1f,1f,1f));
			    transform.localScale = orig_scale*1.1f;
				active_check.enabled = true;
                ItemTitle.color = TitleOrigColor;
				stateInfo_TF.text = Localization.instance.Get("#Deactivate");
				pricer.SetData(UserDataStorage.MoneyType.CRYSTAL, price);
				break;
		}
		
		// A locked item describes the level it would reach next, not its current one.
		int descr_level = state == LevelLabItemState.LOCKED ? level+1 : level;
		skill_descr.text = LabData.GetSkillDescr(_id, descr_level);
		
		// A locked item hides its button background and disables the collider, so it cannot be
		// clicked. The price icons and text show only in OPENED.
		buyBtn.transform.FindChild("Background").GetComponent<UISlicedSprite>().active = !(state == LevelLabItemState.LOCKED);
		buyBtn.GetComponent<BoxCollider>().enabled = !(state == LevelLabItemState.LOCKED);	
		
		pricer._star.GetComponent<UISprite>().active = state == LevelLabItemState.OPENED;
		pricer._crystal.GetComponent<UISprite>().active = state == LevelLabItemState.OPENED;
		pricer._txt.GetComponent<UILabel>().active = state == LevelLabItemState.OPENED;
	
		setPriceColor();
		AdjustButton();
    }


	
	public bool canActivate
	{
		get
		{
            int price_ = price;
			// Compares the player's balance, in the pricer's currency, with the active items'
			// total plus this item's price. For example, 10 crystals, 6 already committed and a
			// price of 5 gives 11 > 10, so the result is false.
			if (pricer._money_type == UserDataStorage.MoneyType.STARS && UserDataStorage.stars >= UserDataStorage.TotalActiveLabItemsPrice + price_)
			{
				return true;
			}
			else if (pricer._money_type == UserDataStorage.MoneyType.CRYSTAL && UserDataStorage.crystals >= UserDataStorage.TotalActiveLabItemsPrice + price_)
			{
				return true;
			}
			
			return false;
		}
	}
	
	void AdjustButton()
	{
		if (state == LevelLabItemState.LOCKED) 
			return;
		
		// adjust button position, size and color
		string normalSprite = string.Empty;
		string pressedSprite = string.Empty;
		Color bgColor = new Color(1f,1f,1f,1f);
		Vector3 btnPos = new Vector3();
		Vector3 btnScale = new Vector3();
		Vector3 stateInfoPos = new Vector3();
		Color stateInfoColor = new Color();
		
		// An activated item gets a grey deactivate button, shifted 35 left and widened by 0.3. The
		// state label moves 170 right. Other states restore the layout captured in InitLevelItem.
		if (state == LevelLabItemState.ACTIVATED)
		{ // deactivate button
			normalSprite = "grey_btn";
			pressedSprite = "grey_btn_pressed";
			bgColor.a = 0.65f;
			btnPos = origBtnPos + new Vector3(-35,0,0);
			btnScale = origBtnScale + new Vector3(0.3f,0,0);
			stateInfoPos = origStateInfoPos + new Vector3(170f, 0, 0);
			stateInfoColor = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			normalSprite = "btn_green";
			pressedSprite = "btn_green_press";
			bgColor.a = 1f;
			btnPos = origBtnPos;
			btnScale = origBtnScale;
			stateInfoPos = origStateInfoPos;
			stateInfoColor = origStateInoColor;
		}
		UIImageButton imageButton = buyBtn.GetComponent<UIImageButton>();
		imageButton.normalSprite = normalSprite; imageButton.hoverSprite = normalSprite;imageButton.pressedSprite = pressedSprite;
		buyBtn.transform.FindChild("Background").GetComponent<UISlicedSprite>().spriteName = normalSprite;
		buyBtn.transform.FindChild("Background").GetComponent<UISlicedSprite>().color = bgColor;
		buyBtn.transform.localPosition = btnPos;
		buyBtn.transform.localScale = btnScale;
		stateInfo_TF.transform.localPosition = stateInfoPos;
		stateInfo_TF.color = stateInfoColor;
	}

	void setPriceColor()
	{
		if (state == LevelLabItemState.LOCKED) 
			return;	
		
		// The price is white when the item is affordable or already active, and red otherwise.
		// Locked items keep the tint from setColors.
		Color priceTxtColor = canActivate || state == LevelLabItemState.ACTIVATED ? new Color(1f,1f,1f,1f) : LabItemBS.RED_COLOR;
		pricer._txt.color = priceTxtColor;
	}

	/// <summary>
	/// Applies one tint to the icon, background, level widgets, price parts, button background,
	/// description and frame. Grey marks a locked item.
	/// </summary>
	void setColors(Color _color)
	{
		icon.color = _color;
		item_bg.color = _color;
		lvl_label.color = _color;
		lvl_bg.color = _color;
		
		pricer._star.GetComponent<UISprite>().color = _color;
		pricer._crystal.GetComponent<UISprite>().color = _color;
		pricer._txt.GetComponent<UILabel>().color = _color;

		// set back image button color
		buyBtn.transform.FindChild("Background").GetComponent<UISlicedSprite>().color = _color;		
		skill_descr.color = _color;
		lab_item_frame.color = _color;
	}

}
