// Stand-in for Unity's physics components: Collider, BoxCollider, SphereCollider, CapsuleCollider,
// Rigidbody, Collision and PrimitiveType. They keep what the code sets; Physics answers from the
// colliders' boxes, and nothing is simulated.
namespace UnityEngine
{
	public enum PrimitiveType
	{
		Sphere = 0,
		Capsule = 1,
		Cylinder = 2,
		Cube = 3,
		Plane = 4
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// A box around the object's position; the shapes below give its size.
		public Bounds bounds { get { return new Bounds(transform.position + LocalCenter(), Vector3.Scale(LocalSize(), transform.lossyScale)); } }

		internal virtual Vector3 LocalCenter() { return Vector3.zero; }
		internal virtual Vector3 LocalSize() { return Vector3.zero; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override Vector3 LocalCenter() { return center; }
		internal override Vector3 LocalSize() { return size; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal override Vector3 LocalCenter() { return center; }
		internal override Vector3 LocalSize() { return Vector3.one * (radius * 2f); }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;

		internal override Vector3 LocalCenter() { return center; }
		internal override Vector3 LocalSize() { return new Vector3(radius * 2f, Mathf.Max(height, radius * 2f), radius * 2f); }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
	}

	// What OnCollisionEnter receives: the frame step builds one for the other object.
	public class Collision
	{
		public Collision(GameObject other)
		{
			gameObject = other;
		}

		public GameObject gameObject { get; private set; }
		public Collider collider { get { return gameObject != null ? gameObject.collider : null; } }
		public Transform transform { get { return gameObject != null ? gameObject.transform : null; } }
	}
}
