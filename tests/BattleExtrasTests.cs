// B17–B23: birds, teleports, hazards, tower cannons, battle labels, decoration and the first-level tutorial.
using System.Linq;
using UnityEngine;
using Xunit;
using Owner = SquadData.OwnerType;
using Kind = SquadData.SquadType;

public class BattleExtrasTests : BattleGroundTest
{
	/// <summary>
	/// Vector3.up, the target of the squads that B20 places and then moves by hand.
	/// </summary>
	static readonly Vector3 Still = Vector3.up;

	static Object[] Bullets()
	{
		// Unity's FindObjectsOfType returns active objects only, so bullets that are hidden or
		// destroyed are not counted.
		return Object.FindObjectsOfType(typeof(BulletBS));
	}

	[Fact]
	public void B17_Birds_FlyAcrossTheFrameAndATapCountsAHit()
	{
		Battle();
		Add<MouseClickInfo>("MainCamera");
		GameObject bird = Prefab("Birds/Bird", "Bird");
		bird.AddComponent<BoxCollider>();
		BirdTap tap = bird.AddComponent<BirdTap>();
		tap.prefabReward = Prefab("Birds/Reward", "Reward");
		Child(tap.prefabReward, "Label").AddComponent<UILabel>();
		tap.plumage = Child(bird, "Plumage");
		Child(tap.plumage, "feather").AddComponent<ParticleAnimator>();
		BirdTrajectoryMaker frame = Add<BirdTrajectoryMaker>("BirdFrame");
		// The frame corners make a 100 by 60 rectangle on the ground: TL at the origin, TR at x
		// 100, BL and BR at z -60.
		frame.TL = Make("BirdFrame/TL");
		(frame.TR = Make("BirdFrame/TR")).transform.position = new Vector3(100, 0, 0);
		(frame.BL = Make("BirdFrame/BL")).transform.position = new Vector3(0, 0, -60);
		(frame.BR = Make("BirdFrame/BR")).transform.position = new Vector3(100, 0, -60);
		BirdController birds = Add<BirdController>("Birds");
		birds.birdPrefabs = new[] { bird };
		birds.btm = frame;
		birds.min_seconds_bird_fly = 2;
		birds.max_seconds_bird_fly = 1;
		birds.min_time_delay = 3;
		// One frame is enough for the controller to have at least three trajectories, MOBT0 to
		// MOBT2, each with a bird.
		Frames(1);

		Assert.NotNull(frame.transform.Find("MOBT2/Bird(Clone)"));
		Transform first = frame.transform.Find("MOBT0/Bird(Clone)");
		Vector3 start = first.position;
		Seconds(0.5f);
		// Half a second later the first bird has moved along its trajectory.
		Assert.NotEqual(start, first.position);
		// A tap on the bird through the main camera counts one hit, hides the bird and shows its
		// plumage.
		Drag(Camera.main, first.position, first.position);
		Assert.Equal(1, CurrentLevelData.current.birds_hited);
		Assert.False(first.gameObject.active);
		Assert.True(first.GetComponent<BirdTap>().plumage.active);

		Seconds(3);
		// Three seconds later the first trajectory and the reward are gone, and a fourth
		// trajectory, MOBT3, has a bird.
		Assert.Null(frame.transform.Find("MOBT0"));
		Assert.Null(GameObject.Find("Reward(Clone)"));
		Transform later = frame.transform.Find("MOBT3/Bird(Clone)");
		PauseBS.Pause = true;
		Drag(Camera.main, later.position, later.position);
		// A tap during a pause does not count, so the hits stay at 1.
		Assert.Equal(1, CurrentLevelData.current.birds_hited);
		PauseBS.Pause = false;
		Seconds(4);
		// After 4 s more the second trajectory is gone as well.
		Assert.Null(frame.transform.Find("MOBT1"));
		Assert.Empty(Engine.errors);
	}

