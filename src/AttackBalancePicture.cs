/*
 * The hint shown while the player drags his attack arrow onto a dome he does not own: it pictures
 * how strong his squads are against that dome. The strength is the attacker's type bonus against
 * the dome's type over the dome's type bonus against the attacker times the dome's defence, so an
 * AIR squad against a MELEE dome with defence 1 gives 2, the reverse 0.5. The picture stands at the
 * given position (the dome's label); its label shows "x" and the strength, and of the optional
 * good, even and bad objects the one that fits is shown. Hide puts it away. With no picture in the
 * scene both do nothing.
 */
using UnityEngine;

public class AttackBalancePicture : MonoBehaviour {
	
	public UILabel label;
	public GameObject good;
	public GameObject even;
	public GameObject bad;
	
	private static AttackBalancePicture _instance;
	private GameObject _target;
	
	void Awake() {
		_instance = this;
	}
	
	void Start() {
		if(_target == null) {
			gameObject.active = false;
		}
	}
	
	void OnDestroy() {
		if(_instance == this) _instance = null;
	}
	
	public static void Show(GameObject target, Vector3 position, SquadData.SquadType attackerType, SquadData.SquadType targetType, float defence) {
		if(_instance == null) return;
		_instance.ShowBalance(target, position, GetStrength(attackerType, targetType, defence));
	}
	
	public static void Hide() {
		if(_instance == null) return;
		_instance._target = null;
		_instance.gameObject.active = false;
	}
	
	private static float GetStrength(SquadData.SquadType attackerType, SquadData.SquadType targetType, float defence) {
		SquadData attacker = new SquadData();
		attacker.Type = attackerType;
		SquadData defender = new SquadData();
		defender.Type = targetType;
		
		float defensePow = defender.BonusAginstType(attackerType) * (defence > 0 ? defence : 1);
		return attacker.BonusAginstType(targetType) / defensePow;
	}
	
	private void ShowBalance(GameObject target, Vector3 position, float strength) {
		_target = target;
		gameObject.active = true;
		transform.position = position;
		
		if(label != null) {
			label.text = "x" + strength.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
		}
		if(good != null) good.active = strength > 1;
		if(even != null) even.active = strength == 1;
		if(bad != null) bad.active = strength < 1;
	}
}
