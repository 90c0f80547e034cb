/*
 * The pop-up text of the first-capture bonus ("+5 units"). Start keeps this label and hides it.
 * Show sets the text, fades the label in over half a second, keeps it for two seconds, fades it out
 * over one second and hides it again; a new Show starts over. With no such label in the scene Show
 * only logs the text.
 */
using UnityEngine;
using System.Collections;

public class FirstCaptureTextBS : MonoBehaviour {
	
	public float fade_in_time = 0.5f;
	public float show_time = 2f;
	public float fade_out_time = 1f;
	
	private static FirstCaptureTextBS _instance;
	private UILabel _label;
	private bool _shown;
	
	void Awake() {
		_instance = this;
		_label = gameObject.GetComponent<UILabel>();
	}
	
	void Start() {
		if(!_shown) {
			gameObject.active = false;
		}
	}
	
	void OnDestroy() {
		if(_instance == this) _instance = null;
	}
	
	public static void Show(string text) {
		if(_instance == null || _instance._label == null) {
			Debug.Log(text);
			return;
		}
		_instance.ShowText(text);
	}
	
	private void ShowText(string text) {
		_shown = true;
		StopAllCoroutines();
		
		_label.text = text;
		_label.alpha = 0;
		gameObject.active = true;
		
		Color col = _label.color;
		col.a = 1;
		TweenColor.Begin(gameObject, fade_in_time, col);
		StartCoroutine(HideLater());
	}
	
	IEnumerator HideLater() {
		yield return new WaitForSeconds(fade_in_time + show_time);
		
		Color col = _label.color;
		col.a = 0;
		TweenColor.Begin(gameObject, fade_out_time, col);
		
		yield return new WaitForSeconds(fade_out_time);
		_shown = false;
		gameObject.active = false;
	}
}
