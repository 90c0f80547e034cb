// B1–B5, B10–B12: a battle's start, its movies and hint, the domes, the AI, chess turns and skills.
using System.Linq;
using UnityEngine;
using Xunit;

// The objects a battle scene holds that the battle's code looks up, and the prefabs it loads.
public abstract class DomeBattleTest : GameTest
{
	/// <summary>
	/// Short aliases, so each Dome(...) call reads as owner, squad type, units and x position.
	/// </summary>
	protected const SquadData.OwnerType PLAYER = SquadData.OwnerType.PLAYER, ENEMY = SquadData.OwnerType.ENEMY, NEUTRAL = SquadData.OwnerType.NEUTRAL;
	protected const SquadData.SquadType MELEE = SquadData.SquadType.MELEE, SHOOTING = SquadData.SquadType.SHOOTING, AIR = SquadData.SquadType.AIR;

	/// <summary>
	/// Set by Field; Dome hands this object's game object to every dome it builds, so Field must
	/// run before any Dome call.
	/// </summary>
	protected NAIManager ai;
	/// <summary>
	/// Set by Field like ai; every dome built by Dome gets its game object as attack_manager.
	/// </summary>
	protected DomeAttackBS attacks;

	// Cameras (the main one looking down on the field), the ground "Plane", the HUD with its clock,
	// dome labels and right/wrong text, the managers, and the prefabs.
	protected void Field()
	{
		Camera cam = Add<Camera>("MainCamera");
		// The tag is what Camera.main looks up, so battle code asking for the main camera finds
		// this one.
		cam.gameObject.tag = "MainCamera";
		// An orthographic size is half the view's height, so 50 shows 100 units of the field from
		// edge to edge.
		cam.orthographicSize = 50;
		cam.transform.position = new Vector3(0, 100, 0);
		cam.transform.rotation = Quaternion.Euler(90, 0, 0);
		// A flat box of 1000 by 1000 and no height at y 0, giving the ground under every x
		// position the tests place domes at.
		Add<BoxCollider>("Plane").size = new Vector3(1000, 0, 1000);
		// The UI camera is handed to the dome labels and the skill panel below, and TapSkill
		// clicks through it.
		Camera uiCam = Add<Camera>("UI/Camera");
		Add<UIGameBS>("UI");
		Add<UILabel>("UI/Timer");
		// Add reuses the object at a path, so the label and the level clock sit on one "UI/Timer"
		// object.
		Add<LevelTimer>("UI/Timer");
		// B4 reads the dome labels from this holder's children, one per dome.
		Add<DomeInfoHolder>("UI/DomeInfoHolder")._cam = uiCam;
		Add<UILabel>("UI/CorrectWrong").gameObject.AddComponent<CorrectWrongText>();
		ai = Add<NAIManager>("GameManagers/AIManager");
		attacks = Add<DomeAttackBS>("GameManagers/DomeAttackManager");
		// Dome parents every dome under this object through GameObject.Find, so it must exist
		// before the first Dome call.
		Make("Domes");

		// Prefab registers the object for Resources.Load under the path; the info prefab carries a
		// Label child for the unit count.
		GameObject info = Prefab("Prefabs/DomeInfoPref", "DomeInfoPref");
		info.AddComponent<DomeInfoBS>();
		new GameObject("Label").AddComponent<UILabel>().transform.parent = info.transform;

		// The squad tooltip prefab, with a flag child for each side; it is given to the squad
		// prefab below.
		GameObject tip = Prefab("SquadTip", "SquadTip");
		SquadTooltippBS tooltip = tip.AddComponent<SquadTooltippBS>();
		tooltip._txt = tip.AddComponent<UILabel>();
		tooltip._playerFlag = Child(tip, "PlayerFlag");
		tooltip._enemyFlag = Child(tip, "EnemyFlag");

		GameObject squad = Prefab("Prefabs/SquadPref", "SquadPref");
		squad.AddComponent<BoxCollider>();
		// Unity reports trigger contacts only when one side has a Rigidbody; kinematic keeps
		// physics from moving the squads.
		squad.AddComponent<Rigidbody>().isKinematic = true;
		SquadBS sbs = squad.AddComponent<SquadBS>();
		sbs.tfPrefub = tip;
		sbs.battleSmokePrefab = Prefab("Smoke", "Smoke");
		sbs.death_prefab = Prefab("Death", "Death");

		// Effect prefabs loaded by path; only registering them is needed here.
		Prefab("Prefabs/comic_aa", "comic_aa");
		Prefab("Effects/BlueWaves", "BlueWaves");
		Prefab("Effects/RedWaves", "RedWaves");

		Unit("Prefabs/Warrior_Tank_test");
		Unit("Prefabs/warrior_electro_test");
		Unit("Prefabs/warrior_flying_test");
		// The panel is built last and shares the UI camera that TapSkill later clicks through.
		SkillPanel(uiCam);
	}

