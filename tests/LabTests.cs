// M22–M26: entering the laboratory, researching, resetting, its help, and the lab boosts of a battle.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The objects that SceneManager's switches between the map, the laboratory and the achievements
/// look up (the sub-scenes, the map, the bottom HUD with ItemInfo, the windows); the quest and
/// achievement tests build on it too.
/// </summary>
public abstract class SceneShellTest : GameTest
{
	/// <summary>
	/// The common path of the lab items; LabItem appends an item's id to it.
	/// </summary>
	protected const string Lab = "Scenes/Laboratory/Drag/LabMainContainer/Ground/";
	protected const string Tip = "DefaultFullHud/ItemInfo/Tooltip/";

	/// <summary>
	/// Expected texts go through the game's own localization, so they match whatever the loaded
	/// language says.
	/// </summary>
	protected static string Loc(string key) { return Localization.instance.Get(key); }

	protected static string Text(Component root, string path) { return root.transform.Find(path).GetComponent<UILabel>().text; }

	/// <summary>
	/// Reads back what the game wrote to PlayerPrefs under "user_data", to check what was saved,
	/// not only the state in memory.
	/// </summary>
	protected static NUserData Saved() { return XmlUtil.XmlUtility.XmlStr2Obj<NUserData>(EncryptedPlayerPrefs.GetString("user_data")); }

	// WindowManager/Panel/<name> with its script <name>Script, beside the windows' Fade.
	protected static T Window<T>(string name) where T : BaseWindowScript
	{
		// Add reuses existing objects, so several windows share one WindowManager and one Fade.
		Add<WindowManager>("WindowManager");
		Add<UISprite>("WindowManager/Panel/Fade");
		return Add<T>("WindowManager/Panel/" + name);
	}

	protected static TutorialWindowScript Tutorial()
	{
		TutorialWindowScript w = Window<TutorialWindowScript>("TutorialWindow");
		// An empty list, so the window delays no children; tests read its description label.
		w.childs_to_delay_activate = new GameObject[0];
		w.downPositionContainer = Make("WindowManager/Panel/TutorialWindow/From_Bottom_Objects").transform;
		Add<UILabel>("WindowManager/Panel/TutorialWindow/From_Bottom_Objects/TutorialDescr_TF");
		return w;
	}

	protected static PriceBS Price(string path)
	{
		PriceBS price = Add<PriceBS>(path);
		// The tests read the price from the Label child, the one under "PriceRightIco".
		price._star = Add<UISprite>(path + "/Star").gameObject;
		price._crystal = Add<UISprite>(path + "/Crystal").gameObject;
		price._txt = Add<UILabel>(path + "/Label");
		return price;
	}

	protected static ItemInfo Shell()
	{
		Tutorial();
		SceneManager.locationScene = Make("Scenes/Locations");
		SceneManager.labScene = Make("Scenes/Laboratory");
		// The achievement scene's field is private and static, so it is set through reflection.
		typeof(SceneManager).GetField("achieveListScene", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Make("Scenes/AchieveList"));
		Add<UIPanel>("Scenes/Laboratory/Drag");
		Add<LabItemManager>("Scenes/Laboratory/Drag/LabMainContainer");
		Add<LocationMapManager>("Scenes/Locations/Map");
		Make("SoundAndMusicPanel");
		foreach (string s in new[] { "BLA/Metal_Corner", "BRA/Metal_Corner", "BottomAnchor/MapHudBg", "ItemInfo/Tooltip/MapBtn", "ItemInfo/Tooltip/TopLeftAnchor/PremiumAccBtn" })
			Make("DefaultFullHud/" + s);
		foreach (string s in new[] { "BankBtn/Label", "FreeBtn/Label", "Hint", "Title" }) Add<UILocalizeFonts>(Tip + s).gameObject.AddComponent<UILabel>();
		Price(Tip + "BuyBtn/PriceRightIco");
		ItemInfo info = Add<ItemInfo>("DefaultFullHud/ItemInfo");
		info.tooltipp = Make("DefaultFullHud/ItemInfo/Tooltip");
		info.tooltippTF = Add<UILabel>(Tip + "Hint");
		info.tooltipTitleTF = Add<UILabel>(Tip + "Title");
		info.tooltippBG = Make(Tip + "BG");
		info.BuyOrUpgLabel = Add<UILabel>(Tip + "BuyOrUpg");
		// Both buttons forward their clicks to ItemInfo: BuyBtn resets the research, and the
		// question button shows the lab help.
		foreach (string b in new[] { "BuyBtn", "TopLeftAnchor/QuestionLabBtn" }) Add<ButtonListener>(Tip + b).receiver = info.gameObject;
		return info;
	}

