/*
 * Pins this object to a screen anchor. A horizontal and a vertical place picked in the inspector,
 * plus pixel offsets, are turned into a world position through the camera on Start and, while
 * update is set, on every frame.
 */
using UnityEngine;

public class PlaceFixerBS : MonoBehaviour {
	public enum HorzPlace {
		LEFT,
		CENTER,
		RIGHT,
	};
	
	public enum VertPlace {
		TOP,
		MIDDLE,
		BOTTOM,
	};

	public HorzPlace horz;
	public VertPlace vert;
	public float xOffset;
	public float yOffset;
	public bool local;
	public Camera defaultCamera;
	public bool update = true;
		
	void Start () {
		if (defaultCamera == null) {
			defaultCamera = Camera.mainCamera.camera;
		}
		
		PlaceItem();
	}
	
	public void PlaceItem () {
		if (defaultCamera == null) {
			return;
		}
		
		float w = defaultCamera.pixelWidth;
		float h = defaultCamera.pixelHeight;
		float x = w;
		float y = h;
		float z = transform.localPosition.z;
		
		switch (horz) {
		case HorzPlace.LEFT:
			x = 0;
			break;
		case HorzPlace.CENTER:
			x = w * 0.5f;
			break;
		case HorzPlace.RIGHT:
			y = w;
			break;
		}
		
		switch (vert) {
		case VertPlace.TOP:
			y = h;
			break;
		case VertPlace.MIDDLE:
			y = h * 0.5f;
			break;
		case VertPlace.BOTTOM:
			y = 0;
			break;
		}
		
		
		// The screen point is converted at depth 0, and only its x and y are used as the new
		// position below.
		Vector3 newPos = defaultCamera.ScreenToWorldPoint(new Vector3(x + xOffset, y + yOffset, 0));
		
		// In local mode the original local z is restored after the move; otherwise the world z is
		// kept.
		if (local) {
			transform.position = new Vector3(newPos.x, newPos.y, newPos.z);
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, z);
		} else {
			transform.position = new Vector3(newPos.x, newPos.y, transform.position.z);
		}
	}
	
	void Update () {
		if (update) {
			PlaceItem();
		}
	}
}