	// The skill panel: SkillsPlayer and SkillsEnemy with a Skill1..3 slot each, as the HUD holds them.
	static void SkillPanel(Camera cam)
	{
		GameObject panel = Make("UI/RightButtons");
		// Two sides with three slots each: six slots, each with the same set of children.
		foreach (string side in new[] { "SkillsPlayer", "SkillsEnemy" })
			for (int i = 1; i <= 3; i++)
			{
				string slot = "UI/RightButtons/" + side + "/Skill" + i;
				Add<SkillScript>(slot);
				Make(slot + "/particles");
				Add<UILabel>(slot + "/TimeTF");
				Add<UILabel>(slot + "/countTF");
				Add<UIImageButton>(slot + "/skill");
				Add<UISprite>(slot + "/skill/Background");
				Make(slot + "/countBG");
				Add<CoolDownScript>(slot + "/CoolDown");
			}
		// The panel script is added once all six slots exist beneath it.
		panel.AddComponent<rightButtonsTestScript>()._cam = cam;
	}

	static void Unit(string path)
	{
		// The name is the second path segment: "Prefabs/Warrior_Tank_test" gives
		// "Warrior_Tank_test".
		GameObject unit = Prefab(path, path.Split('/')[1]);
		unit.AddComponent<Animation>();
		unit.AddComponent<BoxCollider>();
		unit.AddComponent<UnitBS>().bones = Child(unit, "bones");
		// The bones child made one line up gets a renderer of its own.
		unit.GetComponent<UnitBS>().bones.AddComponent<MeshRenderer>();
	}

	protected static GameObject Child(GameObject parent, string name)
	{
		// No lookup by name: each call makes a new object, even beside a same-named sibling.
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	// A dome under "Domes", as the level's scene holds one: a trigger box that squads walk into, and
	// the towers (with their bodies), wall, text and arrow it finds, built in place and then moved.
	protected DomeBehaviourScript Dome(SquadData.OwnerType owner, SquadData.SquadType type, float units, float x, float max = 30)
	{
		// Every dome gets this same name, whatever its owner.
		GameObject go = Child(GameObject.Find("Domes"), "NeutralDomePref");
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(10, 10, 10);
		// A trigger box, so entering squads are reported to the dome rather than stopped by it;
		// Enter sends that report by hand.
		box.isTrigger = true;
		// B4 expects a SHOOTING dome to show the beacon tower and hide the bunker tower, so all
		// three are built.
		foreach (string tower in new[] { "BunkerTowerGray", "BeaconTowerGray", "ControlTowerGray" })
		{
			GameObject t = Child(go, tower);
			t.AddComponent<MeshRenderer>();
			Child(t, "Body").AddComponent<MeshRenderer>();
		}
		Child(go, "DomeWall");
		Child(go, "DomeText");
		Child(Child(go, "arrow"), "Arrow_cursor").AddComponent<MeshRenderer>();
		// Only x is set, so all domes lie on one line; the AI tests read a squad's target from the
		// sign of its x.
		go.transform.position = new Vector3(x, 0, 0);
		// The script is added after its children and position are in place; tests let a frame pass
		// before reading its set-up.
		DomeBehaviourScript dome = go.AddComponent<DomeBehaviourScript>();
		dome.defaultOwner = owner;
		dome.defaultType = type;
		// The default values; B4 shows that in ATTACK mode the attack* fields are used in their
		// place.
		dome.defaultUnits = units;
		dome.defaultMaxUnits = max;
		dome.ai_manager = ai.gameObject;
		dome.attack_manager = attacks.gameObject;
		return dome;
	}

	// A level as the map starts it, and its battle scene.
	protected void Battle(int number, Level.LevelMode mode = global::Level.LevelMode.DEFAULT)
	{
		// The mode is set before the level data and the field exist, so the domes' set-up on a
		// later frame reads it.
		UserDataStorage.mode = mode;
		CurrentLevelData.InitNewLevel(number);
		Field();
	}

	// The squad a dome sent last.
	protected static SquadBS Sent(DomeBehaviourScript dome)
	{
		// lastUnit stays null until the dome sends a squad; callers send one or wait for it first,
		// as the AI tests' loops do.
		return dome.lastUnit.GetComponent<SquadBS>();
	}

	// What the physics engine tells a dome or squad when a squad's collider enters it.
	protected static void Enter(Component target, SquadBS squad)
	{
		// Sends the squad's collider, the one on the squad prefab, as the physics engine would; it
		// works for a dome or a squad as target.
		target.SendMessage("OnTriggerEnter", squad.collider);
	}

	protected static void NoErrors()
	{
		// Engine.errors collects the errors logged during the test; joining them shows them all in
		// the failure message.
		Assert.True(Engine.errors.Count == 0, string.Join("\n", Engine.errors));
	}

	// The AI starts (idle unless it plays) and the HUD comes in at once and starts the level clock,
	// as after the level's start.
	protected static void StartClock(bool aiPlays = false)
	{
		// One frame first, so domes built before this call have run their set-up when the AI
		// starts.
		Frames(1);
		NAIManager.Init();
		// With false the AI stays idle, so dome counts change only by production; the AI tests
		// pass true.
		NAIManager.SetAllowPlay(aiPlays);
		UIGameBS.Instance.ShowUI(0);
		// Later checks on production and on the AI need the level clock running.
		Assert.False(LevelTimer.Stopped());
	}
}

public class BattleTests : DomeBattleTest
{
	// The player's tap on a skill button: the buttons stand in a column in front of the UI camera,
	// each with its box.
	static void TapSkill(int slot)
	{
		// Slot n's button sits at the path ending in Skill n; slot 2 is the player's BOOST_UNIT in
		// B12.
		Transform button = GameObject.Find("UI/RightButtons/SkillsPlayer/Skill" + slot + "/skill").transform;
		// Slot 1 goes to y -2, slot 2 to -4 and slot 3 to -6, one unit in front of the UI camera,
		// so the boxes do not overlap.
		button.localPosition = new Vector3(0, -2 * slot, 1);
		// The collider is added only once, so tapping a slot twice reuses its box.
		if (button.collider == null) button.gameObject.AddComponent<BoxCollider>();
		// A press and release over the same point, three frames in all, as the player's tap.
		Drag(GameObject.Find("UI/Camera").camera, button.position, button.position);
	}

