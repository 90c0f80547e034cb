/*
 * Shows a squad's unit count with a flag for its side. SetData binds the squad and chooses the
 * flag, and UpdateData refreshes the number.
 */
using UnityEngine;

public class SquadTooltippBS : MonoBehaviour {
	SquadData _dataobj;
	public UILabel _txt;
	public GameObject _playerFlag;
	public GameObject _enemyFlag;

	// Use this for initialization
	void Start () {
	    // Falls back to named children when the flags were left empty in the inspector.
	    if(_playerFlag == null) {
			_playerFlag = Util.GetChildByName(transform, "PlayerFlag");
		}
		if(_enemyFlag == null) {
			_enemyFlag = Util.GetChildByName(transform,"EnemyFlag");	
		}
	}
	
	public void UpdateData() {
		if(_dataobj == null) return;
		_txt.text = ""+_dataobj.Units;
	}

	public void SetData(SquadData data_) {
		_dataobj = data_;
		// Any owner other than PLAYER, including neutral, shows the enemy flag.
		if(_dataobj.Owner == SquadData.OwnerType.PLAYER){
			_playerFlag.active = true;
			_enemyFlag.active = false;
		} else {
			_playerFlag.active = false;
			_enemyFlag.active = true;
		}
	}
}
