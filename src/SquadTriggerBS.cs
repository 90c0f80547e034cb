/*
 * Relays each trigger contact up the hierarchy as OnTriggerCollision, passing the other
 * GameObject.
 */
using UnityEngine;

public class SquadTriggerBS : MonoBehaviour 
{
	void OnTriggerEnter(Collider c)
	{
		gameObject.SendMessageUpwards("OnTriggerCollision", c.gameObject);
	}
}
