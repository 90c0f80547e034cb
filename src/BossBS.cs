/*
 * The boss's tally of what it eats, on the boss object that BossCollisionChecker and
 * CollisionKiller name as their _killer: each reports a kill with "Killer", the first with the
 * squad it eats. An enemy squad eaten counts one in CurrentLevelData.current.enemy_killed_by_boss,
 * which the result window pays as "#Boss_eat_enemy"; the player's squad, or a report with no
 * squad, counts nothing.
 */
using UnityEngine;

public class BossBS : MonoBehaviour {
	
	void Killer(SquadBS squad) {
		if(squad == null || squad.Owner != SquadData.OwnerType.ENEMY) return;
		CurrentLevelData.current.enemy_killed_by_boss++;
	}
}
