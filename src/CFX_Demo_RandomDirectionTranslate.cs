/*
 * Moves the object every frame along a direction fixed at start: a normalized random vector masked
 * by axis, offset by baseDir, scaled by speed, and optionally pulled by gravity.
 */
using UnityEngine;

public class CFX_Demo_RandomDirectionTranslate : MonoBehaviour
{
	public Vector3 baseDir = Vector3.zero;
	public Vector3 axis = Vector3.forward;
	private Vector3 dir;
	public float speed = 30.0f;
	public bool gravity = false;
	private void Start() 
	{
		dir = new Vector3(
			Random.Range(0.0f, 360.0f), 
			Random.Range(0.0f, 360.0f), 
			Random.Range(0.0f, 360.0f)
		).normalized;
		// This is a component-wise multiply, so with the default axis of (0,0,1) only z survives.
		dir.Scale(axis);
		dir += baseDir;
	}
	private void Update() {
		transform.Translate(dir * speed * Time.deltaTime);
		if (gravity)	transform.Translate(Physics.gravity * Time.deltaTime);
	}

}
