/*
 * Keeps one click callback per button object, polled every frame, and shows or hides this object
 * together with its direct children.
 */
using UnityEngine;
using System.Collections;

public class WidowHideShow : MonoBehaviour
{
	public delegate void ButtonClickDelegate();
	struct ButtonData
	{
		public ButtonClickDelegate callBack;
		public GameObject button;
	}
	public Camera camera;
	Hashtable button_data = new Hashtable();

	/// <summary>
	/// Each frame, every registered button that MouseClickInfo.IsClickedObject reports as clicked
	/// has its callback run.
	/// </summary>
	void Update()
	{
		foreach (ButtonData data in button_data.Values)
		{
			if (MouseClickInfo.IsClickedObject(data.button))
			{
				data.callBack();
			}
		}
	}
	
	/// <summary>
	/// Registering the same button again replaces its callback.
	/// </summary>
	public void AddFuncToButton(GameObject button, ButtonClickDelegate callBack)
	{
		if (button_data.ContainsKey(button))
		{
			button_data.Remove(button);
		}
		ButtonData data = new ButtonData();
		data.button = button;
		data.callBack = callBack;
		button_data.Add(button, data);
	}
	
	public void Show()
	{
		ActivateObject(gameObject);
	}
	
	public void Hide()
	{
		DeactivateObject(gameObject);
	}

	/// <summary>
	/// Only the object and its direct children are toggled; deeper descendants keep their own
	/// flags.
	/// </summary>
	void DeactivateObject(GameObject gmo)
	{
		foreach (Transform child in gmo.transform)
		{
			child.gameObject.active = false;
		}
		gmo.active = false;
	}
	
	void ActivateObject(GameObject gmo)
	{
		gmo.active = true;
		foreach (Transform child in gmo.transform)
		{
			child.gameObject.active = true;
		}
	}
}
