using UnityEngine;

public class ScrollToLastOpenedBS : MonoBehaviour {
	private static ScrollToLastOpenedBS instance = null;
	private static GameObject last_go;
	
	public ScrollToLastOpenedBS () {
		instance = this;
	}
	
	public static void AddPoint (GameObject data_) {
		if (last_go == null || last_go.transform.position.x < data_.transform.position.x) {
			last_go = data_;
			
			var pos = Camera.mainCamera.WorldToScreenPoint (last_go.transform.position);
			var screenWidth = Camera.mainCamera.pixelWidth;
			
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
