/*
 * Builds and drives the level map: it gathers the child Level objects into a table keyed by level
 * number, restores each level's state from saved user data, and opens or dims the lockable
 * islands. Init runs on every enable and must finish before the other members are used, since it
 * sets the static instance the static helpers read and fills the level table. Level state is set
 * in a fixed order: all locked, then the level keyed 31 unlocked, then predecessor links, then
 * captured levels, then unlocks on opened islands and premium. The camera helpers then choose
 * where to move the map after a level is completed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class LocationMapManager : MonoBehaviour {
    ////level var
    public static int current_level = 0;
    /// <summary>
    /// Nothing in this class reads or writes this field.
    /// </summary>
    private Texture2D _mouseTexture;
    private Camera _cam;
    
    /// <summary>
    /// Static handle used by the static helpers and by LockedIslandScript; it is assigned in Start
    /// and again in Init.
    /// </summary>
    public static LocationMapManager _instance;
    /// <summary>
    /// Maps level number to Level; Init fills it, and only the first Level found for a given number
    /// is stored.
    /// </summary>
    public Hashtable _levels = new Hashtable();
    private bool _onOver;

    public PremiumIslandScript _premiumIsland;
    /// <summary>
    /// Found lazily from the child named "IslandLock_Premium" and cached after the first lookup.
    /// </summary>
    public PremiumIslandScript premiumIsland {
        get {
            if (_premiumIsland == null) {
                _premiumIsland = this.transform.FindChild("IslandLock_Premium").GetComponent<PremiumIslandScript>();
            }
            return _premiumIsland;
        }
    }

    public List<LockedIslandScript> _LockedIslands;
    /// <summary>
    /// Built lazily from the direct children that carry a LockedIslandScript, sorted by island_id
    /// ascending; an empty list triggers a rescan on the next access.
    /// </summary>
    public List<LockedIslandScript> LockedIslands {
        get {
            if (_LockedIslands == null || _LockedIslands.Count == 0) {
                _LockedIslands = new List<LockedIslandScript>();
                for (int i = 0; i < transform.childCount; i++)
                {
                    var island = transform.GetChild(i).GetComponent<LockedIslandScript>();
                    if (island != null) {
                        _LockedIslands.Add(island);
                    }
                }
                _LockedIslands.Sort(LockedIslandScript.CompareIslands);
            }
            return _LockedIslands;
        }
    }

    /// <summary>
    /// Linear search of the sorted island list; returns null when no island has that id.
    /// </summary>
    public LockedIslandScript GetIsland(int island_id) {
        for (int i=0; i<LockedIslands.Count; i++) {
            if ( LockedIslands[i].island_id == island_id ) {
                return LockedIslands[i];
            }
        }
        return null;
    }

    void Start() {
        _instance = this;
    }

    /// <summary>
    /// Unlocks every stored level regardless of island or predecessor; it needs Init to have run
    /// first.
    /// </summary>
    public static void OpenAll() {
        foreach ( DictionaryEntry lvl in _instance._levels ) {
            (lvl.Value as Level).State = Level.StateType.UNLOCKED;
        }
    }

    public void Init() {
        _instance = this;

        _levels.Clear();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        _cam = Camera.mainCamera;
        UserDataStorage.LoadUser();
        
        // Children are matched by a case-insensitive "level" in the name, so other map objects are
        // skipped here.
        foreach (Transform Child in transform) {
            if (Child.gameObject.name.ToLower().IndexOf("level") != -1){
                Level lvl = Child.gameObject.GetComponent<Level>();
                if (lvl == null) continue;
                // A duplicate number keeps the first Level in the table, but the duplicate is
                // still initialised and locked.
                if ( this._levels.ContainsKey(lvl.number) == false ) this._levels.Add(lvl.number, lvl);
                lvl.Init();
                lvl.State = Level.StateType.LOCKED;
            }
            // Below 20 FPS the snow and volcano smoke effects are switched off.
            if (FPSCounter.GetFPS() < 20) {
                if (Child.gameObject.name.ToLower().IndexOf("snowy") != -1 || Child.gameObject.name.ToLower().IndexOf("volcanosmoke") != -1) {
                    Child.gameObject.active = false;
                }
            }
        }
        List<int> capturedLevelNums = UserDataStorage.LevelsCaptured;
        int index = -1;
        int capturedCount = capturedLevelNums.Count;
        //открываем первый уровень в любом случае
        Level firstLevel = _levels[31] as Level;
        if (firstLevel != null) {
            firstLevel.State = Level.StateType.UNLOCKED;
        }
        // Links each successor back to its predecessor; if several levels list the same successor,
        // the one visited last in the Hashtable's unordered enumeration wins.
        foreach ( DictionaryEntry lvl in _levels) {
            Level l = lvl.Value as Level;
            for (int j = 0; j < l.next.Length; j++) {
                l.next[j]._prev_level = l;
            }
        }
        // Saved captured numbers that match no level are skipped.
        while ( ++index < capturedCount) {
            int capturedNum = UserDataStorage.LevelsCaptured[index];
            Level capturedLevel = null;
            if (_levels.ContainsKey(capturedNum)) {
                capturedLevel = _levels[capturedNum] as Level;
            }
            if (capturedLevel == null) continue;

            capturedLevel.State = Level.StateType.CAPTURED;
        }

        foreach (DictionaryEntry lvl in _levels) {
            Level l = lvl.Value as Level;
            if (UserDataStorage.isIslandOpened(l.unlockIsland) && l.State != Level.StateType.CAPTURED) {
                // Unity's object-to-bool conversion treats a missing predecessor as false, so root
                // levels on an opened island unlock too.
                if (!l._prev_level || l._prev_level.State == Level.StateType.CAPTURED) {
                    l.State = Level.StateType.UNLOCKED;
                }
            }                

        }
        if (UserDataStorage.IsPremium) {
            OpenLockedByPremium();
        }

        // Runs after level states are final, because Open re-unlocks levels on the island from
        // those states.
        for (int islandIdx=0; islandIdx<LockedIslands.Count; islandIdx++) {
            LockedIslandScript island = LockedIslands[islandIdx];
            if (!island.locked) {
                island.Open();
            }
            else {
                island.Close();
            }
        }
    }

    public static void onPremiumBought() {
        _instance.OpenLockedByPremium();
    }

    /// <summary>
    /// The unlock is saved before the camera moves; the island animates open only when the move
    /// completes.
    /// </summary>
    public void OpenLockedIsland(int island_id) {
        LockedIslandScript island = GetIsland(island_id);
        UserDataStorage.addUnlockedIsland(island_id);
        GetComponent<Drag_Zoom>().MoveToPositionAnim(island.transform.position, island.OpenWithAnimation);
    }

    /// <summary>
    /// The premium level unlocks only if it is not captured and its predecessor is absent or
    /// captured, matching the normal unlock rule.
    /// </summary>
    public void OpenLockedByPremium() {
        Level lockedByPremium = lockedByPremiumLevel;
        if (lockedByPremium != null) {
            if ( lockedByPremium.State != Level.StateType.CAPTURED && (lockedByPremium.prev_level == null || lockedByPremium.prev_level.State == Level.StateType.CAPTURED)) {
                lockedByPremium.State = Level.StateType.UNLOCKED;
            }
        }
    }

    /// <summary>
    /// Returns the first flagged level in the Hashtable's enumeration order, or null.
    /// </summary>
    public Level lockedByPremiumLevel {
        get {
            foreach (DictionaryEntry lvl in _instance._levels) {
                Level l = lvl.Value as Level;
                if ( l.lockedByPremium ) {
                    return l;
                }
            }
            return null;
        }
    }

    void OnEnable() {
        Init();
    }

    void OnDisable() {

    }

    public static LocationMapManager GetInstance() {
        return _instance;
    }

    public static Level GetLevel(int num) {
        return (Level)_instance._levels[num];
    }

    /// <summary>
    /// Matches on number_real, not on the table key used by GetLevel.
    /// </summary>
    public static Level GetLevelByRealNum(int real_num){

        foreach (DictionaryEntry lvl in _instance._levels) {
            Level l = lvl.Value as Level;
            if ( l.number_real == real_num ) {
				return l;
            }
        }

        return null;
    }

    /// <summary>
    /// Picks the locked island with the smallest id, for example ids 3 and 2 locked gives 2; with
    /// none locked it falls back to the premium island.
    /// </summary>
    MonoBehaviour getNextLockedIsland() {
        LockedIslandScript firstLockedIsland = null;
        for (int i=0; i<LockedIslands.Count; i++) {
            if (LockedIslands[i].locked) {
                if (firstLockedIsland == null || firstLockedIsland.island_id > LockedIslands[i].island_id) {
                    firstLockedIsland = LockedIslands[i];
                }
            }
        }
        if (firstLockedIsland != null) {
            return firstLockedIsland;
        }
        else {
            return premiumIsland;
        }

    }

    /// <summary>
    /// Walks completed levels from newest to oldest and returns the first UNLOCKED successor it
    /// finds, so the map targets the newest playable follow-up; null if there is none.
    /// </summary>
    Level getLastOpenedLevel() {
        Level lastComplLevel = null;
        if (UserDataStorage.AllCompletedLevels.Count == 0) {
            return lastComplLevel;
        }
        for (int i = UserDataStorage.AllCompletedLevels.Count - 1; i > -1; i--) {
            Level complLevel = GetLevel(UserDataStorage.AllCompletedLevels[i].level_number);
            if (complLevel == null) {
                Debug.Log("lastComplLevel");
                continue;
            }

            if (complLevel.next.Length > 0) {
                for (int j = 0; j < complLevel.next.Length; j++) {
                    Level next = complLevel.next[j];
                    if (next.State == Level.StateType.UNLOCKED) {
                        return next;
                    }
                }
            }
        }
        return lastComplLevel;
    }

    public void MoveToPosition() {
        Level lastComplLevel = getLastOpenedLevel();
        Level firstLevel = GetLevel(31);
        if (lastComplLevel != null) {
            Vector3 movegoalpos = lastComplLevel.transform.position;

            // When the target follows the level just completed, it is shown locked and the flag is
            // reset to 0 so the unlock animation plays only once.
            if (lastComplLevel.prev_level != null && UserDataStorage.Just_Completed_Level == lastComplLevel.prev_level.number) {
                lastComplLevel.FalseLock();
                UserDataStorage.Just_Completed_Level = 0;

                GetComponent<Drag_Zoom>().MoveToPositionAnim(movegoalpos,OnCompleteMoveToOpenedLevel);
                Debug.Log("ANIM MOVE TO LEVEL " + isJustDragged);
            }
            else {
                GetComponent<Drag_Zoom>().moveToPosition(movegoalpos);
            }
        }
        else {
            // With no playable successor, the camera goes to the first level until it is captured,
            // then to the next locked island.
            if (firstLevel.State != Level.StateType.CAPTURED) {
                GetComponent<Drag_Zoom>().moveToPosition(firstLevel.transform.position);
            }
            else {
                GetComponent<Drag_Zoom>().MoveToPositionAnim(getNextLockedIsland().transform.position, () => {
                    Debug.Log("MOVING TO LOCKED ISLAND");
                }
                );
            }
        }
    }

    /// <summary>
    /// Recomputes the target through getLastOpenedLevel rather than taking it from MoveToPosition.
    /// </summary>
    private void OnCompleteMoveToOpenedLevel() {
        Level lastComplLevel = getLastOpenedLevel();
        lastComplLevel.falseUnlock();
        BaseWindowScript.showSpark(lastComplLevel.gameObject, "open_wave");
    }

    public static bool isJustDragged {
        get {
            return _instance.GetComponent<Drag_Zoom>().isJustDragged;
        }
    }

    public delegate void VoidDelegate();
}
