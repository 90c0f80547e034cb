// Stand-in for Unity's Object: the base of everything the engine keeps. A destroyed object
// compares equal to null; Destroy, Instantiate and the scene-wide look-ups live here.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;

		internal string m_name = "";
		internal bool m_destroyed;
		readonly int m_id = ++s_nextId;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value ?? ""; }
		}

		public int GetInstanceID() { return m_id; }

		public override string ToString()
		{
			if (m_destroyed) return "null";
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other) { return ReferenceEquals(this, other); }

		public override int GetHashCode() { return m_id; }

		static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		// Takes effect at the end of the frame (the next Step's end when called between steps).
		public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0f); }

		public static void Destroy(Object obj, float t) { Engine.QueueDestroy(obj, t); }

		public static void DestroyObject(Object obj) { Engine.QueueDestroy(obj, 0f); }

		public static void DestroyObject(Object obj, float t) { Engine.QueueDestroy(obj, t); }

		// The object (or a component's object) survives Application.LoadLevel.
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component) go = ((Component)target).gameObject;
			if ((object)go != null) go.m_dontDestroy = true;
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Clone(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, true, position, rotation);
		}

		// The first GameObject, or component of an active object, of that type.
		public static Object FindObjectOfType(Type type)
		{
			Object[] all = Find(type, true);
			return all.Length > 0 ? all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return Find(type, false);
		}

		static Object[] Find(Type type, bool first)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.Objects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
					if (first) break;
					continue;
				}
				foreach (Component c in go.m_components)
				{
					if (c.m_destroyed || !type.IsInstanceOfType(c)) continue;
					found.Add(c);
					if (first) break;
				}
				if (first && found.Count > 0) break;
			}
			return found.ToArray();
		}
	}
}
