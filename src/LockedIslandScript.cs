/*
 * Shows one purchasable island on the map and decides which view it takes: coming soon, cannot
 * unlock yet, locked for sale, or unlocked. Whether it is locked is always read from the saved
 * user data, and an island can be bought only when the island before it by id is open or it is the
 * first in the sorted list. Opening it reveals the next island's sale view and unlocks the levels
 * assigned to it; a click sends the island id to the unlock window.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class LockedIslandScript : MonoBehaviour {

	public int island_id;
    private UISprite _islandImg;

	// Use this for initialization
	void Start () {
		InitView();
	}


    public bool locked {
        get {
            return !UserDataStorage.isIslandOpened(island_id);
        }
    }

    /// <summary>
    /// Cache written each time canUnlock is read.
    /// </summary>
    public bool _canUnlock;

    private UISprite islandImg {
        get {
            if (_islandImg == null) {
                _islandImg = transform.FindChild("Island_Pic").GetComponent<UISprite>();
            }
            return _islandImg;
        }
    }

    /// <summary>
    /// A price of zero or below shows the coming-soon view and skips the lock logic entirely.
    /// </summary>
    void InitView() {

        Util.GetChildByName(transform, "IslandLock_Label").GetComponent<UILabel>().text = LockedIslandData.GetName(island_id);
        // The "unlock previous" text is built from the name of the island whose id is one lower.
        Util.GetChildByName(transform, "UnlockPrev_Label").GetComponent<UILabel>().text = Localization.instance.Get("#unlock_prev")+" "+LockedIslandData.GetName(island_id-1);
        Util.GetChildByName(transform, "IslandLock_Cost").GetComponent<UILabel>().text = LockedIslandData.GetPrice(island_id).ToString();

        if (LockedIslandData.GetPrice(island_id)<=0) {
            SetComingSoonView();
            return;
        }


        if (canUnlock) {
            if (locked) {
                SetLockedView();
            }
            else {
                SetUnlockedView();
            }
            Util.GetChildByName(transform, "IslandLock_Label").GetComponent<UILabel>().text = LockedIslandData.GetName(island_id);
        }
        else {
            SetSuperlockedView();
        }
    }

    public void SetComingSoonView() {
        Util.GetChildByName(transform, "IslandLock_Cost").GetComponent<UILabel>().text = Localization.instance.Get("#comming_soon");
        Vector3 costScale = Util.GetChildByName(transform, "IslandLock_Cost").transform.localScale;
        // The cost label is scaled to 50 by 50 here so that it can hold the coming-soon text.
        costScale.x = 50; costScale.y = 50;
        Util.GetChildByName(transform, "IslandLock_Cost").transform.localScale = costScale;
        Util.GetChildByName(transform, "GoldIco_Island").active = false;

        Util.GetChildByName(transform, "UnlockPrev_Label").active = false;
    }

    /// <summary>
    /// Hides the purchase controls but keeps the lock icon, the name and the hint to unlock the
    /// previous island.
    /// </summary>
    public void SetSuperlockedView() {
        SetLockActive(false);
        Util.GetChildByName(transform, "SpriteLock").active = true;
        Util.GetChildByName(transform, "IslandLock_Label").active = true;
        Util.GetChildByName(transform, "UnlockPrev_Label").active = true;
    }

    public void SetLockedView() {
        SetLockActive(true);
        Util.GetChildByName(transform, "UnlockPrev_Label").active = false;
    }

    public void SetUnlockedView() {
        SetLockActive(false);
        Util.GetChildByName(transform, "UnlockPrev_Label").active = false;
    }

    /// <summary>
    /// Offers the next island for sale only if it exists and has a positive price.
    /// </summary>
    public void Open() {
        SetUnlockedView();
        if (LocationMapManager._instance.GetIsland(island_id + 1) != null &&  LockedIslandData.GetPrice(island_id+1) > 0) {
            LocationMapManager._instance.GetIsland(island_id + 1).SetLockedView();
        }

        // Every level that is neither unlocked nor captured is reset to LOCKED unless it belongs
        // to this island and is a village, has no predecessor, or has a captured predecessor.
        foreach (DictionaryEntry lvl in LocationMapManager._instance._levels) {
            Level l = lvl.Value as Level;
            if (l.State != Level.StateType.UNLOCKED && l.State != Level.StateType.CAPTURED) {
                if (l.unlockIsland == island_id) {
                    if (l.type == Level.Type.VILLAGE || l.prev_level == null || l.prev_level.State == Level.StateType.CAPTURED) {
                        l.State = Level.StateType.UNLOCKED;
                        continue;
                    }
                }

                l.State = Level.StateType.LOCKED;
            }
        }
    }

    public void OpenWithAnimation() {
        // Fades the island picture to opaque white over one second, then calls Open.
        HOTween.To(islandImg, 1, new TweenParms().Prop("color",new Color(1f,1f,1f,1f)).OnComplete(Open));
    }

    private void SetLockActive(bool _active) {
        // The collider is enabled only while the purchase UI is shown, so an unlocked island no
        // longer takes clicks.
        this.GetComponent<BoxCollider>().enabled = _active;
        Util.GetChildByName(transform, "Island_Pic").active = true;
        Util.GetChildByName(transform, "SpriteLock").active = _active;
        Util.GetChildByName(transform, "IslandLock_Cost").active = _active;
        Util.GetChildByName(transform, "IslandLock_Label").active = _active;
        Util.GetChildByName(transform, "GoldIco_Island").active = _active;
        Util.GetChildByName(transform, "UnlockBtn").active = _active;
        Util.GetChildByName(transform, "UnlockTF").active = _active;
        Util.GetChildByName(transform, "UnlockPrev_Label").active = _active;
    }

    public void Close() {
        InitView();
        // Dims the picture to 40% grey; OpenWithAnimation later tweens it back to white.
        islandImg.color = new Color(0.4f, 0.4f, 0.4f, 1f);
    }

    void OnClick() {
        // Ignores clicks that end a map drag and clicks on coming-soon islands.
        if (LocationMapManager.isJustDragged || LockedIslandData.GetPrice(island_id) <= 0) return;

        (WindowManager.GetWindow("UnlockIslandWindow") as UnlockIslandWindowScript).Island_To_Unlock = island_id;
        WindowManager.ShowWindow("UnlockIslandWindow", true);
    }

    public bool canUnlock {
        get {
            bool islandBeforeIsOpened = LocationMapManager._instance.GetIsland(island_id - 1) != null && LocationMapManager._instance.GetIsland(island_id - 1).locked == false;
            _canUnlock =  ( islandBeforeIsOpened || LocationMapManager._instance.LockedIslands.IndexOf(this) == 0);
            return islandBeforeIsOpened || LocationMapManager._instance.LockedIslands.IndexOf(this) == 0;
        }
    }

    /// <summary>
    /// Orders nulls first, then by island_id ascending; used to sort LockedIslands.
    /// </summary>
    public static int CompareIslands(LockedIslandScript island_1, LockedIslandScript island_2) {
        if (island_1 == null) {
            if (island_2 == null) { return 0; }
            return -1;
        }
        if (island_2 == null) return 1;
        
        if (island_1.island_id > island_2.island_id) { return 1; }
        else if (island_1.island_id < island_2.island_id) { return -1; }
        return 0;
    }
}
