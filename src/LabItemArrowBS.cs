/*
 * Component whose Start, Update and SetColor methods all have empty bodies, so calling SetColor
 * changes nothing.
 */
using UnityEngine;

public class LabItemArrowBS : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
	}

    public void SetColor(Color data_) {
    }
}
