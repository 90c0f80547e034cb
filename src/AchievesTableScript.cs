/*
 * Reveals a row of achievement icons one at a time. Init copies the entries, SetIcons spawns each
 * icon hidden and tinted, and ShowCurrent pops the current icon in from zero scale. When that pop
 * ends, its Title child shows a flying XP label. A separate one-second coroutine reports the
 * entry's XP to callBack and moves on, so icons appear one per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class AchievesTableScript : MonoBehaviour
{
	public delegate void M(float _val);
	public M callBack;
	public struct Data
	{
		public GameObject icon;
		public float expValue;
	};

	public Data[] data;
	public GameObject[] picons;
	public float paddingX = 5;	
	private GameObject[] icons;
	
	private int current_ind;
	private Vector3 scale;
	private Color color;
	
	/// <summary>
	/// Null or empty input returns before any state changes. callBack must already be assigned,
	/// since every step invokes it.
	/// </summary>
	public void Init(Data[] data_, Vector3 scale_, Color _color)
	{
		if (data_ == null || data_.Length == 0)
		{
			return;
		}
		scale = scale_;
		data = data_;
		color = _color;
		picons = new GameObject[data.Length];
		for (int i = 0; i < data.Length; i++)
		{
			picons[i] = data[i].icon;
		}
		SetIcons();
		ShowAppearance();
	}
	
	private void SetIcons()
	{
		icons = new GameObject[picons.Length];
		for (int i = 0; i < picons.Length; i++)
		{
			GameObject icon = (GameObject)Instantiate(picons[i]);
			icon.transform.parent = transform;
			// Icons line up along local x; with paddingX 5 they sit at 0, 5, 10 and so on.
			icon.transform.localPosition = new Vector3(i * paddingX, 0, 0);
			icon.transform.localScale = scale;
			foreach (UIWidget widget in icon.GetComponentsInChildren<UIWidget>())
			{
				widget.color = color;
			}
			icon.active = false;
			icons[i] = icon;
		}
	}
	
	private void ShowAppearance()
	{
		current_ind = 0;
		ShowCurrent();
	}
	
	private void ShowCurrent()
	{
		GameObject icon = icons[current_ind];
		// The scale is captured before it is zeroed, so the tween grows the icon back to the scale
		// SetIcons gave it.
		Vector3 icon_scale = new Vector3(icon.transform.localScale.x, icon.transform.localScale.y, icon.transform.localScale.z);
		icon.transform.localScale = new Vector3(0, 0, 0);
		icon.active = true;
		HOTween.To(icon.transform, 0.5f, new TweenParms().Prop("localScale", icon_scale).Ease(EaseType.EaseOutBack).OnComplete(OnAppearenceComplete));
		StartCoroutine("ShowNext");
	}
	
	private IEnumerator ShowNext()
	{
		yield return new WaitForSeconds(1);
		OnComplete();
	}
	
	private void OnAppearenceComplete()
	{
		GameObject title = Util.GetChildByName(icons[current_ind].transform, "Title");
		title.active = true;
		TextAppearanceScript.TextFly(title, 2, data[current_ind].expValue + "XP", new Vector3(0, 15, 0));
	}
	
	private void OnComplete()
	{
		// The finished entry's XP is reported before the index advances; after the last entry the
		// sequence simply stops.
		callBack(data[current_ind].expValue);
		
		current_ind++;
		if (current_ind > icons.Length - 1)
		{
			return;
		}
		ShowCurrent();
	}
	// Use this for initialization
	void Start ()
	{
	
	}
}
