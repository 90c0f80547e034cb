// M12–M17: the bank, buying packs, the shop, premium, money display and the not-enough-money window.
using System.Linq;
using UnityEngine;
using Xunit;

public class MoneyTests : GameTest
{
	// A window under UI/Panel as WindowManager finds it (name + "Script"), with its two containers.
	static T Window<T>(string name) where T : BaseWindowScript
	{
		Add<WindowManager>("UI");
		Add<UISprite>("UI/Panel/Fade");
		T w = Add<T>("UI/Panel/" + name);
		w.upPositionContainer = Make("UI/Panel/" + name + "/From_Top_Objects").transform;
		w.downPositionContainer = Make("UI/Panel/" + name + "/From_Bottom_Objects").transform;
		return w;
	}

	// A button that forwards its click to the window, as ButtonListener does in the scenes.
	static GameObject Button(BaseWindowScript window, string path)
	{
		ButtonListener l = Add<ButtonListener>(path);
		l.receiver = window.gameObject;
		return l.gameObject;
	}

	static ErrorWindowScript ErrorWindow()
	{
		ErrorWindowScript w = Window<ErrorWindowScript>("ErrorWindow");
		w.ErrorTitle = Add<UILabel>("UI/Panel/ErrorWindow/Title");
		w.ErorDescr = Add<UILabel>("UI/Panel/ErrorWindow/Descr");
		w.ErrorBtnlabel = Add<UILabel>("UI/Panel/ErrorWindow/OkBtn/Label");
		return w;
	}

	BankWindowScript Bank(params string[] ids)
	{
		// Unity's Camera.main returns an enabled camera tagged MainCamera, so the tag is set on
		// the GameObject as well as the Camera being added.
		Add<Camera>("MainCamera").gameObject.tag = "MainCamera";
		BankWindowScript bank = Window<BankWindowScript>("BankWindow");
		bank.crystall_prefab = Prefab("test/crystals", "crystals");
		bank.star_prefab = Prefab("test/stars", "stars");
		Add<UILabel>("UI/Panel/BankWindow/From_Bottom_Objects/Hint");
		// Each id becomes one pack row named pack_<id>, with a count label, a price label and a
		// green button wired to the bank. M12 reads back ids 1 and 4, and M13 buys ids 1, 3 and 4.
		foreach (string id in ids)
		{
			string path = "UI/Panel/BankWindow/From_Top_Objects/pack_" + id;
			// bank_btn_id is what ties the row to its pack. In these tests id 1 is 20 stars for
			// $0.99, id 3 is 200 crystals, and id 4 is 1200 crystals for $4.99.
			Add<BankBtnScript>(path).bank_btn_id = id;
			Add<UILabel>(path + "/bank_count_tf");
			Add<UILabel>(path + "/BtnGreen/bank_price_tf");
			Button(bank, path + "/BtnGreen");
		}
		// Every bank gets an error window because the unpaid and offline cases write their title
		// and description into it.
		ErrorWindow();
		return bank;
	}

	// The profile as saved.
	static NUserData Saved()
	{
		// Parses the XML stored under user_data, so asserts on it check what was written to prefs
		// rather than the in-memory UserDataStorage values.
		return XmlUtil.XmlUtility.XmlStr2Obj<NUserData>(EncryptedPlayerPrefs.GetString("user_data"));
	}

