// Stand-in for Unity's player loop (no Unity type of this name): the host and the tests drive the
// game with Step. It keeps the scene's objects, runs their life cycle and coroutines, has Physics
// move its bodies and send its contacts and mouse presses, carries out Destroy and level loads at
// the end of the frame, and sends messages by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// Game time of one frame, before Time.timeScale.
		public static float frameTime = 0.02f;

		// Exceptions caught in the game's code (messages, life cycle, coroutines), one text each.
		public static List<string> errors = new List<string>();

		// Raised each Step after Update and coroutines, before LateUpdate.
		public static event Action OnFrame;

		// Raised at the end of Reset.
		public static event Action OnReset;

		static List<GameObject> s_objects = new List<GameObject>();
		internal static List<Coroutine> s_coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, double>> s_destroyQueue = new List<KeyValuePair<Object, double>>();
		static string s_pendingLevel;
		static List<AsyncOperation> s_pendingOps = new List<AsyncOperation>();
		static bool s_inStep;

		// Frames

		public static void Step()
		{
			s_inStep = true;
			try
			{
				Time.Advance(frameTime);
				List<MonoBehaviour> scripts = LiveScripts();
				foreach (MonoBehaviour mb in scripts)
				{
					if (mb.m_started || !IsLive(mb)) continue;
					mb.m_started = true;
					Call(mb, "Start");
				}
				CallAll(scripts, "FixedUpdate");
				Physics.Move();
				Physics.Contacts();
				Physics.MouseDown();
				CallAll(scripts, "Update");
				RunCoroutines();
				Raise(OnFrame);
				CallAll(scripts, "LateUpdate");
				ProcessDestroyQueue();
				if (s_pendingLevel != null) LoadLevelNow();
				s_objects.RemoveAll(go => go.m_destroyed);
				Input.EndFrame();
			}
			finally
			{
				s_inStep = false;
			}
		}

		public static void Step(int frames)
		{
			for (int i = 0; i < frames; i++) Step();
		}

		// Steps until that much game time has passed (or, while the game is paused by a zero
		// timeScale, that much frame time).
		public static void StepSeconds(float seconds)
		{
			double start = Time.s_time;
			double real = 0;
			while (Time.s_time - start < seconds - 1e-5)
			{
				if (Time.timeScale <= 0f && real >= seconds - 1e-5) break;
				Step();
				real += frameTime;
			}
		}

		// Ends every object at once and clears the engine's and the stand-ins' state.
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
				if (!go.m_destroyed && (object)go.m_transform.m_parent == null) DestroyNow(go);
			foreach (GameObject go in s_objects.ToArray())
				if (!go.m_destroyed) MarkDestroyed(go);
			s_objects.Clear();
			s_coroutines.Clear();
			s_destroyQueue.Clear();
			s_pendingLevel = null;
			s_pendingOps.Clear();
			Resources.Clear();
			Input.Clear();
			Time.Clear();
			Application.Clear();
			Physics.Clear();
			iPhoneSettings.internetReachability = iPhoneNetworkReachability.ReachableViaWiFiNetwork;
			errors.Clear();
			Raise(OnReset);
		}

		static void Raise(Action handlers)
		{
			if (handlers == null) return;
			foreach (Delegate d in handlers.GetInvocationList())
			{
				try
				{
					((Action)d)();
				}
				catch (Exception e)
				{
					LogException(e);
				}
			}
		}

		// Objects

		internal static void Register(GameObject go) { s_objects.Add(go); }

		// The objects in the order they were made; destroyed ones may still be in it until the
		// frame's end (callers skip them, and must not run game code while going through it).
		internal static List<GameObject> Objects() { return s_objects; }

		static List<MonoBehaviour> LiveScripts()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_objects)
			{
				if (go.m_destroyed || !go.m_activeCached) continue;
				foreach (Component c in go.m_components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && !mb.m_destroyed) list.Add(mb);
				}
			}
			return list;
		}

		static bool IsLive(MonoBehaviour mb) { return mb.m_live && !mb.m_destroyed; }

		static void CallAll(List<MonoBehaviour> scripts, string message)
		{
			foreach (MonoBehaviour mb in scripts)
				if (mb.m_started && IsLive(mb)) Call(mb, message);
		}

		// A message to every live script at once (Application.Quit sends OnApplicationQuit).
		internal static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in LiveScripts())
				if (IsLive(mb)) Call(mb, message);
		}

		// Life cycle

		// Tells the components of go and of its children whether they are now active in the hierarchy.
		internal static void RefreshActive(GameObject go)
		{
			if ((object)go == null || go.m_destroyed) return;
			Transform p = go.m_transform.m_parent;
			RefreshActive(go, (object)p == null || p.m_go.activeInHierarchy);
		}

		static void RefreshActive(GameObject go, bool parentActive)
		{
			if (go.m_destroyed) return;
			bool now = parentActive && go.m_activeSelf && !go.m_isPrefab;
			if (now != go.m_activeCached)
			{
				go.m_activeCached = now;
				foreach (Component c in go.m_components.ToArray())
				{
					if (c.m_destroyed) continue;
					if (now)
					{
						if (!go.m_activeCached) break;
						ActivateComponent(c);
					}
					else
					{
						MonoBehaviour mb = c as MonoBehaviour;
						if ((object)mb == null) continue;
						StopCoroutines(mb);
						if (mb.m_live)
						{
							mb.m_live = false;
							Call(mb, "OnDisable");
						}
					}
				}
			}
			foreach (Transform child in go.m_transform.m_children.ToArray())
				RefreshActive(child.m_go, go.m_activeCached);
		}

		// Awake (once), then OnEnable if the script is enabled; for an object active in the hierarchy.
		internal static void ActivateComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb == null) return;
			if (!mb.m_awoken)
			{
				mb.m_awoken = true;
				Call(mb, "Awake");
			}
			if (mb.m_enabled && !mb.m_live && !mb.m_destroyed && mb.m_go.m_activeCached)
			{
				mb.m_live = true;
				Call(mb, "OnEnable");
			}
		}

		// After enabled changed.
		internal static void RefreshBehaviour(MonoBehaviour mb)
		{
			if (mb.m_destroyed || (object)mb.m_go == null || !mb.m_go.m_activeCached || !mb.m_awoken) return;
			if (mb.m_enabled && !mb.m_live)
			{
				mb.m_live = true;
				Call(mb, "OnEnable");
			}
			else if (!mb.m_enabled && mb.m_live)
			{
				mb.m_live = false;
				Call(mb, "OnDisable");
			}
		}

		// Destroy

		internal static void QueueDestroy(Object obj, float delay)
		{
			if ((object)obj == null || obj.m_destroyed) return;
			s_destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.s_time + delay));
		}

		static void ProcessDestroyQueue()
		{
			for (int round = 0; round < 100; round++)
			{
				List<Object> due = new List<Object>();
				for (int i = 0; i < s_destroyQueue.Count; i++)
				{
					if (s_destroyQueue[i].Value > Time.s_time + 1e-6) continue;
					due.Add(s_destroyQueue[i].Key);
					s_destroyQueue.RemoveAt(i--);
				}
				if (due.Count == 0) return;
				foreach (Object obj in due) DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_destroyed) return;
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				DisableTree(go.m_transform);
				DestroyTree(go.m_transform);
				go.m_transform.SetParentRaw(null);
				return;
			}
			Component c = obj as Component;
			if ((object)c != null)
			{
				if (c is Transform)
				{
					Debug.LogError("Can't destroy the Transform of '" + c.name + "': destroy its GameObject");
					return;
				}
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null)
				{
					StopCoroutines(mb);
					if (mb.m_live)
					{
						mb.m_live = false;
						Call(mb, "OnDisable");
					}
					if (mb.m_awoken) Call(mb, "OnDestroy");
				}
				c.m_destroyed = true;
				if ((object)c.m_go != null) c.m_go.m_components.Remove(c);
				return;
			}
			obj.m_destroyed = true;
		}

		static void DisableTree(Transform t)
		{
			foreach (Component c in t.m_go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_destroyed) continue;
				StopCoroutines(mb);
				if (mb.m_live)
				{
					mb.m_live = false;
					Call(mb, "OnDisable");
				}
			}
			foreach (Transform child in t.m_children.ToArray()) DisableTree(child);
		}

		static void DestroyTree(Transform t)
		{
			GameObject go = t.m_go;
			if (go.m_destroyed) return;
			go.m_activeCached = false;
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && !mb.m_destroyed && mb.m_awoken) Call(mb, "OnDestroy");
			}
			foreach (Transform child in t.m_children.ToArray()) DestroyTree(child);
			MarkDestroyed(go);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_destroyed = true;
			go.m_activeCached = false;
			foreach (Component c in go.m_components)
			{
				c.m_destroyed = true;
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null)
				{
					mb.m_live = false;
					StopCoroutines(mb);
				}
			}
		}

		static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in s_coroutines)
				if ((object)co.m_owner == mb) co.m_done = true;
		}

		// Levels

		internal static void RequestLevel(string name, AsyncOperation op)
		{
			s_pendingLevel = name ?? "";
			if (op != null) s_pendingOps.Add(op);
			if (!s_inStep) LoadLevelNow();
		}

		// Ends the current scene's objects (those kept by DontDestroyOnLoad and prefabs stay).
		static void LoadLevelNow()
		{
			string name = s_pendingLevel;
			s_pendingLevel = null;
			foreach (GameObject go in s_objects.ToArray())
			{
				if (go.m_destroyed || go.m_dontDestroy || go.m_isPrefab) continue;
				if ((object)go.m_transform.m_parent == null) DestroyNow(go);
			}
			Application.LevelLoaded(name);
			foreach (AsyncOperation op in s_pendingOps) op.isDone = true;
			s_pendingOps.Clear();
		}

		// Coroutines

		static void RunCoroutines()
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done) continue;
				MonoBehaviour owner = co.m_owner;
				if (owner.m_destroyed || (object)owner.m_go == null || !owner.m_go.m_activeCached)
				{
					co.m_done = true;
					continue;
				}
				if (co.IsReady()) co.Advance();
			}
			s_coroutines.RemoveAll(co => co.m_done);
		}

		// Messages

		static Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

		// Instance methods of that name with no or one parameter, the most derived first.
		static MethodInfo[] Methods(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo[] found;
			if (s_methods.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(flags))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
			found = list.ToArray();
			s_methods[key] = found;
			return found;
		}

		// The method a message of that name (with value, or without) calls, and its arguments.
		internal static MethodInfo FindMessage(Type type, string name, bool hasArg, object value, out object[] args)
		{
			MethodInfo[] methods = Methods(type, name);
			args = null;
			if (hasArg)
			{
				foreach (MethodInfo m in methods)
				{
					ParameterInfo[] ps = m.GetParameters();
					object v;
					if (ps.Length == 1 && TryConvert(value, ps[0].ParameterType, out v))
					{
						args = new object[] { v };
						return m;
					}
				}
			}
			foreach (MethodInfo m in methods)
				if (m.GetParameters().Length == 0) return m;
			if (!hasArg)
			{
				foreach (MethodInfo m in methods)
				{
					ParameterInfo p = m.GetParameters()[0];
					object v = p.HasDefaultValue ? p.DefaultValue : (p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null);
					args = new object[] { v };
					return m;
				}
			}
			return null;
		}

		static bool TryConvert(object value, Type type, out object result)
		{
			result = value;
			if (value == null) return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
			if (type.IsInstanceOfType(value)) return true;
			if (value is IConvertible && (type.IsPrimitive || type.IsEnum || type == typeof(decimal) || type == typeof(string)))
			{
				try
				{
					result = type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}
			return false;
		}

		// Calls a life cycle message (a method with no parameter) on one script, if it has one.
		internal static void Call(MonoBehaviour mb, string message)
		{
			foreach (MethodInfo m in Methods(mb.GetType(), message))
			{
				if (m.GetParameters().Length != 0) continue;
				Invoke(mb, m, null);
				return;
			}
		}

		static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			object result;
			try
			{
				result = m.Invoke(mb, args);
			}
			catch (Exception e)
			{
				LogException(e);
				return;
			}
			// A message written as a coroutine (IEnumerator Start, ...) runs as one.
			IEnumerator routine = result as IEnumerator;
			if (routine != null && !mb.m_destroyed && mb.m_go.activeInHierarchy) mb.StartCoroutine(routine);
		}

		// SendMessage and its kin: every script of every active object given; a message that the
		// engine itself sends (physics, mouse) may have no receiver.
		internal static void Send(IList<GameObject> targets, string message, bool hasArg, object value, bool required = true)
		{
			bool received = false;
			foreach (GameObject go in targets)
			{
				if (go.m_destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb == null || mb.m_destroyed) continue;
					object[] args;
					MethodInfo m = FindMessage(mb.GetType(), message, hasArg, value, out args);
					if (m == null) continue;
					received = true;
					Invoke(mb, m, args);
				}
			}
			if (!received && required)
			{
				string on = targets.Count > 0 ? targets[0].m_name : "";
				Debug.LogError("SendMessage " + message + " has no receiver! (" + on + ")");
			}
		}

		internal static void LogException(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			string text = e.GetType().FullName + ": " + e.Message + "\n" + e.StackTrace;
			errors.Add(text);
			Debug.LogError(text);
		}

		// Component types by name (NGUI's and the game's live in the global namespace).
		static Dictionary<string, Type> s_types;
		static int s_typesAssemblies;

		internal static Type FindComponentType(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			Type found;
			if (s_types != null && s_types.TryGetValue(name, out found)) return found;
			// Built on first use, and again when assemblies were loaded since.
			Assembly[] loaded = AppDomain.CurrentDomain.GetAssemblies();
			if (s_types != null && loaded.Length == s_typesAssemblies) return null;
			List<Type> components = new List<Type>();
			List<Assembly> assemblies = new List<Assembly> { typeof(Component).Assembly };
			foreach (Assembly a in loaded)
				if (a != typeof(Component).Assembly) assemblies.Add(a);
			foreach (Assembly a in assemblies)
			{
				Type[] all;
				try
				{
					all = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					all = e.Types;
				}
				foreach (Type t in all)
					if (t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) components.Add(t);
			}
			// Full names first, so that a global type wins over a namespaced one of the same name.
			Dictionary<string, Type> types = new Dictionary<string, Type>();
			foreach (Type t in components)
				if (!types.ContainsKey(t.FullName)) types[t.FullName] = t;
			foreach (Type t in components)
				if (!types.ContainsKey(t.Name)) types[t.Name] = t;
			s_types = types;
			s_typesAssemblies = loaded.Length;
			return s_types.TryGetValue(name, out found) ? found : null;
		}

		// Instantiate

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null || original.m_destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			Component comp = original as Component;
			GameObject source = original as GameObject;
			if ((object)comp != null) source = comp.m_go;
			if ((object)source == null) return CloneAsset(original);

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneShell(source.m_transform, null, map, pairs);
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);

			Transform rt = root.m_transform;
			rt.m_localPosition = place ? position : source.m_transform.position;
			rt.m_localRotation = place ? rotation : source.m_transform.rotation;
			rt.m_localScale = source.m_transform.m_localScale;
			root.m_name = source.m_name + "(Clone)";
			RefreshActive(root, true);

			if ((object)comp != null)
			{
				object clone;
				return map.TryGetValue(comp, out clone) ? (Object)clone : null;
			}
			return root;
		}

		// The objects and components of the hierarchy, with no life cycle yet.
		static GameObject CloneShell(Transform src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject from = src.m_go;
			GameObject go = new GameObject(from.m_name, false);
			go.tag = from.tag;
			go.layer = from.layer;
			go.isStatic = from.isStatic;
			go.m_activeSelf = from.m_activeSelf;
			map[from] = go;
			Transform t = go.m_transform;
			map[src] = t;
			t.m_localPosition = src.m_localPosition;
			t.m_localRotation = src.m_localRotation;
			t.m_localScale = src.m_localScale;
			t.SetParentRaw(parent);
			foreach (Component c in from.m_components)
			{
				if (c.m_destroyed || c is Transform) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_go = go;
				Behaviour b = c as Behaviour;
				if ((object)b != null) ((Behaviour)copy).m_enabled = b.m_enabled;
				go.m_components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.m_children)
				if (!child.m_destroyed) CloneShell(child, t, map, pairs);
			return go;
		}

		// An asset (Material, ...) through its copy constructor when it has one, else field by field.
		static Object CloneAsset(Object original)
		{
			Type type = original.GetType();
			ConstructorInfo copier = type.GetConstructor(new[] { type });
			Object copy;
			if (copier != null) copy = (Object)copier.Invoke(new object[] { original });
			else
			{
				copy = (Object)Activator.CreateInstance(type, true);
				CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
			}
			copy.m_name = original.m_name + "(Clone)";
			return copy;
		}

		// The instance fields below the stand-in's base classes; arrays and lists get new containers.
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (Type t = from.GetType(); t != null && !IsBaseClass(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(flags))
				{
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					// As in Unity, a script's private field that is not serialized keeps the clone's own value.
					if (from is MonoBehaviour && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static bool IsBaseClass(Type t)
		{
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(Transform);
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			object mapped;
			if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
			Array array = value as Array;
			if (array != null)
			{
				Array copy = (Array)array.Clone();
				if (copy.Rank == 1 && !copy.GetType().GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap1(copy.GetValue(i), map), i);
				return copy;
			}
			Type type = value.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) list.Add(Remap1(item, map));
				return list;
			}
			return value;
		}

		static object Remap1(object value, Dictionary<object, object> map)
		{
			object mapped;
			if (value is Object && map.TryGetValue(value, out mapped)) return mapped;
			return value;
		}
	}
}
