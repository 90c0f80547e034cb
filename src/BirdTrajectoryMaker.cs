/*
 * Builds two-point flight paths inside a frame marked by four corner objects: TL, TR, BL and BR.
 * GetMOBT creates a mover object under this transform and asks MakeTrajectory for a path in one of
 * the enabled directions. It returns the mover with the path parented beneath it. Each path is a
 * Trajectory object holding a start sphere and a finish sphere linked through prev and next, with
 * both ends placed at random offsets from the corners.
 */
using UnityEngine;
using System.Collections;

public class BirdTrajectoryMaker : MonoBehaviour
{
	
	public GameObject TL;
	public GameObject TR;
	public GameObject BL;
	public GameObject BR;
	
	/// <summary>
	/// Parent for new trajectory objects. The Get* builders read it, so GetMOBT sets it before
	/// calling MakeTrajectory.
	/// </summary>
	protected Transform parent_plane;
	
	public bool RightLeft = true;
	public bool LeftRight = true;
	public bool TopBottom = true;
	public bool BottomTop = true;
	
	public virtual MoveObjectByTrajectory GetMOBT ()
	{
		this.parent_plane = this.transform;
		GameObject plane = new GameObject ();
		plane.name = "MOBT";
		plane.transform.parent = this.transform;
		MoveObjectByTrajectory mobt = plane.AddComponent<MoveObjectByTrajectory> ();	
		mobt.trajectory = MakeTrajectory ();
		mobt.trajectory.Init ();
		mobt.look_at_object = mobt.trajectory.GetStartPoint ().transform;
		// With the path under the mover, destroying the mover also destroys its path and point
		// spheres.
		mobt.trajectory.transform.parent = mobt.transform;
		return mobt;
	}
	
	/// <summary>
	/// Collects the codes of the enabled directions (0 left-right, 1 right-left, 2 top-bottom, 3
	/// bottom-top) and picks one uniformly. For example, with only RightLeft and TopBottom on, the
	/// list is [1, 2] and each has an even chance. At least one flag must be true, because an empty
	/// list leaves nothing to index.
	/// </summary>
	public Trajectory MakeTrajectory ()
	{
		ArrayList directions = new ArrayList ();
		if (this.LeftRight)
			directions.Add (0);
		if (this.RightLeft)
			directions.Add (1);
		if (this.TopBottom)
			directions.Add (2);
		if (this.BottomTop)
			directions.Add (3);
		int direction = Random.Range (0, directions.Count);
		direction = (int)directions [direction];
		switch (direction) {
		case 0:
			return GetLeftRight ();
		case 1:
			return GetRightLeft ();
		case 2:
			return GetTopBottom ();
		case 3:
			return GetBottomTop ();
		default:
			return GetLeftRight ();
		}
	}
	
	protected virtual Trajectory GetLeftRight ()
	{
		GameObject map_trajectory = new GameObject ();
		map_trajectory.name = "Trajectory";
		map_trajectory.transform.localPosition = new Vector3 ();
		map_trajectory.transform.parent = this.parent_plane;
		Transform trajectory_transform = map_trajectory.transform;
		Trajectory trajectory = trajectory_transform.gameObject.AddComponent<Trajectory> ();
		
		
		
		float dist = Vector3.Distance (this.TL.transform.position, this.TR.transform.position);
		// Both ends shift back along z by independent random fractions of the top edge length TL
		// to TR. For example, an edge of 8 with rolls of 0.25 and 0.5 puts the start 2 behind TL
		// and the finish 4 behind TR.
		TrajectoryPoint start = GetPoint (this.TL.transform.position - new Vector3 (0, 0, Random.value * dist), trajectory_transform);
		
		TrajectoryPoint fin = GetPoint (this.TR.transform.position - new Vector3 (0, 0, Random.value * dist), trajectory_transform);
		// The start and finish are linked both ways, and the chain ends at fin.
		start.next = fin;
		fin.prev = start;
		fin.next = null;
		return trajectory;
	}
	
	protected virtual Trajectory GetRightLeft ()
	{
		GameObject map_trajectory = new GameObject ();
		map_trajectory.name = "Trajectory";
		map_trajectory.transform.localPosition = new Vector3 ();
		map_trajectory.transform.parent = this.parent_plane;
		Transform trajectory_transform = map_trajectory.transform;
		Trajectory trajectory = trajectory_transform.gameObject.AddComponent<Trajectory> ();
		float dist = Vector3.Distance (this.TL.transform.position, this.TR.transform.position);
		// Same z offsets as GetLeftRight, with the ends swapped so the start lies near TR.
		TrajectoryPoint start = GetPoint (this.TR.transform.position - new Vector3 (0, 0, Random.value * dist), trajectory_transform);
		TrajectoryPoint fin = GetPoint (this.TL.transform.position - new Vector3 (0, 0, Random.value * dist), trajectory_transform);
		start.next = fin;
		fin.prev = start;
		fin.next = null;
		return trajectory;
	}
	
	protected virtual Trajectory GetTopBottom ()
	{
		GameObject map_trajectory = new GameObject ();
		map_trajectory.name = "Trajectory";
		map_trajectory.transform.localPosition = new Vector3 ();
		map_trajectory.transform.parent = this.parent_plane;
		Transform trajectory_transform = map_trajectory.transform;
		Trajectory trajectory = trajectory_transform.gameObject.AddComponent<Trajectory> ();
		float dist = Vector3.Distance (this.TL.transform.position, this.BL.transform.position);
		// Both ends shift along +x by random fractions of the left edge length TL to BL: the start
		// from TL, the finish from BL.
		TrajectoryPoint start = GetPoint (this.TL.transform.position + new Vector3 (Random.value * dist, 0, 0), trajectory_transform);
		TrajectoryPoint fin = GetPoint (this.BL.transform.position + new Vector3 (Random.value * dist, 0, 0), trajectory_transform);
		
		start.next = fin;
		fin.prev = start;
		fin.next = null;
		return trajectory;
	}

	protected virtual Trajectory GetBottomTop ()
	{
		GameObject map_trajectory = new GameObject ();
		map_trajectory.name = "Trajectory";
		map_trajectory.transform.localPosition = new Vector3 ();
		map_trajectory.transform.parent = this.parent_plane;
		Transform trajectory_transform = map_trajectory.transform;
		Trajectory trajectory = trajectory_transform.gameObject.AddComponent<Trajectory> ();
		float dist = Vector3.Distance (this.TL.transform.position, this.BL.transform.position);
		// Mirror of GetTopBottom: starts near BL and finishes near TL.
		TrajectoryPoint start = GetPoint (this.BL.transform.position + new Vector3 (Random.value * dist, 0, 0), trajectory_transform);
		TrajectoryPoint fin = GetPoint (this.TL.transform.position + new Vector3 (Random.value * dist, 0, 0), trajectory_transform);
		start.next = fin;
		fin.prev = start;
		fin.next = null;
		return trajectory;
	}
	
	/// <summary>
	/// Creates a unit sphere marker carrying a TrajectoryPoint and uses the given vector as its
	/// local position under parent. Callers pass corner world positions plus offsets.
	/// </summary>
	protected TrajectoryPoint GetPoint (Vector3 localPos, Transform parent)
	{
		GameObject go = GameObject.CreatePrimitive (PrimitiveType.Sphere);
		go.transform.parent = parent;
		go.transform.localPosition = localPos;
		go.transform.localScale = new Vector3 (1, 1, 1);
		go.name = "Point";
		return go.AddComponent<TrajectoryPoint> ();
	}
	
}
