/*
 * Shows the lab items the player activated for this battle (UserDataStorage.AllActiveLabItems).
 * The children of this object are slots, in child order: InitActiveItems shows one slot per active
 * item, with the item's icon (the sprite named after the item id) on the slot's first UISprite and
 * the item's level on its first UILabel, and hides the slots left over.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActiveItemsController : MonoBehaviour {
	
	public void InitActiveItems() {
		List<NUserData.LabItemsData> items = UserDataStorage.AllActiveLabItems;
		
		int index = 0;
		foreach(Transform slot in transform) {
			if(index < items.Count) {
				ShowItem(slot.gameObject, items[index]);
			} else {
				Util.DeactivateObject(slot.gameObject);
			}
			index++;
		}
		
		if(items.Count > index) {
			Debug.LogWarning("ActiveItemsController: " + items.Count + " active items, " + index + " slots");
		}
	}
	
	private void ShowItem(GameObject slot, NUserData.LabItemsData item) {
		Util.ActivateObject(slot);
		
		UISprite[] icons = slot.GetComponentsInChildren<UISprite>();
		if(icons.Length > 0) {
			icons[0].spriteName = item.id;
		}
		
		UILabel[] labels = slot.GetComponentsInChildren<UILabel>();
		if(labels.Length > 0) {
			labels[0].text = "" + item.level;
		}
	}
}
