// B13–B16: the level clock, the end of a battle, its result window and the pause window.
using System.Linq;
using UnityEngine;
using Xunit;
using Owner = SquadData.OwnerType;
using Mode = Level.LevelMode;

// A battle scene with the objects that the battle's code looks up: the cameras (the main one looks
// down on the field), the HUD "UI" with its clock, dome labels, skill panel and windows (the result
// window among them), the map left from the map scene, and the prefabs that domes, squads and
// bullets instantiate, with the colliders and rigidbodies they carry.
public abstract class BattleGroundTest : GameTest
{
	/// <summary>
	/// The level that every battle in these tests loads; the map entry, the saved-progress checks
	/// and the restart scene name "level_31" all rely on it.
	/// </summary>
	protected const int LevelNo = 31;
	/// <summary>
	/// The HUD time label, which shares its object with LevelTimer; the clock tests read its text
	/// as "mm:ss".
	/// </summary>
	protected UILabel clock;
	/// <summary>
	/// The result window that ResultWindow builds; tests read its winner and star fields and,
	/// through Text and Button, its child labels and buttons.
	/// </summary>
	protected GameOverWindowScript over;

	/// <summary>
	/// Builds the battle for LevelNo in the given mode; with begin false the caller adds more scene
	/// objects first and calls Begin itself, as B16 and B23 do.
	/// </summary>
	protected void Battle(Mode mode = Mode.DEFAULT, bool begin = true)
	{
		UserDataStorage.mode = mode;
		CurrentLevelData.LoadLevel(LevelNo);
		Frames(1);
		// The map is left inactive, so its Level and LocationMapManager can be looked up while
		// their per-frame callbacks do not run.
		GameObject map = new GameObject("Map");
		map.active = false;
		Level level = Child(map, "MapLevel1").AddComponent<Level>();
		level.number = LevelNo;
		// The level offers the default mode and the battle's own; in the default mode that mode is
		// listed twice.
		level.modes = new[] { Mode.DEFAULT, mode };
		LocationMapManager._instance = map.AddComponent<LocationMapManager>();
		// The manager's singleton is set by hand and the level is registered under its number, so
		// code that looks up LocationMapManager._instance._levels[LevelNo] finds this Level.
		LocationMapManager._instance._levels[LevelNo] = level;

		Camera cam = Add<Camera>("MainCamera");
		cam.gameObject.tag = "MainCamera";
		cam.orthographicSize = 60;
		cam.transform.position = new Vector3(50, 100, 0);
		// Rotating 90 degrees about x points the camera straight down onto the y = 0 field from
		// 100 above; the tests' Drag taps on field points through Camera.main.
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		Add<UIGameBS>("UI");
		// One UI camera is shared by the dome info holder here and the right-hand buttons below.
		Camera uiCam = Add<DomeInfoHolder>("UI/DomeInfo")._cam = Add<Camera>("UI/Camera");
		clock = Add<UILabel>("UI/topUI/Time");
		Add<LevelTimer>("UI/topUI/Time");
		// Three skill slots for each side, six in all, each built by Skill.
		foreach (string side in new[] { "SkillsPlayer", "SkillsEnemy" })
			for (int i = 1; i <= 3; i++) Skill("UI/rightUI/" + side + "/Skill" + i);
		Add<rightButtonsTestScript>("UI/rightUI")._cam = uiCam;
		Add<UISprite>("UI/centerUI/Panel/Fade");
		over = ResultWindow("UI/centerUI/Panel/");
		Add<WindowManager>("UI/centerUI");

		// One Death prefab serves every unit prefab and the squad prefab.
		GameObject death = Prefab("Prefabs/Death", "Death");
		foreach (string unit in new[] { "Warrior_Tank_test", "warrior_flying_test", "warrior_electro_test" })
		{
			UnitBS u = Prefab("Prefabs/" + unit, "Unit").AddComponent<UnitBS>();
			u.gameObject.AddComponent<Animation>();
			u.bones = Child(u.gameObject, "bones");
			u.bones.AddComponent<MeshRenderer>();
			u.death_prefab = death;
		}
		Child(Prefab("Prefabs/DomeInfoPref", "DomeInfo").AddComponent<DomeInfoBS>().gameObject, "Label").AddComponent<UILabel>();
		SquadTooltippBS number = Prefab("Prefabs/SquadNumber", "SquadNumber").AddComponent<SquadTooltippBS>();
		number._txt = Child(number.gameObject, "Label").AddComponent<UILabel>();
		number._playerFlag = Child(number.gameObject, "PlayerFlag");
		number._enemyFlag = Child(number.gameObject, "EnemyFlag");
		SquadBS squad = Prefab("Prefabs/SquadPref", "SquadPref").AddComponent<SquadBS>();
		// The squad's box is a trigger and its rigidbody is kinematic: Unity reports trigger
		// contacts only when one side has a rigidbody, and a kinematic one does not move under
		// physics.
		squad.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		squad.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		squad.death_prefab = death;
		// tfPrefub is the squad number prefab made just above, with its label and both flags.
		squad.tfPrefub = number.gameObject;
		Prefab("Prefabs/Bigcannon", "Cannon");
		BulletBS bullet = Prefab("Prefabs/Bullet", "Bullet").AddComponent<BulletBS>();
		bullet.gameObject.AddComponent<SphereCollider>().isTrigger = true;
		// The bullet carries its own garbage and splash prefabs.
		bullet.garbage = Prefab("Prefabs/Garbage", "Garbage");
		bullet.garbage_eff = Prefab("Effects/Splash", "Splash");
		if (begin) Begin();
	}

