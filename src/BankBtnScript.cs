/*
 * A single purchase button inside the bank window. InitBankBtn must run first: it registers the
 * click handler with the parent BankWindowScript, then fills price, count and money_type and
 * writes them into the labels. These values come from BankData, or from TequilaController items
 * when NUserData.isTequila is set on Android. A click checks the connection, then starts a
 * purchase through Amazon, Tequila or IABAndroid, depending on NUserData flags. The success
 * callback credits count stars or crystals, changes the window hint and spawns a particle effect
 * that a coroutine removes three seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BankBtnScript : MonoBehaviour
{
	/// <summary>
	/// Key passed to every BankData lookup for this button.
	/// </summary>
	public string bank_btn_id;
	public float price = 0;
	public int count = 0;
	public UserDataStorage.MoneyType money_type;
	
	/// <summary>
	/// Cached owner window, found on the grandparent object. A null result is not cached, so the
	/// lookup repeats on each access until one succeeds.
	/// </summary>
	private BankWindowScript _bankWindow = null;
	private BankWindowScript bankWindow
	{
		get {
			if(_bankWindow == null) {
				_bankWindow = transform.parent.parent.gameObject.GetComponent<BankWindowScript>();
			}
			return _bankWindow;
		}
	}
	
	/// <summary>
	/// Clickable child that InitBankBtn registers with the window.
	/// </summary>
	private GameObject _greenButton = null;
	private GameObject greenButton
	{
		get {
			if(_greenButton == null) {
				_greenButton = Util.GetChildByNameHierarchy(transform,"BtnGreen");
			}
			return _greenButton;
		}
	}
	
	/// <summary>
	/// Zero means not yet looked up. A nonzero value set in the inspector skips the lookup, and a
	/// lookup that returns 0 is repeated on every access.
	/// </summary>
	public int _tequilaID = 0;
	public int tequilaID
	{
		get{
			if(_tequilaID == 0){
				_tequilaID = BankData.getPurchaseIDForTequila(bank_btn_id);
			}
			return _tequilaID;
		}
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	/**
	 * Sets an initial "price" and a "count" labels depending on bank
	 */
	public void InitBankBtn()
	{
		// AddFuncToButton replaces any earlier entry for this button, so calling InitBankBtn again
		// does not stack handlers.
		bankWindow.AddFuncToButton(greenButton,new BaseWindowScript.ButtonClickDelegate(onBankBtnClick));
		
		string purchaseName = BankData.getPurchaseNameById(bank_btn_id);
		string priceText = string.Empty;
		
		// When isTequila is set on a platform other than Android, neither branch runs: price and
		// count keep their current values and the price label is set to an empty string.
		if(NUserData.isTequila) {if(Application.platform == RuntimePlatform.Android) {
			Debug.Log("InitBankBtn Tequila ID = " + tequilaID);
			purchasableItemStruct_Mine item = TequilaController.GetItemById(tequilaID);
			Debug.Log("purchase id = " + item.id + ", price = " + item.price + ", quanitity: " + item.quanitity);
			priceText = item.price;
			
			var splitPrice = item.price.Split(' ');
			price = (float)System.Convert.ToDouble(splitPrice[0]);
			
			count = (int)item.quanitity;
		}} else {
			// Getting the "price"
			price = BankData.getRealMoneyById(bank_btn_id);
			// For example, a price of 0.99 is shown as "$0.99".
			priceText = "$" + price.ToString();
			
			// Getting the amount of money given for using a price
			count = BankData.getGameMoneyById(bank_btn_id);
		}
		
		// Getting the type of money
		money_type = BankData.getMoneyTypeById(bank_btn_id) == "star"
			? UserDataStorage.MoneyType.STARS
			: UserDataStorage.MoneyType.CRYSTAL;
		
		// If either child path is missing, GetComponent is called on null and throws.
		UILabel countLabel = Util.GetChildByNameHierarchy(transform, "bank_count_tf").GetComponent<UILabel>();
		UILabel priceLabel = Util.GetChildByNameHierarchy(transform, "BtnGreen.bank_price_tf").GetComponent<UILabel>();
	
		// Setting the initial "count" label
		countLabel.text = count.ToString();
		
		// Setting the initial "price" label
		priceLabel.text = priceText;
		
	}
	
	
	
	/**
	 * Handles a click on the "bank_price_tf" label (controls the "bank_btn_bg")
	 */
	private void onBankBtnClick()
	{
		// When offline, the error window is shown and no store request is made.
		if(!ErrorWindowScript.HasInternetConnection()) {
			ErrorWindowScript.ShowErrorWindow(ErrorWindowScript.ERROR_TYPE.NO_INTERNET);
			return;
		}
		
		// This BankData purchase name is the product id passed to the store calls below.
		string purchaseType = BankData.getPurchaseNameById(bank_btn_id);
		Debug.Log("BANK PURCHASE NAME = " + purchaseType);
		
		if(NUserData.isAmazon) {
			AmazonIAP.initiatePurchaseRequest(purchaseType);
			
			// Amazon results are routed to the same credit and failure handlers, with the product
			// name captured from this click.
			AmazonIAPManager.purchaseSuccessfulEvent += (obj) => {
				onServerAnswerBuy(purchaseType,string.Empty);
			};
			AmazonIAPManager.purchaseFailedEvent += (obj) => {
				onServerFailedBuy(purchaseType,string.Empty);
			};
		} else if(NUserData.isTequila && Application.platform == RuntimePlatform.Android) {
			TequilaController.instance.buyItem(tequilaID);
		} else {
			IABAndroid.purchaseProduct(purchaseType);
			// Removing before adding leaves at most one subscription of each handler per button.
			// Removing a handler that is not subscribed does nothing.
			IABAndroidManager.purchaseSucceededEvent -= onServerAnswerBuy;
			IABAndroidManager.purchaseFailedEvent -= onServerFailedBuy;
			IABAndroidManager.purchaseSucceededEvent += onServerAnswerBuy;
			IABAndroidManager.purchaseFailedEvent += onServerFailedBuy;
		}
	}
	
	/// <summary>
	/// The credited amount comes from count and money_type as set by InitBankBtn; itemId is only
	/// logged.
	/// </summary>
	public void onServerAnswerBuy(string itemId,string developerPayload) {
		
		Debug.Log("onServerAnswerBuy: " + itemId);
		
		if(money_type == UserDataStorage.MoneyType.STARS) {
			bankWindow.bankirLabel.text = Localization.instance.Get("#bankir_stars_hint");
			// For example, with count 100 the player gets 100 stars and the event "BUY_STARS_100"
			// is logged.
			UserDataStorage.stars += count;
			SoundManager.Play(SoundManager.ADD_STARS,10,false,0.5f);
			showParticles(money_type);
			FlurryAndroid.logEvent("BUY_STARS_" + count);
		} else if(money_type == UserDataStorage.MoneyType.CRYSTAL) {
			bankWindow.bankirLabel.text = Localization.instance.Get("#bankir_crystals_hint");
			UserDataStorage.crystals += count;
			// Crystal purchases also advance the "buyCrystal" achievement by the same amount.
			UserDataStorage.AddAchiveState("buyCrystal",count);
			showParticles(money_type);
			FlurryAndroid.logEvent("BUY_CRYSTALS_" + count);
		}
		
		// Unsubscribing stops a later purchase made from another button from also crediting this
		// one.
		IABAndroidManager.purchaseSucceededEvent -= onServerAnswerBuy;
	}
	
	public void onServerFailedBuy(string itemId,string developerPayload) {
		
		Debug.Log("onServerFailedBuy: " + itemId);
		
		ErrorWindowScript.ShowErrorWindow(ErrorWindowScript.ERROR_TYPE.PURCHASE_FAILED);
		
		IABAndroidManager.purchaseFailedEvent -= onServerFailedBuy;
		IABAndroidManager.purchaseSucceededEvent -= onServerAnswerBuy;
	}
	
	/// <summary>
	/// At most one live effect per button.
	/// </summary>
	private GameObject particle;
	
	
	
	private void showParticles(UserDataStorage.MoneyType particles_type)
	{
		// A purchase that succeeds again before the timer runs out replaces the old effect instead
		// of stacking a second one.
		if(particle != null) {
			Destroy(particle);
			particle = null;
		}
		
		if(particles_type == UserDataStorage.MoneyType.CRYSTAL) {
			particle = (GameObject) Instantiate(bankWindow.crystall_prefab);
		} else {
			particle = (GameObject) Instantiate(bankWindow.star_prefab);
		}
		
		// The pointer's screen position is turned into a world point through the main camera, then
		// into this button's local space, and z is forced to -100 locally.
		Vector3 pos =  Camera.main.ScreenToWorldPoint(Input.mousePosition);
		
		Vector3 relPos = transform.InverseTransformPoint(pos);
		
		particle.transform.parent = gameObject.transform;
		particle.transform.localPosition = new Vector3(relPos.x,relPos.y,-100);
		
		particle.name = particles_type == UserDataStorage.MoneyType.CRYSTAL ? "bank_crystal_particle" : "bank_stars_particle";
		
		// The coroutine is started by its name so the 3-second delay can be passed as an argument.
		StartCoroutine("destroyParticle",3.0f);
	}
	
	private IEnumerator destroyParticle(float time)
	{
		yield return new WaitForSeconds(time);
		// The null check covers an effect that showParticles has already destroyed.
		if(particle != null) {
			Destroy(particle);
			particle = null;
		}
	}
	
}