	// A portal pair as the scene sets it: the squad walks in and out whole.
	static TeleportBS Portal(string path, Vector3 at)
	{
		// Builds a portal at path: the portal mesh, then a trigger child that carries TeleportBS
		// and a walk-in-out that neither kills nor stores the squad when it arrives. The root is
		// placed last, moving its children with it.
		Add<MeshRenderer>(path + "/Teleport_portal_prt3");
		TeleportBS t = Add<TeleportBS>(path + "/teleport_trigger_collider");
		t.gameObject.AddComponent<SphereCollider>().isTrigger = true;
		WalkInOutBS walk = t.gameObject.AddComponent<WalkInOutBS>();
		walk.kill_when_in_place = false;
		walk.push_in_storage = false;
		Make(path).transform.position = at;
		return t;
	}

	[Fact]
	public void B18_Teleport_TakesTheSquadInAndLetsItOutOfTheExitPortal()
	{
		Battle();
		TeleportBS entry = Portal("Teleports/A", new Vector3(10, 0, 0));
		TeleportBS exit = Portal("Teleports/B", new Vector3(200, 0, 200));
		// The two portals lead to each other.
		entry._way_out = exit.gameObject;
		exit._way_out = entry.gameObject;
		// The squad walks from the origin along x and meets the entry portal at x 10.
		SquadBS squad = Squad(Owner.PLAYER, Kind.MELEE, 3, Vector3.zero, new Vector3(100, 0, 0));
		Seconds(3);

		float away = Vector3.Distance(exit.transform.position, squad.transform.position);
		// Three seconds later the squad is 2 to 10 units from the exit, with all 3 units active,
		// not teleportable and able to kill.
		Assert.InRange(away, 2f, 10f);
		Assert.Equal(3, squad.GetUnitList().Count);
		Assert.All(squad.GetUnitList().Cast<GameObject>(), u => Assert.True(u.active));
		Assert.False(squad.teleportable);
		Assert.True(squad.can_kill);

		// A squad that lost a unit object on its way goes through as well and walks into a dome beyond.
		squad = Squad(Owner.PLAYER, Kind.MELEE, 3, Vector3.zero, new Vector3(100, 0, 0));
		Object.Destroy((GameObject)squad.GetUnitList()[0]);
		Seconds(3);
		Assert.InRange(Vector3.Distance(exit.transform.position, squad.transform.position), 2f, 10f);
		// The dome has no attack manager; it is placed 15 along x from where the squad came out,
		// and its trigger box lets the squad walk in.
		DomeBehaviourScript dome = Dome("Domes/Ours", Owner.PLAYER, 1, null);
		dome.transform.position = squad.transform.position + new Vector3(15, 0, 0);
		dome.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		Seconds(4);
		Assert.True(squad.walking_in);

		// A player object that enters a plain teleport lands on its point.
		Teleport plain = Add<Teleport>("Teleports/C");
		plain.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		plain.transform.position = new Vector3(0, 0, -50);
		(plain.TeleportPoint = Make("Teleports/C/Point").transform).position = new Vector3(0, 0, 300);
		GameObject ball = Make("pl_ball");
		ball.AddComponent<BoxCollider>();
		ball.AddComponent<Rigidbody>().isKinematic = true;
		ball.transform.position = plain.transform.position;
		// Two frames after the ball is placed in the plain teleport's trigger at z -50, it is at
		// the teleport point, z 300.
		Frames(2);
		Assert.Equal(new Vector3(0, 0, 300), ball.transform.position);
		Assert.Empty(Engine.errors);
	}

	// A squad walking along its lane z from x 0 into what lies ahead of it.
	static SquadBS Walker(Owner owner, Kind kind, int units, float z)
	{
		return Squad(owner, kind, units, new Vector3(0, 0, z), new Vector3(100, 0, z));
	}

