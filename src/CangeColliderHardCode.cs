/*
 * At start, overwrites the capsule collider's height and radius with the inspector values.
 */
using UnityEngine;

public class CangeColliderHardCode : MonoBehaviour
{

	public float height;
	public float radius;
	void Start ()
	{
		CapsuleCollider c = (CapsuleCollider)gameObject.collider;
		c.height = height;
		c.radius = radius;
	}
}
