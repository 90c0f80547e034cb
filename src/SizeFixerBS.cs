/*
 * Scales the object up on wide screens, using the scale it had on Start as the base.
 */
using UnityEngine;

public class SizeFixerBS : MonoBehaviour {
	public Camera defaultCamera;
	public float defaultSrceenW;
	public float defaultSrceenH;
	public bool update = true;
	
	private Vector3 defaultScale;
		
	// Use this for initialization
	void Start () {
		if (defaultCamera == null) {
			defaultCamera = Camera.mainCamera.camera;
		}

		defaultScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
		
		SizeItem();
	}
	
	// Update is called once per frame
	void Update () {
		if (update) {
			SizeItem();
		}
	}
	
	public void SizeItem () {
		if (defaultCamera == null) {
			return;
		}
		
		// The factor is (width + 400) / 980: a 1024-pixel screen gives about 1.45 on x and y, with
		// z unchanged, and at 580 pixels or less the scale is not touched.
		float ratio = (Screen.width + 400)/980.0f;

		if ( ratio > 1.0 )
		{
			transform.localScale = new Vector3 (defaultScale.x * ratio, defaultScale.y * ratio, defaultScale.z);
		}
	}
}