	[Fact]
	public void B1_LoadLevel_InitiatorFixesModeAddsChessTimerHudAndAiThenRestartKeepsSkills()
	{
		// The mode is set before the load; the test expects the initiator to keep CHESS and add a
		// ChessModeTimer.
		UserDataStorage.mode = global::Level.LevelMode.CHESS;
		CurrentLevelData.LoadLevel(2);
		// Scene drops everything up to the first underscore, so this checks that the scene loaded
		// is the level's own.
		Assert.Equal("level_2", Scene());
		// The field is built after the load, so its objects are part of the new scene.
		Field();
		LevelInitiator init = Add<LevelInitiator>("Level");
		Seconds(0.5f);

		Assert.Equal(2, CurrentLevelData.current.level_number);
		Assert.Equal(global::Level.LevelMode.CHESS, init.mode);
		Assert.NotNull(init.GetComponent<ChessModeTimer>());
		Assert.True(UIGameBS.added);
		Assert.Same(init.transform, UIGameBS.Instance.transform.parent);
		Assert.True(ai.inited);
		Assert.NotNull(ai.GetComponent<Timer>());
		Assert.True(UIGameBS.Instance.ui_ready);
		Assert.False(LevelTimer.Stopped());

		CurrentLevelData old = CurrentLevelData.current;
		// Two BOOST_UNIT charges are marked used; after the restart the test expects both back in
		// storage.
		old.used_skill[SkillLevel.Type.BOOST_UNIT] = 2;
		int units = UserDataStorage.GetSkillCount(SkillLevel.Type.BOOST_UNIT);
		CurrentLevelData.RestartLevel();
		Assert.Equal(units + 2, UserDataStorage.GetSkillCount(SkillLevel.Type.BOOST_UNIT));
		Assert.NotSame(old, CurrentLevelData.current);
		Assert.Equal(2, CurrentLevelData.current.level_number);
		Assert.Equal("level_2", Scene());
		// The restart reloads the scene, so objects built by the test, such as "Level", are gone.
		Assert.Null(GameObject.Find("Level"));
		NoErrors();
	}

