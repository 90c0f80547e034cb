// M5–M9: switching map/lab/achievements, building the map and routing after a battle, opening a
// level in a mode, unlocking an island, the premium island and level.
using UnityEngine;
using Xunit;

public class MapTests : GameTest
{
	/// <summary>
	/// This is the lab container path; LabItem builds each lab item under its Ground child.
	/// </summary>
	const string Lab = "Scenes/Laboratory/DragPanel/LabMainContainer";
	/// <summary>
	/// BuildMap sets these fields so tests can read each level's State and sprites directly.
	/// </summary>
	Level level1, level2, level3, level42;

	// The map scene as its scripts find it: the windows, the HUD that ItemInfo and
	// AdjustBottomPanel read, levels MapLevel1..3 (numbers 31..33 in a row, the third on island 1),
	// the premium MapLevel42 on island 5, islands 1 and 2, the premium island, the lab and the
	// SceneManager over its three sub-scenes, made last so that it starts after ItemInfo.
	SceneManager BuildMap(params string[] labItems)
	{
		// The ad-rewards request of SceneManager.Start goes to a closed local port.
		WWW.hostOverride = "http://127.0.0.1:9";
		BuildWindows();
		BuildItemInfo();
		Make("SoundAndMusicPanel");
		foreach (string p in new[] { "BLA/Metal_Corner", "BRA/Metal_Corner", "BottomAnchor/MapHudBg" })
			Make("DefaultFullHud/" + p);
		level1 = MapLevel(1, 31, 0);
		level2 = MapLevel(2, 32, 0);
		level3 = MapLevel(3, 33, 1);
		level3.type = Level.Type.VILLAGE;
		level42 = MapLevel(42, 42, 5);
		// These links chain the levels 31 → 32 → 33. Winning 31 leaves 32 UNLOCKED and 33 LOCKED,
		// and 33 also waits on island 1 (M8).
		level1.next = new[] { level2 };
		level2.next = new[] { level3 };
		Island(1);
		Island(2);
		// The premium island gets the same kind of parts as a plain island, plus the crown that M9
		// checks turning off.
		string pi = "Map/IslandLock_Premium";
		Add<UILabel>(pi + "/IslandLock_Label");
		Add<UILabel>(pi + "/UnlockTF");
		foreach (string s in new[] { "CrownImg", "UnlockBtn", "Island_Pic" }) Add<UISprite>(pi + "/" + s);
		Add<BoxCollider>(pi);
		Add<PremiumIslandScript>(pi);
		// Drag_Zoom on Map is what Map_DragPansIt moves with the mouse.
		Add<Drag_Zoom>("Map");
		Add<LocationMapManager>("Map");
		Make("Scenes/Locations");
		Make("Scenes/AchieveList");
		Add<UIPanel>("Scenes/Laboratory/DragPanel");
		Add<LabItemManager>(Lab);
		foreach (string id in labItems) LabItem(id);
		return Add<SceneManager>("Scenes");
	}

	/// <summary>
	/// real picks the object name MapLevel&lt;real&gt;; number is the level number the saved
	/// progress uses, so Won(31) captures level1. Every level offers the DEFAULT and ATTACK modes.
	/// </summary>
	static Level MapLevel(int real, int number, int island)
	{
		string p = "Map/MapLevel" + real;
		foreach (string s in new[] { "CityCanCapture", "CityCaptured", "CityLocked", "NotAll", "ModeSpritesContainer/Mode_1", "ModeSpritesContainer/Mode_2" })
			Add<UISprite>(p + "/" + s);
		Add<UILabel>(p + "/LevelNameTF");
		Add<UpperSideClickScript>(p + "/ClickArea");
		Level l = Add<Level>(p);
		l.number = number;
		l.unlockIsland = island;
		l.modes = new[] { Level.LevelMode.DEFAULT, Level.LevelMode.ATTACK };
		// next starts empty rather than null; BuildMap links the first three levels afterwards.
		l.next = new Level[0];
		return l;
	}

