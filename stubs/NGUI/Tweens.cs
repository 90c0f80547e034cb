// Stand-in for NGUI 2.x tweens and button colouring: UITweener, TweenColor, TweenPosition,
// TweenScale and UIButtonColor. The tweens advance on Update by Time.deltaTime.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float delay = 0f;
	public float duration = 1f;

	float mElapsed = 0f;
	float mFactor = 0f;

	// How far the tween is, 0 to 1 (before easing).
	public float factor { get { return mFactor; } }

	void Update ()
	{
		mElapsed += Time.deltaTime;
		float t = mElapsed - delay;
		if (t < 0f) return;

		bool done = false;
		if (duration <= 0f)
		{
			mFactor = 1f;
			done = style == Style.Once;
		}
		else if (style == Style.Once)
		{
			mFactor = Mathf.Clamp01(t / duration);
			done = mFactor >= 1f;
		}
		else
		{
			float f = t / duration;
			f -= Mathf.Floor(f);
			if (style == Style.PingPong && ((int)Mathf.Floor(t / duration)) % 2 == 1) f = 1f - f;
			mFactor = f;
		}
		Sample(mFactor, done);
		if (done) enabled = false;
	}

	// Applies the value for factor f (0..1), eased by method.
	public void Sample (float f, bool isFinished)
	{
		f = Mathf.Clamp01(f);
		float v = f;
		if (method == Method.EaseIn) v = f * f;
		else if (method == Method.EaseOut) v = 1f - (1f - f) * (1f - f);
		else if (method == Method.EaseInOut) v = f < 0.5f ? 2f * f * f : 1f - 2f * (1f - f) * (1f - f);
		OnUpdate(v, isFinished);
	}

	protected abstract void OnUpdate (float factor, bool isFinished);

	// Restarts the tween from the beginning.
	public void Reset ()
	{
		mElapsed = 0f;
		mFactor = 0f;
	}

	// Adds (or reuses) the tween of type T on go, restarts it and enables it.
	public static T Begin<T> (GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.Reset();
		comp.delay = 0f;
		comp.duration = duration;
		comp.enabled = true;
		return comp;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	// The colour of the object's widget, else of its renderer's material, else of its light.
	public Color color
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.color;
			Renderer r = GetComponent<Renderer>();
			if (r != null && r.material != null) return r.material.color;
			Light l = GetComponent<Light>();
			if (l != null) return l.color;
			return Color.white;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) { w.color = value; return; }
			Renderer r = GetComponent<Renderer>();
			if (r != null && r.material != null) { r.material.color = value; return; }
			Light l = GetComponent<Light>();
			if (l != null) l.color = value;
		}
	}

	protected override void OnUpdate (float f, bool isFinished)
	{
		color = new Color(from.r + (to.r - from.r) * f, from.g + (to.g - from.g) * f,
			from.b + (to.b - from.b) * f, from.a + (to.a - from.a) * f);
	}

	// Tweens go's colour from its current one to color; a duration of 0 sets it at once.
	public static TweenColor Begin (GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate (float f, bool isFinished)
	{
		transform.localPosition = from + (to - from) * f;
	}

	// Tweens go's localPosition to pos.
	public static TweenPosition Begin (GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.from = comp.transform.localPosition;
		comp.to = pos;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate (float f, bool isFinished)
	{
		transform.localScale = from + (to - from) * f;
	}

	// Tweens go's localScale to scale.
	public static TweenScale Begin (GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
		comp.from = comp.transform.localScale;
		comp.to = scale;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

// Tints tweenTarget on hover and press; UIButton (src/) builds on it.
public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;
	public float duration = 0.2f;

	protected Color mColor = Color.white;
	protected bool mInitDone = false;
	protected bool mStarted = false;
	protected bool mHighlighted = false;

	// The target's colour as it was when the button was set up.
	public Color defaultColor
	{
		get
		{
			if (!mInitDone) Init();
			return mColor;
		}
	}

	void Awake () { if (!mInitDone) Init(); }

	void Start () { mStarted = true; }

	protected virtual void OnEnable ()
	{
		// No pointer is still over a button that comes back.
		if (mStarted && mHighlighted) OnHover(false);
	}

	protected virtual void OnDisable ()
	{
		if (mInitDone && tweenTarget)
		{
			TweenColor tc = tweenTarget.GetComponent<TweenColor>();
			if (tc != null)
			{
				tc.color = mColor;
				tc.enabled = false;
			}
		}
		mHighlighted = false;
	}

	// Takes its own object as the target when none is set and records the target's colour.
	protected void Init ()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null)
		{
			mColor = w.color;
			return;
		}
		Renderer r = tweenTarget.GetComponent<Renderer>();
		if (r != null && r.material != null) { mColor = r.material.color; return; }
		Light l = tweenTarget.GetComponent<Light>();
		if (l != null) mColor = l.color;
	}

	protected virtual void OnHover (bool isOver)
	{
		if (!enabled) return;
		if (!mInitDone) Init();
		if (tweenTarget) TweenColor.Begin(tweenTarget, duration, isOver ? hover : mColor);
		mHighlighted = isOver;
	}

	protected virtual void OnPress (bool isPressed)
	{
		if (!enabled) return;
		if (!mInitDone) Init();
		if (tweenTarget) TweenColor.Begin(tweenTarget, duration, isPressed ? pressed : (mHighlighted ? hover : mColor));
	}
}
