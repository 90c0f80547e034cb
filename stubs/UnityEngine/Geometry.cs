// Stand-in for Unity's Rect, Bounds, Ray, RaycastHit and Physics.
// Physics is plain: casts and contacts answer from the boxes of the enabled colliders of active
// objects (Collider.bounds); a Rigidbody that is not kinematic moves by its velocity, which
// gravity changes where useGravity is set; no forces and no collision response.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float left, float top, float width, float height)
		{
			x = left; y = top; this.width = width; this.height = height;
		}

		public float xMin { get { return x; } set { float max = xMax; x = value; width = max - x; } }
		public float yMin { get { return y; } set { float max = yMax; y = value; height = max - y; } }
		public float xMax { get { return x + width; } set { width = value - x; } }
		public float yMax { get { return y + height; } set { height = value - y; } }
		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}
		public bool Contains(Vector3 point) { return Contains(new Vector2(point.x, point.y)); }

		public static bool operator ==(Rect a, Rect b)
		{
			return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
		}
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }

		public override bool Equals(object other) { return other is Rect && this == (Rect)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}

	public struct Bounds
	{
		Vector3 m_center;
		Vector3 m_extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_center = center;
			m_extents = size * 0.5f;
		}

		public Vector3 center { get { return m_center; } set { m_center = value; } }
		public Vector3 size { get { return m_extents * 2f; } set { m_extents = value * 0.5f; } }
		public Vector3 extents { get { return m_extents; } set { m_extents = value; } }
		public Vector3 min { get { return m_center - m_extents; } }
		public Vector3 max { get { return m_center + m_extents; } }

		public bool Contains(Vector3 point)
		{
			Vector3 a = min, b = max;
			return point.x >= a.x && point.x <= b.x && point.y >= a.y && point.y <= b.y && point.z >= a.z && point.z <= b.z;
		}

		public bool Intersects(Bounds other)
		{
			Vector3 a = min, b = max, c = other.min, d = other.max;
			return a.x <= d.x && c.x <= b.x && a.y <= d.y && c.y <= b.y && a.z <= d.z && c.z <= b.z;
		}

		// Where a ray from outside the box enters it, as a distance along the normalized direction.
		internal bool IntersectRay(Vector3 origin, Vector3 direction, float maxDistance, out float distance)
		{
			float near = 0f, far = maxDistance;
			float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
			float[] a = { min.x, min.y, min.z }, b = { max.x, max.y, max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-7f)
				{
					if (o[i] < a[i] || o[i] > b[i]) { distance = 0f; return false; }
					continue;
				}
				float t1 = (a[i] - o[i]) / d[i], t2 = (b[i] - o[i]) / d[i];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			distance = near;
			return near <= far;
		}

		public override string ToString()
		{
			return "Center: " + m_center + ", Extents: " + m_extents;
		}
	}

	public struct Ray
	{
		Vector3 m_origin;
		Vector3 m_direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_origin = origin;
			m_direction = direction.normalized;
		}

		public Vector3 origin { get { return m_origin; } set { m_origin = value; } }
		public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }

		public Vector3 GetPoint(float distance) { return m_origin + m_direction * distance; }

		public override string ToString() { return "Origin: " + m_origin + ", Dir: " + m_direction; }
	}

	public struct RaycastHit
	{
		Collider m_collider;
		Vector3 m_point;
		Vector3 m_normal;
		float m_distance;

		internal RaycastHit(Collider collider, Vector3 point, float distance)
		{
			m_collider = collider;
			m_point = point;
			// The normal stays Vector3.zero for every hit in this stub, unlike Unity, which gives
			// the normal of the surface that was hit.
			m_normal = Vector3.zero;
			m_distance = distance;
		}

		public Collider collider { get { return m_collider; } }
		/// <summary>
		/// This stub always gives the collider's own transform, unlike Unity, which gives the
		/// transform of the hit collider's Rigidbody where it has one and the collider's transform
		/// otherwise.
		/// </summary>
		public Transform transform { get { return m_collider != null ? m_collider.transform : null; } }
		public Vector3 point { get { return m_point; } set { m_point = value; } }
		public Vector3 normal { get { return m_normal; } set { m_normal = value; } }
		public float distance { get { return m_distance; } set { m_distance = value; } }
	}

	public static class Physics
	{
		static Vector3 m_gravity = new Vector3(0f, -9.81f, 0f);
		static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

		public static Vector3 gravity { get { return m_gravity; } set { m_gravity = value; } }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Nearest(ray.origin, ray.direction, float.PositiveInfinity, out hitInfo);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
		{
			Vector3 line = end - start;
			return Nearest(start, line.normalized, line.magnitude, out hitInfo);
		}

		/// <summary>
		/// Results come sorted nearest first in this stub, unlike Unity, whose RaycastAll gives its
		/// hits in no set order.
		/// </summary>
		public static RaycastHit[] RaycastAll(Ray ray) { return Cast(ray.origin, ray.direction, float.PositiveInfinity).ToArray(); }

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { return RaycastAll(new Ray(origin, direction)); }

		// The enabled colliders of active objects.
		static List<Collider> Colliders()
		{
			List<Collider> list = new List<Collider>();
			foreach (GameObject go in Engine.Objects())
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_components)
				{
					Collider col = c as Collider;
					if ((object)col != null && !col.m_destroyed && col.enabled) list.Add(col);
				}
			}
			return list;
		}

		// Every collider that the ray enters within maxDistance, nearest first; as in Unity, one
		// that the ray starts inside is not hit.
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider col in Colliders())
			{
				Bounds box = col.bounds;
				float distance;
				if (box.Contains(origin) || !box.IntersectRay(origin, direction, maxDistance, out distance)) continue;
				hits.Add(new RaycastHit(col, origin + direction * distance, distance));
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		static bool Nearest(Vector3 origin, Vector3 direction, float maxDistance, out RaycastHit hitInfo)
		{
			List<RaycastHit> hits = Cast(origin, direction, maxDistance);
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		// Run by each frame step before the contacts: each body that is not kinematic moves by its
		// velocity, gravity added first where useGravity is set.
		internal static void Move()
		{
			foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				if (body.isKinematic) continue;
				if (body.useGravity) body.velocity += gravity * Time.deltaTime;
				body.transform.position += body.velocity * Time.deltaTime;
			}
		}

		// Run by each frame step: a pair whose boxes begin to overlap gets OnTriggerEnter where one
		// is a trigger and OnCollisionEnter where neither is, if one of the two has a Rigidbody.
		internal static void Contacts()
		{
			List<Collider> all = Colliders();
			List<Bounds> boxes = all.ConvertAll(c => c.bounds);
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			List<(Collider, Collider)> begun = new List<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if ((object)a.gameObject == b.gameObject || !boxes[i].Intersects(boxes[j])) continue;
					Rigidbody ra = Body(a.transform), rb = Body(b.transform);
					if (((object)ra == null && (object)rb == null) || (object)ra == rb) continue;
					touching.Add((a, b));
					if (!s_touching.Contains((a, b))) begun.Add((a, b));
				}
			}
			s_touching = touching;
			// Only Enter messages are ever sent here; unlike Unity, no OnTriggerStay,
			// OnTriggerExit, OnCollisionStay or OnCollisionExit follows while a pair keeps
			// touching or once it stops.
			foreach ((Collider a, Collider b) in begun)
			{
				if (a.isTrigger || b.isTrigger)
				{
					Engine.Send(new[] { a.gameObject }, "OnTriggerEnter", true, b, false);
					Engine.Send(new[] { b.gameObject }, "OnTriggerEnter", true, a, false);
				}
				else
				{
					Engine.Send(new[] { a.gameObject }, "OnCollisionEnter", true, new Collision(b.gameObject), false);
					Engine.Send(new[] { b.gameObject }, "OnCollisionEnter", true, new Collision(a.gameObject), false);
				}
			}
		}

		// Run by each frame step: a press of the left button is OnMouseDown to the object of the
		// nearest collider under the mouse.
		internal static void MouseDown()
		{
			RaycastHit hit;
			Camera cam = Camera.main;
			// Only OnMouseDown is sent, unlike Unity, which also sends OnMouseUp, OnMouseDrag,
			// OnMouseEnter, OnMouseOver and OnMouseExit.
			if (Input.GetMouseButtonDown(0) && cam != null && Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit))
				Engine.Send(new[] { hit.collider.gameObject }, "OnMouseDown", false, null, false);
		}

		static Rigidbody Body(Transform t)
		{
			for (; (object)t != null; t = t.m_parent)
			{
				Rigidbody body = t.m_go.GetComponent<Rigidbody>();
				if (body != null) return body;
			}
			return null;
		}

		internal static void Clear() { s_touching.Clear(); }
	}
}
