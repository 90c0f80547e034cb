// B6–B9: a squad sent from a dome, its walk, its arrival at a dome and its fight with another squad.
using System.Linq;
using UnityEngine;
using Xunit;

public class SquadTests : DomeBattleTest
{
	static int Pooled()
	{
		GameObject pool = GameObject.Find("UnitsPool");
		// Counts the units returned to UnitsPool. It is 0 while that object does not exist yet,
		// before any squad has died.
		return pool == null ? 0 : pool.transform.childCount;
	}

	// Frame steps carry the squad until its box meets the other's, and one more tells the contact.
	static void Walk(SquadBS squad, Component into)
	{
		// Steps at most 1000 frames and stops as soon as the two colliders' bounds overlap. A
		// timeout does not fail here; the asserts after it do.
		for (int i = 0; i < 1000 && !squad.collider.bounds.Intersects(into.collider.bounds); i++) Frames(1);
		// The extra frame lets the contact be handled after the overlap begins.
		Frames(1);
	}

	// Each dome sends a squad at the other, and frame steps carry the two into each other.
	static void Meet(DomeBehaviourScript a, DomeBehaviourScript b)
	{
		a.SendSquad(b.transform.position, b);
		b.SendSquad(a.transform.position, a);
		// Both squads are sent before stepping, so they walk toward each other, and Walk stops
		// when a's squad meets b's.
		Walk(Sent(a), Sent(b));
	}

	[Fact]
	public void B6_DragFromOwnDomeToAnother_SendsRoundedUnitsPartTowardsTheTarget()
	{
		Battle(3);
		// In these tests the fourth Dome argument is the dome's x position. B9 moves the domes
		// made at 0 and 60 to x 0 and 60 on another lane.
		DomeBehaviourScript player = Dome(PLAYER, MELEE, 9, 0, 9);
		DomeBehaviourScript enemy = Dome(ENEMY, SHOOTING, 4, 60, 4);
		StartClock();
		Drag(Camera.main, player.transform.position, enemy.transform.position);

		SquadBS squad = Sent(player);
		// The squad takes Mathf.Round(9 * Constants.UnitsPart) units, the dome keeps the rest, and
		// each unit is one GameObject in the list.
		Assert.Equal(Mathf.Round(9 * Constants.UnitsPart), squad.Units);
		Assert.Equal(9 - squad.Units, player.Units);
		Assert.Equal(PLAYER, squad.Owner);
		Assert.Equal(MELEE, squad.Type);
		Assert.Equal(squad.Units, squad.GetUnitList().Count);
		// Sending a squad does not set the chess-mode clock's owner.
		Assert.Equal(SquadData.OwnerType.NEUTRAL, ChessModeTimer.owner);
		Frames(25);
		// The squad starts at x 5, as B7 shows, so after 25 frames it has moved toward the enemy
		// at x 60.
		Assert.True(squad.transform.position.x > 5);

		// With no units, a drag sends nothing, so lastUnit stays the same object.
		player.Units = 0;
		GameObject last = player.lastUnit;
		Drag(Camera.main, player.transform.position, enemy.transform.position);
		Assert.Same(last, player.lastUnit);
		NoErrors();
	}

