// Stand-in for HOTween: HOTween.To moves named properties or fields of a target to their end
// values over time with an ease, ticking on the engine's frame step (Engine.OnFrame).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum EaseType
	{
		Linear,
		EaseInSine,
		EaseOutSine,
		EaseInOutSine,
		EaseInQuad,
		EaseOutQuad,
		EaseInOutQuad,
		EaseInCubic,
		EaseOutCubic,
		EaseInOutCubic,
		EaseInBack,
		EaseOutBack,
		EaseInOutBack,
		EaseOutElastic,
	}

	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}

	// What a tween does: the properties and their end values, ease, delay and completion callback.
	public class TweenParms
	{
		internal List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
		internal EaseType ease = EaseType.EaseOutQuad;
		internal float delay = 0f;
		internal TweenDelegate.TweenCallback onComplete;

		public TweenParms Prop (string propName, object endValue)
		{
			props.Add(new KeyValuePair<string, object>(propName, endValue));
			return this;
		}

		public TweenParms Ease (EaseType easeType) { ease = easeType; return this; }

		public TweenParms Delay (float seconds) { delay = seconds; return this; }

		public TweenParms OnComplete (TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
	}

	// One running tween, as returned by HOTween.To.
	public class Tweener
	{
		// A property or field of the target, with its start and end values.
		class Prop
		{
			public PropertyInfo propInfo;
			public FieldInfo fieldInfo;
			public object start;
			public object end;

			public Type type { get { return propInfo != null ? propInfo.PropertyType : fieldInfo.FieldType; } }
			public object Get (object target) { return propInfo != null ? propInfo.GetValue(target, null) : fieldInfo.GetValue(target); }
			public void Set (object target, object v) { if (propInfo != null) propInfo.SetValue(target, v, null); else fieldInfo.SetValue(target, v); }
		}

		internal object target;
		internal float duration;
		internal TweenParms parms;
		internal float elapsed = 0f;
		internal bool killed = false;
		bool started = false;
		List<Prop> props = new List<Prop>();

		public bool isComplete { get; private set; }

		internal Tweener (object target, float duration, TweenParms parms)
		{
			this.target = target;
			this.duration = duration;
			this.parms = parms ?? new TweenParms();
			foreach (KeyValuePair<string, object> kv in this.parms.props)
			{
				Prop p = Find(target.GetType(), kv.Key);
				if (p == null)
				{
					Debug.LogWarning("HOTween: " + target.GetType().Name + " has no property or field " + kv.Key);
					continue;
				}
				p.end = kv.Value;
				props.Add(p);
			}
		}

		// Stops the tween where it is, without OnComplete.
		public void Kill () { killed = true; }

		// A destroyed engine object counts as gone.
		internal bool targetGone
		{
			get
			{
				UnityEngine.Object o = target as UnityEngine.Object;
				return target == null || (!ReferenceEquals(o, null) && o == null);
			}
		}

		// Advances by dt; true when the tween has reached its end.
		internal bool Step (float dt)
		{
			elapsed += dt;
			float t = elapsed - parms.delay;
			if (t < 0f) return false;
			if (!started) Begin();
			float f = duration > 0f ? Math.Min(t / duration, 1f) : 1f;
			Apply(f >= 1f ? 1f : Ease(parms.ease, f));
			return f >= 1f;
		}

		// Jumps to the end values.
		internal void Finish ()
		{
			if (!started) Begin();
			Apply(1f);
		}

		// Marks the tween complete and calls OnComplete once.
		internal void Complete ()
		{
			if (isComplete) return;
			isComplete = true;
			if (parms.onComplete == null) return;
			try
			{
				parms.onComplete();
			}
			catch (Exception e)
			{
				Engine.LogException(e);
			}
		}

		void Begin ()
		{
			started = true;
			foreach (Prop p in props) p.start = p.Get(target);
		}

		void Apply (float e)
		{
			foreach (Prop p in props)
			{
				try
				{
					p.Set(target, Lerp(p.type, p.start, p.end, e));
				}
				catch (Exception ex)
				{
					Debug.LogError("HOTween: cannot set " + (p.propInfo != null ? p.propInfo.Name : p.fieldInfo.Name) + ": " + ex.Message);
				}
			}
		}

		static Prop Find (Type t, string name)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			for (; t != null; t = t.BaseType)
			{
				PropertyInfo pi = t.GetProperty(name, flags);
				if (pi != null && pi.CanRead && pi.CanWrite && pi.GetIndexParameters().Length == 0) return new Prop { propInfo = pi };
				FieldInfo fi = t.GetField(name, flags);
				if (fi != null) return new Prop { fieldInfo = fi };
			}
			return null;
		}

		// The value between a and b at e (e may leave 0..1 for back and elastic eases).
		static object Lerp (Type type, object a, object b, float e)
		{
			if (type == typeof(Vector3))
			{
				Vector3 x = (Vector3)a, y = (Vector3)b;
				return new Vector3(x.x + (y.x - x.x) * e, x.y + (y.y - x.y) * e, x.z + (y.z - x.z) * e);
			}
			if (type == typeof(Vector2))
			{
				Vector2 x = (Vector2)a, y = (Vector2)b;
				return new Vector2(x.x + (y.x - x.x) * e, x.y + (y.y - x.y) * e);
			}
			if (type == typeof(Color))
			{
				Color x = (Color)a, y = (Color)b;
				return new Color(x.r + (y.r - x.r) * e, x.g + (y.g - x.g) * e, x.b + (y.b - x.b) * e, x.a + (y.a - x.a) * e);
			}
			if (type == typeof(float))
			{
				float x = Convert.ToSingle(a), y = Convert.ToSingle(b);
				return x + (y - x) * e;
			}
			if (type == typeof(int))
			{
				float x = Convert.ToSingle(a), y = Convert.ToSingle(b);
				return (int)Math.Round(x + (y - x) * e);
			}
			// Anything else jumps to its end value when the tween ends.
			return e >= 1f ? b : a;
		}

		// The eased progress for linear progress t (0..1).
		static float Ease (EaseType ease, float t)
		{
			const float s = 1.70158f;
			const float PI = (float)Math.PI;
			switch (ease)
			{
				case EaseType.Linear: return t;
				case EaseType.EaseInSine: return 1f - (float)Math.Cos(t * PI * 0.5f);
				case EaseType.EaseOutSine: return (float)Math.Sin(t * PI * 0.5f);
				case EaseType.EaseInOutSine: return -0.5f * ((float)Math.Cos(PI * t) - 1f);
				case EaseType.EaseInQuad: return t * t;
				case EaseType.EaseOutQuad: return 1f - (1f - t) * (1f - t);
				case EaseType.EaseInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
				case EaseType.EaseInCubic: return t * t * t;
				case EaseType.EaseOutCubic: { float u = t - 1f; return u * u * u + 1f; }
				case EaseType.EaseInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
				case EaseType.EaseInBack: return t * t * ((s + 1f) * t - s);
				case EaseType.EaseOutBack: { float u = t - 1f; return u * u * ((s + 1f) * u + s) + 1f; }
				case EaseType.EaseInOutBack:
				{
					float s2 = s * 1.525f;
					if (t < 0.5f) { float u = 2f * t; return 0.5f * u * u * ((s2 + 1f) * u - s2); }
					float v = 2f * t - 2f;
					return 0.5f * (v * v * ((s2 + 1f) * v + s2) + 2f);
				}
				case EaseType.EaseOutElastic:
				{
					if (t <= 0f) return 0f;
					if (t >= 1f) return 1f;
					const float p = 0.3f;
					return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - p / 4f) * (2 * Math.PI) / p)) + 1f;
				}
			}
			return t;
		}
	}

	public static class HOTween
	{
		static readonly List<Tweener> tweens = new List<Tweener>();

		static HOTween()
		{
			Engine.OnFrame += Update;
			Engine.OnReset += () => tweens.Clear();
		}

		// Starts tweening target's properties; it first moves on the next frame step.
		public static Tweener To (object target, float duration, TweenParms parms)
		{
			if (target == null)
			{
				Debug.LogWarning("HOTween.To: target is null");
				return null;
			}
			Tweener tw = new Tweener(target, duration, parms);
			tweens.Add(tw);
			return tw;
		}

		// Finishes every running tween at once (end values set, OnComplete called); returns how many.
		public static int Complete ()
		{
			Tweener[] list = tweens.ToArray();
			int count = 0;
			foreach (Tweener tw in list)
			{
				tweens.Remove(tw);
				if (tw.killed || tw.targetGone) continue;
				tw.Finish();
				tw.Complete();
				count++;
			}
			return count;
		}

		static void Update ()
		{
			float dt = Time.deltaTime;
			Tweener[] list = tweens.ToArray();
			foreach (Tweener tw in list)
			{
				// A tween finished by Complete meanwhile is no longer in the list.
				if (!tweens.Contains(tw)) continue;
				if (tw.killed || tw.targetGone)
				{
					tweens.Remove(tw);
					continue;
				}
				if (tw.Step(dt))
				{
					tweens.Remove(tw);
					tw.Complete();
				}
			}
		}
	}
}

namespace Holoville.HOTween.Core
{
	// The namespace is imported by the game but none of its types is used.
	internal class CoreNamespace { }
}

namespace Holoville.HOTween.Plugins
{
	internal class PluginsNamespace { }
}

namespace Holoville.HOTween.Plugins.Core
{
	internal class PluginsCoreNamespace { }
}
