/*
 * One node of a Trajectory, linked to its neighbours through next and prev. A point with no prev
 * is the start of its path and a point with no next is the finish, so code-built paths need only
 * the links.
 */
using UnityEngine;

public class TrajectoryPoint : MonoBehaviour {
	
	public TrajectoryPoint next;
	public TrajectoryPoint prev;
	
	public bool IsStartPoint() {
		return prev == null;
	}
	
	public bool IsFinishPoint() {
		return next == null;
	}
}
