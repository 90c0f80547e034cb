/*
 * The floating label over a dome (prefab Prefabs/DomeInfoPref). The dome sends it Connect with its
 * DomeData; from then on the label shows the dome's whole units, refreshed every frame. The label is
 * the inspector's _txt, or else the first UILabel under this object.
 */
using UnityEngine;

public class DomeInfoBS : MonoBehaviour {
	
	public UILabel _txt;
	
	private DomeData _dataobj;
	private int _shown = -1;
	
	public void Connect(DomeData data_) {
		_dataobj = data_;
		_shown = -1;
		UpdateData();
	}
	
	void Update() {
		UpdateData();
	}
	
	private void UpdateData() {
		if(_dataobj == null) return;
		
		if(_txt == null) {
			UILabel[] labels = GetComponentsInChildren<UILabel>();
			if(labels.Length == 0) return;
			_txt = labels[0];
		}
		
		int units = Mathf.FloorToInt(_dataobj.Units);
		if(units == _shown) return;
		_shown = units;
		_txt.text = "" + units;
	}
}
