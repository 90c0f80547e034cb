/*
 * Keeps a static chess-mode turn state: whose turn it is, who moved last and when the turn began.
 * Update shows the remaining time, or a wait message for the previous side while owner is NEUTRAL.
 */
using UnityEngine;

public class ChessModeTimer : MonoBehaviour
{
	public static SquadData.OwnerType last_owner;
	public static SquadData.OwnerType owner;

	public float time_by_turn = 3f;
	public float max_time = 20f;

	private static ChessModeTimer _instance = null;


	static float _last_time;
	static float _current_time;


	public static bool need_mode = false;


	// Use this for initialization
	void Start()
	{
		_instance = this;
		owner = SquadData.OwnerType.PLAYER;
		last_owner = owner;
		_last_time = LevelTimer.GetFactTime();
	}

	// Update is called once per frame
	void Update()
	{
		if (UserDataStorage.mode != Level.LevelMode.CHESS) return;
		if (CurrentLevelData.Ended()) return;
		_current_time = LevelTimer.GetFactTime();
		// With time_by_turn 3 and 1.2 s elapsed since the turn began, 1.8 is shown.
		if (owner != SquadData.OwnerType.NEUTRAL)
			ChessModeText.ShowTime(owner, time_by_turn - (_current_time - _last_time));
		else
			ChessModeText.ShowWait(last_owner);
	}

	public static void SwitchTurn()
	{
		// Alternation follows last_owner rather than owner, so a turn flagged NEUTRAL still passes
		// to the other side.
		if (last_owner == SquadData.OwnerType.ENEMY)
			SwitchTurnTo(SquadData.OwnerType.PLAYER);
		else
			SwitchTurnTo(SquadData.OwnerType.ENEMY);
	}

	public static void SetTurnFlag(SquadData.OwnerType type)
	{
		// Changes owner only; last_owner and the turn start time stay as they were, so the
		// countdown is not restarted.
		owner = type;
	}

	static void SwitchTurnTo(SquadData.OwnerType type)
	{
		_last_time = _current_time;
		owner = type;
		last_owner = owner;
	}

	public static bool IsEnemyTurn()
	{
		// With need_mode off, both sides count as having the turn.
		if (!need_mode)
			return true;
		return owner == SquadData.OwnerType.ENEMY;
	}

	public static bool IsPlayerTurn()
	{
		if (!need_mode)
			return true;
		return owner == SquadData.OwnerType.PLAYER;
	}
}