	[Fact]
	public void B2_LevelMovie_FliesTheCameraShowsSpeechAndEndsOnTapThenTheLevelStarts()
	{
		CurrentLevelData.LoadLevel(3);
		Field();
		MovieAtLevel movie = Add<MovieAtLevel>("3Movie");
		movie.mfade = Make("3Movie/Fade");
		movie.mfade.AddComponent<UISprite>();
		UILabel speech = Add<UILabel>("3Movie/Speech");
		speech.gameObject.AddComponent<UILocalize>();
		movie.widgets = new UIWidget[] { Add<UISprite>("3Movie/Bubble"), speech };
		// One key per widget in the same order; the speech label's key is localized, and the test
		// expects its English text.
		movie.speech_keys = new[] { "", "#tutorial_level_mode_ATTACK" };
		movie.leftAppearence = new UIWidget[0];
		movie.skipBtn = Make("3Movie/SkipBtn");
		movie.ui_camera = Add<Camera>("3Movie/UICamera");
		movie.camera = Add<Camera>("3Movie/Camera");
		SplineController spline = movie.spline_controller = movie.camera.gameObject.AddComponent<SplineController>();
		// The path's child points A and B, at height 50, give the spline its start and end;
		// Duration 1 makes one pass.
		spline.SplineRoot = Make("3Movie/Path");
		spline.Duration = 1;
		Make("3Movie/Path/A").transform.position = new Vector3(0, 50, 0);
		Make("3Movie/Path/B").transform.position = new Vector3(100, 50, 0);
		Add<LevelInitiator>("Level");

		// By 4.1 seconds the flight has ended at B, the speech is up and the level clock is still
		// held.
		Seconds(4.1f);
		Assert.Equal(new Vector3(100, 50, 0), movie.camera.transform.position);
		Assert.True(speech.gameObject.active);
		Assert.Equal("Attack! Take every enemy tower!", speech.text);
		Assert.True(LevelTimer.Stopped());

		// Press for one frame, then release: a tap, which ends the movie.
		Input.SetMouseButton(0, true);
		Frames(1);
		Input.SetMouseButton(0, false);
		Seconds(0.5f);
		Assert.True(movie.IsShown);
		// The movie's object is destroyed once it ends, and its completion is saved for level 3.
		Assert.Null(GameObject.Find("3Movie"));
		Assert.True(UserDataStorage.IsMovieComplete(3));
		Assert.False(LevelTimer.Stopped());
		NoErrors();
	}

	[Fact]
	public void B2_StandardMovie_FliesOverWithTheModeHintAndATapStartsTheLevel()
	{
		UserDataStorage.mode = global::Level.LevelMode.HELL;
		CurrentLevelData.LoadLevel(4);
		Field();
		// The hint label the standard movie shows; it sits under UI as in the battle scene.
		Add<UILabel>("UI/LevelCenterMessage").gameObject.AddComponent<LevelCenterMessageScript>();
		StandartMovie movie = Add<StandartMovie>("StandartMovie");
		movie.spline_controller = Add<SplineController>("StandartMovie/Camera");
		// No Duration is set here; after one second the test expects the camera between x 5 and 15
		// on its path from 0 to 100.
		movie.spline_controller.SplineRoot = Make("StandartMovie/Path");
		Make("StandartMovie/Path/A").transform.position = new Vector3(0, 50, 0);
		Make("StandartMovie/Path/B").transform.position = new Vector3(100, 50, 0);
		// the movie has had its first Update when the level starts it
		Frames(1);
		Add<LevelInitiator>("Level");
		Seconds(1);
		Assert.True(StandartMovie.IsPlaying());
		Assert.InRange(movie.spline_controller.transform.position.x, 5f, 15f);
		// The HELL hint, since the mode was set before the load.
		Assert.Equal("The enemy is twice as strong. Good luck!", GameObject.Find("UI/LevelCenterMessage").GetComponent<UILabel>().text);
		Assert.True(LevelTimer.Stopped());

		Input.SetMouseButton(0, true);
		Frames(1);
		Input.SetMouseButton(0, false);
		Seconds(1);
		Assert.False(StandartMovie.IsPlaying());
		Assert.True(movie.IsShown);
		// After the tap the hint object is destroyed, not only hidden.
		Assert.Null(GameObject.Find("UI/LevelCenterMessage"));
		Assert.False(LevelTimer.Stopped());
		NoErrors();
	}

