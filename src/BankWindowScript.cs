/*
 * The bank screen. Start sets its own shown and hidden container positions before calling Init, so
 * the base defaults do not replace them. On each Show, BankBtnScript children of the up container
 * are collected into BankButtons. Outside Tequila mode they are initialised right away; in Tequila
 * mode the item list is requested from TequilaController instead. Show also starts the Amazon or
 * IABAndroid store service, and Hide stops billing. The bankirLabel hint is reset on every Show,
 * and buttons rewrite it after a purchase.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class BankWindowScript : BaseWindowScript 
{
	public float premium_price;
	public GameObject crystall_prefab;
	public GameObject star_prefab;
	public UILabel premium_label;
	
	/// <summary>
	/// Keyed by tequilaID, so buttons with the same id (for example, several whose lookup returned
	/// 0) keep only the first one found.
	/// </summary>
	public Dictionary<int,BankBtnScript> BankButtons;
	
	private const int items_num = 6;
	private const string xml_item_id = "bank_item_";
	
	/// <summary>
	/// Public, so it can be assigned in the inspector; otherwise it is found by path on first use.
	/// </summary>
	public UILabel _bankirLabel=null;
	public UILabel bankirLabel
	{
		get{
			if(_bankirLabel == null){
				_bankirLabel = Util.GetChildByNameHierarchy(transform,"From_Bottom_Objects/Hint").GetComponent<UILabel>();
			}
			return _bankirLabel;
		}
	}

	// Use this for initialization
	void Start ()
	{
		// This must come before Init, which fills only positions whose magnitude is still zero. As
		// a result the up container hides 1200 units up and the down container 400 units down,
		// instead of the base offsets.
		normalUpContainerPos = new Vector3(upPositionContainer.localPosition.x, upPositionContainer.localPosition.y, upPositionContainer.localPosition.z);
		hiddenUpContainerPos = new Vector3(upPositionContainer.localPosition.x, (upPositionContainer.localPosition.y + 1200f), upPositionContainer.localPosition.z);
		
		normalDownContainerPos = new Vector3(downPositionContainer.localPosition.x, downPositionContainer.localPosition.y, downPositionContainer.localPosition.z);
		hiddenDownContainerPos = new Vector3(downPositionContainer.localPosition.x, (downPositionContainer.localPosition.y - 400f), downPositionContainer.localPosition.z);
		
		Init();
		
		// Set after Init; base Show and Hide use it to tween the down container.
		downObjectsEaseType = Holoville.HOTween.EaseType.EaseInOutCubic;

		// Setting a function to the "close" button
		AddFuncToButton(Util.GetChildByNameHierarchy(transform,"From_Top_Objects.BtnClose"), 
						new BaseWindowScript.ButtonClickDelegate(OnCloseBtnClicked));
	}
	
	private void initPricesAndCounts()
	{
		if(BankButtons == null) {
			BankButtons = new Dictionary<int,BankBtnScript>();
		}
		
		for (int i=0;i<upPositionContainer.childCount;i++) {
			GameObject btn = upPositionContainer.GetChild(i).gameObject;
			if (btn.GetComponent<BankBtnScript>() != null) {
				BankBtnScript b = btn.GetComponent<BankBtnScript>();
				// The dictionary persists across Show calls, so this check stops the same id being
				// added twice on later opens.
				if(!BankButtons.ContainsKey(b.tequilaID)) {
					BankButtons.Add(b.tequilaID,b);
				}
			}
		}
		
		// In Tequila mode InitBankBtn is not called from here.
		if(!NUserData.isTequila){
			foreach(KeyValuePair<int,BankBtnScript> pair in BankButtons) {
				pair.Value.InitBankBtn();
			}	
		}

		if(NUserData.isTequila) {
			TequilaController.instance.getPurchasableItems();

            Debug.Log("GetVirtualGoodDetails");
		}

		bankirLabel.text = Localization.instance.Get("#Bankhint");
	}
	
	public override void Show()
	{
		// Buttons are refreshed before base.Show activates and tweens the window.
		initPricesAndCounts();
		base.Show();
		
		bankirLabel.text = Localization.instance.Get("#Bankhint");
		
		if(NUserData.isAmazon) {
			AmazonIAP.initiateItemDataRequest(BankData.getPurchaseNamesAmazon());
		} else if(!NUserData.isTequila){
			IABAndroid.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
		}
	}
	
	private void OnBillingSupported(bool isSupported)
	{
		WindowManager.ShowWindow("NoMoneyWindow", false);
		IABAndroidManager.billingSupportedEvent -= OnBillingSupported;
	}
	
	/**
	 * Normal Hit = SOUND_CLICK
	 * Crystal Hit = SOUND_PURCHASE_ITEM
	 */
	protected override void OnBtnSound(GameObject gmo)
	{
		// The purchase sound plays when the button's parent name contains "crystal"
		// (case-sensitive, for example "bank_crystal_1"); every other button plays the normal
		// click.
		if (gmo.transform.parent.name.IndexOf("crystal") > -1) {
			SoundManager.Play(SoundManager.ITEM_PURCHASE, 10, false, 0.6f);
		}
		else
			SoundManager.Play(SoundManager.PRESS_BUTTON, SoundManager.click_distance, false, SoundManager.click_sound);
	}
	
	public override void Hide()
	{
		base.Hide();
		
		// The billing service is stopped whatever store mode is active.
		IABAndroid.stopBillingService();
	}
	
	public override void OnCloseBtnClicked()
	{
		Hide();
	}
	
}
