/*
 * Represents one laboratory upgrade card. It reads its stored level and unlock status by _id from
 * UserDataStorage and LabData, decides a state, and redraws its UI children to match. Start and
 * each click run CheckState and then SetVisualState, while buyLabItem spends stars, writes the new
 * level back, refreshes and saves. Child UI components are found by name on first use and cached,
 * while price and max_level are recomputed from LabData on every read.
 */
using UnityEngine;
using System.Collections;

public class LabItemBS : MonoBehaviour {
    public GameObject _buyBtn;
    /// <summary>
    /// Each lazy property below finds its child by name on first read and caches it for later
    /// reads.
    /// </summary>
    GameObject buyBtn {
        get{
            if(_buyBtn == null) {
                _buyBtn = Util.GetChildByName(transform, "BuyBtn");
            }
            return _buyBtn;
        }
    }

    UISprite _lock_sprite;
    UISprite lock_sprite {
        get{
            if(_lock_sprite == null) {
                _lock_sprite = transform.FindChild("LabItemLock").GetComponent<UISprite>();
            }
            return _lock_sprite;
        }
    }

    UISprite _lab_item_frame;
    UISprite lab_item_frame {
        get{
            if(_lab_item_frame == null) {
                _lab_item_frame = Util.GetChildByName(transform, "lab_item_frame").GetComponent<UISprite>();
            }
            return _lab_item_frame;
        }
    }
    UILabel _skill_descr;
    UILabel skill_descr {
        get{
            if(_skill_descr == null) {
                _skill_descr = Util.GetChildByNameHierarchy(transform, "ItemDescription/SkillDescrLabel").GetComponent<UILabel>();
            }
            return _skill_descr;
        }
    }

    UISprite _skill_descr_icon;
    UISprite skill_descr_icon {
        get{
            if(_skill_descr_icon == null) {
                _skill_descr_icon = Util.GetChildByNameHierarchy(transform, "ItemDescription/SkillDescrIcon").GetComponent<UISprite>();
            }
            return _skill_descr_icon;
        }
    }
    public string _id = "id";
    public int _lock_Level;
    public int _level;
    int _max_level;
    public int _price;
	
	PriceBS _pricer;

	
	UILabel _lvl_label;
	UILabel _buyOrUpgLabel;
    UILabel _ItemTitle;
	UISprite _lvl_bg;
    UISprite _lab_item_bg;
    Color TitleOrigColor;
    
    Vector3 orig_bg_scale;


    Vector3 normal_bg_scale = new Vector3(218f, 274f, 1f);
    Vector3 chosen_bg_scale = new Vector3(270f, 324f, 1f);
    
    Vector3 normal_bg_pos = new Vector3(-2f, -63f, 2f);
    Vector3 chosen_bg_pos = new Vector3(-2f, -65f, 2f);
    
    


    public enum LabItemState {OPENED, LOCKED, SUPERLOCKED, NONE};
		
    public LabItemState _state;
    
    public bool goingToBuy;
    
    UISprite _icon;

    public static Color RED_COLOR = new Color(196f / 255f, 28f / 255f, 28f / 255f, 1f);
    public static Color DARK_RED_COLOR = new Color(120f / 255f, 0f / 255f, 0f / 255f, 1f);

    public static Color MAX_LABEL_COLOR = new Color(0.9f, 0.76f, 0.125f, 1f);

    /// <summary>
    /// Components are given on a 0–255 scale and divided by 255; for example, 251 becomes about
    /// 0.984.
    /// </summary>
    public static Color SKILL_DESCR_COLOR = new Color( 251f, 236f, 188f, 255f ) / 255f;
    public static Color TITLE_SUPERLOCKED_COLOR = new Color( 95f, 78f, 0f, 255f ) / 255f;

    public ArrayList _next = new ArrayList();

    Vector3 _def_bg_pos;

	
	public int level {
        get{
            return _level;
        }

        set{
            _level = value;
            // Setting level redraws the numeral and shows the level background only above 0. It
            // also picks the frame: level 0 gets bronze, 1 silver, and 2 or above gold.
            lvl_label.text = Int2Roman(_level);
			lvl_bg.enabled = _level > 0;
            lab_item_frame.enabled = true;

            switch(_level) {
                case 0: lab_item_frame.spriteName = "frame_bronze"; break;
                case 1: lab_item_frame.spriteName = "frame_silver"; break;
                case 2: lab_item_frame.spriteName = "frame_gold"; break;
                case 3: lab_item_frame.spriteName = "frame_gold"; break;
                default: lab_item_frame.spriteName = "frame_gold"; break;
            }
        }
    }

