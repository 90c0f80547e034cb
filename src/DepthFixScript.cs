/*
 * Walks this object's hierarchy depth-first and gives each UILabel or UISprite an increasing depth
 * starting at 0, so parents come before their children and siblings follow transform order. Change
 * resets the counter, so repeated calls produce the same numbering.
 */
using UnityEngine;

public class DepthFixScript : MonoBehaviour {
	private int depth;
	private static DepthFixScript _instance;

	// Use this for initialization
	void Start () {
		_instance = this;
		depth = 0;
		Change();
	}

	public static void Change() {
		_instance.depth = 0;
		_instance.ChangeRecursively(_instance.gameObject);
	}

	private void ChangeDepth(GameObject gmo) {
		UIWidget widget = gmo.GetComponent<UIWidget>();
		// Objects with no widget, or with another widget type, keep their depth and use up no
		// number.
		if(widget == null)
			return;
		
		UILabel label = widget as UILabel;
		if (label != null) {
			label.depth = depth;
			depth++;
			return;
		}

		UISprite sprite = widget as UISprite;
		if(sprite != null) {
			sprite.depth = depth;
			depth++;
			return;
		}
	}

	private void ChangeRecursively(GameObject gmo) {
		ChangeDepth(gmo);
		foreach(Transform child in gmo.transform){
			ChangeRecursively(child.gameObject);
		}
	}
}