	// The laboratory and the achievement list wait inactive, as on the map; the first frame starts the rest.
	protected static void Begin()
	{
		// SetActiveRecursively turns off the laboratory's children too.
		SceneManager.labScene.SetActiveRecursively(false);
		Make("Scenes/AchieveList").SetActiveRecursively(false);
		Frames(1);
	}

	protected static LabItemBS LabItem(string id)
	{
		string p = Lab + id + "/";
		foreach (string s in new[] { "LabItemLock", "lab_item_frame", "ItemDescription/SkillDescrIcon", "LabItemLevelBg", "lab_item_bg", "Icon" }) Add<UISprite>(p + s);
		foreach (string s in new[] { "ItemDescription/SkillDescrLabel", "LabItemLevel", "BuyOrUpgLabel", "ItemTitle" }) Add<UILabel>(p + s);
		// The button tests click to buy or upgrade the item.
		Add<ButtonListener>(p + "BuyBtn");
		Price(p + "PriceRightIco");
		LabItemBS item = Add<LabItemBS>(Lab + id);
		// The id decides which item data the lab gives this object.
		item._id = id;
		return item;
	}
}

public class LabTests : SceneShellTest
{
	const string Tutor = "WindowManager/Panel/TutorialWindow";

	static void EnterLab()
	{
		// Begin must come first, so the lab scene is inactive when LoadLaboratory switches to it;
		// the frame after lets the lab's objects update.
		Begin();
		SceneManager.LoadLaboratory();
		Frames(1);
	}

