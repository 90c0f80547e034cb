/*
 * Moves its object along a smooth path through the child nodes of SplineRoot, in child order, in
 * Duration seconds of game time; the level movies fly their camera this way. StartMove starts the
 * move from the first node. At the end the callback given to SetCallBack is called once (with
 * WrapMode LOOP the move starts over instead and never ends).
 * The path is a Hermite spline: each segment takes a share of the time in proportion to its
 * straight length, and the tangent at a node is half the step from the node before to the node
 * after. EndPointsMode AUTO runs from the first node to the last, AUTOCLOSED comes back to the first
 * node, and EXPLICIT uses the first and last nodes only to shape the ends (it needs four nodes,
 * with fewer it works as AUTO). OrientationMode NODE turns the object from the rotation of the node
 * it leaves to that of the node it heads for; TANGENT turns it to face along the path.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplineController : MonoBehaviour {
	
	public GameObject SplineRoot;
	public float Duration = 10f;
	public eOrientationMode OrientationMode = eOrientationMode.NODE;
	public eWrapMode WrapMode = eWrapMode.ONCE;
	public eEndPointsMode EndPointsMode = eEndPointsMode.AUTO;
	
	private OnEndCallback _callBack;
	private bool _moving;
	private float _time;
	
	// The nodes passed through, and the control points beyond both ends.
	private List<Transform> _path = new List<Transform>();
	private Vector3 _before;
	private Vector3 _after;
	
	public void SetCallBack(OnEndCallback callBack) {
		_callBack = callBack;
	}
	
	public void StartMove() {
		BuildPath();
		_time = 0;
		_moving = true;
		if(_path.Count > 0) {
			Place(0);
		}
	}
	
	void Update() {
		if(!_moving) return;
		
		_time += Time.deltaTime;
		if(_path.Count < 2 || Duration <= 0 || _time >= Duration) {
			if(WrapMode == eWrapMode.LOOP && _path.Count > 1 && Duration > 0) {
				_time = _time % Duration;
			} else {
				End();
				return;
			}
		}
		Place(_time / Duration);
	}
	
	private void End() {
		_moving = false;
		if(_path.Count > 0) {
			Place(1);
		}
		if(_callBack != null) {
			_callBack();
		}
	}
	
	private void BuildPath() {
		_path.Clear();
		if(SplineRoot == null) return;
		
		List<Transform> nodes = new List<Transform>();
		foreach(Transform child in SplineRoot.transform) {
			nodes.Add(child);
		}
		int n = nodes.Count;
		if(n == 0) return;
		
		if(EndPointsMode == eEndPointsMode.EXPLICIT && n >= 4) {
			for(int i = 1; i < n - 1; i++) {
				_path.Add(nodes[i]);
			}
			_before = nodes[0].position;
			_after = nodes[n - 1].position;
			return;
		}
		
		_path.AddRange(nodes);
		if(n == 1) {
			_before = _after = nodes[0].position;
			return;
		}
		
		if(EndPointsMode == eEndPointsMode.AUTOCLOSED) {
			_path.Add(nodes[0]);
			_before = nodes[n - 1].position;
			_after = nodes[1].position;
		} else {
			_before = nodes[0].position * 2 - nodes[1].position;
			_after = nodes[n - 1].position * 2 - nodes[n - 2].position;
		}
	}
	
	private Vector3 PointAt(int index) {
		if(index < 0) return _before;
		if(index >= _path.Count) return _after;
		return _path[index].position;
	}
	
	// Finds the segment for t (0 to 1 over the whole path) and the place u (0 to 1) in it.
	private int Segment(float t, out float u) {
		u = 0;
		int count = _path.Count - 1;
		if(count < 1) return 0;
		
		float total = 0;
		for(int i = 0; i < count; i++) {
			total += Vector3.Distance(PointAt(i), PointAt(i + 1));
		}
		if(total <= 0) {
			u = Mathf.Clamp01(t);
			return count - 1;
		}
		
		float distance = Mathf.Clamp01(t) * total;
		for(int i = 0; i < count; i++) {
			float length = Vector3.Distance(PointAt(i), PointAt(i + 1));
			if(distance <= length || i == count - 1) {
				u = length > 0 ? Mathf.Clamp01(distance / length) : 1;
				return i;
			}
			distance -= length;
		}
		return count - 1;
	}
	
	private Vector3 Evaluate(int segment, float u) {
		Vector3 p0 = PointAt(segment);
		Vector3 p1 = PointAt(segment + 1);
		Vector3 m0 = (p1 - PointAt(segment - 1)) * 0.5f;
		Vector3 m1 = (PointAt(segment + 2) - p0) * 0.5f;
		
		float u2 = u * u;
		float u3 = u2 * u;
		return p0 * (2 * u3 - 3 * u2 + 1) + m0 * (u3 - 2 * u2 + u) + p1 * (-2 * u3 + 3 * u2) + m1 * (u3 - u2);
	}
	
	private void Place(float t) {
		if(_path.Count == 1) {
			transform.position = _path[0].position;
			if(OrientationMode == eOrientationMode.NODE) {
				transform.rotation = _path[0].rotation;
			}
			return;
		}
		
		float u;
		int segment = Segment(t, out u);
		Vector3 position = Evaluate(segment, u);
		transform.position = position;
		
		if(OrientationMode == eOrientationMode.NODE) {
			transform.rotation = Quaternion.Slerp(_path[segment].rotation, _path[segment + 1].rotation, u);
		} else {
			// Faces a point a little further on, or away from one a little behind at the very end.
			float step = 0.01f;
			Vector3 ahead;
			if(t + step <= 1) {
				float ua;
				int sa = Segment(t + step, out ua);
				ahead = Evaluate(sa, ua);
			} else {
				float ub;
				int sb = Segment(t - step, out ub);
				ahead = position * 2 - Evaluate(sb, ub);
			}
			if((ahead - position).magnitude > 0.0001f) {
				transform.LookAt(ahead);
			}
		}
	}
}