	/// <summary>
	/// Builds the lock overlay of island id, with its labels, sprites and collider, and tells
	/// LockedIslandScript which island it guards.
	/// </summary>
	static void Island(int id)
	{
		string p = "Map/IslandLock_" + id;
		foreach (string s in new[] { "IslandLock_Label", "UnlockPrev_Label", "IslandLock_Cost" }) Add<UILabel>(p + "/" + s);
		foreach (string s in new[] { "Island_Pic", "GoldIco_Island", "SpriteLock", "UnlockBtn", "UnlockTF" }) Add<UISprite>(p + "/" + s);
		Add<BoxCollider>(p);
		Add<LockedIslandScript>(p).island_id = id;
	}

	/// <summary>
	/// Builds a price display whose label child Txt shows the amount; M8 reads "20" from it. It is
	/// charged in stars.
	/// </summary>
	static PriceBS Price(string p)
	{
		PriceBS price = Add<PriceBS>(p);
		price._txt = Add<UILabel>(p + "/Txt");
		price._star = Add<UISprite>(p + "/Star").gameObject;
		price._crystal = Add<UISprite>(p + "/Crystal").gameObject;
		price._money_type = UserDataStorage.MoneyType.STARS;
		return price;
	}

	/// <summary>
	/// Routes clicks on path to receiver and returns the object, so callers can store it as a
	/// window's button field.
	/// </summary>
	static GameObject Button(string path, GameObject receiver)
	{
		Add<ButtonListener>(path).receiver = receiver;
		return Make(path);
	}

	/// <summary>
	/// Builds a lab item with the given id. M6 uses "timeBorn" so that, after a battle, the lab has
	/// an item whose price can be checked against the stars.
	/// </summary>
	static void LabItem(string id)
	{
		string p = Lab + "/Ground/" + id;
		foreach (string s in new[] { "LabItemLock", "lab_item_frame", "LabItemLevelBg", "lab_item_bg", "Icon", "ItemDescription/SkillDescrIcon" })
			Add<UISprite>(p + "/" + s);
		foreach (string s in new[] { "LabItemLevel", "BuyOrUpgLabel", "ItemTitle", "ItemDescription/SkillDescrLabel" })
			Add<UILabel>(p + "/" + s);
		Add<ButtonListener>(p + "/BuyBtn");
		Price(p + "/PriceRightIco");
		Add<LabItemBS>(p)._id = id;
	}

	static void BuildItemInfo()
	{
		ItemInfo info = Add<ItemInfo>("HUD");
		info.tooltipp = Make("HUD/Tooltip");
		foreach (string b in new[] { "BankBtn", "FreeBtn" })
		{
			Add<UILabel>("HUD/Tooltip/" + b + "/Label");
			Add<UILocalizeFonts>("HUD/Tooltip/" + b + "/Label");
		}
		Price("HUD/Tooltip/BuyBtn/PriceRightIco");
		// MapBtn routes to ItemInfo; M5 clicks it from the lab to get back to the map.
		Button("HUD/Tooltip/MapBtn", info.gameObject);
		Make("HUD/Tooltip/TopLeftAnchor/PremiumAccBtn");
		Make("HUD/Tooltip/TopLeftAnchor/QuestionLabBtn");
		info.BuyOrUpgLabel = Add<UILabel>("HUD/BuyOrUpgLabel");
		info.tooltippTF = Add<UILabel>("HUD/TooltipText");
		info.tooltipTitleTF = Add<UILabel>("HUD/TooltipTitle");
		Add<UILocalizeFonts>("HUD/TooltipText");
		Add<UILocalizeFonts>("HUD/TooltipTitle");
		info.tooltippBG = Make("HUD/TooltipBG");
	}

	const string Win = "Windows/Panel/";

