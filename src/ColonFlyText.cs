/*
 * Pop-up text driven through static fields. Start stores this component and its UILabel, then
 * hides the object. Show sets the text, fades it in from alpha 0 over one second, and starts Hide,
 * which fades it out over two seconds once three seconds have passed. Start must have run before
 * Show is called.
 */
using UnityEngine;
using System.Collections;

public class ColonFlyText : MonoBehaviour {
	public static UILabel label;
	public static ColonFlyText instance;
	
	void Start () {
		instance = this;
		label = gameObject.GetComponent<UILabel> ();
		gameObject.active = false;
	}
	
	public static void Show(string text) {
		label.text = text;
		label.alpha = 0;
		label.gameObject.active = true;
		Color col = label.color;
		col.a = 1;
		TweenColor.Begin(label.gameObject, 1, col);
		// Started by name so the coroutine receives 3 as its wait time.
		instance.StartCoroutine ("Hide", 3f);
	}
	
	IEnumerator Hide(float time) {
		
		yield return new WaitForSeconds(time);
		Color nCol = label.color;
		nCol.a = 0;
		TweenColor.Begin(label.gameObject, 2, nCol);
	}
}
