/*
 * Keeps this camera's viewport and orthographic size matched to the on-screen rectangle between
 * two world markers, as seen by the source camera. The markers are re-projected every frame, so
 * the camera follows them as they move.
 */
using UnityEngine;

/// <summary>
/// This script will help you align a 2D/3D camera to a specific sprite or world coordinate.
/// It's useful to setup a UI camera that is always in sync with the 3D world.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	// Use this for initialization
	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	// Update is called once per frame
	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Viewport rects are normalized and measured from the bottom, so br.y is the bottom
			// edge. For example, on a 1000x500 screen with tl at (100,400) and br at (300,100),
			// the rect is (0.1, 0.2, 0.2, 0.6), and the orthographic size becomes fullSize times
			// 0.6.
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
				(br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			float height = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != height) mCam.orthographicSize = height;
		}
	}
}