	[Fact]
	public void M22_EnteringTheLaboratory_ShowsItemStatesResetPriceAndTheFirstVisitTutorial()
	{
		ItemInfo info = Shell();
		LabItemBS fresh = LabItem("spMele"), researched = LabItem("genMele"), full = LabItem("atkUnit");
		// One level researched, so the next is an upgrade at 10 stars; atkUnit at 3 is at its
		// maximum.
		NUserData.GetInstance().AddLabItem("genMele", 1);
		NUserData.GetInstance().AddLabItem("atkUnit", 3);
		EnterLab();

		Assert.Equal(SceneManager.Scene.LABORATORY, SceneManager.curScene);
		Assert.Equal(Loc("#Buy"), Text(fresh, "BuyOrUpgLabel"));
		// A fresh item offers its first level at 5 stars.
		Assert.Equal("5", Text(fresh, "PriceRightIco/Label"));
		Assert.Equal(Loc("#Upgrade"), Text(researched, "BuyOrUpgLabel"));
		Assert.Equal("10", Text(researched, "PriceRightIco/Label"));
		Assert.Equal("l", Text(researched, "LabItemLevel"));
		Assert.Equal(Loc("#max"), Text(full, "PriceRightIco/Label"));
		// Reset: 5 + (5 + 10 + 20) stars spent, three crystals a star.
		Assert.True(info.tooltipp.transform.Find("BuyBtn").gameObject.active);
		Assert.Equal("120", Text(info.tooltipp.transform, "BuyBtn/PriceRightIco/Label"));
		TutorialWindowScript tutor = Make(Tutor).GetComponent<TutorialWindowScript>();
		Assert.True(tutor.isShown);
		Assert.Equal(Loc("#lab_tutorial_descr"), Text(tutor, "From_Bottom_Objects/TutorialDescr_TF"));
		// The first visit is saved, so the tutorial is not shown on later visits.
		Assert.Equal(1, Saved().has_been_in_lab);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M23_ResearchingALabItem_PaysStarsRaisesAndSavesTheLevelAndCountsQuestAndAchievement()
	{
		Shell();
		LabItemBS item = LabItem("spMele");
		Prefab("Effects/ExperienceSpaks", "spark");
		// Marked as visited, so the first-visit tutorial does not cover the lab.
		UserDataStorage.isFirstInLab = false;
		EnterLab();

		Click(item.transform.Find("BuyBtn").gameObject);

		// The starting 50 stars less the first level's price of 5.
		Assert.Equal(45, UserDataStorage.stars);
		Assert.Equal(1, item.level);
		Assert.Equal(Loc("#Upgrade"), Text(item, "BuyOrUpgLabel"));
		NUserData saved = Saved();
		Assert.Equal(1, saved.lab_items.Single(i => i.id == "spMele").level);
		Assert.Equal(45, saved.stars);
		Assert.True(saved.user_quests.Single(q => q.quest_id == 6).completed);   // RESEARCH_SKILLS, goal 1
		Assert.Equal(1, UserDataStorage.GetAchiveGrade("labGot"));
		// The first research brings up its own tutorial text.
		Assert.Equal(Loc("#first_lab_item_tutorial_descr"), Text(Make(Tutor).transform, "From_Bottom_Objects/TutorialDescr_TF"));
		// The purchase is reported to the analytics calls under the item's id.
		Assert.Contains(FlurryAndroid.calls, c => c.Contains("BUY_LABITEM_spMele"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M24_ResettingLabResearch_RefundsStarsChargesCrystalsAndClearsTheSavedItems()
	{
		ItemInfo info = Shell();
		LabItemBS item = LabItem("spMele");
		// Two levels and one unlock: 25 stars spent in all.
		NUserData.GetInstance().AddLabItem("spMele", 2);   // 5 + 10 stars spent
		NUserData.GetInstance().UnlockLabItem("genMele");   // 10 stars spent
		UserDataStorage.isFirstInLab = false;
		EnterLab();

		Click(info.tooltipp.transform.Find("BuyBtn").gameObject);

		// 50 + 25 refunded gives 75; the 25 stars at three crystals each cost 75 of the 515
		// crystals.
		Assert.Equal(75, UserDataStorage.stars);
		Assert.Equal(515 - 75, UserDataStorage.crystals);
		Assert.Equal(0, item.level);
		NUserData saved = Saved();
		Assert.All(saved.lab_items, i => Assert.Equal(0, i.level));
		Assert.Empty(saved.unlocked_lab_items);
		Assert.Equal(75, saved.stars);
		// Nothing is left to reset, so the reset button hides.
		Assert.False(info.tooltipp.transform.Find("BuyBtn").gameObject.active);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M25_LabHelp_ShowsTheLabTutorialWhenAskedAfterTheFirstVisit()
	{
		ItemInfo info = Shell();
		UserDataStorage.isFirstInLab = false;
		EnterLab();
		TutorialWindowScript tutor = Make(Tutor).GetComponent<TutorialWindowScript>();
		// After the first visit, entering the lab does not show the tutorial.
		Assert.False(tutor.isShown);

		Click(info.tooltipp.transform.Find("TopLeftAnchor/QuestionLabBtn").gameObject);

		Assert.True(tutor.isShown);
		Assert.Equal(Loc("#lab_tutorial_descr"), Text(tutor, "From_Bottom_Objects/TutorialDescr_TF"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void LabItem_LockedByAnUncapturedLevel_IsUnlockedForItsPriceWithItsFirstLevel()
	{
		Shell();
		const string m = "Scenes/Locations/Map/MapLevel32/";
		foreach (string s in new[] { "CityCanCapture", "CityCaptured", "CityLocked", "NotAll" }) Add<UISprite>(m + s);
		Add<UILabel>(m + "LevelNameTF");
		Make(m + "ModeSpritesContainer");
		// Level 32 on the map, with no next levels and not captured.
		Level level = Add<Level>(m.TrimEnd('/'));
		level.number = 32;
		level.next = new Level[0];
		LocationMapManager._instance.Init();
		LabItemBS item = LabItem("spMele");
		// The item is locked until level 32 is captured, so its button offers to unlock it for 10
		// stars.
		item._lock_Level = 32;
		Prefab("Effects/ExperienceSpaks", "spark");
		UserDataStorage.isFirstInLab = false;
		EnterLab();
		Assert.Equal(Loc("#Unlock_skill"), Text(item, "BuyOrUpgLabel"));
		Assert.Equal("10", Text(item, "PriceRightIco/Label"));

		Click(item.transform.Find("BuyBtn").gameObject);

		Assert.True(UserDataStorage.IsLabItemUnlocked("spMele"));
		Assert.Equal(1, item.level);
		// One click both unlocks the item and buys its first level.
		Assert.Equal(50 - 10 - 5, UserDataStorage.stars);   // the unlock price and the first level's
		Assert.Equal(Loc("#Upgrade"), Text(item, "BuyOrUpgLabel"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void LabBadge_CountsOnlyItemsThatCanBeBoughtAndHidesAtZero()
	{
		Shell();
		LabItem("spMele");
		LabItem("genMele");
		LabItem("atkUnit");
		// Neither of these can be bought with 10 stars: genMele's next level costs 20, and atkUnit
		// has no next level.
		NUserData.GetInstance().AddLabItem("genMele", 2);   // next level costs 20
		NUserData.GetInstance().AddLabItem("atkUnit", 3);   // at its maximum
		CountAvailableScript badge = Add<CountAvailableScript>("DefaultFullHud/LabBtn/Badge");
		badge.type = SceneManager.Scene.LABORATORY;
		Add<UILabel>("DefaultFullHud/LabBtn/Badge/CountLabel");
		UserDataStorage.isFirstInLab = false;
		EnterLab();
		UserDataStorage.stars = 10;

		badge.initCount();
		// With 10 stars only spMele, at 5, is in reach, so the badge shows 1.
		Assert.Equal("1", Text(badge, "CountLabel"));
		Assert.True(badge.gameObject.active);

		UserDataStorage.stars = 4;
		badge.initCount();
		// With 4 stars nothing is in reach, and the badge hides.
		Assert.False(badge.gameObject.active);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void LabPurchases_AtTheMaximumOrWithoutMoney_ChangeNothingOrAskForMoney()
	{
		ItemInfo info = Shell();
		LabItemBS full = LabItem("atkUnit"), item = LabItem("spMele");
		NoMoneyWindowScript noMoney = Window<NoMoneyWindowScript>("NoMoneyWindow");
		Prefab("Effects/ExperienceSpaks", "spark");
		NUserData.GetInstance().AddLabItem("atkUnit", 3);
		UserDataStorage.isFirstInLab = false;
		EnterLab();

		Click(full.transform.Find("BuyBtn").gameObject);
		Assert.Equal(3, full.level);
		// A click on an item at its maximum changes neither the level nor the stars.
		Assert.Equal(50, UserDataStorage.stars);

		UserDataStorage.stars = 4;
		Click(item.transform.Find("BuyBtn").gameObject);
		Assert.Equal(0, item.level);
		// 4 stars are short of the 5 the first level costs, so the no-money window is shown
		// instead.
		Assert.True(noMoney.isShown);
		noMoney.Hide();
		// The window is hidden and a second passes before the next click.
		Seconds(1);

		UserDataStorage.crystals = 10;   // the reset costs 3 × 35
		Click(info.tooltipp.transform.Find("BuyBtn").gameObject);
		Assert.True(noMoney.isShown);
		Assert.Equal(3, Saved().lab_items.Single(i => i.id == "atkUnit").level);
		// The refused reset keeps the saved levels and the crystals as they were.
		Assert.Equal(10, UserDataStorage.crystals);
		Assert.Empty(Engine.errors);
	}

	// The battle's laboratory window with one boost item, the HUD, the skill panel and the slots of active items.
	static LaboratoryLevelWindowScript BattleLab(string id)
	{
		const string w = "WindowManager/Panel/LaboratoryLevelWindow/";
		Make(w + "ItemInfo/BottomRightAnchor/ApplyBtn");
		Make(w + "ItemInfo/BottomRightAnchor/SkipBtn");
		// The item info panel with its price total, crystal count, title and hint labels, which
		// the test reads.
		LevelLabItemInfo info = Add<LevelLabItemInfo>(w + "ItemInfo");
		info.totalPriceLabel = Add<UILabel>(w + "ItemInfo/Total");
		info.userCrystalsLabel = Add<UILabel>(w + "ItemInfo/Crystals");
		info.tooltipTitleTF = Add<UILabel>(w + "ItemInfo/Title");
		info.tooltippTF = Add<UILabel>(w + "ItemInfo/Hint");
		Add<UIPanel>(w + "Panel/CenterAnchor");
		Make(w + "LabFade");
		string p = w + "Panel/CenterAnchor/" + id + "/";
		foreach (string s in new[] { "lab_item_frame", "active_check", "lab_item_bg", "Icon", "ItemDescription/SkillDescrIcon", "LabItemLevelBg" }) Add<UISprite>(p + s);
		foreach (string s in new[] { "StateInfo_TF", "ItemDescription/SkillDescrLabel", "ItemTitle", "LabItemLevel" }) Add<UILabel>(p + s);
		Add<UISlicedSprite>(p + "BuyBtn/Background");
		// The buy button gets a collider and an image button as well as the listener.
		Add<ButtonListener>(p + "BuyBtn").gameObject.AddComponent<BoxCollider>().gameObject.AddComponent<UIImageButton>();
		Price(p + "PriceRightIco");
		Add<LevelLabItemBS>(p)._id = id;
		LaboratoryLevelWindowScript window = Window<LaboratoryLevelWindowScript>("LaboratoryLevelWindow");
		window.itemInfo = info;
		// Apply and Skip forward their clicks to the lab window.
		foreach (string b in new[] { "ApplyBtn", "SkipBtn" }) Add<ButtonListener>(w + "ItemInfo/BottomRightAnchor/" + b).receiver = window.gameObject;
		Add<UIGameBS>("UI");
		foreach (string side in new[] { "SkillsPlayer", "SkillsEnemy" })
			for (int i = 1; i <= 3; i++)
			{
				// The skill slots sit under "UI/rightUI" here, not under "UI/RightButtons" as in
				// the battle tests.
				string s = "UI/rightUI/" + side + "/Skill" + i + "/";
				foreach (string c in new[] { "particles", "countBG" }) Make(s + c);
				foreach (string c in new[] { "TimeTF", "countTF" }) Add<UILabel>(s + c);
				Add<UISprite>(s + "skill/Background").gameObject.transform.parent.gameObject.AddComponent<UIImageButton>();
				Add<SkillScript>(s.TrimEnd('/'));
			}
		Add<rightButtonsTestScript>("UI/rightUI");
		// A single active-items slot, where the applied item's icon appears.
		Add<UISprite>("ActiveItemsContainer/Slot1/Icon");
		Add<UILabel>("ActiveItemsContainer/Slot1/Level");
		Add<ActiveItemsController>("ActiveItemsContainer");
		Prefab("Effects/ExperienceSpaks", "spark");
		// One frame for the objects' set-up before the window is shown, and one after.
		Frames(1);
		WindowManager.ShowWindow("LaboratoryLevelWindow", true);   // as UIGameBS starts the battle
		Frames(1);
		return window;
	}

	/// <summary>
	/// A path relative to the window, as the buttons are its children.
	/// </summary>
	static GameObject Btn(LaboratoryLevelWindowScript window, string path) { return window.transform.Find(path).gameObject; }

	[Fact]
	public void M26_LabBoostsChosenForABattle_AreSavedUsedByTheBonusesAndPaidAfterAWin()
	{
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");   // a comma-decimal device reads the lab data alike
		// At level 2 the item's bonus is 20, which the hint shows in place of "%rep%".
		NUserData.GetInstance().AddLabItem("radCan", 2);
		LaboratoryLevelWindowScript window = BattleLab("radCan");
		Assert.True(window.isShown);
		// The battle waits paused while the lab window is open.
		Assert.True(PauseBS.Pause);

		Click(Btn(window, "Panel/CenterAnchor/radCan/BuyBtn"));
		Assert.Equal(10, UserDataStorage.TotalActiveLabItemsPrice);   // activate_price_2
		Assert.Equal(Loc("#lab_title_radCan"), Text(window, "ItemInfo/Title"));
		Assert.Equal(Loc("#lab_desc_radCan").Replace("%rep%", "20"), Text(window, "ItemInfo/Hint"));   // level 2's value
		Click(Btn(window, "ItemInfo/BottomRightAnchor/ApplyBtn"));
		Seconds(1);

		Assert.False(window.isShown);
		Assert.False(PauseBS.Pause);
		// The 20 of the hint, as a fraction.
		Assert.Equal(0.2f, UserDataStorage.GetLabItemBonus("radCan"));
		// A player's dome's attack distance with the bonus, to three decimal places.
		Assert.Equal(24f, new DomeData { Owner = SquadData.OwnerType.PLAYER }.AttackDistance(), 3);
		Assert.Equal("radCan", Saved().active_lab_items.Single().id);
		Assert.Equal("radCan", GameObject.Find("ActiveItemsContainer/Slot1/Icon").GetComponent<UISprite>().spriteName);

		GameOverWindowScript over = Add<GameOverWindowScript>("GameOverWindow");
		over.winner = true;
		// Resuming after a win pays the 10 crystals, clears the active items and returns to the
		// map.
		over.SendMessage("OnResumeBtnClicked");

		Assert.Equal(515 - 10, UserDataStorage.crystals);
		Assert.Empty(Saved().active_lab_items);
		Assert.Equal("locations", Scene());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void BattleLabItems_TooDearAskForMoney_ASecondClickDeactivates_AndALossPaysNothing()
	{
		NUserData.GetInstance().AddLabItem("radCan", 2);
		// The no-money window must exist before the lab window is shown.
		Window<NoMoneyWindowScript>("NoMoneyWindow");
		LaboratoryLevelWindowScript window = BattleLab("radCan");
		GameObject buy = Btn(window, "Panel/CenterAnchor/radCan/BuyBtn");

		UserDataStorage.crystals = 9;
		Click(buy);
		Assert.Contains("NoMoneyWindow", WindowManager.instance.windowsQueue.Cast<string>());   // after the lab window
		// The refused item is not activated.
		Assert.Equal(0, UserDataStorage.TotalActiveLabItemsPrice);

		UserDataStorage.crystals = 10;
		Click(buy);
		Assert.Equal(10, UserDataStorage.TotalActiveLabItemsPrice);
		Click(buy);
		Assert.Equal(0, UserDataStorage.TotalActiveLabItemsPrice);
		// With no item active, the Apply button hides.
		Assert.False(Btn(window, "ItemInfo/BottomRightAnchor/ApplyBtn").active);

		Click(buy);
		// winner is left false: a loss, so the active item is not paid for.
		GameOverWindowScript over = Add<GameOverWindowScript>("GameOverWindow");
		over.SendMessage("OnResumeBtnClicked");
		Assert.Equal(10, UserDataStorage.crystals);
		Assert.Empty(Engine.errors);
	}
}
