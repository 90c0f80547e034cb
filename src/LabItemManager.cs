/*
 * Collects the lab's item components, sizes their scrolling panel to the screen, and answers shop
 * queries about them. A static list, AllLaboratoryItems, is built once from the scene hierarchy
 * under the singleton and copied into Items. The static members all read that list: counts,
 * cheapest affordable price, full-upgrade check and the skill unlocked by the level just
 * completed. Update adjusts the parent panel's scale and clip height once, on the first frame that
 * AdjustDragPanelHeight is true.
 */
using UnityEngine;
using System.Collections.Generic;

public class LabItemManager : MonoBehaviour
{
	/// <summary>
	/// Toggle this to true to adjust clip height according to panel height coef. 
	/// </summary>
	public bool AdjustDragPanelHeight = true;

	/// <summary>
	/// Controls the height of clip panel in wide screens like iphone 5
	/// </summary>
	public float panelHeightCoef;
	
	/// <summary>
	/// Scales the background content in wide screens like iphone5
	/// </summary>
	public float containerScaleCoef;
	public Vector3 contAnchorOrigScale;


	/// <summary>
	/// Resolved lazily to the parent object; its scale on first access is stored in
	/// contAnchorOrigScale and used as the base for resizing.
	/// </summary>
	private GameObject _DragPanel = null;
	private GameObject DragPanel 
	{
		get {
			if (_DragPanel == null) {
				_DragPanel = transform.parent.gameObject;
				contAnchorOrigScale = _DragPanel.transform.localScale;
			}
			return _DragPanel;
		}
	}

	/// <summary>
	/// Singleton instance for LabItemManager
	/// </summary>
	static LabItemManager _instance;
	/// <summary>
	/// Looked up by object name on first use; Start overwrites it with this component.
	/// </summary>
	public static LabItemManager instance {
		get {
			if (_instance == null) 
			{
				_instance = GameObject.Find("LabMainContainer").GetComponent<LabItemManager>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// References all game items inside this object.
	/// </summary>
	public List<LabItemBS> Items;
	
	void Start() {
		_instance = this;
	}

	/// <summary>
	/// Clears the stored lab data, then sets level 0 on each cached item so the objects match
	/// storage.
	/// </summary>
	public static void ResetLabItems() {
		UserDataStorage.ResetLabItems();
		for (int i = 0; i < AllLaboratoryItems.Count; i++) { AllLaboratoryItems[i].level = 0; }
	}

	void Update() {
		if (AdjustDragPanelHeight) {
			// Runs once, because the flag is cleared right after. On a 640x1136 portrait screen
			// the aspect is about 0.563, so scale becomes original × coef × 0.563, and the clip
			// height becomes coef × 1.775.
			DragPanel.transform.localScale = contAnchorOrigScale * containerScaleCoef * (float) Screen.width / Screen.height;
			AdjustDragPanelHeight = false;
			var clipRange = DragPanel.GetComponent<UIPanel>().clipRange;
			clipRange.w = panelHeightCoef * Screen.height / Screen.width;
			DragPanel.GetComponent<UIPanel>().clipRange = clipRange;
		}
	}

	public static void checkForNewSkillOpened() {
			if (JustOpenedSkill_ID.Length > 0) {
			NewSkillWindowScript.ShowNewSkillWindow(JustOpenedSkill_ID);
		}
	}

	/// <summary>
	/// Returns the ID of the lab item that is unlocked by the last completed level, or an empty string
	/// </summary>
	public static string JustOpenedSkill_ID {
		get {
			// A value of 0 means no level was just completed, so the empty string is returned.
			if (UserDataStorage.Just_Completed_Level != 0) {
				Level level = LocationMapManager.GetLevel(UserDataStorage.Just_Completed_Level);
				for (int i = 0; i < AllLaboratoryItems.Count; i++) {
					// Returns the first item whose lock level equals the completed level's real
					// number. It is empty if none matches.
					if (AllLaboratoryItems[i]._lock_Level == level.number_real) {
						return AllLaboratoryItems[i]._id;
					}
				}
			}
			return string.Empty;
		}
	}

	public static void unChooseAllItems() {
		foreach (LabItemBS labItem in instance.Items) {
			labItem.unChooseLabItem();
		}
	}

	/// <summary>
	/// Built on first read from the grandchildren of the singleton's object: groups first, then the
	/// items inside each group. Items flagged locked_by_premium are skipped unless the user is
	/// premium. Setting the list to null forces a rebuild on the next read.
	/// </summary>
	public static List<LabItemBS> AllLaboratoryItems {
		get {
			if (_AllLaboratoryItems == null) {
				_AllLaboratoryItems = new List<LabItemBS>();
				int label_grounds = instance.gameObject.transform.childCount;
				for (int i = 0; i < label_grounds; i++) {
					Transform label_ground = instance.gameObject.transform.GetChild(i);
					int label_items = label_ground.childCount;
					for (int j = 0; j < label_items; j++) {
						LabItemBS script = label_ground.GetChild(j).gameObject.GetComponent<LabItemBS>();
						if (script != null && (!script.locked_by_premium || UserDataStorage.IsPremium)) {
							_AllLaboratoryItems.Add(script);
						}
					}
				}
				instance.Items = _AllLaboratoryItems;
			}
			return _AllLaboratoryItems;
		}
		set { _AllLaboratoryItems = value; }
	}
	public static List<LabItemBS> _AllLaboratoryItems;

	public static int AvailableLabItemsCount {
		get {
			int counter = 0;
			for (int i = 0; i < AllLaboratoryItems.Count; i++) {
				LabItemBS item = AllLaboratoryItems[i];
				if (item.hasEnoughMoney && item.canBuyLabItem) counter++;
			}
			return counter;
		}
	}

	public static int labItemsCount {
		get {
			return AllLaboratoryItems.Count;
		}
	}

	public static int minAvailablePrice {
		get {
			// Stays int.MaxValue when no item is both buyable and affordable.
			int minPrice = int.MaxValue;
			for (int i = 0; i < AllLaboratoryItems.Count; i++) {
				LabItemBS item = AllLaboratoryItems[i];
				if (item.canBuyLabItem && item.hasEnoughMoney)
					minPrice = Mathf.Min(minPrice, item.price);
			}
			return minPrice;
		}
	}

	public static bool AllItemsMaxLevelUpgraded {
		get {
			for (int i = 0; i < AllLaboratoryItems.Count; i++) {
				LabItemBS item = AllLaboratoryItems[i];
				// Items with max_level 0 are ignored. An empty list therefore yields true.
				if (item.max_level > 0 && item.level < item.max_level) { return false; }
			}
			return true;
		}
	}
}