    public int max_level {
        get{
            // Read from LabData on every access; the field only keeps the last answer.
            _max_level = LabData.getMaxLevel(_id);
            return _max_level;
        }
    }

   public int price {
        get{
            // A SUPERLOCKED item costs its unlock price; any other state costs the next level, so
            // at level 2 this asks LabData for the price of level 3.
            _price = _state == LabItemState.SUPERLOCKED ?  LabData.GetUnlockPrice(_id) : LabData.GetPrice(_id, level + 1);
            return _price;
        }
    }

	PriceBS pricer {
        get{
            if(_pricer == null) {
                _pricer = Util.GetChildByName(transform, "PriceRightIco").GetComponent<PriceBS>();
            }
            return _pricer;
        }
    }

	UILabel lvl_label {
        get{
            if(_lvl_label == null) {
                _lvl_label = Util.GetChildByName(transform, "LabItemLevel").GetComponent<UILabel>();
            }
            return _lvl_label;
        }
    }

    UILabel buyOrUpgLabel {
        get{
            if(_buyOrUpgLabel == null) {
                _buyOrUpgLabel = Util.GetChildByName(transform, "BuyOrUpgLabel").GetComponent<UILabel>();
            }
            return _buyOrUpgLabel;
        }
    }
    
    UILabel ItemTitle {
        get{
            if(_ItemTitle == null) {
                _ItemTitle = Util.GetChildByName(transform, "ItemTitle").GetComponent<UILabel>();
                TitleOrigColor = _ItemTitle.color;
            }
            return _ItemTitle;
        }
    }

    UISprite lvl_bg {
        get{
            if(_lvl_bg == null) {
                _lvl_bg = Util.GetChildByName(transform, "LabItemLevelBg").GetComponent<UISprite>();
            }
            return _lvl_bg;
        }
    }

    bool chosen {
        get {
            // Whether the card is selected is worked out from the background sprite name; no flag
            // stores it.
            return lab_item_bg.spriteName == "lab_item_bg_chosen";
        }
    }

    public bool locked_by_premium {
        get {
            // Any id containing "skill" counts as premium-locked, and Start deactivates such
            // items.
            return _id.Contains("skill");
        }
    }

	UISprite lab_item_bg {
        get{
            if(_lab_item_bg == null) {
                _lab_item_bg = Util.GetChildByName(transform, "lab_item_bg").GetComponent<UISprite>();
            }
            return _lab_item_bg;
        }
    }

