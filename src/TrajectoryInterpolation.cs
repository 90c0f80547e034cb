/*
 * A Hermite ("Ermit") spline through the points of one trajectory. InitData keeps the point
 * positions in path order, from the start point along next links. ErmitInterpolation(t) gives the
 * point at t from 0 (start) to 1 (finish); each segment takes a share of t in proportion to its
 * straight length, and the tangent at a point is half the step from its prev to its next point.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrajectoryInterpolation {
	
	private static List<Vector3> _points = new List<Vector3>();
	private static List<float> _lengths = new List<float>();
	private static float _total;
	
	public static void InitData(Trajectory trajectory) {
		_points.Clear();
		_lengths.Clear();
		_total = 0;
		if(trajectory == null) return;
		
		// The walk stops at the finish or when a link leads back to a point already taken.
		List<TrajectoryPoint> taken = new List<TrajectoryPoint>();
		TrajectoryPoint point = trajectory.GetStartPoint();
		while(point != null && !taken.Contains(point)) {
			taken.Add(point);
			_points.Add(point.transform.position);
			point = point.next;
		}
		
		for(int i = 1; i < _points.Count; i++) {
			float length = Vector3.Distance(_points[i - 1], _points[i]);
			_lengths.Add(length);
			_total += length;
		}
	}
	
	public static Vector3 ErmitInterpolation(float t) {
		if(_points.Count == 0) return Vector3.zero;
		if(_points.Count == 1 || _total <= 0) return _points[0];
		
		t = Mathf.Clamp01(t);
		float distance = t * _total;
		
		int segment = 0;
		while(segment < _lengths.Count - 1 && distance > _lengths[segment]) {
			distance -= _lengths[segment];
			segment++;
		}
		float u = _lengths[segment] > 0 ? Mathf.Clamp01(distance / _lengths[segment]) : 0;
		
		return Hermite(Tangent(segment), _points[segment], _points[segment + 1], Tangent(segment + 1), u);
	}
	
	private static Vector3 Tangent(int index) {
		Vector3 before = _points[index > 0 ? index - 1 : index];
		Vector3 after = _points[index < _points.Count - 1 ? index + 1 : index];
		return (after - before) * 0.5f;
	}
	
	private static Vector3 Hermite(Vector3 m0, Vector3 p0, Vector3 p1, Vector3 m1, float u) {
		float u2 = u * u;
		float u3 = u2 * u;
		float h00 = 2 * u3 - 3 * u2 + 1;
		float h10 = u3 - 2 * u2 + u;
		float h01 = -2 * u3 + 3 * u2;
		float h11 = u3 - u2;
		return p0 * h00 + m0 * h10 + p1 * h01 + m1 * h11;
	}
}
