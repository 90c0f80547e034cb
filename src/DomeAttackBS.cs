/*
 * The battle's attack manager, on GameManagers/DomeAttackManager. Domes send it ConnectDome when
 * they are set up and ConnectSquad for every squad they send. While the battle runs (not paused,
 * the clock running or a tutorial letting the player act, as the domes check) it does two things
 * each frame:
 * - Tower fire. A tower keeps in its atttackSquads list the squads of another owner that are within
 *   its attack distance (DomeData.AttackDistance), oldest first. It turns its cannon to the first
 *   of them and shoots at it whenever it has reloaded (AbleToShot; Shot starts the reload). Towers
 *   with no bullet type do not shoot.
 * - Balance. The units of each side (its domes' units plus its squads still on their way) go to
 *   CurrentLevelData.SetScores and, as the player's share of both, to the state bar
 *   (SimpleStateBar.UpdateBar on statePanel) whenever they change.
 * Destroyed domes and squads, and squads that are dead or have reached a dome, are dropped.
 * first_player_capture and first_enemy_capture mark that no dome has been captured yet by the
 * player or the enemy in this level; the first player capture gives a unit bonus.
 */
using UnityEngine;
using System.Collections.Generic;

public class DomeAttackBS : MonoBehaviour {
	
	public static bool first_player_capture = true;
	public static bool first_enemy_capture = true;
	
	public GameObject statePanel;
	
	private List<DomeBehaviourScript> _domes = new List<DomeBehaviourScript>();
	private List<SquadBS> _squads = new List<SquadBS>();
	
	private int _player_units = -1;
	private int _enemy_units = -1;
	
	void ConnectDome(DomeBehaviourScript dome) {
		if(dome != null && !_domes.Contains(dome)) {
			_domes.Add(dome);
		}
	}
	
	void ConnectSquad(SquadBS squad) {
		if(squad != null && !_squads.Contains(squad)) {
			_squads.Add(squad);
		}
	}
	
	void Update() {
		DropGone();
		
		if(PauseBS.Pause || (LevelTimer.Stopped() && TutorialScript.Complete) || (!TutorialScript.Complete && !TutorialScript.allow)) return;
		
		foreach(DomeBehaviourScript dome in _domes) {
			TowerFire(dome);
		}
		CountUnits();
	}
	
	private void DropGone() {
		_domes.RemoveAll(delegate(DomeBehaviourScript dome) { return dome == null; });
		_squads.RemoveAll(delegate(SquadBS squad) { return !OnItsWay(squad); });
	}
	
	// A squad that still walks the field: not destroyed, alive, with units, not taken in by a dome.
	private static bool OnItsWay(SquadBS squad) {
		return squad != null && squad.isAlive && squad.enabled && !squad.walking_in && squad.Units > 0;
	}
	
	private void TowerFire(DomeBehaviourScript dome) {
		System.Collections.ArrayList targets = dome.atttackSquads;
		
		// Squads that are gone, taken by this dome's owner or out of range leave the list.
		float distance = dome.DataObj.AttackDistance();
		for(int i = targets.Count - 1; i >= 0; i--) {
			SquadBS squad = targets[i] as SquadBS;
			if(!OnItsWay(squad) || squad.Owner == dome.Owner || !InRange(dome, squad, distance)) {
				targets.RemoveAt(i);
			}
		}
		
		if(!dome._inited || dome.defaultBulletType == BulletData.BulletType.NONE) return;
		
		foreach(SquadBS squad in _squads) {
			if(squad.Owner != dome.Owner && !targets.Contains(squad) && InRange(dome, squad, distance)) {
				targets.Add(squad);
			}
		}
		if(targets.Count == 0) return;
		
		SquadBS target = (SquadBS)targets[0];
		dome.RotateTo(target);
		if(dome.AbleToShot) {
			dome.Shot(target.transform.position);
		}
	}
	
	private static bool InRange(DomeBehaviourScript dome, SquadBS squad, float distance) {
		return Vector3.Distance(dome.transform.position, squad.transform.position) <= distance;
	}
	
	private void CountUnits() {
		if(_domes.Count == 0) return;
		
		int player = 0;
		int enemy = 0;
		foreach(DomeBehaviourScript dome in _domes) {
			if(dome.Owner == SquadData.OwnerType.PLAYER) player += (int)dome.Units;
			else if(dome.Owner == SquadData.OwnerType.ENEMY) enemy += (int)dome.Units;
		}
		foreach(SquadBS squad in _squads) {
			if(squad.Owner == SquadData.OwnerType.PLAYER) player += (int)squad.Units;
			else if(squad.Owner == SquadData.OwnerType.ENEMY) enemy += (int)squad.Units;
		}
		
		if(player == _player_units && enemy == _enemy_units) return;
		_player_units = player;
		_enemy_units = enemy;
		
		CurrentLevelData.SetScores(player, enemy);
		
		if(statePanel != null) {
			SimpleStateBar bar = statePanel.GetComponent<SimpleStateBar>();
			if(bar == null) {
				SimpleStateBar[] bars = statePanel.GetComponentsInChildren<SimpleStateBar>();
				if(bars.Length > 0) bar = bars[0];
			}
			if(bar != null) {
				int total = player + enemy;
				bar.UpdateBar(total > 0 ? (float)player / total : 0.5f);
			}
		}
	}
}
