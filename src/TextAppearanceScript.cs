/*
 * Text effects on the UILabel of a field, run frame by frame by one hidden runner object that is
 * made on first use and kept across scene loads. WriteTextEffect types the text one character per
 * charDelay seconds; ScaleTextEffect sets the text and pops the field's scale up from zero over the
 * given time; TextFly raises the field by an offset while its text fades out, then hides it. Each
 * callback is called when its effect ends. A field runs one effect at a time: a new effect on it
 * first ends the old one (final text and callback), while DestroyEffect stops it without its
 * callback and puts back the scale, position and colour that it changed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TextAppearanceScript : MonoBehaviour
{
	public delegate void OnCompleteDelegate();

	// One running effect on one field.
	private class Effect
	{
		public GameObject field;
		public UILabel label;
		public string text;
		public OnCompleteDelegate callBack;
		public bool ended;
		public bool scaled;
		public Vector3 scale;
		public bool flying;
		public Vector3 position;
		public Color color;
	}

	private static TextAppearanceScript _runner;
	private static Dictionary<GameObject, Effect> _effects = new Dictionary<GameObject, Effect>();

	private static TextAppearanceScript runner
	{
		get
		{
			if (_runner == null)
			{
				// The effects of a runner that is gone ended with it.
				_effects.Clear();
				GameObject go = new GameObject("TextAppearanceEffects");
				DontDestroyOnLoad(go);
				_runner = go.AddComponent<TextAppearanceScript>();
			}
			return _runner;
		}
	}

	/// <summary>
	/// Types text into the field's label, one character per charDelay seconds, then calls callBack.
	/// </summary>
	public static void WriteTextEffect(GameObject field, string text, float charDelay, OnCompleteDelegate callBack)
	{
		if (field == null)
		{
			if (callBack != null) callBack();
			return;
		}
		TextAppearanceScript r = runner;
		Effect e = Begin(field, text, callBack);
		if (e.label != null)
		{
			e.label.text = string.Empty;
		}
		r.StartCoroutine(r.Write(e, charDelay));
	}

	/// <summary>
	/// Sets text on the field's label and grows the field from zero to its scale over time, with a
	/// small overshoot, then calls callBack.
	/// </summary>
	public static void ScaleTextEffect(GameObject field, string text, float time, OnCompleteDelegate callBack)
	{
		if (field == null)
		{
			if (callBack != null) callBack();
			return;
		}
		TextAppearanceScript r = runner;
		Effect e = Begin(field, text, callBack);
		e.scaled = true;
		e.scale = field.transform.localScale;
		if (e.label != null)
		{
			e.label.text = e.text;
		}
		field.transform.localScale = Vector3.zero;
		r.StartCoroutine(r.Scale(e, time));
	}

	/// <summary>
	/// Shows text on the target's label, moves the target up by offset over time while the text
	/// fades out in the second half, then hides the target and puts it back where it was.
	/// </summary>
	public static void TextFly(GameObject target, float time, string text, Vector3 offset)
	{
		if (target == null)
		{
			return;
		}
		TextAppearanceScript r = runner;
		Effect e = Begin(target, text, null);
		e.flying = true;
		e.position = target.transform.localPosition;
		if (e.label != null)
		{
			e.color = e.label.color;
			e.label.text = e.text;
		}
		r.StartCoroutine(r.Fly(e, time, offset));
	}

	/// <summary>
	/// Stops the effect running on field, if any, without calling its callback.
	/// </summary>
	public static void DestroyEffect(GameObject field)
	{
		if (field == null)
		{
			return;
		}
		Effect e;
		if (_effects.TryGetValue(field, out e))
		{
			End(e, false);
		}
	}

	private static Effect Begin(GameObject field, string text, OnCompleteDelegate callBack)
	{
		Effect old;
		if (_effects.TryGetValue(field, out old))
		{
			End(old, true);
		}
		Effect e = new Effect();
		e.field = field;
		e.label = field.GetComponent<UILabel>();
		e.text = text != null ? text : string.Empty;
		e.callBack = callBack;
		_effects[field] = e;
		return e;
	}

	// Ends an effect once: puts back what it changed and, when it completed, leaves its final text
	// and calls its callback.
	private static void End(Effect e, bool completed)
	{
		if (e.ended)
		{
			return;
		}
		e.ended = true;
		Effect current;
		if (_effects.TryGetValue(e.field, out current) && current == e)
		{
			_effects.Remove(e.field);
		}
		if (e.field == null)
		{
			// The field was destroyed: nothing to put back or go on with.
			return;
		}
		if (e.scaled)
		{
			e.field.transform.localScale = e.scale;
		}
		if (e.flying)
		{
			e.field.transform.localPosition = e.position;
			if (e.label != null)
			{
				e.label.color = e.color;
			}
			e.field.active = false;
		}
		if (!completed)
		{
			return;
		}
		if (e.label != null && !e.flying)
		{
			e.label.text = e.text;
		}
		if (e.callBack != null)
		{
			e.callBack();
		}
	}

	// False when the effect was ended elsewhere or its field is gone.
	private static bool Running(Effect e)
	{
		if (e.ended)
		{
			return false;
		}
		if (e.field == null)
		{
			End(e, false);
			return false;
		}
		return true;
	}

	private IEnumerator Write(Effect e, float charDelay)
	{
		float time = 0;
		int shown = 0;
		do
		{
			yield return null;
			if (!Running(e)) yield break;
			time += Time.deltaTime;
			shown = charDelay > 0 ? Mathf.Min(e.text.Length, Mathf.FloorToInt(time / charDelay)) : e.text.Length;
			if (e.label != null)
			{
				e.label.text = e.text.Substring(0, shown);
			}
		}
		while (shown < e.text.Length);
		End(e, true);
	}

	private IEnumerator Scale(Effect e, float duration)
	{
		float time = 0;
		do
		{
			yield return null;
			if (!Running(e)) yield break;
			time += Time.deltaTime;
			float k = duration > 0 ? Mathf.Clamp01(time / duration) : 1f;
			e.field.transform.localScale = e.scale * EaseOutBack(k);
		}
		while (time < duration);
		End(e, true);
	}

	private IEnumerator Fly(Effect e, float duration, Vector3 offset)
	{
		float time = 0;
		do
		{
			yield return null;
			if (!Running(e)) yield break;
			time += Time.deltaTime;
			float k = duration > 0 ? Mathf.Clamp01(time / duration) : 1f;
			e.field.transform.localPosition = e.position + offset * (1f - (1f - k) * (1f - k));
			if (e.label != null)
			{
				Color c = e.color;
				c.a = k < 0.5f ? e.color.a : e.color.a * (1f - k) * 2f;
				e.label.color = c;
			}
		}
		while (time < duration);
		End(e, true);
	}

	// Overshoots a little past 1 before settling on it.
	private static float EaseOutBack(float k)
	{
		float s = 1.70158f;
		k -= 1f;
		return k * k * ((s + 1f) * k + s) + 1f;
	}
}
