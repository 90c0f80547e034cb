/*
 * Shows a localized "correct" or "wrong" message in the attached UILabel's colour and hides it two
 * seconds later. The static calls go through the instance that Start stores, so Start must run
 * first.
 */
using UnityEngine;
using System.Collections;

public class CorrectWrongText : MonoBehaviour {
	UILabel label;
	static CorrectWrongText _instance;

	public Color wrong_color = Color.red;
	public Color correct_color = Color.green;

	void Start () {
		label = gameObject.GetComponent<UILabel>();
		label.alpha = 0;
		_instance = this;
	}

	void Show(bool correct) {
		label.color = correct ? correct_color : wrong_color;
		label.text = correct ? Localization.instance.Get("#correct") : Localization.instance.Get("#wrong");
	}

	void _Hide() {
		label.alpha = 0;
	}

	public static void Hide() {
		_instance._Hide();
	}

	public static void ShowCorrect(bool correct) {
		_instance.Show(correct);
		// The coroutine is started by name, so this string must match TweenColors; 2f is passed as
		// its time argument.
		_instance.StartCoroutine("TweenColors", 2f);
	}

	IEnumerator TweenColors(float time) {
		yield return new WaitForSeconds(time);
		_instance._Hide();
	}

}
