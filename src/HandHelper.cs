/*
 * The pointing-hand hint. The hand (the inspector's hand, or else the first child of this object)
 * shows while a tutorial runs and lets the player act, and for show_time seconds after a wrong
 * turn (WrongTurn: the player chose a wrong dome, or attacked a dome whose type beats his). A right
 * turn (RightTurn: a player squad met an enemy squad or entered a teleport) puts it away, unless a
 * tutorial still waits for its move.
 */
using UnityEngine;

public class HandHelper : MonoBehaviour {
	
	public GameObject hand;
	public float show_time = 3f;
	
	private static HandHelper _instance;
	private float _hint_left;
	
	void Awake() {
		_instance = this;
		if(hand == null && transform.childCount > 0) {
			hand = transform.GetChild(0).gameObject;
		}
	}
	
	void OnDestroy() {
		if(_instance == this) _instance = null;
	}
	
	void Update() {
		if(_hint_left > 0) {
			_hint_left -= Time.deltaTime;
		}
		
		bool show = (!TutorialScript.Complete && TutorialScript.allow) || _hint_left > 0;
		if(hand != null && hand.active != show) {
			hand.active = show;
		}
	}
	
	public static void RightTurn() {
		if(_instance == null) return;
		_instance._hint_left = 0;
	}
	
	public static void WrongTurn() {
		if(_instance == null) return;
		_instance._hint_left = _instance.show_time;
	}
}