	static void BuildWindows()
	{
		// The fade sprite starts inactive.
		Add<UISprite>(Win + "Fade").gameObject.active = false;
		TutorialWindowScript tutor = Add<TutorialWindowScript>(Win + "TutorialWindow");
		string b = Win + "TutorialWindow/From_Bottom_Objects/";
		Add<UILabel>(b + "TutorialTitle_TF");
		Add<UILabel>(b + "TutorialDescr_TF");
		Button(b + "OkBtn", tutor.gameObject);
		tutor.downPositionContainer = Make(b).transform;
		tutor.upPositionContainer = Make(Win + "TutorialWindow/From_Top_Objects").transform;
		// An empty array, rather than null, means the tutorial window has no children to activate
		// late.
		tutor.childs_to_delay_activate = new GameObject[0];
		UnlockIslandWindowScript unlock = Add<UnlockIslandWindowScript>(Win + "UnlockIslandWindow");
		Price(Win + "UnlockIslandWindow/UnlockIslandPrice");
		Add<UILabel>(Win + "UnlockIslandWindow/titleTF");
		Button(Win + "UnlockIslandWindow/UnlockBtn", unlock.gameObject);
		Add<NoMoneyWindowScript>(Win + "NoMoneyWindow");
		Add<PremiumAccountWindowScript>(Win + "PremiumAccountWindow");
		Add<UIAnchor>(Win + "PremiumAccountWindow/From_Top_Objects/TopRightAnchor");
		BuildNGameWindow();
		// WindowManager is added last, once every window object under Windows/Panel exists.
		Add<WindowManager>("Windows");
	}

	static void BuildNGameWindow()
	{
		string w = Win + "NGameWindow/";
		NGameWindowScript win = Add<NGameWindowScript>(Win + "NGameWindow");
		win.panel = Make(w + "Panel");
		win.startBtn = Button(w + "StartBtn", win.gameObject);
		win.levelNameTF = Add<UILabel>(w + "LevelName");
		win.titleTF = Add<UILabel>(w + "Title");
		win.dataTF = Add<UILabel>(w + "Data");
		win.lockTF = Add<UILabel>(w + "Lock");
		win.closeBtn = Add<UISprite>(w + "Close/BtnClose");
		// There are two icons, one per mode the levels offer. M7 finds icons[0] on DEFAULT and
		// icons[1] on ATTACK.
		win.icons = new[] { ModeIcon(win, w + "Icon0"), ModeIcon(win, w + "Icon1") };
	}

	// Built inactive: its OnEnable reads the fields.
	static NGameWindowIcon ModeIcon(NGameWindowScript win, string p)
	{
		GameObject go = Make(p);
		go.active = false;
		NGameWindowIcon icon = go.AddComponent<NGameWindowIcon>();
		icon.window = win;
		icon.button = Button(p + "/Button", win.gameObject);
		Add<UIImageButton>(p + "/Button");
		Add<UISprite>(p + "/Button/Background");
		icon.gold_frame = Make(p + "/Gold");
		icon.silver_frame = Add<UISprite>(p + "/Silver").gameObject;
		icon.particles = Make(p + "/Particles");
		icon.gmo_lock = Add<UISprite>(p + "/Lock").gameObject;
		icon.check = Add<UISprite>(p + "/Check");
		// Each star has a _canvas twin. After one DEFAULT finish with 1 star, Star_Left shows,
		// Star_Center hides and Star_Center_canvas shows.
		foreach (string star in new[] { "Star_Left", "Star_Right", "Star_Center" })
		{
			Make(p + "/Stars/" + star);
			Make(p + "/Stars/" + star + "_canvas");
		}
		icon.stars = Make(p + "/Stars");
		go.active = true;
		return icon;
	}

	static GameObject Part(string path, string child)
	{
		// Transform.Find also reaches inactive children, which GameObject.Find does not, so a
		// hidden SpriteLock can still be checked.
		return GameObject.Find(path).transform.Find(child).gameObject;
	}

	static bool Shown(string window)
	{
		// A window counts as shown only if it is flagged shown and is also active in the
		// hierarchy.
		return WindowManager.GetWindow(window).isShown && WindowManager.GetWindow(window).gameObject.activeInHierarchy;
	}

