/*
 * One shop entry. Start finds its price display and highlight frame, and Init shows it as buyable
 * or locked, colors the price red when the user cannot afford it, and fills in the price and
 * count. A mouse release over the item or its button selects it, which lights the frame and opens
 * ItemInfo for it. buyItem then charges stars or crystals and grants the skills or premium.
 */
using UnityEngine;

public class ShopItemScript : MonoBehaviour {
	public SkillLevel.Type[] skill_types;

	public int cost = 10;
	public int count = 1;
	public string titleText = "Title";
	public string bodyText = "Hello! This is some skill!";
	
	public UserDataStorage.MoneyType cost_type;
	
	public GameObject gold_frame;
	public bool goingToBuy = false;
		
	public bool reverceTooltip;
	public bool premium;
		
	private Vector3 upperPos;
	private Vector3 normalPos;
	
	public PriceBS pricer;
	public UILabel countTF;
	
	GameObject lightFrame;
	
	private Vector3 startContainerPos;
	
	// Use this for initialization
	void Start () 
	{	
		pricer = Util.GetChildByName(transform, "PriceRightIco").GetComponent<PriceBS>();
		
		lightFrame = transform.FindChild("shop_light_frame").gameObject;
		Init();
	}

	public void Init ()
	{
		normalPos = this.transform.position;
		upperPos = normalPos + new Vector3(0.0f, 0.0f, -422.0f);
		
		setPriceColor();
		setState();
		
		// The price is written only when the item is buyable; a locked item keeps whatever its
		// price display held before.
		if (canBuyShopItem)		
			pricer.SetData(cost_type, cost);		
			
		if (countTF != null)
		{
			countTF.text = "x" + count;
		}
		
		hideLightFrame(0);
	}
	
	private void setPriceColor()
	{
		Color new_color = (hasEnoughMoney ? new Color(1f, 1f, 1f, 1f) : Color.red);									
		pricer._txt.color = new_color;		
	}
	
	/// <summary>
	/// The item is buyable when any of its skill types maps to an opened lab item. A buyable item
	/// shows price, count and button with the icon at full opacity; a locked one shows the locked
	/// overlay and a half-transparent icon.
	/// </summary>
	private void setState()
	{
		GameObject _lockedState = transform.FindChild("LockedState").gameObject;	
		GameObject _buyButton = transform.FindChild("ShopItemBtn").gameObject;
		UISprite _icon = transform.FindChild("ShopItemIcon").gameObject.GetComponent<UISprite>();
		
		bool state = canBuyShopItem;
		
		if (countTF != null) countTF.gameObject.SetActiveRecursively(state);
		pricer.gameObject.SetActiveRecursively(state);
		
		_buyButton.SetActiveRecursively(state);
		_lockedState.SetActiveRecursively(!state);
		_icon.color = state? new Color(1f, 1f, 1f, 1f) : new Color(1f, 1f, 1f, 0.5f);
	}
		
	void OnEnable ()
	{
	}
	