	[Fact]
	public void B3_LevelCenterMessage_ShowsTheModeHintAndHidesOnTap()
	{
		UserDataStorage.mode = global::Level.LevelMode.HELL;
		// Only an empty object named StandartMovie, with no movie script and no level around the
		// message.
		Make("StandartMovie");
		UILabel label = Add<UILabel>("LevelCenterMessage");
		label.gameObject.AddComponent<LevelCenterMessageScript>();
		Frames(1);
		Assert.Equal("The enemy is twice as strong. Good luck!", label.text);
		Assert.True(label.gameObject.active);

		Input.SetMouseButton(0, true);
		Frames(1);
		Input.SetMouseButton(0, false);
		// A frame after the release, the label is inactive and the static flag is cleared.
		Frames(1);
		Assert.False(label.gameObject.active);
		Assert.False(LevelCenterMessageScript.isShown);
		NoErrors();
	}

	[Fact]
	public void B4_DomeInit_TakesTheModesOwnerAndUnitsWithLabBonusAndRegistersEverywhere()
	{
		// An active lab item at level 1; the test expects it to add 2 units to the player's dome
		// only.
		UserDataStorage.AddActiveLabItem("unitStart", 1);
		Battle(3, global::Level.LevelMode.ATTACK);
		// A neutral default; in ATTACK mode the attack* values replace it, giving PLAYER with 6 +
		// 2 = 8 units and a maximum of 40.
		DomeBehaviourScript dome = Dome(NEUTRAL, SHOOTING, 1, 0);
		dome.attackOwner = PLAYER;
		dome.attackUnits = 6;
		dome.attackMaxUnits = 40;
		// The enemy's dome keeps its 3 attack units: the lab bonus is not applied to it.
		DomeBehaviourScript enemy = Dome(ENEMY, AIR, 1, 50);
		enemy.attackOwner = ENEMY;
		enemy.attackUnits = 3;
		Frames(1);

		Assert.True(dome._inited);
		Assert.Equal(PLAYER, dome.Owner);
		Assert.Equal(SHOOTING, dome.Type);
		Assert.Equal(8, dome.Units);
		Assert.Equal(40, dome.MaxUnits);
		Assert.Equal(3, enemy.Units);
		// A SHOOTING dome shows the beacon tower and hides the bunker tower and the wall.
		Assert.True(dome.transform.Find("BeaconTowerGray").gameObject.active);
		Assert.False(dome.transform.Find("BunkerTowerGray").gameObject.active);
		Assert.False(dome.transform.Find("DomeWall").gameObject.active);
		Assert.True(NAIManager.IsConnected(dome) && NAIManager.IsConnected(enemy));
		UILabel[] labels = GameObject.Find("UI/DomeInfoHolder").GetComponentsInChildren<UILabel>();
		// One label per dome, in the order the domes were built.
		Assert.Equal(new[] { "8", "3" }, labels.Select(l => l.text));
		StartClock();
		Frames(1);
		// The level's unit counts are filled only after the clock starts and a frame passes.
		Assert.Equal(8, CurrentLevelData.current.player_units_number);
		Assert.Equal(3, CurrentLevelData.current.enemy_units_number);
		NoErrors();
	}

	[Fact]
	public void B4_DomeInit_HellDoublesAndBobbyFisherRaisesOnlyTheEnemysDomes()
	{
		Battle(3, global::Level.LevelMode.HELL);
		DomeBehaviourScript player = Dome(PLAYER, MELEE, 5, 0, 10);
		DomeBehaviourScript enemy = Dome(ENEMY, MELEE, 5, 50, 10);
		Frames(1);
		// HELL leaves the player's dome at 5 of 10 and doubles the enemy's, to 10 of 20.
		Assert.Equal(new float[] { 5, 10, 10, 20 }, new[] { player.Units, player.MaxUnits, enemy.Units, enemy.MaxUnits });

		UserDataStorage.mode = global::Level.LevelMode.BOBBY_FISHER_MODE;
		// Init(true) starts again from the default values, so the enemy's units go back from 10 to
		// 5 and only its maximum is raised by half, to 15.
		player.Init(true);
		enemy.Init(true);
		Assert.Equal(new float[] { 5, 10, 5, 15 }, new[] { player.Units, player.MaxUnits, enemy.Units, enemy.MaxUnits });
		NoErrors();
	}

