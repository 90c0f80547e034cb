/*
 * Keeps the rightmost registered point in view by shifting the object whose constructor ran last.
 */
using UnityEngine;

public class ScrollToLastOpenedBS : MonoBehaviour {
	private static ScrollToLastOpenedBS instance = null;
	private static GameObject last_go;
	
	public ScrollToLastOpenedBS () {
		instance = this;
	}
	
	public static void AddPoint (GameObject point) {
		if (last_go == null || last_go.transform.position.x < point.transform.position.x) {
			last_go = point;
			
			var pos = Camera.mainCamera.WorldToScreenPoint (last_go.transform.position);
			var screenWidth = Camera.mainCamera.pixelWidth;
			
			// A new rightmost point past 70% of the width is brought to the center: on a
			// 1000-pixel screen, a point at 800 gives a 300-pixel shift, converted to world units
			// as the difference of two screen-to-world points.
			if (pos.x > screenWidth * 0.7f) {
				Vector3 shift = new Vector3 (pos.x - screenWidth * 0.5f, 0.0f, 0.0f);
					
				if (instance != null) {
					shift = Camera.mainCamera.ScreenToWorldPoint (shift) - Camera.mainCamera.ScreenToWorldPoint (Vector3.zero);
					instance.transform.position -= new Vector3 (shift.x, 0.0f, 0.0f);
				}
			}
		}
	}
	
	void Update () {
	}
}