	[Fact]
	public void B7_SquadWalk_UnitsComeOutInFormationAndWalkAtTheTypesSpeedUnderTheirCount()
	{
		Battle(3);
		DomeBehaviourScript player = Dome(PLAYER, AIR, 16, 0, 16);
		DomeBehaviourScript enemy = Dome(ENEMY, SHOOTING, 4, 60, 4);
		StartClock();
		player.SendSquad(enemy.transform.position, enemy);
		SquadBS squad = Sent(player);
		Assert.Equal(new Vector3(5, 0, 0), squad.transform.position);
		// Every unit starts inactive and comes out over the following frames.
		Assert.All(squad.GetUnitList().Cast<GameObject>(), u => Assert.False(u.activeSelf));

		for (int i = 0; i < 20 && !squad.GetUnitList().Cast<GameObject>().Any(u => u.activeSelf); i++) Frames(1);
		// The first frame that shows units shows three of them, one row of the formation.
		Assert.Equal(3, squad.GetUnitList().Cast<GameObject>().Count(u => u.activeSelf));
		float x = squad.transform.position.x;
		Seconds(1);
		// The squad moves 4.8 along x in one second, checked to two decimal places.
		Assert.Equal(4.8f, squad.transform.position.x - x, 2);
		Assert.All(squad.GetUnitList().Cast<GameObject>(), u => Assert.True(u.activeSelf));
		// Eight distinct positions mean no two of the 8 units overlap in the formation.
		Assert.Equal(8, squad.GetUnitList().Cast<GameObject>().Select(u => u.transform.position).Distinct().Count());
		Assert.All(squad.GetUnitList().Cast<GameObject>(), u => Assert.Same(squad.transform, u.transform.parent));
		SquadTooltippBS tip = Object.FindObjectOfType(typeof(SquadTooltippBS)) as SquadTooltippBS;
		Assert.Equal("8", tip._txt.text);
		Assert.True(tip._playerFlag.active && !tip._enemyFlag.active);
		// The tooltip shows the unit count and the player's flag, and it is parented under
		// UI/DomeInfoHolder.
		Assert.Same(GameObject.Find("UI/DomeInfoHolder").transform, tip.transform.parent);
		NoErrors();
	}

	[Fact]
	public void B7_UnitsPool_TheNextSquadTakesTheUnitsADeadSquadGaveBack()
	{
		Battle(3);
		DomeBehaviourScript player = Dome(PLAYER, MELEE, 6, 0, 6);
		DomeBehaviourScript enemy = Dome(ENEMY, MELEE, 20, 60, 20);
		StartClock();
		player.SendSquad(enemy.transform.position, enemy);
		SquadBS first = Sent(player);
		GameObject[] units = first.GetUnitList().Cast<GameObject>().ToArray();
		// 6 units send 3, and KillAll gives those 3 to the pool.
		first.KillAll();
		Seconds(2);
		Assert.Equal(3, Pooled());

		player.SendSquad(enemy.transform.position, enemy);
		// The dome has 3 left and sends 2, which take 2 of the 3 pooled objects, as Subset checks,
		// leaving 1 in the pool.
		Assert.Equal(2, Sent(player).GetUnitList().Count);
		Assert.Subset(units.ToHashSet(), Sent(player).GetUnitList().Cast<GameObject>().ToHashSet());
		Assert.Equal(1, Pooled());
		NoErrors();
	}

	[Fact]
	public void B8_SquadEntersDome_CaptureChangesOwnerAddsSurvivorsAndTheFirstCaptureBonus()
	{
		Battle(3);
		UILabel text = Add<UILabel>("UI/FirstCapture");
		text.gameObject.AddComponent<FirstCaptureTextBS>();
		DomeBehaviourScript player = Dome(PLAYER, MELEE, 10, 0, 10);
		DomeBehaviourScript neutral = Dome(NEUTRAL, SHOOTING, 2, 12, 2);
		Dome(ENEMY, MELEE, 5, 200, 5);
		StartClock();
		player.SendSquad(neutral.transform.position, neutral);
		SquadBS squad = Sent(player);
		// A squad of 5 enters the neutral dome with 2 shooters.
		Walk(squad, neutral);

		Assert.Equal(PLAYER, neutral.Owner);
		// 4 of the 5 survive the capture and walk in. The first capture then shows its +5 text and
		// clears first_player_capture.
		Assert.Equal(4, squad.Units);
		Assert.True(squad.walking_in);
		Assert.Equal(1, CurrentLevelData.current.towers_captured);
		Assert.Equal("First capture! +5 units", text.text);
		Assert.True(text.gameObject.active);
		Assert.False(DomeAttackBS.first_player_capture);
		Seconds(1.2f);
		// After 1.2 s the dome holds 4 survivors + 5 bonus = 9.
		Assert.Equal(9, neutral.Units);
		Seconds(3);
		// Three seconds later the squad object is destroyed and all 5 of its units are pooled.
		Assert.True(squad == null);
		Assert.Equal(5, Pooled());
		NoErrors();
	}

