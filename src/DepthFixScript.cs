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
		_instance.RChange(_instance.gameObject);
	}

	private void ChangeDepth(GameObject gmo) {
		UIWidget w = gmo.GetComponent<UIWidget>();
		if(w == null)
			return;
		
		UILabel label = w as UILabel;
		if (label != null) {
			label.depth = depth;
			depth++;
			return;
		}

		UISprite s = w as UISprite;
		if(s != null) {
			s.depth = depth;
			depth++;
			return;
		}
	}

	private void RChange(GameObject gmo) {
		ChangeDepth(gmo);
		foreach(Transform child in gmo.transform){
			RChange(child.gameObject);
		}
	}
}
