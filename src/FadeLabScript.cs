/*
 * Click handler that hides the item tooltip and calls ShopManager.ReturnAllToStart.
 */
using UnityEngine;

public class FadeLabScript : MonoBehaviour {
	void OnClick() {
		ItemInfo.HideTooltip();
		ShopManager.ReturnAllToStart();
	}
}