	[Fact]
	public void B8_SquadEntersDome_OnlyThePlayersSquadsTakeTheLabBonuses()
	{
		// First capture +1 unit and melee tactics researched: the player's first capture gains the
		// unit; an enemy squad gets no tactics, so an even neutral dome holds.
		UserDataStorage.AddActiveLabItem("unitFC", 1);
		// defMele is active from the start, but the enemy squad of 5 against the neutral 5 gets no
		// tactics bonus.
		UserDataStorage.AddActiveLabItem("defMele", 1);
		Battle(3);
		DomeBehaviourScript player = Dome(PLAYER, MELEE, 10, 0, 10);
		DomeBehaviourScript taken = Dome(NEUTRAL, SHOOTING, 2, 12, 2);
		DomeBehaviourScript enemy = Dome(ENEMY, MELEE, 10, 60, 10);
		DomeBehaviourScript held = Dome(NEUTRAL, MELEE, 5, 48, 5);
		StartClock();
		player.SendSquad(taken.transform.position, taken);
		Walk(Sent(player), taken);
		enemy.SendSquad(held.transform.position, held);
		Walk(Sent(enemy), held);
		Seconds(1.5f);
		// 4 survivors + 5 first-capture units + 1 from unitFC = 10.
		Assert.Equal(4 + 5 + 1, taken.Units);
		Assert.Equal(NEUTRAL, held.Owner);
		NoErrors();
	}

	[Fact]
	public void B8_SquadEntersDome_ReinforcesOwnLosesToAStrongerDomeAndDiesOnAShield()
	{
		Battle(3);
		// The player's 10 sends 5 to its own dome of 1. The enemy's 4 sends 2 at the player's
		// dome, which has 5 left.
		DomeBehaviourScript player = Dome(PLAYER, MELEE, 10, 0, 10);
		DomeBehaviourScript other = Dome(PLAYER, SHOOTING, 1, -12, 1);
		DomeBehaviourScript enemy = Dome(ENEMY, MELEE, 4, 12, 4);
		StartClock();
		player.SendSquad(other.transform.position, other);
		enemy.SendSquad(player.transform.position, player);
		Walk(Sent(enemy), player);
		// The enemy's 2 take 2 of the 5 defenders, leaving 3. Both the killed and the lost
		// counters count 2.
		Assert.Equal(3, player.Units);
		Assert.Equal(0, Sent(enemy).Units);
		Assert.Equal(2, CurrentLevelData.current.killed);
		Assert.Equal(2, CurrentLevelData.current.lost);
		Seconds(1);
		// The own dome is reinforced to 1 + 5 = 6, and the squad walks in instead of attacking.
		Assert.Equal(6, other.Units);
		Assert.True(Sent(player).walking_in);

		// With TOWER_GOD_MODE on the enemy, the player's squad dies at the dome. The enemy dome
		// keeps its 2 units and its owner.
		SkillLevel.Init();
		SkillLevel.UseSkill(SkillLevel.Type.TOWER_GOD_MODE, ENEMY);
		player.SendSquad(enemy.transform.position, enemy);
		Walk(Sent(player), enemy);
		Assert.Equal(2, enemy.Units);
		Assert.Equal(ENEMY, enemy.Owner);
		Assert.Equal(0, Sent(player).Units);
		NoErrors();
	}

