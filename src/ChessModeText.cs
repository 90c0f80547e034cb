/*
 * Static access point for the turn-status label. Start caches the NGUI label, its UILocalize and
 * the inspector colors into static fields, then hides the object. ShowTime and ShowWait reactivate
 * it, tint it by owner and set localized text. Before Start has run, both return at once because
 * the instance is null.
 */
using UnityEngine;

public class ChessModeText : MonoBehaviour {

	private static GameObject _instance;
	private static UILabel label;
	private static UILocalize loc;
	public Color playerColor;
	public Color enemyColor;
	private static Color playerCol;
	private static Color enemyCol;
	
	void Start () {
		label = gameObject.GetComponent<UILabel> ();
		loc = gameObject.GetComponent<UILocalize> ();
		_instance = gameObject;
		playerCol = playerColor;
		enemyCol = enemyColor;
		_instance.active = false;
	}

	void Update() {
		_instance = gameObject;
	}

	/// <summary>
	/// Enemy turns get enemyCol and the enemy key, and every other owner gets the player ones.
	/// loc.key is updated along with the text, so the UILocalize key stays in step with what is
	/// shown.
	/// </summary>
	public static void ShowTime(SquadData.OwnerType type, float time) {
		string str = string.Empty;
		if (_instance == null)
			return;
		Util.ActivateObject(_instance);
		if (type == SquadData.OwnerType.ENEMY) {
			label.color = enemyCol;
			loc.key = "#Enemy_turn";
			str = Localization.instance.Get("#Enemy_turn");
		} else {
			label.color = playerCol;
			loc.key = "#Player_turn";
			str = Localization.instance.Get("#Player_turn");
		}
		label.text = str;
	}

	/// <summary>
	/// Shows the waiting text in the owner's color. Unlike ShowTime, it leaves loc.key unchanged.
	/// </summary>
	public static void ShowWait(SquadData.OwnerType type) {
		if (_instance == null)
			return;
		Util.ActivateObject(_instance);
		if (type == SquadData.OwnerType.ENEMY) {
			label.color = enemyCol;
		} else {
			label.color = playerCol;
		}
		label.text = Localization.instance.Get("#Waiting");
	}
}
