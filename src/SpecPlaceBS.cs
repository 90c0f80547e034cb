/*
 * A trigger zone: when a squad collider enters, it builds a fresh SpecPlaceData of the configured
 * type and applies it to that squad.
 */
using UnityEngine;

public class SpecPlaceBS : MonoBehaviour {
	public SpecPlaceData.SpecPlaceType _type = SpecPlaceData.SpecPlaceType.DAMAGE;
	SpecPlaceData _dataobj;
	// Called when another collider hits
	void OnTriggerEnter (Collider c) {
		// Colliders are matched by object name only, and anything with another name is ignored.
		if(c.gameObject.name == SquadBS.COLLIDER_NAME) {
			SquadBS squad = c.gameObject.GetComponent<SquadBS>();
			_dataobj = new SpecPlaceData();
			_dataobj.Type = _type;
			squad.ApplySpecPlace(_dataobj);
		}
	}	
}