	// The level starts: the HUD comes in and the clock runs.
	protected static void Begin()
	{
		// One frame runs before ShowUI(0), so the objects built in Battle have started before the
		// HUD is shown.
		Frames(1);
		UIGameBS.Instance.ShowUI(0);
	}

	/// <summary>
	/// Builds one skill slot at path p: the SkillScript, its particle and count objects, two labels
	/// and an image button with a background sprite.
	/// </summary>
	protected static void Skill(string p)
	{
		Add<SkillScript>(p);
		Make(p + "/particles");
		Make(p + "/countBG");
		Add<UILabel>(p + "/TimeTF");
		Add<UILabel>(p + "/countTF");
		Add<UIImageButton>(p + "/skill");
		Add<UISprite>(p + "/skill/Background");
	}

	/// <summary>
	/// Builds the result window under panel and wires each of its seven buttons to it through
	/// ButtonListener.receiver; the title sprites and the hint label sit beside the window, under
	/// panel, not inside it.
	/// </summary>
	static GameOverWindowScript ResultWindow(string panel)
	{
		string p = panel + "GameOverWindow/";
		GameOverWindowScript w = Add<GameOverWindowScript>(panel + "GameOverWindow");
		// An empty list, so a defeat has no extra objects to hide.
		w.hide_when_loose = new GameObject[0];
		w.salutePrefab = Prefab("Effects/Salute", "Salute");
		Add<UILabel>(p + "titleTF");
		// Eight result lines, each with a name, value and experience label and an icon; B19
		// searches all eight for the boss line.
		for (int i = 1; i <= 8; i++)
		{
			foreach (string f in new[] { "NameLineTF", "ValueLineTF", "ExpLineTF" }) Add<UILabel>(p + "line" + i + "/" + f);
			Make(p + "line" + i + "/SExpIcon");
		}
		for (int i = 1; i <= 3; i++)
		{
			Add<UISprite>(p + "Star_" + i);
			Add<UILabel>(p + "StarTexts/Star_" + i + "_TF");
		}
		foreach (string b in new[] { "BtnResume", "BtnRestart", "BtnTwitter", "BtnFaceBook", "BtnMap_Defeat", "BtnRestart_Defeat", "back_panel" })
			Add<ButtonListener>(p + b).receiver = w.gameObject;
		foreach (string t in new[] { "Victory_Eng", "Victory_Rus", "Defeat_Eng", "Defeat_Rus", "DefeatHint_BG" })
			Add<UISprite>(panel + "LevelMainTitleContainer/" + t);
		Add<UILabel>(panel + "LevelMainTitleContainer/DefeatHintLabel");
		Prefab("Effects/ExperienceSpaks", "Sparks");
		return w;
	}

