/*
 * Forwards NGUI clicks as ButtonClick to receiver, defaulting to itself.
 */
using UnityEngine;

public class ButtonListener : MonoBehaviour
{
	public GameObject receiver;
	void Start ()
	{
		if (receiver == null)
			receiver = gameObject;
	}

	void OnClick ()
	{
		receiver.SendMessage("ButtonClick", gameObject);
	}
	

}
