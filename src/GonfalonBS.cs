/*
 * Turns this object every frame so that it faces the main camera's position.
 */
using UnityEngine;

public class GonfalonBS : MonoBehaviour {
	void Start () {
	    
	}
	
	void Update () {
	    transform.LookAt(Camera.mainCamera.transform.position);
	}
}