	[Fact]
	public void B5_ProduceUnits_OwnedDomesGrowToTheirMaximumAndCountWhatThePlayerMakes()
	{
		Battle(3);
		DomeBehaviourScript player = Dome(PLAYER, MELEE, 5, 0, 7);
		DomeBehaviourScript enemy = Dome(ENEMY, MELEE, 5, 50, 7);
		DomeBehaviourScript neutral = Dome(NEUTRAL, MELEE, 5, 100, 7);
		// One second per unit makes growth quick enough to see within seconds.
		ai.produce_unit_time = 1;
		StartClock();
		Seconds(2.1f);
		// After 2.1 seconds the player's dome is one unit up, the enemy's two up and at its
		// maximum of 7, the neutral dome unchanged.
		Assert.Equal(6, player.Units);
		Assert.Equal(7, enemy.Units);
		Assert.Equal(5, neutral.Units);

		Seconds(6);
		// The player's dome stops at its maximum of 7; the level counts the two units it made, 5
		// to 7.
		Assert.Equal(7, player.Units);
		Assert.Equal(2, CurrentLevelData.current.produced);
		Assert.Equal(5, neutral.Units);
		NoErrors();
	}

	[Fact]
	public void B5_ProduceUnits_SpeedModeHalvesTheTimeOnceThoughTheDomeWaitsForTheHud()
	{
		Battle(3, global::Level.LevelMode.NEED_FOR_SPEED);
		// The domes try their set-up each frame until the HUD's dome labels come in.
		GameObject labels = GameObject.Find("UI/DomeInfoHolder");
		// With the holder off, the domes cannot finish set-up; three frames pass before it comes
		// back.
		labels.active = false;
		DomeBehaviourScript dome = Dome(PLAYER, MELEE, 5, 0);
		Dome(ENEMY, MELEE, 5, 50);
		Frames(3);
		labels.active = true;
		StartClock();
		Seconds(2.1f);
		// 5 plus two units made in 2.1 seconds.
		Assert.Equal(7, dome.Units);
		NoErrors();
	}

	[Fact]
	public void B5_ProduceUnits_HeldByPauseStoppedClockTutorialAndPuzzle()
	{
		Battle(3);
		DomeBehaviourScript dome = Dome(PLAYER, MELEE, 5, 0);
		Dome(ENEMY, MELEE, 5, 50);
		Frames(1);
		// Before StartClock the clock is stopped, so three seconds make nothing.
		Seconds(3);
		Assert.Equal(5, dome.Units);

		StartClock();
		PauseBS.Pause = true;
		Seconds(3);
		Assert.Equal(5, dome.Units);

		PauseBS.Pause = false;
		TutorialScript.Complete = false;
		Seconds(3);
		Assert.Equal(5, dome.Units);

		TutorialScript.Complete = true;
		// The mode is read while the battle runs: switching to PAZZLE halts growth, and switching
		// back resumes it.
		UserDataStorage.mode = global::Level.LevelMode.PAZZLE;
		Seconds(3);
		Assert.Equal(5, dome.Units);

		UserDataStorage.mode = global::Level.LevelMode.DEFAULT;
		Seconds(2);
		Assert.Equal(6, dome.Units);
		NoErrors();
	}

	[Fact]
	public void B10_Ai_TimerChecksSendAnEnemySquadAndPassTheDomeCounts()
	{
		Battle(3);
		DomeBehaviourScript enemy = Dome(ENEMY, MELEE, 10, 0);
		DomeBehaviourScript player = Dome(PLAYER, SHOOTING, 2, 60);
		// A production time of 100 keeps the dome counts fixed while the AI acts.
		ai.produce_unit_time = 100;
		StartClock(true);
		ai.attack_chance = 1;
		// The AI's choice comes at its own checks; the loop waits up to 500 frames for the first
		// squad.
		for (int i = 0; i < 500 && enemy.lastUnit == null; i++) Frames(1);

		SquadBS squad = Sent(enemy);
		Assert.Equal(ENEMY, squad.Owner);
		// Half of the dome's 10 units.
		Assert.Equal(5, squad.Units);
		Frames(20);
		// The squad has moved towards the player's dome at x 60.
		Assert.True(squad.transform.position.x > 5);
		Assert.Equal(1, CurrentLevelData.current.player_domes_number);
		Assert.Equal(1, CurrentLevelData.current.enemy_domes_number);
		Assert.Null(player.lastUnit);
		NoErrors();
	}