	static string Text(string path)
	{
		// GameObject.Find returns null for a path that does not exist, so a wrong path fails here
		// with an exception instead of a failed assert.
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	static PriceBS Price(string path)
	{
		PriceBS p = Add<PriceBS>(path);
		p._star = Add<UISprite>(path + "/Star").gameObject;
		p._crystal = Add<UISprite>(path + "/Crystal").gameObject;
		p._txt = Add<UILabel>(path + "/Label");
		return p;
	}

	// The map's info panel with the children that ItemInfo finds under its tooltip.
	static ItemInfo Info()
	{
		// ItemInfo is the tooltip that a tap on a shop item opens in M14. Its PremiumAccBtn is
		// also what opens the premium window in M15.
		ItemInfo info = Add<ItemInfo>("UI/ItemInfo");
		string t = "UI/ItemInfo/Tooltip/";
		info.tooltipp = Make("UI/ItemInfo/Tooltip");
		foreach (string label in new[] { "BankBtn/Label", "FreeBtn/Label", "Text", "Title" })
		{
			Add<UILabel>(t + label);
			Add<UILocalizeFonts>(t + label);
		}
		info.tooltippTF = Add<UILabel>(t + "Text");
		info.tooltipTitleTF = Add<UILabel>(t + "Title");
		info.BuyOrUpgLabel = Add<UILabel>(t + "BuyLabel");
		info.tooltippBG = Make(t + "BG");
		Price(t + "BuyBtn/PriceRightIco");
		Make(t + "MapBtn");
		Make(t + "TopLeftAnchor/QuestionLabBtn");
		// This button forwards to ItemInfo, not to the premium window, so M15's click reaches
		// PremiumAccountWindow only through ItemInfo.
		Add<ButtonListener>(t + "TopLeftAnchor/PremiumAccBtn").receiver = info.gameObject;
		return info;
	}

	static ShopItemScript ShopItem(string path, int cost, UserDataStorage.MoneyType type, params SkillLevel.Type[] skills)
	{
		ShopItemScript item = Add<ShopItemScript>(path);
		item.cost = cost;
		item.cost_type = type;
		item.skill_types = skills;
		Price(path + "/PriceRightIco");
		Add<UISprite>(path + "/shop_light_frame");
		Add<UISprite>(path + "/ShopItemIcon");
		Make(path + "/LockedState");
		Make(path + "/ShopItemBtn");
		// The fly-text prefab gets a UILabel because M14 expects the last UILabel under the item
		// to read "+2" after a purchase.
		Prefab("Prefabs/TextFlyPref", "TextFlyPref").AddComponent<UILabel>();
		return item;
	}

	[Fact]
	public void M12_OpeningTheBank_ShowsEachPacksCountAndPrice()
	{
		Bank("1", "4");
		// One frame lets each component's Start run before the opener is clicked.
		Frames(1);
		OpenWindowOnClick open = Add<OpenWindowOnClick>("BankOpener");
		open._window = OpenWindowOnClick.WindowType.BANK;
		Click(open.gameObject);
		Frames(1);

		Assert.True(WindowManager.GetWindow("BankWindow").isShown);
		string bank = "UI/Panel/BankWindow/From_Top_Objects/";
		// The count and price texts come from each pack's data, keyed by bank_btn_id, not from
		// anything set in this test.
		Assert.Equal("20", Text(bank + "pack_1/bank_count_tf"));
		Assert.Equal("$0.99", Text(bank + "pack_1/BtnGreen/bank_price_tf"));
		Assert.Equal("1200", Text(bank + "pack_4/bank_count_tf"));
		Assert.Equal("$4.99", Text(bank + "pack_4/BtnGreen/bank_price_tf"));
		Assert.Equal("Need more? Pick a pack!", Text("UI/Panel/BankWindow/From_Bottom_Objects/Hint"));
		// Opening the bank must start the billing plugin, which records an init call.
		Assert.Contains("init YOUR_GOOGLE_PLAY_PUBLIC_KEY", IABAndroid.calls);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M13_BuyingAPack_UnpaidShowsPurchaseFailedAndAddsNothing()
	{
		// IABAndroid.testPaid is left unset, so the store answers with a failure.
		Bank("3");
		Frames(1);
		WindowManager.ShowWindow("BankWindow");
		Frames(1);
		Click(GameObject.Find("UI/Panel/BankWindow/From_Top_Objects/pack_3/BtnGreen"));
		// Two frames give the store's answer time to reach the bank and the error window before
		// the asserts.
		Frames(2);

		Assert.Contains("purchaseProduct gold_crystals_pack_small", IABAndroid.calls);
		ErrorWindowScript error = (ErrorWindowScript)WindowManager.GetWindow("ErrorWindow");
		Assert.True(error.isShown);
		Assert.Equal("Purchase failed", error.ErrorTitle.text);
		// 515 is the starting crystal count (see M31), so nothing was added.
		Assert.Equal(515, UserDataStorage.crystals);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M13_BuyingAPack_PaidAddsAndSavesTheStarsOrCrystals()
	{
		// testPaid is set before any click, so both purchases in this test succeed.
		IABAndroid.testPaid = true;
		Bank("1", "4");
		Frames(1);
		WindowManager.ShowWindow("BankWindow");
		Frames(1);
		Click(GameObject.Find("UI/Panel/BankWindow/From_Top_Objects/pack_1/BtnGreen"));
		Frames(1);
		Click(GameObject.Find("UI/Panel/BankWindow/From_Top_Objects/pack_4/BtnGreen"));
		Frames(1);

		// Pack 1 adds 20 stars and pack 4 adds 1200 crystals: 50 → 70 stars and 515 → 1715
		// crystals. Both the memory values and the saved profile are checked.
		Assert.Equal(50 + 20, UserDataStorage.stars);
		Assert.Equal(515 + 1200, UserDataStorage.crystals);
		Assert.Equal(50 + 20, Saved().stars);
		Assert.Equal(515 + 1200, Saved().crystals);
		// Two successful purchases bring the buyCrystal achievement to grade 2.
		Assert.Equal(2, UserDataStorage.GetAchiveGrade("buyCrystal"));
		Assert.False(WindowManager.GetWindow("ErrorWindow").isShown);
		Assert.Equal("Thank you! Your crystals are here.", Text("UI/Panel/BankWindow/From_Bottom_Objects/Hint"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Bank_OfflineAndAPaidPackAfterAnotherPacksFailure()
	{
		Bank("1", "3");
		Frames(1);
		WindowManager.ShowWindow("BankWindow");
		Frames(1);
		// Off line: the no-internet error, no purchase asked.
		iPhoneSettings.internetReachability = iPhoneNetworkReachability.NotReachable;
		// With NotReachable the bank writes the no-internet text synchronously inside Click, since
		// no frame passes before the assert, and it never asks the store.
		Click(GameObject.Find("UI/Panel/BankWindow/From_Top_Objects/pack_1/BtnGreen"));
		Assert.Equal("No internet connection. Please check it and try again.", ((ErrorWindowScript)WindowManager.GetWindow("ErrorWindow")).ErorDescr.text);
		Assert.DoesNotContain(IABAndroid.calls, c => c.StartsWith("purchaseProduct"));
		// Pack 1 fails, then pack 3 is paid: only pack 3 is added.
		iPhoneSettings.internetReachability = iPhoneNetworkReachability.ReachableViaWiFiNetwork;
		// Back online with testPaid still false, so pack 1 is requested and fails. testPaid is set
		// only after the frame that delivers that failure.
		Click(GameObject.Find("UI/Panel/BankWindow/From_Top_Objects/pack_1/BtnGreen"));
		Frames(1);
		IABAndroid.testPaid = true;
		Click(GameObject.Find("UI/Panel/BankWindow/From_Top_Objects/pack_3/BtnGreen"));
		Frames(1);

		// Stars stay at 50 because the failed pack 1 adds nothing, and crystals gain only pack 3's
		// 200: 515 → 715.
		Assert.Equal(50, UserDataStorage.stars);
		Assert.Equal(515 + 200, UserDataStorage.crystals);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M14_ShopBuyingSkills_PaysThePriceAndAddsTheCharges()
	{
		Info();
		Window<NoMoneyWindowScript>("NoMoneyWindow");
		// The X2Unlock_1 lab item unlocks the X2 item; without a lab item the item stays locked
		// with no buy button, as the shield shows in the next test.
		NUserData.GetInstance().AddLabItem("X2Unlock_1", 1);
		ShopItemScript item = ShopItem("Shop/X2", 30, UserDataStorage.MoneyType.STARS, SkillLevel.Type.BOOST_UNIT);
		// count is the number of charges one purchase adds.
		item.count = 2;
		// The item's box in front of the main camera that the shop casts with.
		Camera cam = Add<Camera>("MainCamera");
		cam.gameObject.tag = "MainCamera";
		// At z = -10 the camera faces the item along +z, so the shop's cast through the drag point
		// hits the item's BoxCollider.
		cam.transform.position = new Vector3(0, 0, -10);
		item.gameObject.AddComponent<BoxCollider>();
		Frames(1);

		Assert.True(item.transform.Find("ShopItemBtn").gameObject.active);
		// A drag that starts and ends at the same point acts as a tap. It selects the item and
		// opens the tooltip on it.
		Drag(cam, item.transform.position, item.transform.position);
		Assert.Same(item, ItemInfo.instance.target);
		Assert.True(ItemInfo.itemShown);
		ItemInfo.instance.SendMessage("ButtonClick", Make("UI/ItemInfo/Tooltip/BuyBtn"));   // as BuyBtn's ButtonListener forwards its click
		Frames(1);

		// 30 stars are paid (50 → 20) and 2 BOOST_UNIT charges are added; both are also saved. The
		// tooltip closes after the purchase.
		Assert.Equal(50 - 30, UserDataStorage.stars);
		Assert.Equal(2, UserDataStorage.GetSkillCount(SkillLevel.Type.BOOST_UNIT));
		Assert.Equal(50 - 30, Saved().stars);
		Assert.Equal(2, Saved().skill_items.Single(k => k.type == SkillLevel.Type.BOOST_UNIT).count);
		Assert.False(ItemInfo.itemShown);
		Assert.Equal("+2", item.GetComponentsInChildren<UILabel>().Last().text);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Shop_LockedSkillTooLittleMoneyAndPremium()
	{
		// Set before anything touches the profile, so the profile this test creates starts without
		// premium.
		NUserData.defPremium = 0;
		Info();
		Add<LocationMapManager>("Map");
		Window<NoMoneyWindowScript>("NoMoneyWindow");
		ShopItemScript shield = ShopItem("Shop/Shield", 100, UserDataStorage.MoneyType.CRYSTAL, SkillLevel.Type.TOWER_GOD_MODE);
		ShopItemScript premium = ShopItem("Shop/Premium", 10, UserDataStorage.MoneyType.CRYSTAL, SkillLevel.Type.BOOST_PRODUCTION);
		// premium marks this item as the one that grants the premium account when bought.
		premium.premium = true;
		Frames(1);

		// Not researched: locked, no buy button.
		Assert.False(shield.transform.Find("ShopItemBtn").gameObject.active);
		Assert.True(shield.transform.Find("LockedState").gameObject.active);
		// A free profile has 15 crystals: too few for 100.
		Assert.False(shield.buyItem());
		Frames(1);
		Assert.True(WindowManager.GetWindow("NoMoneyWindow").isShown);
		Assert.Equal(15, UserDataStorage.crystals);
		Assert.Equal(0, UserDataStorage.GetSkillCount(SkillLevel.Type.TOWER_GOD_MODE));
		// Premium: paid, then its bonus of 50 stars and 500 crystals, saved.
		Assert.True(premium.buyItem());
		// 15 − 10 + 500 = 505: the price comes off first, then the bonus is added. Reading Saved()
		// shows buyItem has saved by the time it returns.
		Assert.Equal(15 - 10 + 500, Saved().crystals);
		Assert.Equal(50, Saved().stars);
		Assert.Equal(1, Saved().premium);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M15_PremiumAccountWindow_BuyOpensTheStore()
	{
		// Without premium, the tooltip's PremiumAccBtn is shown.
		NUserData.defPremium = 0;
		ItemInfo info = Info();
		PremiumAccountWindowScript window = Window<PremiumAccountWindowScript>("PremiumAccountWindow");
		Add<UIAnchor>("UI/Panel/PremiumAccountWindow/From_Top_Objects/TopRightAnchor");
		GameObject buy = Button(window, "UI/Panel/PremiumAccountWindow/From_Top_Objects/BuyPremiumBtn");
		Frames(1);
		GameObject premiumBtn = info.tooltipp.transform.Find("TopLeftAnchor/PremiumAccBtn").gameObject;
		Assert.True(premiumBtn.active);

		Click(premiumBtn);
		// 1.5 seconds covers the window's show before its anchor and buy button are checked.
		Seconds(1.5f);
		Assert.True(window.isShown);
		Assert.True(window.transform.Find("From_Top_Objects/TopRightAnchor").GetComponent<UIAnchor>().enabled);
		Click(buy);
		Seconds(1);

		// Buying opens the store page through Application.OpenURL and closes the window. Nothing
		// is bought, so premiumBtn stays active.
		Assert.Equal(new[] { "market://details?id=com.example.app" }, Application.openedURLs);
		Assert.False(window.isShown);
		Assert.True(premiumBtn.active);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M16_MoneyChange_RefreshesBalancesAndPriceColours()
	{
		MoneyBarBS bar = Add<MoneyBarBS>("UI/MoneyBar");
		bar._gold = Add<UILabel>("UI/MoneyBar/Gold");
		bar._crystal = Add<UILabel>("UI/MoneyBar/Crystal");
		ShopItemScript item = ShopItem("UI/Shop/X2", 100, UserDataStorage.MoneyType.STARS, SkillLevel.Type.BOOST_UNIT);
		Frames(1);
		Assert.Equal("50", bar._gold.text);
		// The price is 100 stars and 50 are owned, so the price text is red.
		Assert.Equal(Color.red, item.pricer._txt.color);

		// Setting stars updates the bar and the price colour at once, with no frame in between:
		// 120 ≥ 100 gives white, 99 gives red again.
		UserDataStorage.stars = 120;
		Assert.Equal("120", bar._gold.text);
		Assert.Equal(Color.white, item.pricer._txt.color);
		UserDataStorage.crystals = 7;
		Assert.Equal("7", bar._crystal.text);
		UserDataStorage.stars = 99;
		Assert.Equal(Color.red, item.pricer._txt.color);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M17_NoMoneyWindow_BankAndFreeButtonsOpenTheirWindows()
	{
		Add<LocationMapManager>("Map");
		Bank("1");
		NoMoneyWindowScript noMoney = Window<NoMoneyWindowScript>("NoMoneyWindow");
		GameObject bankBtn = Button(noMoney, "UI/Panel/NoMoneyWindow/BankBtn");
		GameObject freeBtn = Button(noMoney, "UI/Panel/NoMoneyWindow/FreeBtn");
		Window<FreeRewardWindowScript>("FreeRewardWindow");
		Frames(1);

		WindowManager.ShowWindow("NoMoneyWindow");
		// Each wait of 1.5 seconds lets a show or hide finish before the next click or check.
		Seconds(1.5f);
		Click(bankBtn);
		Seconds(1.5f);
		// The bank button closes the no-money window and opens the bank.
		Assert.False(noMoney.isShown);
		Assert.True(WindowManager.GetWindow("BankWindow").isShown);

		// All windows are closed and allowed to finish hiding, so the second half starts from the
		// same closed state.
		WindowManager.CloseAllWindows();
		Seconds(1.5f);
		WindowManager.ShowWindow("NoMoneyWindow");
		Seconds(1.5f);
		Click(freeBtn);
		Seconds(1.5f);
		Assert.False(noMoney.isShown);
		Assert.True(WindowManager.GetWindow("FreeRewardWindow").isShown);
		Assert.Empty(Engine.errors);
	}
}