	// A hazard at x 8 across the lanes from z - depth / 2 to z + depth / 2.
	static GameObject Hazard<T>(string name, float z, float depth) where T : Component
	{
		GameObject go = Add<T>(name).gameObject;
		go.transform.position = new Vector3(8, 0, z);
		// The box is 2 wide in x, so it covers x 7 to 9, which every Walker crosses soon after
		// leaving x 0.
		go.AddComponent<BoxCollider>().size = new Vector3(2, 2, depth);
		return go;
	}

	[Fact]
	public void B19_Hazards_KillDestroyOrDamageTheSquadsThatTouchThem()
	{
		Battle();
		SquadBS tank = Walker(Owner.PLAYER, Kind.MELEE, 4, 0);
		SquadBS plane = Walker(Owner.PLAYER, Kind.AIR, 4, 10);
		SquadBS eaten = Walker(Owner.ENEMY, Kind.SHOOTING, 3, 30);
		SquadBS hurt = Walker(Owner.ENEMY, Kind.MELEE, 5, 50);
		SquadBS lost = Walker(Owner.ENEMY, Kind.MELEE, 5, 70);
		// The thorns are 14 deep around z 5, covering z -2 to 12: the tank's lane 0 and the
		// plane's lane 10.
		GameObject thorns = Hazard<CollisionKiller>("thorns_1", 5, 14);
		GameObject boss = Hazard<BossCollisionChecker>("Boss", 30, 2);
		Hazard<SpecPlaceBS>("DamagePlace", 50, 2);
		Hazard<CollisionDestroyer>("Destroyer", 70, 2);
		boss.AddComponent<BossBS>();
		boss.GetComponent<BossCollisionChecker>()._killer = thorns.GetComponent<CollisionKiller>()._killer = boss;
		Seconds(1);

		// The air squad keeps all 4 units over the thorns, while the melee squad loses all of
		// them.
		Assert.Equal(4, plane.Units);
		Assert.Equal(0, tank.Units);
		Assert.False(tank.isAlive);
		Assert.False(eaten.isAlive);
		// The damage place takes the squad from 5 units to 3, and its unit list matches.
		Assert.Equal(3, hurt.Units);
		Assert.Equal(3, hurt.GetUnitList().Count);
		// Unity's == null is true for a destroyed object, so this checks that the destroyer
		// removed the squad.
		Assert.True(lost == null);
		Seconds(2);
		// The dead tank's object is gone 2 s later.
		Assert.True(tank == null);

		// The boss counts the enemy squads it eats, not the player's nor the thorns' kills; five pay a line.
		for (int i = 0; i < 5; i++)
			Squad(i == 0 ? Owner.PLAYER : Owner.ENEMY, Kind.MELEE, 2, boss.transform.position + Quaternion.Euler(0, 72 * i, 0) * new Vector3(8, 0, 0), boss.transform.position);
		// Five squads stand 72 degrees apart on a circle of radius 8 around the boss and walk to
		// its centre. The four enemy ones plus the shooting squad eaten earlier make 5, while the
		// player's squad and the thorns' kill do not count.
		Seconds(1);
		Assert.Equal(5, CurrentLevelData.current.enemy_killed_by_boss);
		CurrentLevelData.ShowGameOver(true);
		Seconds(15);
		// Exactly one of the eight result lines must read "Eaten by the boss: 5", and it pays 3
		// crystals.
		int line = Enumerable.Range(1, 8).Single(i => Text("line" + i + "/NameLineTF") == "Eaten by the boss: 5");
		Assert.Equal("+3", Text("line" + line + "/ExpLineTF"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void B19_SpecPlaces_AFreezePlaceHalvesAndASpeedPlaceDoublesTheSquadsPace()
	{
		Battle();
		SquadBS plain = Walker(Owner.PLAYER, Kind.MELEE, 3, 0);
		SquadBS frozen = Walker(Owner.PLAYER, Kind.MELEE, 3, 20);
		SquadBS sped = Walker(Owner.PLAYER, Kind.MELEE, 3, 40);
		Hazard<SpecPlaceBS>("FreezePlace", 20, 2).GetComponent<SpecPlaceBS>()._type = SpecPlaceData.SpecPlaceType.FREEZE;
		Hazard<SpecPlaceBS>("SpeedPlace", 40, 2).GetComponent<SpecPlaceBS>()._type = SpecPlaceData.SpecPlaceType.SPEED;
		// Within 3 s all three squads are past the places, which end at x 9.
		Seconds(3);

		SquadBS[] squads = { plain, frozen, sped };
		Assert.All(squads, s => Assert.True(s.transform.position.x > 10));
		float[] from = squads.Select(s => s.transform.position.x).ToArray();
		Seconds(2);
		float pace = plain.transform.position.x - from[0];
		// Over the next 2 s the frozen squad covers half the plain squad's distance and the sped
		// squad twice it, each within 0.1, and neither loses units.
		Assert.InRange(frozen.transform.position.x - from[1], pace / 2 - 0.1f, pace / 2 + 0.1f);
		Assert.InRange(sped.transform.position.x - from[2], pace * 2 - 0.1f, pace * 2 + 0.1f);
		Assert.Equal(3, frozen.Units);
		Assert.Equal(3, sped.Units);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void B20_TowerCannon_ShootsAnEnemySquadInRange()
	{
		Battle();
		GameObject manager = Managers();
		Dome("Domes/Tower", Owner.PLAYER, 10, manager, BulletData.BulletType.SPLASH);
		// The tower's prefab holds its cannon above the ground.
		GameObject.Find("Domes/Tower/BunkerTowerGray/TowerHolder").transform.localPosition = new Vector3(0, 6, 0);
		Frames(2);
		// An enemy squad that walks past the tower in range, its box over its formation.
		SquadBS squad = Squad(Owner.ENEMY, Kind.MELEE, 4, new Vector3(12, 0, -20), new Vector3(12, 0, 100));
		squad.GetComponent<BoxCollider>().size = new Vector3(8, 2, 8);
		// Only squads connected to the attack manager are seen by the towers.
		manager.SendMessage("ConnectSquad", squad);
		GameObject bullet = null;
		// Waits at most 200 frames for the first bullet, so a tower that never fires fails the
		// assert below instead of hanging the test.
		for (int i = 0; i < 200 && bullet == null; i++)
		{
			Frames(1);
			bullet = GameObject.Find("Bullet(Clone)");
		}

		Assert.NotNull(bullet);
		Assert.Equal(new Vector3(0, 6, 0), bullet.transform.position);
		Frames(10);
		// Ten frames later the bullet has moved toward the squad, past x 2.
		Assert.True(bullet.transform.position.x > 2);
		Seconds(1);
		// A second later the hit has cost the squad one of its 4 units, and the squad has walked
		// on more than 10 from the tower.
		Assert.Equal(3, squad.Units);
		Assert.True(Vector3.Distance(squad.transform.position, Vector3.zero) > 10);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void B20_TowerFire_OnlyAtEnemiesInRangeAfterReloadAndFromACannon()
	{
		Battle();
		GameObject manager = Managers();
		Dome("Domes/Tower", Owner.PLAYER, 10, manager, BulletData.BulletType.SPLASH);
		Dome("Domes/Bare", Owner.PLAYER, 10, manager, BulletData.BulletType.SPLASH).transform.position = new Vector3(0, 0, 100);
		Add<MeshRenderer>("Domes/Bare/BunkerTowerGray");
		SquadBS own = Squad(Owner.PLAYER, Kind.MELEE, 3, new Vector3(5, 0, 0), Still);
		// An enemy at x 40 is out of range, the player's own squad 5 away is not a target, and the
		// enemy 5 from the bare dome at z 100 is expected to draw no fire from it.
		SquadBS enemy = Squad(Owner.ENEMY, Kind.MELEE, 3, new Vector3(40, 0, 0), Still);
		SquadBS atBare = Squad(Owner.ENEMY, Kind.MELEE, 3, new Vector3(0, 0, 105), Still);
		Frames(2);
		foreach (SquadBS s in new[] { own, enemy, atBare }) manager.SendMessage("ConnectSquad", s);
		Seconds(2.5f);
		Assert.Empty(Bullets());

		// Moved to 15, the enemy is in range, and a single bullet appears within 2 frames.
		enemy.transform.position = new Vector3(15, 0, 0);
		Frames(2);
		Object first = Assert.Single(Bullets());
		Seconds(2.5f);
		// For 2.5 s any bullet present is that first one, so the tower is reloading; a second
		// bullet appears within the next second.
		Assert.All(Bullets(), b => Assert.Same(first, b));
		Seconds(1);
		Assert.Contains(Bullets(), b => b != first);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void B21_BattleLabels_ShowUnitsBalanceHighlightsAndRightOrWrong()
	{
		Battle();
		GameObject manager = Managers();
		SimpleStateBar bar = Add<SimpleStateBar>("UI/bottomUI/StatePanel/Bar");
		bar.max_scale = 100;
		bar.rigth_edge = Make("UI/bottomUI/StatePanel/Bar/Edge");
		manager.GetComponent<DomeAttackBS>().statePanel = Make("UI/bottomUI/StatePanel");
		DomeBehaviourScript ours = Dome("Domes/Ours", Owner.PLAYER, 10, manager);
		// The enemy dome holds 30 units with a 30-unit cap.
		Dome("Domes/Theirs", Owner.ENEMY, 30, manager).defaultMaxUnits = 30;
		UILabel said = Add<UILabel>("UI/centerUI/CorrectWrong");
		Add<CorrectWrongText>("UI/centerUI/CorrectWrong");
		Seconds(1);

		UILabel[] labels = DomeInfoHolder.GetInstance().GetComponentsInChildren<UILabel>();
		Assert.Equal(new[] { "10", "30" }, labels.Select(l => l.text));
		// The player's share is 10 of 40 units, so the bar with a full scale of 100 reads 25.
		Assert.InRange(bar.transform.localScale.x, 24.9f, 25.1f);
		// the bar's right edge shows as the bar heads for full, and hides as it leaves it
		Assert.False(bar.rigth_edge.active);
		// Three thousand units sends the bar toward full, which shows its edge; back at 10 the
		// edge hides.
		ours.Units = 3000;
		Frames(1);
		Assert.True(bar.rigth_edge.active);
		ours.Units = 10;
		Frames(1);
		Assert.False(bar.rigth_edge.active);
		Seconds(2);
		// Two seconds later the player's dome has grown from 10 to 11 units.
		Assert.Equal("11", labels[0].text);

		GameObject body = ours.transform.Find("BunkerTowerGray/Body").gameObject;
		// An air attacker against a melee dome shows "Glass_1", a shooting one "Glass_3".
		HilightDomeScript.HilightByType(Kind.AIR, Kind.MELEE, body);
		Assert.Equal("Glass_1", body.renderer.material.name);
		HilightDomeScript.HilightByType(Kind.SHOOTING, Kind.MELEE, body);
		Assert.Equal("Glass_3", body.renderer.material.name);
		GameObject cursor = ours.transform.Find("arrow/Arrow_cursor").gameObject;
		HilightDomeScript.HilightArrowByType(Kind.MELEE, Kind.AIR, cursor);
		// A melee arrow on an air dome adds "Arrow_2" as a second material; the white arrow goes
		// back to a single material.
		Assert.Equal("Arrow_2", cursor.renderer.materials[1].name);
		HilightDomeScript.HilightArrowWhite(cursor);
		Assert.Single(cursor.renderer.materials);

		CorrectWrongText.ShowCorrect(false);
		// A wrong move shows the localized "#wrong" text in red, which fades fully out within 2.1
		// s.
		Assert.Equal(Localization.instance.Get("#wrong"), said.text);
		Assert.Equal(Color.red, said.color);
		Seconds(2.1f);
		Assert.Equal(0, said.alpha);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void B21_PopUpTexts_FadeInThenOut()
	{
		Battle();
		UILabel colon = Add<UILabel>("UI/centerUI/ColonText");
		Add<ColonFlyText>("UI/centerUI/ColonText");
		UILabel skill = Add<UILabel>("UI/rightUI/SkillText");
		SkillText skillText = Add<SkillText>("UI/rightUI/SkillText");
		Frames(1);
		Assert.False(colon.gameObject.active);
		// Both pop-up labels are hidden after the first frame until shown.
		Assert.False(skill.gameObject.active);

		ColonFlyText.Show("+15");
		skillText.Show();
		Seconds(1.2f);
		Assert.Equal("+15", colon.text);
		Assert.Equal(1, colon.alpha, 2);
		Assert.Equal(1, skill.alpha, 2);
		// At 1.2 s both texts are fully visible and the skill text is at y -30; 5 s later both are
		// faded out and the skill text has risen 35, to y 5.
		Assert.Equal(-30, skill.transform.localPosition.y, 2);
		Seconds(5);
		Assert.Equal(0, colon.alpha, 2);
		Assert.Equal(0, skill.alpha, 2);
		Assert.Equal(5, skill.transform.localPosition.y, 2);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void B22_Decoration_EachScriptDoesItsPart()
	{
		Battle();
		Add<CFX_AutodestructWhenNoChildren>("Fx");
		GameObject spark = Make("Fx/Spark");
		Light flash = Add<Light>("Flash");
		CFX_LightIntensityFade fade = Add<CFX_LightIntensityFade>("Flash");
		fade.autodestruct = true;
		ParticleSystem smoke = Add<ParticleSystem>("Smoke");
		Add<CFX_AutoDestructShuriken>("Smoke");
		Add<UISprite>("Sky/Cloud");
		// The cloud is given 30 as its death distance.
		Add<CloudBS>("Sky/Cloud").SendMessage("SetDeathDistance", 30f);
		Transform pulse = Add<Pulse>("Pulse").transform;
		Add<Rigidbody>("Rock");
		RandomSpin spin = Add<RandomSpin>("Rock");
		spin.minAngularVelocity = 1;
		spin.maxAngularVelocity = 2;
		Transform logo = Add<SizeFixerBS>("Logo").transform;
		CapsuleCollider capsule = Add<CapsuleCollider>("Tower");
		CangeColliderHardCode sizes = Add<CangeColliderHardCode>("Tower");
		sizes.height = 7;
		sizes.radius = 3;
		Add<CameraBug>("Bug");
		Random.seed = 2; // the cloud's speed picks its second sprite
		Frames(1);

		// After one frame the camera named "Camera" has depth 21, and the capsule takes height 7
		// and radius 3 from its script.
		Assert.Equal(21, Util.GetCamByName("Camera").depth);
		Assert.Equal(7, capsule.height);
		Assert.Equal(3, capsule.radius);
		// The logo's x scale is expected to be 1424 / 980, about 1.453.
		Assert.Equal(1424f / 980f, logo.localScale.x, 3);
		Vector3 spinning = GameObject.Find("Rock").rigidbody.angularVelocity;
		Assert.InRange(Mathf.Abs(spinning.y), 1, 2);
		// Pausing the spin sets the rock's angular velocity to zero.
		spin.Pause();
		Assert.Equal(Vector3.zero, GameObject.Find("Rock").rigidbody.angularVelocity);
		Assert.Contains(GameObject.Find("Sky/Cloud").GetComponent<UISprite>().spriteName, new[] { "cloud_1", "cloud_2", "cloud_3", "cloud_4" });

		Seconds(0.5f);
		// Half a second in, the light's intensity is between 0.4 and 0.6.
		Assert.InRange(flash.intensity, 0.4f, 0.6f);
		// With its only child destroyed, "Fx" is expected to remove itself, and the stopped smoke
		// the same.
		Object.Destroy(spark);
		smoke.Stop();
		float biggest = 0;
		for (int i = 0; i < 200; i++)
		{
			Frames(1);
			biggest = Mathf.Max(biggest, pulse.localScale.x);
		}
		// Over 200 frames the pulse reaches a peak scale of 1.06 and ends back at 1.
		Assert.Equal(1.06f, biggest, 3);
		Assert.Equal(1, pulse.localScale.x, 3);
		foreach (string gone in new[] { "Fx", "Flash", "Smoke", "Sky/Cloud" }) Assert.Null(GameObject.Find(gone));
		Assert.Empty(Engine.errors);
	}

	// A dome on the field under the name of the level's prefab, with the collider that taps and the arrow find.
	static Vector3 FieldDome(string place, Owner owner, Vector3 at, GameObject manager)
	{
		// The dome sits under "Domes/<place>/NeutralDomePref" with 10 units; the point it is
		// placed at is returned, so a test can drag between domes by position.
		DomeBehaviourScript d = Dome("Domes/" + place + "/NeutralDomePref", owner, 10, manager);
		d.transform.position = at;
		// An 8-unit cube box gives taps a collider to hit on the dome.
		d.gameObject.AddComponent<BoxCollider>().size = new Vector3(8, 8, 8);
		return at;
	}

	[Fact]
	public void B23_FirstLevelTutorial_AcceptsOnlyTheAskedMoveThenEveryMove()
	{
		Battle(Level.LevelMode.DEFAULT, false);
		GameObject manager = Managers();
		Vector3 home = FieldDome("Home", Owner.PLAYER, new Vector3(20, 0, 0), manager);
		Vector3 asked = FieldDome("Asked", Owner.NEUTRAL, new Vector3(60, 0, 0), manager);
		Vector3 other = FieldDome("Other", Owner.NEUTRAL, new Vector3(20, 0, -40), manager);
		BoxCollider ground = Add<BoxCollider>("Plane");
		// The ground box is 200 by 1 by 200 with its centre at y -0.5, so its top is the y = 0
		// field under every dome.
		ground.size = new Vector3(200, 1, 200);
		ground.center = new Vector3(50, -0.5f, 0);
		Add<TutorialScript>("Tutorial");
		FirstLevelTutorial guide = Add<FirstLevelTutorial>("Tutorial");
		guide.second_dome = GameObject.Find("Domes/Asked/NeutralDomePref");
		GameObject pointer = Make("UI/Hand/Pointer");
		Add<HandHelper>("UI/Hand");
		Begin();
		Seconds(1.1f);
		Assert.False(TutorialScript.Complete);
		// After 1.1 s the tutorial is not complete and the hand pointer is shown.
		Assert.True(pointer.active);

		Drag(Camera.main, home, other);
		// A drag to a dome other than the asked one is rejected, and no squad is sent.
		Assert.False(FirstLevelTutorial.RightSecondDome());
		Assert.Empty(Object.FindObjectsOfType(typeof(SquadBS)));
		Drag(Camera.main, home, asked);
		// The asked move completes the tutorial, and the pointer hides a frame later.
		Assert.True(FirstLevelTutorial.RightSecondDome());
		Assert.True(TutorialScript.Complete);
		Frames(1);
		Assert.False(pointer.active);

		Drag(Camera.main, home, other);
		Assert.True(FirstLevelTutorial.RightSecondDome());
		// After the tutorial, the move it refused is accepted, giving two squads in all.
		Assert.Equal(2, Object.FindObjectsOfType(typeof(SquadBS)).Length);
		Assert.Empty(Engine.errors);
	}
}
