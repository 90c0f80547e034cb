/*
 * Opens BankWindow on click when _window is BANK, does nothing for NONE, and forwards press events
 * to btn.
 */
using UnityEngine;

public class OpenWindowOnClick : MonoBehaviour
{
    public enum WindowType
    {
        NONE,
        BANK
    }
	public WindowType _window;
    public UIImageButton btn;

	void OnClick()
    {
        if (_window == WindowType.BANK)
        {
            WindowManager.ShowWindow("BankWindow", true);
        }
    }
    /// <summary>
    /// Relays the press to btn through SendMessage so its own OnPress runs.
    /// </summary>
    void OnPress(bool pressed)
    {
        if (btn != null)
            btn.SendMessage("OnPress", pressed);
    }
}
