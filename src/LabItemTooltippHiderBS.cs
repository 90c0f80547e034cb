/*
 * Empty click handler for an object that blocks mouse clicks.
 */
using UnityEngine;

public class LabItemTooltippHiderBS : MonoBehaviour
{
	void OnMouseDown() {
		
	}
}
