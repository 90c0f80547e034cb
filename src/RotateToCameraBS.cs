/*
 * A component whose Start and Update hooks are both empty, so it does nothing.
 */
using UnityEngine;

public class RotateToCameraBS : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	    
	}
}
