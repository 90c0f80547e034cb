// Stand-in for Unity's Component, Behaviour and MonoBehaviour: a component belongs to one
// GameObject and passes most calls on to it; a MonoBehaviour gets the engine's messages
// (Awake, OnEnable, Start, Update, ...) and runs coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Component getters pass through to the owning GameObject in m_go, except name, which falls
	/// back to m_name while no object is set. Changing enabled on a MonoBehaviour hands it to
	/// Engine.RefreshBehaviour. Coroutines go into the shared Engine.s_coroutines list. When a
	/// coroutine is started by name, Engine.FindMessage must find a method returning IEnumerator;
	/// otherwise an error is logged and null is returned. Stopping only sets m_done on matching
	/// entries rather than removing them.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_go;

		public GameObject gameObject { get { return m_go; } }

		public Transform transform { get { return (object)m_go != null ? m_go.m_transform : null; } }

		public override string name
		{
			get { return (object)m_go != null ? m_go.name : m_name; }
			set { if ((object)m_go != null) m_go.name = value; else m_name = value ?? ""; }
		}

		public string tag
		{
			get { return m_go.tag; }
			set { m_go.tag = value; }
		}

		// Unity 3.5: the object's active flag.
		public bool active
		{
			get { return m_go.active; }
			set { m_go.active = value; }
		}

		public Renderer renderer { get { return m_go.renderer; } }
		public Collider collider { get { return m_go.collider; } }
		public Rigidbody rigidbody { get { return m_go.rigidbody; } }
		public Camera camera { get { return m_go.camera; } }
		public Light light { get { return m_go.light; } }
		public Animation animation { get { return m_go.animation; } }
		public ParticleSystem particleSystem { get { return m_go.particleSystem; } }
		public AudioSource audio { get { return m_go.audio; } }

		public T GetComponent<T>() { return m_go.GetComponent<T>(); }

		public Component GetComponent(Type type) { return m_go.GetComponent(type); }

		public Component GetComponent(string type) { return m_go.GetComponent(type); }

		public T[] GetComponents<T>() { return m_go.GetComponents<T>(); }

		public Component[] GetComponents(Type type) { return m_go.GetComponents(type); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_go.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { m_go.SendMessage(methodName); }

		public void SendMessage(string methodName, object value) { m_go.SendMessage(methodName, value); }

		public void SendMessageUpwards(string methodName) { m_go.SendMessageUpwards(methodName); }

		public void SendMessageUpwards(string methodName, object value) { m_go.SendMessageUpwards(methodName, value); }

		public void BroadcastMessage(string methodName) { m_go.BroadcastMessage(methodName); }

		public void BroadcastMessage(string methodName, object parameter) { m_go.BroadcastMessage(methodName, parameter); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		// Turning a script on or off calls its OnEnable / OnDisable when its object is active.
		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if ((object)mb != null) Engine.RefreshBehaviour(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// Life cycle state: Awake called; OnEnable called (and OnDisable not yet); Start called.
		internal bool m_awoken;
		internal bool m_live;
		internal bool m_started;

		// The first part runs at once, up to its first yield.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartByName(methodName, false, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return StartByName(methodName, true, value);
		}

		Coroutine StartByName(string methodName, bool hasArg, object value)
		{
			object[] args;
			MethodInfo m = Engine.FindMessage(GetType(), methodName, hasArg, value, out args);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started: no such method on " + GetType().Name);
				return null;
			}
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)m.Invoke(this, args);
			}
			catch (Exception e)
			{
				Engine.LogException(e);
				return null;
			}
			return StartCoroutine(routine, methodName);
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (m_destroyed || (object)m_go == null || !m_go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			Engine.s_coroutines.Add(c);
			c.Advance();
			return c;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in Engine.s_coroutines)
				if ((object)c.m_owner == this) c.m_done = true;
		}

		// Stops the coroutines started by that method name.
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Engine.s_coroutines)
				if ((object)c.m_owner == this && c.m_method == methodName) c.m_done = true;
		}
	}
}
