/*
 * Passes a click on this object up to its ancestors as an OnVirtualClick message.
 */
using UnityEngine;

public class UpperSideClickScript : MonoBehaviour
{

    void OnClick()
    {
        gameObject.SendMessageUpwards("OnVirtualClick");
    }
}
