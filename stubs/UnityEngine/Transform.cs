// Stand-in for Unity's Transform: the object's place in the hierarchy, with local position,
// rotation and scale, and the world values computed through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();
		internal Vector3 m_localPosition;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = new Vector3(1f, 1f, 1f);

		// Hierarchy

		// Setting the parent keeps the world position, rotation and scale.
		public Transform parent
		{
			get { return m_parent; }
			set
			{
				if ((object)value == (object)m_parent) return;
				for (Transform t = value; (object)t != null; t = t.m_parent)
				{
					if ((object)t == this)
					{
						Debug.LogError("Transform.parent: " + name + " can't be made a child of its own child");
						return;
					}
				}
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				SetParentRaw(value);
				position = pos;
				rotation = rot;
				Vector3 ps = (object)m_parent != null ? m_parent.lossyScale : new Vector3(1f, 1f, 1f);
				m_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				Engine.RefreshActive(m_go);
			}
		}

		// Links the parent without touching the local values.
		internal void SetParentRaw(Transform value)
		{
			if ((object)m_parent != null) m_parent.m_children.Remove(this);
			m_parent = value;
			if ((object)value != null) value.m_children.Add(this);
		}

		public int childCount { get { return m_children.Count; } }

		public int GetChildCount() { return m_children.Count; }

		public Transform GetChild(int index) { return m_children[index]; }

		// A copy, so that the caller may reparent children while going through them.
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		// A child by name, or a descendant by "a/b" path; inactive ones too.
		public Transform Find(string name)
		{
			if (name == null) return null;
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.m_children)
				{
					if (!c.m_destroyed && c.m_go.m_name == part)
					{
						next = c;
						break;
					}
				}
				if ((object)next == null) return null;
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public void DetachChildren()
		{
			foreach (Transform c in m_children.ToArray()) c.parent = null;
		}

		// Local values

		public Vector3 localPosition
		{
			get { return m_localPosition; }
			set { m_localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_localRotation; }
			set { m_localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_localScale; }
			set { m_localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_localRotation.eulerAngles; }
			set { m_localRotation = Quaternion.Euler(value); }
		}

		// World values

		public Vector3 position
		{
			get
			{
				if ((object)m_parent == null) return m_localPosition;
				return m_parent.TransformPoint(m_localPosition);
			}
			set
			{
				if ((object)m_parent == null) m_localPosition = value;
				else m_localPosition = m_parent.InverseTransformPoint(value);
			}
		}

		public Quaternion rotation
		{
			get
			{
				if ((object)m_parent == null) return m_localRotation;
				return m_parent.rotation * m_localRotation;
			}
			set
			{
				// An all-zero quaternion (new Quaternion()) counts as no rotation.
				if (value.x == 0f && value.y == 0f && value.z == 0f && value.w == 0f) value = Quaternion.identity;
				if ((object)m_parent == null) m_localRotation = value;
				else m_localRotation = Quaternion.Inverse(m_parent.rotation) * value;
			}
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		// The scales multiplied along the parents (rotation ignored).
		public Vector3 lossyScale
		{
			get
			{
				if ((object)m_parent == null) return m_localScale;
				return Vector3.Scale(m_parent.lossyScale, m_localScale);
			}
		}

		public Matrix4x4 localToWorldMatrix
		{
			get { return Matrix4x4.TRS(position, rotation, lossyScale); }
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			return this.position + rotation * Vector3.Scale(lossyScale, position);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(rotation) * (position - this.position);
			Vector3 s = lossyScale;
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}

		static float Div(float a, float b) { return b != 0f ? a / b : 0f; }

		// Moves along the object's own axes.
		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		// Turns about the object's own axes.
		public void Rotate(Vector3 eulerAngles)
		{
			m_localRotation = m_localRotation * Quaternion.Euler(eulerAngles);
		}

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 forward = worldPosition - position;
			if (forward.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(forward);
		}
	}
}