	void showLightFrame ()
	{
		lightFrame.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 1f);
		lightFrame.active = true;
	}
	
	/// <summary>
	/// Hides the frame by making it fully transparent while leaving it active.
	/// </summary>
	public void hideLightFrame (float fadeTime = 1)
	{
		lightFrame.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0f);
		lightFrame.active = true;
	}
	
	public void OnMouseClick ()
	{
		// Clicks on the item that ItemInfo already shows are ignored.
		if(ItemInfo.instance.target == this)
			return;		
		chooseItem ();
	}
	
	public void chooseItem()
	{		
		showLightFrame();
		ItemInfo.ShowItem(this);	
		goingToBuy = true;
	}
	
	public void unChooseItem()
	{
		hideLightFrame(1.0f);
	}
	
	public bool buyItem ()
	{
		// Frame and tooltip are cleared before the money check, so a failed purchase closes them
		// as well.
		hideLightFrame(1.0f);
		ItemInfo.HideTooltip ();
		goingToBuy = false;
		
		bool success = false;
		
		// Any cost type other than STARS is paid in crystals. Each skill type gets count charges,
		// and premium items grant premium instead of skills, with no floating text.
		if (cost_type == UserDataStorage.MoneyType.STARS)
		{		
			if (UserDataStorage.stars >= cost)
			{
				UserDataStorage.stars -= cost;
				success = true;
				
				if (!premium)
				{
					foreach (var type in skill_types)
						UserDataStorage.AddSkillToStorage (type, this.count);
					
					TextFly("+" + count);
				}
				else
				{
					UserDataStorage.AddPremium();
				}		
			}
			else
			{
				WindowManager.ShowWindow("NoMoneyWindow");
			}
		}
		else
		{
			if (UserDataStorage.crystals >= cost)
			{
				UserDataStorage.crystals -= cost;
				success = true;
				
				if (!premium)
				{
					foreach (var type in skill_types)
						UserDataStorage.AddSkillToStorage (type, this.count);	
					
					TextFly("+" + count);
				}
				else
				{
					UserDataStorage.AddPremium();
				}
			}
			else
			{
				WindowManager.ShowWindow("NoMoneyWindow");
			}
		}		
		
		
		return success;
	}
	
	private void TextFly(string text)
	{
		// Spawns a label above the item that fades to transparent while it rises 50 units over one
		// second.
		var gameObj = (GameObject)Instantiate(Resources.Load("Prefabs/TextFlyPref"), transform.position, transform.rotation);
		gameObj.transform.parent = transform;
		gameObj.transform.localPosition = new Vector3(0f, 50f, -40f);
		gameObj.active = true;
		gameObj.GetComponent<UILabel>().text = text;
		
		TweenColor.Begin(gameObj, 1f, new Color(1f, 1f, 1f, 0f));		
		TweenPosition.Begin(gameObj, 1f,  gameObj.transform.localPosition + 
		                                  new Vector3(0f, 50f, 0f));
	}
	
	public void ReturnStartPos ()
	{
		goingToBuy = false;
	}
	
	public bool canBuyShopItem 
	{
		get
		{
			for (int i = 0; i < skill_types.Length; i++)
			{
				string id = getLabIdBySkillType(skill_types[i]);
				
				// The lab state is printed to text and parsed as an integer, and above zero means
				// opened; an empty skill_types array makes the item unbuyable.
				if ( System.Int32.Parse(UserDataStorage.IsLabItemOpened(id).ToString()) > 0)				
					return true;
				
			}
			
			return false;
		}
	}
	
	public bool hasEnoughMoney
	{
		get
		{
			if (cost_type == UserDataStorage.MoneyType.STARS && UserDataStorage.stars >= cost) return true;
			if (cost_type == UserDataStorage.MoneyType.CRYSTAL && UserDataStorage.crystals >= cost) return true;
			return false;
		}
	}
	
	/// <summary>
	/// Maps each skill type to the lab item that unlocks it; other types map to an empty id.
	/// </summary>
	string getLabIdBySkillType (SkillLevel.Type skillType)
	{
		switch (skillType)
		{
		case SkillLevel.Type.TOWER_GOD_MODE :
		return "UnlockShield_1";
		
		case SkillLevel.Type.BOOST_UNIT:
		return "X2Unlock_1";
		
		case SkillLevel.Type.BOOST_PRODUCTION:
		return "BornUnlock_1";
		
		default: 
			return string.Empty; 
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetMouseButtonUp(0))
        {
            Util.MouseObjInfo info = Util.GetMouseObjectInfo();

			// A release over the object named Fade is forwarded to FadeShopScript unless its
			// clicked flag is set; the flag is cleared on the next mouse press below.
			if (info.gameObj.name == "Fade" && !(FadeShopScript.clicked))
			{
				FadeShopScript.OnMouseClick();
			}
            
					
			if (info.gameObj == this.gameObject)
			{
                OnMouseClick();
			}
			return;
		}
		
		if (Input.GetMouseButtonDown(0))		
			FadeShopScript.clicked = false;	
	}
	
	void ButtonClick(GameObject button)
	{
		OnMouseClick();
	}	
}