	[Fact]
	public void M5_SceneButtons_SwitchBetweenLabMapAndAchievements()
	{
		// The flag is cleared so entering the lab is not a first visit; in M6 a first visit opens
		// the tutorial window.
		UserDataStorage.isFirstInLab = false;
		BuildMap();
		Add<MouseDownSceneChangerBS>("HUD/LabBtn")._location = SceneManager.Scene.LABORATORY;
		Add<SocialButton>("HUD/AchievesBtn").type = SocialButton.Social_type.Achieves;
		// Two frames let Awake and Start run before the first check.
		Frames(2);
		Assert.Equal(SceneManager.Scene.LOCATIONS, SceneManager.curScene);

		Click(GameObject.Find("HUD/LabBtn"));
		Assert.Equal(SceneManager.Scene.LABORATORY, SceneManager.curScene);
		Assert.False(SceneManager.locationScene.active);
		// GameObject.Find skips inactive objects, so a null here means Map was hidden with the
		// location scene.
		Assert.False(GameObject.Find("Map") != null);
		Assert.True(GameObject.Find("HUD/Tooltip/MapBtn").active);

		Click(GameObject.Find("HUD/Tooltip/MapBtn"));
		Seconds(0.5f);
		Assert.Equal(SceneManager.Scene.LOCATIONS, SceneManager.curScene);
		Assert.True(SceneManager.locationScene.active);
		Assert.NotNull(GameObject.Find("Map"));
		Assert.False(SceneManager.labScene.active);

		Click(GameObject.Find("HUD/AchievesBtn"));
		Assert.Equal(SceneManager.Scene.ACHIEVE_LIST, SceneManager.curScene);
		Assert.True(GameObject.Find("Scenes/AchieveList").active);
		Assert.False(SceneManager.locationScene.active);
		Assert.Empty(Engine.errors);
	}

	/// <summary>
	/// Marks the level captured and completed and sets LOADING_AFTER_LEVEL, so the next map build
	/// acts as the return from that battle.
	/// </summary>
	static void Won(int level)
	{
		UserDataStorage.LevelsCaptured.Add(level);
		UserDataStorage.AddLevelCompleted(level);
		StartlocationScript.LOADING_AFTER_LEVEL = true;
	}

	/// <summary>
	/// Registers and activates the spark and wave prefabs the map plays when it shows an opened
	/// level.
	/// </summary>
	static void Effects()
	{
		Prefab("Effects/ExperienceSpaks", "spark").active = true;
		Prefab("Effects/OpenedLevelWave", "wave").active = true;
	}

