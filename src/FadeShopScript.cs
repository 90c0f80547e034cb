/*
 * The static OnMouseClick sets clicked and, once Start has stored an instance, hides the tooltip
 * and calls ShopManager.ReturnAllToStart.
 */
using UnityEngine;

public class FadeShopScript : MonoBehaviour {
	private static FadeShopScript _instance = null;
	public static bool clicked = false;

	void Start () {
		_instance = this;
	}

	public static void OnMouseClick() {
		clicked = true;
		if(_instance != null) {
			_instance.Click();
		}
	}

	void Click() {
		ItemInfo.HideTooltip();
		ShopManager.ReturnAllToStart();
	}
}
