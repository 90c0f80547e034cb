// Stand-in for Unity's Rect, Bounds, Ray, RaycastHit and Physics.
// Physics is plain: there is no collision world, so every cast hits nothing.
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

		public Collider collider { get { return m_collider; } }
		public Transform transform { get { return m_collider != null ? m_collider.transform : null; } }
		public Vector3 point { get { return m_point; } set { m_point = value; } }
		public Vector3 normal { get { return m_normal; } set { m_normal = value; } }
		public float distance { get { return m_distance; } set { m_distance = value; } }
	}

	public static class Physics
	{
		static Vector3 m_gravity = new Vector3(0f, -9.81f, 0f);

		public static Vector3 gravity { get { return m_gravity; } set { m_gravity = value; } }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { return new RaycastHit[0]; }
	}
}