	[Fact]
	public void B10_Ai_TransfersFromAFullDomeToAHalfEmptyOneWhenItDoesNotAttack()
	{
		Battle(3);
		DomeBehaviourScript full = Dome(ENEMY, MELEE, 20, 0);
		// The half-empty dome lies at negative x, so a transfer to it moves the squad below x 0.
		DomeBehaviourScript weak = Dome(ENEMY, MELEE, 2, -60);
		Dome(PLAYER, MELEE, 2, 60);
		ai.produce_unit_time = 100;
		StartClock(true);
		ai.attack_chance = 0;
		// With no attack chance and no attack after a transfer, the AI's only move is the
		// transfer.
		ai.attack_after_bad_transfer = false;
		for (int i = 0; i < 2000 && full.lastUnit == null; i++) Frames(1);

		// Half of the full dome's 20 units; the weak dome sends nothing.
		Assert.Equal(10, Sent(full).Units);
		Assert.Null(weak.lastUnit);
		Frames(20);
		Assert.True(Sent(full).transform.position.x < -5);
		NoErrors();
	}

	[Fact]
	public void B10_Ai_KeepsItsBoostWhileThePlayerHoldsHalfTheDomesAndThenRestoresItsPace()
	{
		Battle(3);
		Dome(PLAYER, MELEE, 10, 0);
		DomeBehaviourScript enemy = Dome(ENEMY, MELEE, 10, 60);
		// One neutral dome, so the player holds one of the two owned domes at the start.
		DomeBehaviourScript neutral = Dome(NEUTRAL, MELEE, 1, 120);
		StartClock(true);
		// Paused, the AI still weighs the field at each check but sends nothing.
		PauseBS.Pause = true;
		for (int check = 0; check < 4; check++)
		{
			// The first check comes by 3.1 seconds, then one every 1.5 seconds.
			Seconds(check == 0 ? 3.1f : 1.5f);
			Assert.Equal(1.5f, ai.action_frequency);
			Assert.Equal(1, ai.min_units_number);
		}
		// The test sends the squad itself, while the pause keeps the AI from sending.
		enemy.SendSquad(neutral.transform.position, neutral);
		Enter(neutral, Sent(enemy));
		Seconds(1.5f);
		Assert.Equal(ENEMY, neutral.Owner);
		// With the neutral dome taken, the enemy holds two domes to the player's one, and the test
		// expects the AI's slower pace and higher minimum.
		Assert.Equal(3f, ai.action_frequency);
		Assert.Equal(2, ai.min_units_number);
		NoErrors();
	}

	[Fact]
	public void B10_Ai_AndSquadsHoldWhilePausedOrWhileATutorialRuns()
	{
		Battle(3);
		DomeBehaviourScript enemy = Dome(ENEMY, MELEE, 10, 0, 10);
		DomeBehaviourScript player = Dome(PLAYER, MELEE, 10, 60, 10);
		StartClock(true);
		ai.attack_chance = 1;
		player.SendSquad(enemy.transform.position, enemy);
		Frames(1);
		// The position one frame after sending; the pause must keep it there.
		float x = Sent(player).transform.position.x;
		PauseBS.Pause = true;
		Seconds(7);
		Assert.Null(enemy.lastUnit);
		Assert.Equal(x, Sent(player).transform.position.x);

		PauseBS.Pause = false;
		TutorialScript.Complete = false;
		Seconds(7);
		// With the tutorial unfinished the AI still sends nothing, though the pause is off.
		Assert.Null(enemy.lastUnit);

		TutorialScript.Complete = true;
		Seconds(7);
		// Once the tutorial is complete, the AI sends a squad within seven seconds.
		Assert.NotNull(enemy.lastUnit);
		NoErrors();
	}

	[Fact]
	public void B11_ChessTurns_PlayerMovesThenTheEnemyAndTheLabelFollows()
	{
		Battle(3, global::Level.LevelMode.CHESS);
		DomeBehaviourScript player = Dome(PLAYER, MELEE, 10, 0);
		DomeBehaviourScript enemy = Dome(ENEMY, MELEE, 10, 60);
		Add<ChessModeTimer>("Level");
		// The static flag turns the chess turns on for this battle.
		ChessModeTimer.need_mode = true;
		UILabel text = Add<UILabel>("UI/ChessText");
		text.gameObject.AddComponent<UILocalize>();
		text.gameObject.AddComponent<ChessModeText>().enemyColor = Color.red;
		StartClock(true);
		Seconds(4);
		// The player moves first, and the enemy does not send during the player's turn.
		Assert.Equal("Your turn", text.text);
		Assert.Null(enemy.lastUnit);

		player.SendSquad(enemy.transform.position, enemy);
		Frames(1);
		// Sending a squad ends the player's move; the label shows the wait until the squad
		// arrives.
		Assert.Equal("Waiting...", text.text);
		Enter(enemy, Sent(player));
		// Up to 100 frames for the turn to pass, then one more frame for the label to follow.
		for (int i = 0; i < 100 && ChessModeTimer.owner != ENEMY; i++) Frames(1);
		Frames(1);
		Assert.Equal("Enemy's turn", text.text);
		Assert.Equal(Color.red, text.color);

		for (int i = 0; i < 100 && enemy.lastUnit == null; i++) Frames(1);
		Assert.NotNull(enemy.lastUnit);
		// Once the enemy has sent its squad, its turn is over until that squad arrives.
		Assert.False(ChessModeTimer.IsEnemyTurn());
		Enter(player, Sent(enemy));
		Seconds(1.1f);
		Assert.True(ChessModeTimer.IsPlayerTurn());
		NoErrors();
	}

