// Stand-in for Unity's GameObject: a name, tag, layer, active state and a list of components
// (a Transform always first). Adding a component or activating the object runs its life cycle.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a name, tag, layer, active flag and a component list whose first entry is its
	/// Transform, and hands life cycle, messages and look-ups to Engine; unlike Unity, it checks no
	/// tag or layer against the project's settings.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		// Whether the components were last told the object is active in the hierarchy.
		internal bool m_activeCached;
		internal bool m_dontDestroy;
		// A prefab handed to Resources.Put: kept out of the scene, as an asset.
		internal bool m_isPrefab;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		// A shell is built without life cycle calls (Instantiate activates it when it is complete).
		internal GameObject(string name, bool live)
		{
			m_name = name ?? "";
			m_transform = new Transform();
			m_transform.m_go = this;
			m_components.Add(m_transform);
			m_activeCached = live;
			Engine.Register(this);
		}

		public GameObject gameObject { get { return this; } }

		public Transform transform { get { return m_transform; } }

		public string tag
		{
			get { return m_tag; }
			// Any text is kept as the tag, where Unity raises an error for a tag not defined in
			// the project.
			set { m_tag = value ?? "Untagged"; }
		}

		/// <summary>
		/// Any int is kept, where Unity only accepts layers 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public bool isStatic { get; set; }

		// Unity 3.5: the object's own flag.
		public bool active
		{
			get { return m_activeSelf; }
			set { SetActive(value); }
		}

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (GameObject go = this; (object)go != null; )
				{
					if (go.m_destroyed || !go.m_activeSelf || go.m_isPrefab) return false;
					Transform p = go.m_transform.m_parent;
					go = (object)p != null ? p.m_go : null;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			m_activeSelf = value;
			Engine.RefreshActive(this);
		}

		public void SetActiveRecursively(bool state)
		{
			SetFlagRecursively(m_transform, state);
			Engine.RefreshActive(this);
		}

		static void SetFlagRecursively(Transform t, bool state)
		{
			t.m_go.m_activeSelf = state;
			foreach (Transform c in t.m_children) SetFlagRecursively(c, state);
		}

		// Components

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(string className)
		{
			Type type = Engine.FindComponentType(className);
			if (type == null)
			{
				Debug.LogError("AddComponent: no component type named '" + className + "'");
				return null;
			}
			return AddComponent(type);
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return m_transform;
			foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				RequireComponent rc = (RequireComponent)a;
				// Only m_Type0 is added here, while Unity adds every type a RequireComponent
				// names.
				if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_go = this;
			m_components.Add(c);
			if (m_activeCached) Engine.ActivateComponent(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			Type t = Engine.FindComponentType(type);
			return t != null ? GetComponent(t) : null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_components)
				if (!c.m_destroyed && c is T) list.Add((T)(object)c);
			return list.ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in m_components)
				if (!c.m_destroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list.ToArray();
		}

		// Depth first, this object included; inactive objects only when asked.
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			CollectInChildren(m_transform, includeInactive, list);
			return list.ToArray();
		}

		static void CollectInChildren<T>(Transform t, bool includeInactive, List<T> list)
		{
			GameObject go = t.m_go;
			if (go.m_destroyed || (!includeInactive && !go.activeInHierarchy)) return;
			foreach (Component c in go.m_components)
				if (!c.m_destroyed && c is T) list.Add((T)(object)c);
			foreach (Transform child in t.m_children.ToArray()) CollectInChildren(child, includeInactive, list);
		}

		// Shortcuts: the first component of that type, or null.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		// Messages

		public void SendMessage(string methodName) { Engine.Send(new[] { this }, methodName, false, null); }

		public void SendMessage(string methodName, object value) { Engine.Send(new[] { this }, methodName, true, value); }

		public void SendMessageUpwards(string methodName) { Engine.Send(Upwards(), methodName, false, null); }

		public void SendMessageUpwards(string methodName, object value) { Engine.Send(Upwards(), methodName, true, value); }

		public void BroadcastMessage(string methodName) { Engine.Send(Downwards(), methodName, false, null); }

		public void BroadcastMessage(string methodName, object parameter) { Engine.Send(Downwards(), methodName, true, parameter); }

		List<GameObject> Upwards()
		{
			List<GameObject> list = new List<GameObject>();
			for (Transform t = m_transform; (object)t != null; t = t.m_parent) list.Add(t.m_go);
			return list;
		}

		List<GameObject> Downwards()
		{
			List<GameObject> list = new List<GameObject>();
			AddTree(m_transform, list);
			return list;
		}

		static void AddTree(Transform t, List<GameObject> list)
		{
			list.Add(t.m_go);
			foreach (Transform c in t.m_children) AddTree(c, list);
		}

		// Look-ups

		// An object active in the hierarchy, by name or by "a/b/c" path ("/a/b": a is a root).
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in Engine.Objects())
					if (go.m_name == name && go.activeInHierarchy) return go;
				return null;
			}
			bool rooted = name.StartsWith("/");
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? null : path.Substring(slash + 1);
			foreach (GameObject go in Engine.Objects())
			{
				if (go.m_name != first || !go.activeInHierarchy) continue;
				if (rooted && (object)go.m_transform.m_parent != null) continue;
				Transform t = string.IsNullOrEmpty(rest) ? go.m_transform : go.m_transform.Find(rest);
				if ((object)t != null && t.m_go.activeInHierarchy) return t.m_go;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// An undefined tag gives an empty array in this stub, unlike Unity, which throws.
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in Engine.Objects())
				if (go.m_tag == tag && go.activeInHierarchy) list.Add(go);
			return list.ToArray();
		}

		// A named object with a mesh renderer and a collider of the shape.
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			// No MeshFilter or mesh is added, unlike Unity's primitives.
			go.AddComponent<MeshRenderer>();
			switch (type.ToString())
			{
				case "Sphere": go.AddComponent<SphereCollider>(); break;
				case "Capsule":
				case "Cylinder": go.AddComponent<CapsuleCollider>(); break;
				default: go.AddComponent<BoxCollider>(); break;
			}
			return go;
		}
	}
}