	/// <summary>
	/// Makes a new named object under parent; unlike the path helpers, it never looks for an
	/// existing object.
	/// </summary>
	protected static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// The battle's managers: the attack manager and the AI (not started; the domes ask it their pace).
	protected static GameObject Managers()
	{
		Add<NAIManager>("GameManagers/AIManager");
		// The attack manager's object is returned, so each dome can be given it as attack_manager.
		return Add<DomeAttackBS>("GameManagers/DomeAttackManager").gameObject;
	}

	// A melee dome as the level's scene holds it, set up by its first Update.
	protected static DomeBehaviourScript Dome(string path, Owner owner, int units, GameObject manager, BulletData.BulletType bullet = BulletData.BulletType.NONE)
	{
		DomeBehaviourScript d = Add<DomeBehaviourScript>(path);
		// Default and puzzle values are set alike, so the dome starts the same in every mode.
		d.defaultOwner = d.pazzleOwner = owner;
		d.defaultUnits = d.pazzleUnits = units;
		// Each dome holds at most 50 units unless a test changes it, as B21 does.
		d.defaultMaxUnits = d.pazzleMaxUnits = 50;
		d.defaultType = SquadData.SquadType.MELEE;
		d.defaultBulletType = bullet;
		d.attack_manager = manager;
		Add<MeshRenderer>(path + "/BunkerTowerGray/Body");
		Make(path + "/BunkerTowerGray/TowerHolder");
		Make(path + "/DomeWall");
		Make(path + "/DomeText");
		Add<MeshRenderer>(path + "/arrow/Arrow_cursor");
		return d;
	}

	// A squad on its way from at towards a point, its units taken from the pool.
	protected static SquadBS Squad(Owner owner, SquadData.SquadType type, int units, Vector3 at, Vector3 towards)
	{
		// Instantiates the squad prefab that Battle built, so Battle must run first; the squad
		// starts at the given point.
		SquadBS s = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/SquadPref"), at, Quaternion.identity)).GetComponent<SquadBS>();
		s.Owner = owner;
		s.Type = type;
		s.Units = units;
		// B20 passes Still (Vector3.up) as the target for squads it places and later moves by
		// hand.
		s.MoveTo(towards);
		return s;
	}

	protected static NUserData Saved()
	{
		// Reads the saved user data from the encrypted "user_data" key and parses it from XML, so
		// asserts on it check what was stored, not only what is in memory.
		return XmlUtil.XmlUtility.XmlStr2Obj<NUserData>(EncryptedPlayerPrefs.GetString("user_data"));
	}

	protected string Text(string path)
	{
		// Transform.Find returns null for a missing path, so a wrong path fails here with a null
		// reference rather than a failed assert.
		return over.transform.Find(path).GetComponent<UILabel>().text;
	}

	protected GameObject Button(string name)
	{
		return over.transform.Find(name).gameObject;
	}
}

