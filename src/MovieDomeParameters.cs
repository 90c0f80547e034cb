/*
 * Inspector data for a cutscene building: its default owner, squad type, and starting and maximum
 * units.
 */
using UnityEngine;

public class MovieDomeParameters : MonoBehaviour {
	public SquadData.OwnerType defaultOwner;
	public SquadData.SquadType type;
	public float units = 0;
	public float max_units;
}
