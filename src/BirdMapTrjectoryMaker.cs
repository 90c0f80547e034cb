/*
 * Variant of BirdTrajectoryMaker whose horizontal paths run between the left edge (TL to BL) and
 * the right edge (TR to BR) of the corner frame. Each endpoint drops a random distance along y
 * below its top corner. GetMOBT builds the mover the same way the base does. The top-to-bottom and
 * bottom-to-top paths are inherited unchanged.
 */
using UnityEngine;

public class BirdMapTrjectoryMaker : BirdTrajectoryMaker
{

	public override MoveObjectByTrajectory GetMOBT ()
	{
		this.parent_plane = this.transform;
		GameObject plane = new GameObject ();
		plane.name = "MOBT";
		plane.transform.parent = this.transform;
		MoveObjectByTrajectory mobt = plane.AddComponent<MoveObjectByTrajectory> ();	
		mobt.trajectory = MakeTrajectory ();
		mobt.trajectory.Init ();
		mobt.look_at_object = mobt.trajectory.GetStartPoint ().transform;
		mobt.trajectory.transform.parent = mobt.transform;
		return mobt;
	}

	protected override Trajectory GetLeftRight ()
	{
		GameObject map_trajectory = new GameObject ();
		map_trajectory.name = "Trajectory";
		map_trajectory.transform.localPosition = new Vector3 ();
		map_trajectory.transform.parent = this.parent_plane;
		Transform trajectory_transform = map_trajectory.transform;
		Trajectory trajectory = trajectory_transform.gameObject.AddComponent<Trajectory> ();
		float dist = Vector3.Distance (this.TL.transform.position, this.BL.transform.position);
		// Random.value * 100 * dist / 100 equals Random.value * dist, so the start lands anywhere
		// from TL down to the full left-edge length below it. For example, TL at y 10, BL at y 0
		// and a roll of 0.3 give y 7. The right end rolls separately, so paths can slope.
		TrajectoryPoint start = GetPoint (this.TL.transform.position - new Vector3 (0, Random.value * 100 * dist / 100, 0), trajectory_transform);
		dist = Vector3.Distance (this.TR.transform.position, this.BR.transform.position);
		TrajectoryPoint fin = GetPoint (this.TR.transform.position - new Vector3 (0, Random.value * 100 * dist / 100, 0), trajectory_transform);
		start.next = fin;
		fin.prev = start;
		fin.next = null;
		return trajectory;
	}

	protected override Trajectory GetRightLeft ()
	{
		GameObject map_trajectory = new GameObject ();
		map_trajectory.name = "Trajectory";
		map_trajectory.transform.localPosition = new Vector3 ();
		// Parents to this.transform, which GetMOBT has already assigned to parent_plane, so the
		// result matches the left-to-right case.
		map_trajectory.transform.parent = this.transform;
		Transform trajectory_transform = map_trajectory.transform;
		Trajectory trajectory = trajectory_transform.gameObject.AddComponent<Trajectory> ();
		
		float dist = Vector3.Distance (this.TR.transform.position, this.BR.transform.position);
		TrajectoryPoint start = GetPoint (this.TR.transform.position - new Vector3 (0, Random.value * 100 * dist / 100, 0), trajectory_transform);
		dist = Vector3.Distance (this.TL.transform.position, this.BL.transform.position);
		TrajectoryPoint fin = GetPoint (this.TL.transform.position - new Vector3 (0, Random.value * 100 * dist / 100, 0), trajectory_transform);
		start.next = fin;
		fin.prev = start;
		fin.next = null;
		return trajectory;
	}
}