	[Fact]
	public void M6_Map_ShowsTheSavedProgress_AndAfterABattleOpensTheLabWhenAnItemIsAffordable()
	{
		Effects();
		Won(31);
		BuildMap("timeBorn");
		Frames(1);
		// The first level's win goes back to the map, which slides to the level it opened.
		Assert.Equal(SceneManager.Scene.LOCATIONS, SceneManager.curScene);
		Assert.Equal(Level.StateType.CAPTURED, level1.State);
		Assert.True(level1.transform.Find("NotAll").gameObject.active);
		Assert.Equal(Level.StateType.UNLOCKED, level2.State);
		Assert.True(level2.cityLocked.gameObject.active);
		// After 1.5 s, level2's lock sprite has given way to its can-capture sprite.
		Seconds(1.5f);
		Assert.True(level2.cityCanCapture.gameObject.active);
		Assert.False(level2.cityLocked.gameObject.active);
		Assert.Equal(Level.StateType.LOCKED, level3.State);
		Assert.False(level3.cityLocked.gameObject.active);
		// Just_Completed_Level is back to 0 once the map has handled the win.
		Assert.Equal(0, UserDataStorage.Just_Completed_Level);

		// After the second win, the default 50 stars afford "timeBorn", so the rebuilt map routes
		// to the lab. That visit is the first, so the tutorial shows and isFirstInLab is cleared.
		Won(32);
		ToMap();
		BuildMap("timeBorn");
		Frames(2);
		Assert.Equal(SceneManager.Scene.LABORATORY, SceneManager.curScene);
		Assert.True(SceneManager.labScene.active);
		Assert.True(Shown("TutorialWindow"));
		Assert.False(UserDataStorage.isFirstInLab);
		Assert.Equal(Level.StateType.CAPTURED, level2.State);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void SceneManager_AfterABattle_ShowsTheMapWhenNoLabItemIsAffordable()
	{
		Won(31);
		Won(32);
		// With only 4 stars "timeBorn" is unaffordable, so the same return lands on the map.
		UserDataStorage.stars = 4;
		BuildMap("timeBorn");
		Frames(1);
		Assert.Equal(SceneManager.Scene.LOCATIONS, SceneManager.curScene);
		Assert.False(SceneManager.labScene.active);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M7_Level_OpensItsWindowAndStartsTheBattleInTheChosenMode()
	{
		Effects();
		Won(31);
		Won(32);
		// Clearing the flag makes this build a plain map visit rather than a return from battle.
		StartlocationScript.LOADING_AFTER_LEVEL = false;
		BuildMap();
		Frames(2);
		Click(level1.transform.Find("ClickArea").gameObject);
		NGameWindowScript win = (NGameWindowScript)WindowManager.GetWindow("NGameWindow");
		Seconds(1f);
		Assert.True(Shown("NGameWindow"));
		Assert.Equal("Green Meadow", win.levelNameTF.text);
		Assert.Equal(Level.LevelMode.DEFAULT, win.icons[0].mode);
		Assert.Equal(Level.LevelMode.ATTACK, win.icons[1].mode);
		// ATTACK on level 31 is open here because level 32 is also won; the NGameWindow test shows
		// it locked without that win.
		Assert.False(win.icons[1].Locked);

		Click(win.icons[1].button);
		Assert.Equal(Localization.instance.Get("#mode_title_ATTACK"), win.titleTF.text);
		// Start records the chosen mode, and after a second the level scene "level_31" is loaded.
		Click(win.startBtn);
		Assert.Equal(Level.LevelMode.ATTACK, UserDataStorage.mode);
		Seconds(1f);
		Assert.Equal("level_31", Scene());
		Assert.Equal(31, CurrentLevelData.current.level_number);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void NGameWindow_ALockedModeSaysWhyAndHidesStart_CloseThenReopenFallsBackToDefault()
	{
		BuildMap();
		// The close button is added here, routed to the window, before the scene starts.
		Button(Win + "NGameWindow/Close/BtnClose", GameObject.Find("Windows/Panel/NGameWindow"));
		Frames(2);
		// Nothing is won, so level2 is locked and clicking it opens no window.
		Click(level2.transform.Find("ClickArea").gameObject);
		Assert.False(WindowManager.HasActiveWindows());
		Click(level1.transform.Find("ClickArea").gameObject);
		NGameWindowScript win = (NGameWindowScript)WindowManager.GetWindow("NGameWindow");
		Seconds(1f);
		Assert.Equal("Conquest", win.titleTF.text);
		Assert.True(win.startBtn.active);
		// ATTACK is locked because level 32 is not done; its lock text names that level.
		Assert.True(win.icons[1].Locked);

		Click(win.icons[1].button);
		Assert.Equal("Attack", win.titleTF.text);
		Assert.Equal("Complete the level: Windy Hills", win.lockTF.text);
		Assert.False(win.startBtn.active);

		Click(win.closeBtn.gameObject);
		Seconds(1.5f);
		Assert.False(win.gameObject.active);
		Assert.False(WindowManager.HasActiveWindows());
		// Closing loads no level.
		Assert.Equal("", Application.loadedLevelName);

		// Reopened with its only open mode done, the window falls back to DEFAULT.
		UserDataStorage.AddLevelModeFinished(31, Level.LevelMode.DEFAULT, 1);
		Click(level1.transform.Find("ClickArea").gameObject);
		Seconds(1f);
		Assert.True(win.startBtn.active);
		Assert.Same(win.icons[0], win.SelectedIcon);
		Assert.True(win.icons[0].gold_frame.active);
		Transform stars = win.icons[0].stars.transform;
		Assert.True(stars.Find("Star_Left").gameObject.active);
		Assert.False(stars.Find("Star_Center").gameObject.active);
		Assert.True(stars.Find("Star_Center_canvas").gameObject.active);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M8_UnlockIsland_PaysItsStarsSavesItAndOpensItsLevels()
	{
		BuildMap();
		Frames(2);
		// The player starts with 50 stars; island 1 costs 20, leaving 30.
		Assert.Equal(50f, UserDataStorage.stars);
		Assert.True(Part("Map/IslandLock_1", "SpriteLock").active);
		Click(GameObject.Find("Map/IslandLock_1"));
		Seconds(1f);
		Assert.True(Shown("UnlockIslandWindow"));
		Assert.Equal("Sandy Island", GameObject.Find(Win + "UnlockIslandWindow/titleTF").GetComponent<UILabel>().text);
		Assert.Equal("20", GameObject.Find(Win + "UnlockIslandWindow/UnlockIslandPrice/Txt").GetComponent<UILabel>().text);

		Click(GameObject.Find(Win + "UnlockIslandWindow/UnlockBtn"));
		Seconds(3f);
		Assert.Equal(30f, UserDataStorage.stars);
		// The save is read back from encrypted prefs and parsed from XML, to check the unlock and
		// the stars were written, not just held in memory.
		NUserData saved = XmlUtil.XmlUtility.XmlStr2Obj<NUserData>(EncryptedPlayerPrefs.GetString("user_data"));
		Assert.Contains(1, saved.unlocked_islands);
		Assert.Equal(30f, saved.stars);
		Assert.False(Part("Map/IslandLock_1", "SpriteLock").active);
		// level3 sits on island 1, so opening the island unlocks it.
		Assert.Equal(Level.StateType.UNLOCKED, level3.State);
		Assert.True(level3.cityCanCapture.gameObject.active);
		Assert.True(Part("Map/IslandLock_2", "UnlockBtn").active);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void UnlockIsland_WithTooFewStarsShowsNoMoneyWindow_AndCloseUnlocksNothing()
	{
		BuildMap();
		Button(Win + "UnlockIslandWindow/BtnClose", GameObject.Find(Win + "UnlockIslandWindow"));
		Frames(2);
		Click(GameObject.Find("Map/IslandLock_1"));
		Seconds(1f);
		Click(GameObject.Find(Win + "UnlockIslandWindow/BtnClose"));
		Seconds(1f);
		Assert.False(Shown("UnlockIslandWindow"));
		Assert.False(UserDataStorage.isIslandOpened(1));

		// 19 is one star short of the price of 20, so the NoMoneyWindow opens and nothing is
		// charged.
		UserDataStorage.stars = 19;
		Click(GameObject.Find("Map/IslandLock_1"));
		Seconds(1f);
		Click(GameObject.Find(Win + "UnlockIslandWindow/UnlockBtn"));
		Seconds(1f);
		Assert.True(Shown("NoMoneyWindow"));
		Assert.Equal(19f, UserDataStorage.stars);
		Assert.False(UserDataStorage.isIslandOpened(1));
		Assert.Equal(Level.StateType.LOCKED, level3.State);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M9_PremiumIsland_LockedUntilPremium_ClickShowsThePremiumWindow_BuyingOpensItAndLevel42()
	{
		// defPremium 0 makes the player start without premium. Left at its default, as in the next
		// test, the premium island is open from the start.
		NUserData.defPremium = 0;
		BuildMap();
		Frames(2);
		UISprite crown = Part("Map/IslandLock_Premium", "CrownImg").GetComponent<UISprite>();
		Assert.True(crown.enabled);
		Assert.Equal(Level.StateType.LOCKED, level42.State);
		// Like level3, a level locked behind an island does not show its lock sprite.
		Assert.False(level42.cityLocked.gameObject.active);

		Click(GameObject.Find("Map/IslandLock_Premium"));
		Seconds(1f);
		Assert.True(Shown("PremiumAccountWindow"));

		// AddPremium unlocks level 42 at once; the crown and the island's collider turn off after
		// 1.5 s.
		UserDataStorage.AddPremium();
		Assert.Equal(Level.StateType.UNLOCKED, level42.State);
		Assert.True(level42.cityCanCapture.gameObject.active);
		Seconds(1.5f);
		Assert.False(crown.enabled);
		Assert.False(GameObject.Find("Map/IslandLock_Premium").GetComponent<BoxCollider>().enabled);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void PremiumIsland_InThePremiumBuild_IsOpenWithLevel42FromTheStart()
	{
		BuildMap();
		Frames(2);
		Assert.False(Part("Map/IslandLock_Premium", "CrownImg").GetComponent<UISprite>().enabled);
		Assert.Equal(Level.StateType.UNLOCKED, level42.State);
		// Premium opens only its own island; level3 on island 1 stays locked.
		Assert.Equal(Level.StateType.LOCKED, level3.State);
		// No level gates its second mode: the mode is open.
		Click(level42.transform.Find("ClickArea").gameObject);
		Seconds(1f);
		Assert.True(Shown("NGameWindow"));
		Assert.False(((NGameWindowScript)WindowManager.GetWindow("NGameWindow")).icons[1].Locked);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void SceneManager_Escape_ClosesTheWindowsAndGoesFromTheLabToTheMapThenToTheStartScreen()
	{
		UserDataStorage.WatchedStartMovie = true;
		BuildMap();
		Add<StartlocationScript>("Global_Map_UI");
		Frames(2);
		// This is a first lab visit, so the tutorial window opens.
		SceneManager.LoadLaboratory();
		Seconds(1.2f);
		Assert.True(Shown("TutorialWindow"));

		// The first Escape closes the open windows and leaves the lab for the map.
		Input.PressKey(KeyCode.Escape);
		Seconds(1f);
		Assert.False(Shown("TutorialWindow"));
		Assert.Equal(SceneManager.Scene.LOCATIONS, SceneManager.curScene);
		Assert.True(SceneManager.locationScene.active);

		// A second Escape on the map loads the startScreen scene.
		Input.PressKey(KeyCode.Escape);
		Frames(1);
		Assert.Equal("startScreen", Application.loadedLevelName);
		Assert.False(OnLoadStartScreen.loaded);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Map_KeepsCapturedLevelsOnABoughtIslandAndThePremiumLevelCaptured()
	{
		// Island 1 is bought first, so winning level 33 on it counts.
		UserDataStorage.addUnlockedIsland(1);
		foreach (int level in new[] { 31, 32, 33, 42 }) Won(level);
		StartlocationScript.LOADING_AFTER_LEVEL = false;
		BuildMap();
		Frames(2);
		Assert.Equal(Level.StateType.CAPTURED, level3.State);
		Assert.True(level3.transform.Find("NotAll").gameObject.active);
		Assert.Equal(Level.StateType.CAPTURED, level42.State);
		Assert.False(level42.cityCanCapture.gameObject.active);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Map_DragPansIt_AndTheClickEndingADragOpensNoIsland()
	{
		BuildMap();
		Frames(2);
		Transform map = GameObject.Find("Map").transform;
		float x = map.position.x;
		// The mouse is pressed at x 100, moved to 160 and released, one frame per step. This drags
		// the map right.
		Input.mousePosition = new Vector3(100, 100, 0);
		Input.SetMouseButton(0, true);
		Frames(1);
		Input.mousePosition = new Vector3(160, 100, 0);
		Frames(1);
		Input.SetMouseButton(0, false);
		Frames(1);
		Assert.True(map.position.x > x);
		// The click that ends a drag does not open the island.
		Click(GameObject.Find("Map/IslandLock_1"));
		Seconds(1f);
		Assert.False(Shown("UnlockIslandWindow"));

		// A press and release without movement ends the drag state, so the next click opens the
		// island's window.
		Input.SetMouseButton(0, true);
		Frames(1);
		Input.SetMouseButton(0, false);
		Frames(1);
		Click(GameObject.Find("Map/IslandLock_1"));
		Seconds(1f);
		Assert.True(Shown("UnlockIslandWindow"));
		Assert.Empty(Engine.errors);
	}
}