    Vector3 orig_scale;
    float orig_z_pos;

	
    /// <summary>
    /// Greedy conversion: it repeatedly subtracts the largest table value that still fits and
    /// appends that value's symbol from roman_array as written. So 14 gives "X" then "lV", which
    /// makes "XlV", and 3 gives "lll".
    /// </summary>
    string Int2Roman(int data_){	// translate int to roman numerals

        int[] decimal_array = {1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1};
        string[] roman_array = {"M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "lX", "V", "lV", "l"};

        int i;
        string roman = string.Empty;

        for(i=0; i<decimal_array.Length; i++)
        {
            while(data_ >= decimal_array[i])
            {
                roman += roman_array[i].ToString();
                data_ -= decimal_array[i];
            }
        }
        return roman;
    }


    public string GetSubId() {
        // Returns the text before the first underscore, or the whole id when it has no underscore.
        return _id.Split('_')[0];
    }

    void checkIfOpened() {
		// The stored value is turned into text and parsed as an integer level. Any positive level
		// marks the item OPENED, and level is assigned either way so the label and frame redraw.
		int new_lv = int.Parse("" + UserDataStorage.IsLabItemOpened(_id));
        if(new_lv > 0) {
            _state = LabItemState.OPENED;
        }
        level = new_lv;
    }


	void Start () {
        skill_descr_icon.enabled = false;

        // Sends the buy button's listener events to this object.
        buyBtn.GetComponent<ButtonListener>().receiver = gameObject;
        
        // Premium-locked items are hidden and disabled before any other setup runs.
        if(locked_by_premium) {
            gameObject.SetActiveRecursively(false);
            enabled = false;
            return;
        }


        // The icon is optional, and when present its sprite is named after _id. setColors uses
        // _icon, so items that reach setColors need this child.
        if(Util.GetChildByName(transform, "Icon") != null) {
            _icon = Util.GetChildByName(transform, "Icon").GetComponent<UISprite>();
            _icon.spriteName = _id;
        }
        
            ItemTitle.text = LabData.GetSkillTitle(_id);
		// Order matters: checkIfOpened sets level and OPENED, CheckState overrides the state only
		// when no level is stored, and SetVisualState draws the result.
		checkIfOpened();
		
        CheckState();
        SetVisualState();
		
	}


    void OnClick() {
        OnMouseClick();
    }

    void OnMouseClick() {

        // A click only re-evaluates and redraws the card; it does not select it.
        SoundManager.Play(SoundManager.PRESS_BUTTON, SoundManager.click_distance, false, SoundManager.click_sound);
        
        CheckState();
        SetVisualState();
        
	}

    void chooseLabItem() {
		ItemInfo.ShowItem(this);
	}

    public void unChooseLabItem() {

		ItemInfo.HideTooltip();
    }

	void ButtonClick(GameObject button) {
        if(WindowManager.instance.windowsQueue.Count > 0) {
            return;
        }

		switch(button.name) {
			case "BuyBtn":
				buyLabItem();
				break;
		}
	}
		
	
	
	/// <summary>
	/// Stars are spent only when the pricer's money type is STARS. The tooltip is closed both
	/// before and after the purchase.
	/// </summary>
	public void buyLabItem() {
        unChooseLabItem();

        UserDataStorage.MoneyType _type = pricer._money_type;
        if(_type == UserDataStorage.MoneyType.CRYSTAL) {
			
        }else if(_type == UserDataStorage.MoneyType.STARS) {
        	// Only the single price that fits the current state is checked here.
        	if(UserDataStorage.stars >= price){
                SoundManager.Play(SoundManager.ITEM_PURCHASE, 10, false, 0.7f);
                BaseWindowScript.showSpark(buyBtn, "spark");


                // Because price is recomputed from _state, the first deduction charges the unlock
                // price. The second deduction, made after _state becomes OPENED, charges the next
                // level's price, so unlocking also buys one level.
                if(_state == LabItemState.SUPERLOCKED) {
                    UserDataStorage.stars -= price;
                    UserDataStorage.UnlockLabItem(_id);
                    _state = LabItemState.LOCKED;
                    _state = LabItemState.OPENED;
                    UserDataStorage.stars -= price;
                    UserDataStorage.OpenLabItem(_id);
                    level++;
                }else {
                    // Items already at max level are left unchanged, though the refresh and save
                    // below still run.
                    if(level < max_level) {
                        _state = LabItemState.OPENED;
                        UserDataStorage.stars -= price;
                        UserDataStorage.OpenLabItem(_id);
                        level++;
                    }
                }
			}else{
                WindowManager.ShowWindow("NoMoneyWindow" , true);
			}
		}
		
        
		ItemInfo.HideTooltip();
        
        CheckState();
        SetVisualState();
    
		// The user is saved on every call, including when nothing was bought.
		UserDataStorage.SaveUser();
	}

    void CheckState() {

        // Only items with no stored level are reclassified; an opened item keeps the state set by
        // checkIfOpened or by a purchase.
        if(int.Parse("" + UserDataStorage.IsLabItemOpened(_id)) == 0) {
            if(_lock_Level > 0) {
                Level lock_level = LocationMapManager.GetLevelByRealNum(_lock_Level);
                // Example: with _lock_Level 5, the map level found for real number 5 must be
                // captured, or the item must already be unlocked, for the state to be LOCKED
                // rather than SUPERLOCKED. A _lock_Level of 0 or less always gives LOCKED.
                if(!UserDataStorage.IsLevelCaptured(lock_level.number)   &&  !UserDataStorage.IsLabItemUnlocked(_id)) {
                    
                    _state = LabItemState.SUPERLOCKED;
                }else {
                    _state = LabItemState.LOCKED;
                }
            }else {
                _state = LabItemState.LOCKED;
            }
        }
	}

    public void SetVisualState() {


                
        string descr_title = Localization.instance.Get(LabData.GetKey(_id, "title"));
        string descr = LabData.GetSkillDescr(_id, level + 1);
        
        string key = string.Empty;
        Color skill_descr_color = SKILL_DESCR_COLOR;
		
        switch(_state) {
            case LabItemState.OPENED:
            lock_sprite.enabled = false;
            setColors(new Color(1f, 1f, 1f));
            
            // Below max level the pricer shows the next level's star price; at max it switches to
            // its max display.
            if(level < max_level) {
                
                pricer.gameObject.SetActiveRecursively(true);
                pricer.unsetMaxState();
                pricer.SetData(UserDataStorage.MoneyType.STARS, price);
                
            }else {
                pricer.SetMaxState();
            }

            ItemTitle.color = TitleOrigColor;

            // The label key is Upgrade once any level is owned and Buy otherwise.
            key = level > 0 ? "#Upgrade" : "#Buy";

            break;
            
            // LOCKED is drawn like OPENED but always shows a price, with no max-level check.
            case LabItemState.LOCKED:
            lock_sprite.enabled = false;
            setColors(new Color(1f, 1f, 1f));

 
            pricer.gameObject.SetActiveRecursively(true);
            pricer.unsetMaxState();
            pricer.SetData(UserDataStorage.MoneyType.STARS, price);


            ItemTitle.color = TitleOrigColor;
                
            key = level > 0 ? "#Upgrade" : "#Buy";
            
            
            break;
            
            case LabItemState.SUPERLOCKED:
            lock_sprite.enabled = true;

            pricer.gameObject.SetActiveRecursively(true);
            pricer.unsetMaxState();
            pricer.SetData(UserDataStorage.MoneyType.STARS, price);


            // Greys the card and replaces the description with the name of the map level that must
            // be completed.
            setColors(new Color(0.4f, 0.4f, 0.4f));
            int level_number = LocationMapManager.GetLevelByRealNum(_lock_Level).number;
            string level_name = Localization.instance.Get("#name_level_" + level_number);
            descr = Localization.instance.Get("#need_to_compl_level") + ": " + level_name;
            skill_descr_color = DARK_RED_COLOR;
            ItemTitle.color = TITLE_SUPERLOCKED_COLOR;
            key = "#Unlock_skill";
            break;
        }

        skill_descr.text = descr;
        skill_descr.color = skill_descr_color;
        
        buyOrUpgLabel.text = Localization.instance.Get(key);
        // Runs last, so the colour matches the price set in the switch above.
        setPriceColor();

    }
    /// <summary>
    /// Applies the same tint to every part of the card; _icon must have been set in Start.
    /// </summary>
    void setColors(Color _color) {
        _icon.color = _color;
        lab_item_bg.color = _color;
        lvl_label.color = _color;
        lvl_bg.color = _color;
        lab_item_frame.color = _color;
        lock_sprite.color = _color;
    }




    

    void setPriceColor() {
        // At max level the pricer is in its max state, and its colour is left unchanged.
        if(level == max_level) {
            return;
        }

        bool enough_money_for_buy = hasEnoughMoney;
        Color price_color =  enough_money_for_buy ? new Color(1f, 1f, 1f, 1f) : RED_COLOR;
        pricer._txt.color = price_color;
    }

    /// <summary>
    /// Compares price with stars or crystals, depending on the pricer's money type; any other money
    /// type returns false.
    /// </summary>
    public bool hasEnoughMoney {
        get {
            int _price = price;
            bool _canBuy = false;
            if(pricer._money_type == UserDataStorage.MoneyType.STARS   &&   UserDataStorage.stars >= _price) {
                _canBuy = true;
            }
            if(pricer._money_type == UserDataStorage.MoneyType.CRYSTAL   &&   UserDataStorage.crystals >= _price) {
                _canBuy = true;
            }
            return _canBuy;
        }
    }

    public bool canBuyLabItem {
        get {
            // Reading this runs CheckState first, so it can change _state as a side effect.
            CheckState();
            return (_state != LabItemState.SUPERLOCKED  &&  level < max_level);
        }
    }
}
