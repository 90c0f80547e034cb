/*
 * Moves squads' units into and out of a spot at this object, frame by frame. WalkIn and WalkOut
 * queue squads in two lists that Update scans every frame. Walking in slides units toward this
 * position plus depth, then sends AllUnitsIn. Walking out resets and hides the units, then
 * reactivates them in order as earlier ones move clear.
 */
using UnityEngine;
using System.Collections;

public class WalkInOutBS : MonoBehaviour {
	
	//параметры сценария
	public bool kill_when_in_place = true;
	public bool push_in_storage = true;
	
	public Vector3 depth = new Vector3(0, -3, 0);
	
	ArrayList walk_in_squads = new ArrayList();
	void Update(){
		if(walk_in_squads == null)
			walk_in_squads = new ArrayList();
		for(int i = 0; i < walk_in_squads.Count; i++)
			WalkInOnMoment((SquadBS)walk_in_squads[i]);
		
		if(walk_out_squads == null)
			walk_out_squads = new ArrayList();
		for(int i = 0; i < walk_out_squads.Count; i++)
			WalkOutOnMoment((SquadBS)walk_out_squads[i]);
	}
	void WalkInOnMoment(SquadBS squad){
		ArrayList units = squad.GetUnitList();
		// Null entries count as done, so destroyed units never stall completion.
		int total = units.Count; int done = 0;
		squad.SetMoveAble(false);
		foreach(GameObject go in units){
            if (go == null) { done++; continue; }
			UnitBS unit_info = go.GetComponent<UnitBS>();
			// The step is 0.3 per frame regardless of frame time, so a unit 3 away arrives in
			// about ten frames.
			unit_info.transform.position = Vector3.MoveTowards(unit_info.transform.position, (transform.position+depth), 0.3F);


			if(Vector3.Distance(unit_info.transform.position, (transform.position+depth)) < 0.02F)
            {
            
                done++;
				if(push_in_storage) unit_info.Push();
                
			}
        }
		if(done == total){
			walk_in_squads.Remove(squad);
			SendMessage("AllUnitsIn", squad);
			if(kill_when_in_place)
				Destroy(squad);
		}
	}
	
	public void WalkIn(SquadBS squad){

		squad.HideTFObject();
		walk_in_squads.Add(squad);
	}
	
	
	
	ArrayList walk_out_squads = new ArrayList();
	void WalkOutOnMoment(SquadBS squad){
		ArrayList units = squad.GetUnitList();
		int total = units.Count; int done = 0;
		squad.SetMoveAble(true);
		squad.walking_in = false;
		bool move = true;
		
		foreach(GameObject go in units){
            if (go == null) { done++; continue; }
			UnitBS unit_info = go.GetComponent<UnitBS>();
			// Once a unit is within 2, move stays false and later units wait: distances 3, 1.5, 4
			// activate only the first, leaving done at 1.
			if(Vector3.Distance(unit_info.transform.position, transform.position) > 2.0F &&  move  == true){
				done++;
				move = true;
				Util.ActivateObject(unit_info.gameObject);
			} else {
				move = false;
			}
		}
		if(done == total)
			walk_out_squads.Remove(squad);
	}
	
	//выход юнитов на предварительно заданное место в сцене
	public void WalkOut(SquadBS squad){
		walk_out_squads.Add(squad);
		
		

		ArrayList units = squad.GetUnitList();
		foreach(GameObject go in units){
			if (go == null) continue;
			UnitBS unit_info = go.GetComponent<UnitBS>();
			unit_info.transform.localPosition = unit_info.defaultPosition;
			unit_info.StartRunAnimation();
			Util.DeactivateObject(go);
		}
	}
}
