/*
 * Pans the island map, the object it is on, under the main camera. A press that moves more than
 * dragThreshold pixels drags the map with the pointer; after such a drag isJustDragged stays true
 * until the next press, so the click that ends a drag opens no island or level. moveToPosition
 * brings a world position to the middle of the view at once, MoveToPositionAnim slides it there
 * over moveTime and then calls its callback; the map ignores drags while it slides.
 */
using UnityEngine;
using Holoville.HOTween;

public class Drag_Zoom : MonoBehaviour
{
	public float dragThreshold = 10f;
	public float moveTime = 1f;

	private bool _pressed;
	private bool _dragging;
	private bool _justDragged;
	private bool _moving;
	private Vector3 _pressMouse;
	private Vector3 _pressPosition;

	public bool isJustDragged
	{
		get { return _justDragged; }
	}

	public void moveToPosition(Vector3 position)
	{
		transform.position = CenteredPosition(position);
	}

	public void MoveToPositionAnim(Vector3 position, TweenDelegate.TweenCallback onComplete)
	{
		_moving = true;
		_pressed = false;
		_dragging = false;
		SoundManager.Play(SoundManager.MAP_SLIDE, 20, false, 0.3f);
		HOTween.To(transform, moveTime, new TweenParms()
			.Prop("position", CenteredPosition(position))
			.Ease(EaseType.EaseInOutCubic)
			.OnComplete(() => {
				_moving = false;
				if (onComplete != null) onComplete();
			}));
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0) && !_moving)
		{
			_pressed = true;
			_dragging = false;
			_justDragged = false;
			_pressMouse = Input.mousePosition;
			_pressPosition = transform.position;
		}
		if (_pressed)
		{
			Vector3 mouse = Input.mousePosition;
			if (!_dragging && Vector3.Distance(mouse, _pressMouse) > dragThreshold)
			{
				_dragging = true;
			}
			if (_dragging)
			{
				Vector3 delta = WorldPoint(mouse) - WorldPoint(_pressMouse);
				delta.z = 0;
				transform.position = _pressPosition + delta;
			}
		}
		if (Input.GetMouseButtonUp(0))
		{
			if (_dragging)
			{
				_justDragged = true;
			}
			_pressed = false;
			_dragging = false;
		}
	}

	// Where the map must be for position (a point on it) to be in the middle of the view.
	Vector3 CenteredPosition(Vector3 position)
	{
		Camera cam = Camera.main;
		Vector3 centre = cam != null ? cam.transform.position : Vector3.zero;
		Vector3 target = transform.position;
		target.x += centre.x - position.x;
		target.y += centre.y - position.y;
		return target;
	}

	// The point of the map's plane under a screen point; without a camera a pixel is a unit.
	Vector3 WorldPoint(Vector3 screen)
	{
		Camera cam = Camera.main;
		if (cam == null)
		{
			return screen;
		}
		screen.z = transform.position.z - cam.transform.position.z;
		return cam.ScreenToWorldPoint(screen);
	}
}
