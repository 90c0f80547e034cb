/*
 * Calls Refresh on each active AchieveItem on this object or anywhere beneath it.
 */
using UnityEngine;

public class AchieveListManager : MonoBehaviour {

	public void RefreshItems()
	{
		AchieveItem[] items = GetComponentsInChildren<AchieveItem>();
		foreach (AchieveItem item in items)
		{
			item.Refresh();
		}
	}
}
