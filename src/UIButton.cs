/*
 * A button's enabled state is simply whether its collider is enabled. While disabled, hover and
 * press are ignored and the widget tweens to disabledColor, and re-enabling tweens back to
 * defaultColor.
 */
using UnityEngine;

/// <summary>
/// Like UIButtonColor, but also shows a disabled color while the object's collider is disabled.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button")]
public class UIButton : UIButtonColor
{
	/// <summary>
	/// Color applied to the button when it is disabled.
	/// </summary>

	public Color disabledColor = Color.grey;

	protected override void OnEnable()
	{
		// A button that is disabled when it is enabled gets the disabled colour at once, with no
		// tween.
		if (isEnabled)
		{
			base.OnEnable();
		}
		else UpdateColor(false, true);
	}

	protected override void OnHover (bool isOver) { if (isEnabled) base.OnHover(isOver); }
	protected override void OnPress (bool isPressed) { if (isEnabled) base.OnPress(isPressed); }

	/// <summary>
	/// Whether the button is currently enabled and will listen to click events.
	/// </summary>

	public bool isEnabled
	{
		get
		{
			Collider col = collider;
			// A missing collider counts as disabled, and the setter then does nothing.
			return col && col.enabled;
		}
		set
		{
			Collider col = collider;
			if (!col) return;

			// The colour tween runs only on a real change, so setting the same value twice starts
			// no tween.
			if (col.enabled != value)
			{
				col.enabled = value;
				UpdateColor(value, false);
			}
		}
	}

	/// <summary>
	/// Helper function that tweens the color.
	/// </summary>

	public void UpdateColor (bool shouldBeEnabled, bool immediate)
	{
		if (tweenTarget)
		{
			if (!mInitDone) Init();
			Color c = shouldBeEnabled ? defaultColor : disabledColor;
			TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);
			// Immediate mode applies the final colour now and switches the tween off, so no fade
			// is seen.
			if (immediate) { tc.color = c; tc.enabled = false; }
		}
	}
}
