/*
 * The guided first move of the first level. This component sits on the level's tutorial object;
 * second_dome is the dome the player is asked to send his squad to. While the tutorial runs
 * (TutorialScript.Complete is false), MouseUpCheck, called when the player releases his attack
 * arrow, checks the dome under the arrow: the asked dome completes the tutorial, any other points
 * the hand hint again, and RightSecondDome then refuses the squad. With no tutorial running every
 * move is right.
 */
using UnityEngine;

public class FirstLevelTutorial : MonoBehaviour {
	
	public GameObject second_dome;
	
	private static FirstLevelTutorial _instance;
	private static bool _right = true;
	
	void Awake() {
		_instance = this;
		_right = true;
	}
	
	void OnDestroy() {
		if(_instance == this) _instance = null;
	}
	
	private static bool Running {
		get { return _instance != null && !TutorialScript.Complete; }
	}
	
	public static void MouseUpCheck(GameObject target) {
		if(!Running) {
			_right = true;
			return;
		}
		
		_right = target != null && target == _instance.second_dome;
		if(_right) {
			TutorialScript.Complete = true;
			TutorialScript.allow = true;
			HandHelper.RightTurn();
		} else {
			HandHelper.WrongTurn();
		}
	}
	
	public static bool RightSecondDome() {
		if(!Running) return true;
		return _right;
	}
}
