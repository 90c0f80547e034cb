/*
 * Shows a fill-sprite cooldown indicator that is hidden from the start; setting Value writes
 * straight through to the sprite's fillAmount.
 */
using UnityEngine;

public class CoolDownScript : MonoBehaviour
{
	void Start()
	{
		gameObject.active = false;
	}

	public void Hide()
	{
		gameObject.active = false;
	}
	public void Show()
	{
		Debug.Log("SJHOW");
		gameObject.active = true;
	}

    public float Value
    {
        get
        {
            return _value;
        }
        set
        {
            _value = value;
            // fillAmount runs from 0, empty, to 1, full.
            gameObject.GetComponent<UIFilledSprite>().fillAmount = _value;
        }
    }

	private float _value = 0f;
}