	[Fact]
	public void B12_UseSkill_SpendsASavedChargeRunsTheEffectThenCoolsDown()
	{
		// Two saved BOOST_UNIT charges, so the tap leaves one.
		UserDataStorage.AddSkillToStorage(SkillLevel.Type.BOOST_UNIT, 2);
		Battle(3);
		Dome(PLAYER, MELEE, 10, 0);
		Dome(ENEMY, MELEE, 10, 60);
		GameObject panel = GameObject.Find("UI/RightButtons");
		StartClock();
		// No lab item, so no laboratory window: the panel is set up at once, a premium player's empty skills topped up.
		Assert.Equal(1, UserDataStorage.GetSkillCount(SkillLevel.Type.TOWER_GOD_MODE));
		// The player's skill column starts 5 to the right and has slid to 0 by 1.1 seconds.
		Assert.Equal(5f, panel.transform.Find("SkillsPlayer").localPosition.x);
		Seconds(1.1f);
		Assert.Equal(0f, panel.transform.Find("SkillsPlayer").localPosition.x);
		TapSkill(2);

		Assert.Equal(1, UserDataStorage.GetSkillCount(SkillLevel.Type.BOOST_UNIT));
		UserDataStorage.LoadUser();
		// Reloading the user from the saved prefs gives the same count, so the spent charge was
		// saved.
		Assert.Equal(1, UserDataStorage.GetSkillCount(SkillLevel.Type.BOOST_UNIT));
		Assert.Equal(1, CurrentLevelData.current.used_skill[SkillLevel.Type.BOOST_UNIT]);
		Assert.True(SkillLevel.ActiveSkill(SkillLevel.Type.BOOST_UNIT, PLAYER));
		Assert.False(SkillLevel.ActiveSkill(SkillLevel.Type.BOOST_PRODUCTION, PLAYER));
		Assert.Equal("1", GameObject.Find("UI/RightButtons/SkillsPlayer/Skill2/countTF").GetComponent<UILabel>().text);

		// The effect ends within 10.1 seconds and the skill then cools down, for under 25.1
		// seconds more.
		Seconds(10.1f);
		Assert.False(SkillLevel.ActiveSkill(SkillLevel.Type.BOOST_UNIT, PLAYER));
		Assert.True(SkillLevel.CDSkill(SkillLevel.Type.BOOST_UNIT, PLAYER));
		Seconds(25.1f);
		Assert.False(SkillLevel.CDSkill(SkillLevel.Type.BOOST_UNIT, PLAYER));
		NoErrors();
	}

	[Fact]
	public void B12_UseSkill_RefusedInCooldownOrWithoutChargeAndBoostsProduction()
	{
		// Not premium: the empty TOWER_GOD_MODE is not topped up, so tapping slot 3 does nothing.
		NUserData.defPremium = 0;
		UserDataStorage.AddSkillToStorage(SkillLevel.Type.BOOST_PRODUCTION, 2);
		Battle(3);
		Prefab("Effects/BoostProduction_fx", "BoostProduction_fx");
		DomeBehaviourScript dome = Dome(PLAYER, MELEE, 1, 0);
		Dome(ENEMY, MELEE, 10, 60);
		StartClock();
		TapSkill(1);
		// The second tap falls in the cooldown, so only one charge is spent.
		TapSkill(1);
		Assert.Equal(1, UserDataStorage.GetSkillCount(SkillLevel.Type.BOOST_PRODUCTION));
		TapSkill(3);
		Assert.False(SkillLevel.ActiveSkill(SkillLevel.Type.TOWER_GOD_MODE, PLAYER));

		Seconds(3.1f);
		// From 1 unit, four units in 3.1 seconds under the production boost.
		Assert.Equal(5, dome.Units);
		Assert.NotNull(dome.transform.Find("stun"));
		NoErrors();
	}
}
