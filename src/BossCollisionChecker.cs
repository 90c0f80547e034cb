/*
 * When a squad instance touches this object, by trigger or collision, and that squad can be
 * killed, plays its attack animation, reports it to _killer, switches the turn, and tells the
 * squad to kill all. _last_collision skips a repeat contact from the same object.
 */
using UnityEngine;

public class BossCollisionChecker : MonoBehaviour {

	private GameObject _last_collision;
	public GameObject _killer;
	public bool killAirUnits = true;
	void OnTriggerEnter(Collider c) {
		OnCollision(c.gameObject);
	}
	void OnCollisionEnter(Collision c) {
		OnCollision(c.gameObject);
	}

	void OnCollision(GameObject c) {
		if (c.gameObject.name == SquadBS.COLLIDER_NAME && _last_collision != c.gameObject) {
			_last_collision = c.gameObject;
			SquadBS squad = c.gameObject.GetComponent<SquadBS>();
			if (!squad.can_kill)
				return;
			squad.ShowAttackAnimation(true);
			if (_killer != null)
				_killer.SendMessage("Killer", 
			                squad);
			ChessModeTimer.SwitchTurn();
			c.gameObject.SendMessage("KillAll");
		}
	}
}
