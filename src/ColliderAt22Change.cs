/*
 * At start, sets the object's capsule collider height to 3.5 and leaves its radius unchanged.
 */
using UnityEngine;

public class ColliderAt22Change : MonoBehaviour {

	void Start ()
	{
		CapsuleCollider c = (CapsuleCollider)gameObject.collider;
		c.height = 3.5f;
	}
}
