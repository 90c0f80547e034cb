/*
 * Destroys any object named SquadBS.COLLIDER_NAME or "UnitPref(Clone)" when it touches this
 * object, whether through a trigger or a physical collision.
 */
using UnityEngine;

public class CollisionDestroyer : MonoBehaviour
{

void OnTriggerEnter (Collider c)
	{
		if (c.gameObject.name == SquadBS.COLLIDER_NAME || c.gameObject.name == "UnitPref(Clone)") {
				Destroy (c.gameObject);
		}
}

void OnCollisionEnter (Collision c)
	{
		if (c.gameObject.name == SquadBS.COLLIDER_NAME || c.gameObject.name == "UnitPref(Clone)") {
				Destroy (c.gameObject);
		}
}
}
