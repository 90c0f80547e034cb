/*
 * Places UI elements over world objects by converting a world position to a screen point through
 * the main camera, then into _cam's world space, and reparenting the element under this holder.
 * ConnectDome keeps dome info panels so that TweenToAppear can fade them in later. MoveSquadNumber
 * gives each squad tooltip one random z offset that it keeps across moves. Start publishes the
 * single instance and ResetDomeHolder clears it, so GetInstance returns null before Start and
 * after a reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class DomeInfoHolder : MonoBehaviour {
	private static DomeInfoHolder _instance;
	public Camera _cam;

	private ArrayList domes_info = new ArrayList();
	private Dictionary<SquadTooltippBS, int> number_depths = new Dictionary<SquadTooltippBS, int>();

	// Use this for initialization
	void Start () {
		_instance = this;
	}

	public static void ResetDomeHolder() {
		_instance = null;
	}

	public void ConnectDome(DomeBehaviourScript dbs, DomeInfoBS dome_info) {
		Vector3 vector = Camera.main.WorldToScreenPoint(dbs.textHolder.transform.position);
		vector = _cam.ScreenToWorldPoint(vector);

		dome_info.transform.parent = this.transform;
		// Height offsets in _cam space: 53 for AIR squads, 43 for MELEE squads and 50 for every
		// other type.
		float add_h = dbs.Type == SquadData.SquadType.AIR ? 53 : dbs.Type == SquadData.SquadType.MELEE ? 43 : 50;
		float add_z = 300;
		dome_info.transform.position = (vector + new Vector3(0, add_h, 0));
		vector = dome_info.transform.localPosition;
		// z is set in local space after the world position is placed, so the panel sits at local
		// depth 300 whatever _cam's depth is.
		vector.z = add_z;
		dome_info.transform.localPosition = vector;

		domes_info.Add(dome_info);
	}

	public void NumberConnect(SquadTooltippBS bs) {
		Vector3 vector = Camera.main.WorldToScreenPoint(bs.transform.position);
		vector = _cam.ScreenToWorldPoint(vector);
		
		bs.transform.parent = this.transform;
		bs.transform.position = vector;
	}

	public void TweenToAppear(float time) {
		foreach(DomeInfoBS info in domes_info) {
			TweenObj(info.gameObject, time);
		}
	}

	private void TweenObj(GameObject gmo, float time) {
		foreach(Transform child in gmo.transform) {
			child.gameObject.active = true;
			UIWidget wid = child.GetComponent<UIWidget>();
			// Direct children that have a widget fade from alpha 0 to opaque white. For a child
			// without a widget, its own children are faded instead, so the search goes only two
			// levels deep.
			if(wid != null) {
				wid.alpha = 0;
				TweenColor.Begin(wid.gameObject, time, new Color(1, 1, 1, 1));
			}else{
				foreach(Transform child2 in child) {
					UIWidget widg = child2.GetComponent<UIWidget>();
					if(widg != null) {
						widg.alpha = 0;
						TweenColor.Begin(widg.gameObject, time, new Color(1, 1, 1, 1));
					}
				}
			}
		}
	}

	public void MoveSquadNumber(SquadTooltippBS bs, Vector3 position) {
		Vector3 vector = Camera.main.WorldToScreenPoint(position);
		vector = _cam.ScreenToWorldPoint(vector);
		
		bs.transform.parent = this.transform;

		if(!number_depths.ContainsKey(bs))
			number_depths.Add(bs, Random.Range(100, 250)); 

		bs.transform.position = (vector + new Vector3(0, 0, number_depths[bs]));
	}

	public static DomeInfoHolder GetInstance() {
		return _instance;
	}
}