public class BattleEndTests : BattleGroundTest
{
	[Fact]
	public void B13_LevelClock_ShowsMinutesAndSecondsStopsAndResumes()
	{
		Battle();
		// After 65.5 s the clock reads 01:05: 65 s is 1 min 5 s, and the half second is dropped.
		Seconds(65.5f);
		Assert.Equal("01:05", clock.text);

		LevelTimer.Stop();
		// Ten stopped seconds do not count: after resuming, 2 s more gives 67 s in all, 01:07.
		Seconds(10);
		Assert.Equal("01:05", clock.text);
		LevelTimer.Resume();
		Seconds(2);
		Assert.Equal("01:07", clock.text);
		Assert.Equal(67, LevelTimer.GetFactTime());
		// Every test ends by expecting no logged engine errors.
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void B13_Colonization_CountsDownGainsTimeOnCaptureAndLosesAtZero()
	{
		Battle(Mode.COLONIZATION);
		// The clock is reset, set to count down and started from the level's colonization start
		// time.
		LevelTimer.Reset();
		LevelTimer.GoBack();
		LevelTimer.StartWithTime(LevelData.GetColonizationStartTimeByLevel(LevelNo));
		Seconds(10.5f);
		Assert.Equal("01:49", clock.text);

		// One capture bonus, shown a frame later, moves the clock from 01:49 to 02:04, so this
		// level adds 15 s.
		LevelTimer.AddTime(LevelData.GetColonAddTimeByLevel(LevelNo));
		Frames(1);
		Assert.Equal("02:04", clock.text);
		CurrentLevelData.SetDomes(2, 2);
		// With time left, domes on both sides do not end a colonization level.
		Assert.False(CurrentLevelData.Ended());

		// 125 s passes the 124 s that 02:04 holds, so the next dome count ends the level as a
		// defeat.
		Seconds(125);
		CurrentLevelData.SetDomes(2, 2);
		Assert.True(CurrentLevelData.Ended());
		Assert.False(over.winner);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void B14_WinOrLoss_VictoryWhenTheEnemyHasNoDomesLeft()
	{
		Battle();
		Seconds(3);
		// The enemy still holds one dome, so the battle goes on; at 0 enemy domes it ends in
		// victory and the level is saved as captured.
		CurrentLevelData.SetDomes(2, 1);
		Assert.False(CurrentLevelData.Ended());

		CurrentLevelData.SetDomes(3, 0);
		Assert.True(CurrentLevelData.current.victory);
		Assert.True(over.winner);
		Assert.Contains(LevelNo, Saved().levels_captured);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void B14_Defeat_WaitsForThePlayersLastSquadThenLoses()
	{
		Battle();
		// The player's squad heading away is the only player force left once SetDomes reports no
		// player domes.
		SquadBS squad = Squad(Owner.PLAYER, SquadData.SquadType.MELEE, 3, Vector3.zero, new Vector3(100, 0, 0));
		Seconds(3);
		CurrentLevelData.SetDomes(0, 2);
		// A living player squad keeps a dome-less player in the game.
		Assert.False(CurrentLevelData.Ended());

		squad.KillAll();
		// Three seconds after its units are killed, the same count ends the battle as a defeat,
		// and the level is not saved as captured.
		Seconds(3);
		CurrentLevelData.SetDomes(0, 2);
		Assert.True(CurrentLevelData.Ended());
		Assert.False(CurrentLevelData.current.victory);
		Assert.False(over.winner);
		Assert.DoesNotContain(LevelNo, Saved().levels_captured);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void B14_Pazzle_LosesWithNoUnitsLeftAndWinsOnTheLastEnemyDome()
	{
		Battle(Mode.PAZZLE);
		GameObject manager = Managers();
		Dome("Domes/Ours", Owner.PLAYER, 0, manager);
		Dome("Domes/Theirs", Owner.ENEMY, 5, manager);
		Seconds(3);
		// After 3 s the level data counts the units in the domes: 0 for the player, 5 for the
		// enemy.
		Assert.Equal(0, CurrentLevelData.current.player_units_number);
		Assert.Equal(5, CurrentLevelData.current.enemy_units_number);
		CurrentLevelData.SetDomes(1, 1);
		// In puzzle mode the player loses while still holding a dome, because no units are left.
		Assert.True(CurrentLevelData.Ended());
		Assert.False(over.winner);

		// InitNewLevel and Resume start a fresh round, because the previous one ended.
		CurrentLevelData.InitNewLevel(LevelNo);
		LevelTimer.Resume();
		CurrentLevelData.SetDomes(1, 0);
		Assert.True(CurrentLevelData.current.victory);
		Assert.True(over.winner);

		// The last dome lost with no units left: one defeat, shown once.
		CurrentLevelData.InitNewLevel(LevelNo);
		LevelTimer.Resume();
		FlurryAndroid.calls.Clear();
		CurrentLevelData.SetDomes(0, 1);
		// Exactly one "COMPLETED_LEVEL" event is logged when the last dome falls with no units
		// left.
		Assert.Single(FlurryAndroid.calls.FindAll(c => c.Contains("COMPLETED_LEVEL")));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void B14_KingOfTheHillAndNotOneStepBack_LoseAtOnce()
	{
		Battle(Mode.KING_OF_THE_HILL);
		// King of the hill ends as a defeat at once when the player holds no domes.
		CurrentLevelData.SetDomes(0, 3);
		Assert.True(CurrentLevelData.Ended());
		Assert.False(over.winner);

		UserDataStorage.mode = Mode.NOT_ONE_STEP_BACK;
		CurrentLevelData.InitNewLevel(LevelNo);
		// In "not one step back" a single lost tower ends the level as a defeat, with no dome
		// count needed.
		CurrentLevelData.AddTowesLost(1);
		Assert.True(CurrentLevelData.Ended());
		Assert.False(CurrentLevelData.current.victory);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void B15_ResultWindow_PaysStarsAndCrystalsListsTheLinesAndGoesToTheMap()
	{
		Battle();
		Seconds(3);
		float crystals = UserDataStorage.crystals, stars = UserDataStorage.stars;
		// Sixty units produced earns the units-made line in the total.
		CurrentLevelData.current.produced = 60;
		CurrentLevelData.ShowGameOver(true);

		// first win 10, 50 units made 2, no tower lost 5, at most 10 units lost 4
		Assert.Equal(crystals + 21, UserDataStorage.crystals);
		Assert.Equal(stars + 3, UserDataStorage.stars);
		NUserData saved = Saved();
		// The saved crystals match the in-memory ones, so the award is written to storage.
		Assert.Equal(crystals + 21, saved.crystals);
		Assert.Contains(saved.level_modes, m => m.level_number == LevelNo && m.mode == Mode.DEFAULT && m.stars_count == 3);

		Seconds(15);
		Assert.Equal(Localization.instance.Get("#Time"), Text("line1/NameLineTF"));
		Assert.Equal(Localization.instance.Get("#Total"), Text("line6/NameLineTF"));
		Assert.Equal("+21", Text("line6/ExpLineTF"));
		Assert.True(Button("Star_3").active);
		// the salutes fire again and again, each two larger than the prefab, which keeps its size
		Assert.Equal(new Vector3(3, 3, 3), GameObject.Find("Salute(Clone)").transform.localScale);
		Assert.Equal(Vector3.one, over.salutePrefab.transform.localScale);
		// On a win, the resume button goes to the "locations" map scene.
		Click(Button("BtnResume"));
		Assert.Equal("locations", Scene());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void B15_Replay_AddsNoStarsBelowTheBestAndNoFirstWinCrystals()
	{
		Battle();
		UserDataStorage.AddLevelCompleted(LevelNo);
		// The level is marked as already won with 3 stars, so this win is a replay.
		UserDataStorage.AddLevelModeFinished(LevelNo, Mode.DEFAULT, 3);
		float crystals = UserDataStorage.crystals, stars = UserDataStorage.stars;
		Seconds(130);
		// After 130 s of play the win earns 1 star; being below the best of 3, it adds no stars
		// and leaves the stored best at 3.
		CurrentLevelData.ShowGameOver(true);

		Assert.Equal(1, over.star_number);
		Assert.Equal(stars, UserDataStorage.stars);
		Assert.Equal(3, UserDataStorage.GetLevelModeStarsNumber(LevelNo, Mode.DEFAULT));
		// no tower lost 5, at most 10 units lost 4, completed twice 3
		Assert.Equal(crystals + 12, UserDataStorage.crystals);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void B15_ModeWithoutTimeRewards_WinsWithNoStarsAndListsEveryLine()
	{
		Battle(Mode.WIN_IN);
		Seconds(3);
		float crystals = UserDataStorage.crystals, stars = UserDataStorage.stars;
		CurrentLevelData.ShowGameOver(true);
		// This mode gives no stars at all, yet pays the same 21 crystals.
		Assert.Equal(0, over.max_star_number);
		Assert.Equal(stars, UserDataStorage.stars);
		Assert.Equal(crystals + 21, UserDataStorage.crystals);

		Seconds(15);
		Assert.Equal("+21", Text("line5/ExpLineTF"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void B15_Defeat_PaysNothingAndItsRestartButtonReloadsTheLevel()
	{
		Battle();
		Seconds(3);
		float crystals = UserDataStorage.crystals;
		CurrentLevelData.current.produced = 60;
		// A defeat pays no crystals even with 60 units produced and stores no stars for the level.
		CurrentLevelData.ShowGameOver(false);
		Seconds(3);
		Assert.Equal(crystals, UserDataStorage.crystals);
		Assert.Equal(0, UserDataStorage.GetLevelModeStarsNumber(LevelNo, Mode.DEFAULT));
		Assert.True(Button("BtnRestart_Defeat").active);

		int restarts = TutorialScript.restart_count;
		// The defeat restart button reloads "level_31", clears the produced count and adds one to
		// the tutorial's restart count.
		Click(Button("BtnRestart_Defeat"));
		Assert.Equal("level_" + LevelNo, Scene());
		Assert.Equal(0, CurrentLevelData.current.produced);
		Assert.Equal(restarts + 1, TutorialScript.restart_count);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void B15_ShareButtons_PostToTwitterAndFacebookOnceLoggedIn()
	{
		Battle();
		Seconds(3);
		// Both test logins are set to succeed, so each share button posts after logging in.
		TwitterAndroid.testLoginSucceeds = FacebookAndroid.testLoginSucceeds = true;
		CurrentLevelData.ShowGameOver(true);
		// Seven seconds passes before the share buttons are pressed.
		Seconds(7);
		Click(Button("BtnTwitter"));
		Click(Button("BtnFaceBook"));
		Frames(3);
		Assert.Contains(TwitterAndroid.calls, c => c.StartsWith("postUpdate"));
		Assert.Contains(FacebookAndroid.calls, c => c.Contains("postImage"));
		// The first tweet sets the "postTwitter" achievement's data to 1.
		Assert.Equal(1, NUserData.GetInstance().GetAchieve("postTwitter").data);

		// a second press and login posts once more, not once for each press
		Click(Button("BtnTwitter"));
		Click(Button("BtnFaceBook"));
		Frames(3);
		Assert.Equal(2, TwitterAndroid.calls.Count(c => c.StartsWith("postUpdate")));
		Assert.Equal(2, FacebookAndroid.calls.Count(c => c.Contains("postImage")));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void B16_Pause_FreezesTheBattleResumesItAndQuitsToTheMap()
	{
		// The battle is built without Begin, so the pause window and the level's UI objects are in
		// place before the HUD starts.
		Battle(Mode.DEFAULT, false);
		Add<DomeAttackBS>("Level/GameManagers/DomeAttackManager");
		Add<LevelUIManager>("Level");
		Add<UISprite>("UI/centerUI/Fade");
		Make("UI/centerUI/mainTitleTF");
		Make("UI/bottomUI/StatePanel");
		for (int i = 1; i <= 3; i++) Skill("UI/rightUI/Skills/Skill" + i);
		string p = "UI/centerUI/PauseWindow/";
		PauseWindowScript pause = Add<PauseWindowScript>("UI/centerUI/PauseWindow");
		foreach (string b in new[] { "ButtonResume", "ButtonMap" }) Add<ButtonListener>(p + "From_Bottom_Objects/" + b).receiver = pause.gameObject;
		string sound = p + "From_Top_Objects/TopRightAnchor/SoundAndMusicPanel/";
		Add<UIAnchor>(p + "From_Top_Objects/TopRightAnchor");
		Add<MusicAndSoundScript>(sound);
		foreach (string b in new[] { "SoundButton", "MusicButton" })
		{
			Add<UIImageButton>(sound + b);
			Add<UISprite>(sound + b + "/Background");
		}
		Add<UISprite>(p + "Center/Frame");
		// The pause button's box in front of the UI camera that the HUD casts with.
		Camera cam = GameObject.Find("UI/Camera").camera;
		// The pause button's box sits at (4, 3, 1).
		Vector3 pauseBtn = new Vector3(4, 3, 1);
		Make("UI/topUI/PauseBtn").AddComponent<BoxCollider>().transform.position = pauseBtn;
		Begin();
		Seconds(3);

		// A drag that starts and ends at the same point is a tap on the pause button through the
		// UI camera.
		Drag(cam, pauseBtn, pauseBtn);
		Seconds(2);
		Assert.True(PauseBS.Pause);
		string frozen = clock.text;
		Seconds(5);
		// While paused, the clock text stays the same over 5 s.
		Assert.Equal(frozen, clock.text);

		Click(GameObject.Find(p + "From_Bottom_Objects/ButtonResume"));
		Seconds(3);
		Assert.False(PauseBS.Pause);
		// After resuming, the pause flag is clear and the clock moves on.
		Assert.NotEqual(frozen, clock.text);

		Drag(cam, pauseBtn, pauseBtn);
		Seconds(2);
		Assert.True(PauseBS.Pause);
		Click(GameObject.Find(p + "From_Bottom_Objects/ButtonMap"));
		// Going to the map clears the pause flag before loading "locations", so the pause does not
		// carry over.
		Assert.False(PauseBS.Pause);
		Assert.Equal("locations", Scene());
		Assert.Empty(Engine.errors);
	}
}