	[Fact]
	public void B9_SquadsMeet_TheTypeBonusDecidesAndTheLosersUnitsDie()
	{
		Battle(3);
		DomeBehaviourScript player = Dome(PLAYER, MELEE, 10, 0, 10);
		DomeBehaviourScript enemy = Dome(ENEMY, SHOOTING, 8, 60, 8);
		StartClock();
		// Melee 10 sends 5 and shooters 8 send 4. By the balance rule below, 5 * 2 - 4 = 6, and 6
		// / 2 = 3 melee survive.
		Meet(player, enemy);
		SquadBS mine = Sent(player), theirs = Sent(enemy);

		Assert.Equal(3, mine.Units);
		Assert.Equal(3, mine.GetUnitList().Count);
		Assert.Equal(0, theirs.Units);
		Assert.NotNull(GameObject.Find("Smoke(Clone)"));
		Seconds(2);
		Assert.True(theirs == null);
		Assert.True(mine != null);
		// The 4 dead shooters plus the 2 lost melee give 6 pooled units.
		Assert.Equal(6, Pooled());
		NoErrors();
	}

	[Fact]
	public void B9_SquadsMeet_LabTacticsAddToTheBonusBeforeTheBalance()
	{
		Battle(3);
		// The same fight on two lanes: 10 melee against 13 shooters. The balance 10 * 2 - 13 = 7 leaves
		// 7 / 2 = 3 with no research; with defMele at level 1 (0.1), 10 * 2.2 - 13 = 9 leaves 9 / 2.2 = 4.
		DomeBehaviourScript[] player = { Dome(PLAYER, MELEE, 20, 0, 20), Dome(PLAYER, MELEE, 20, 0, 20) };
		DomeBehaviourScript[] enemy = { Dome(ENEMY, SHOOTING, 26, 60, 26), Dome(ENEMY, SHOOTING, 26, 60, 26) };
		// The second pair is moved to z 100 so the two fights cannot touch each other.
		player[1].transform.position = new Vector3(0, 0, 100);
		enemy[1].transform.position = new Vector3(60, 0, 100);
		StartClock();
		for (int lane = 0; lane < 2; lane++)
		{
			// The research is added only before the second lane, so lane 0 gives 3 survivors and
			// lane 1 gives 4.
			if (lane == 1) UserDataStorage.AddActiveLabItem("defMele", 1);
			Meet(player[lane], enemy[lane]);
			Assert.Equal(3 + lane, Sent(player[lane]).Units);
			Assert.Equal(0, Sent(enemy[lane]).Units);
		}
		NoErrors();
	}

	[Fact]
	public void B9_SquadsMeet_ABoostedSideWinsADrawKillsBothAndFriendsPass()
	{
		Battle(3);
		DomeBehaviourScript player = Dome(PLAYER, MELEE, 8, 0, 8);
		DomeBehaviourScript ally = Dome(PLAYER, MELEE, 8, -30, 8);
		DomeBehaviourScript enemy = Dome(ENEMY, MELEE, 8, 30, 8);
		StartClock();
		// Squads of the same owner pass each other without a fight, and both keep 4.
		Meet(player, ally);
		Assert.Equal(4, Sent(player).Units);
		Assert.Equal(4, Sent(ally).Units);

		// The player's dome is refilled to 8, so it sends 4 melee against the enemy's 4 melee. An
		// even fight kills both squads.
		player.Units = 8;
		Meet(player, enemy);
		Assert.Equal(0, Sent(player).Units);
		Assert.Equal(0, Sent(enemy).Units);

		SkillLevel.Init();
		SkillLevel.UseSkill(SkillLevel.Type.BOOST_UNIT, ENEMY);
		player.Units = enemy.Units = 8;
		Meet(player, enemy);
		Assert.Equal(0, Sent(player).Units);
		// With BOOST_UNIT on the enemy, the same 4 against 4 leaves the enemy 2 and the player 0.
		Assert.Equal(2, Sent(enemy).Units);
		NoErrors();
	}
}
