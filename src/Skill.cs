/*
 * Bundles a string identifier with a float value as a small mutable value type.
 */
using UnityEngine;


public struct Skill{
	public string id;
	public float skill_value;
}
