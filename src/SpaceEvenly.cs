/*
 * Lays the children of its object out in one column, spacing apart, in their order under the
 * object and starting from where the first child is. It runs once, at Start, after the children
 * have been added.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpaceEvenly : MonoBehaviour
{
	public float spacing = 100f;

	void Start()
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform)
		{
			children.Add(child);
		}
		if (children.Count == 0)
		{
			return;
		}
		Vector3 first = children[0].localPosition;
		for (int i = 1; i < children.Count; i++)
		{
			children[i].localPosition = new Vector3(first.x, first.y - spacing * i, first.z);
		}
	}
}
