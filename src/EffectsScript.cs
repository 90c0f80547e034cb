/*
 * Window reveal effects on given objects, shared by the windows that chain them (the level-up
 * window): a typed text, a text that pops up in scale, the same with a spark beside it, and an icon
 * that scales in. A missing field ends at once; every callback is called when its effect ends.
 */
using UnityEngine;
using Holoville.HOTween;

public class EffectsScript
{
	// Seconds per typed character and for a scale pop, as in the game-over window.
	private const float CHAR_DELAY = 5e-3f;
	private const float SCALE_TIME = 0.3f;
	// Seconds for an icon to scale in.
	private const float APPEAR_TIME = 0.5f;

	/// <summary>
	/// Activates field and types text into it.
	/// </summary>
	public static void WriteTextInFieldWithEffect(GameObject field, string text, TextAppearanceScript.OnCompleteDelegate callBack)
	{
		if (field == null)
		{
			if (callBack != null) callBack();
			return;
		}
		field.active = true;
		TextAppearanceScript.WriteTextEffect(field, text, CHAR_DELAY, callBack);
	}

	/// <summary>
	/// Activates field and pops text up in it.
	/// </summary>
	public static void ShowTextScale(GameObject field, string text, TextAppearanceScript.OnCompleteDelegate callBack)
	{
		if (field == null)
		{
			if (callBack != null) callBack();
			return;
		}
		field.active = true;
		TextAppearanceScript.ScaleTextEffect(field, text, SCALE_TIME, callBack);
	}

	/// <summary>
	/// Pops text up in field and puts a spark (a copy of sparkPrefab named "spark") over it, beside
	/// the field under the same parent.
	/// </summary>
	public static void ShowSparksText(GameObject field, GameObject sparkPrefab, string text, TextAppearanceScript.OnCompleteDelegate callBack = null)
	{
		if (field == null)
		{
			if (callBack != null) callBack();
			return;
		}
		TextAppearanceScript.ScaleTextEffect(field, text, SCALE_TIME, callBack);
		field.active = true;
		if (sparkPrefab == null)
		{
			return;
		}
		GameObject spark = (GameObject)Object.Instantiate(sparkPrefab, field.transform.position + new Vector3(0, 0, -35), field.transform.rotation);
		spark.transform.Rotate(new Vector3(0, 180, 0));
		Util.SetLayer(spark, field.layer);
		spark.name = "spark";
		spark.transform.parent = field.transform.parent;
	}

	/// <summary>
	/// Activates target and grows it from zero to its scale.
	/// </summary>
	public static void ShowScaleAppearance(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		Vector3 scale = target.transform.localScale;
		target.transform.localScale = Vector3.zero;
		Util.ActivateObject(target);
		HOTween.To(target.transform, APPEAR_TIME, new TweenParms().Prop("localScale", scale).Ease(EaseType.EaseOutBack));
	}
}
