/*
 * Switches the menu hierarchy between the location map, the achievement list and the laboratory by
 * activating one child scene and deactivating the others, then refreshing the shared HUD and money
 * displays. Start finds the three children and opens the laboratory after a level when it applies,
 * or the map otherwise. It also shows any pending all-modes reward and sends one startup request
 * whose reply can grant crystals. Escape goes back to the map, or from the map to the start
 * screen.
 */
using UnityEngine;
using System.Collections;

public class SceneManager : MonoBehaviour 
{
    public enum Scene 
    {
        LABORATORY,
        LOCATIONS,
        ACHIEVE_LIST,
        MAIN_MENU
    }

    public static GameObject locationScene;
    static GameObject achieveListScene;
    public static GameObject labScene;
    static GameObject startScene;

    static SceneManager _instance = null;
    static Scene _curScene;
    static TutorialWindowScript _tutorWindow;
    static GameObject _musicAndSoundPanel;
	
	/// <summary>
	/// Set from the showFlurryWindow field of the startup reply; stays 0 until a successful reply
	/// arrives.
	/// </summary>
	public static int showFlurryWindowLevel;

    /// <summary>
    /// Derived from which child is active rather than stored. If any child is missing it reports
    /// LOCATIONS, the lab wins if it and the achievement list are both active, and MAIN_MENU is
    /// never returned.
    /// </summary>
    public static Scene curScene
    {
        get
        {
            if (labScene == null || achieveListScene == null || locationScene == null)
            {
                return Scene.LOCATIONS;
            }

            if (labScene.active)
            {
                return Scene.LABORATORY;
            }
            if (achieveListScene.active)
            {
                return Scene.ACHIEVE_LIST;
            }
            return Scene.LOCATIONS;
        }
    }

    public static TutorialWindowScript tutorWindow
    {
        get
        {
            if (_tutorWindow == null)
            {
                _tutorWindow = WindowManager.GetWindow("TutorialWindow") as TutorialWindowScript;
            }
            return _tutorWindow;
        }
    }

    /// <summary>
    /// Found by name on first use. GameObject.Find sees only active objects, so the first lookup
    /// must happen while the panel is active; later calls reuse the cached reference.
    /// </summary>
    static GameObject musicAndSoundPanel
    {
        get
        {
            if (_musicAndSoundPanel == null)
            {
                _musicAndSoundPanel = GameObject.Find("SoundAndMusicPanel");
            }
            return _musicAndSoundPanel;
        }
    }
	
	void Start ()
    {
        Make_Post_URL_Request();
        _instance = this;
        locationScene = Util.GetChildByName(transform, "Locations");
        achieveListScene = Util.GetChildByName(transform, "AchieveList");
        labScene = Util.GetChildByName(transform, "Laboratory");

        checkPremium();

        LabItemManager.AllLaboratoryItems = null;
        // The lab counts as available when the cheapest item fits the player's stars and not every
        // item is at max level.
        bool labAvailable = (LabItemManager.minAvailablePrice <= UserDataStorage.stars) && !LabItemManager.AllItemsMaxLevelUpgraded;
        // Only a return from a level can open the lab, and then only if it is available or
        // JustOpenedSkill_ID is non-empty, and Just_Completed_Level is not 31; every other case
        // loads the map.
        if (StartlocationScript.LOADING_AFTER_LEVEL)
        {
            if ((labAvailable) || LabItemManager.JustOpenedSkill_ID.Length > 0)
            {
                if (UserDataStorage.Just_Completed_Level != 31)
                {
                    LoadLaboratory();
                }
                else
                {
                    LoadLocation();
                }
            }
            else
            {
                LoadLocation();
            }
        }
        else
        {
            LoadLocation();
        }

        // A pending reward is shown once and then zeroed so the next start does not show it again.
        if (UserDataStorage.Level_With_Modes_Reward > 0)
        {
            DailyWindowScript.ShowAllModesCompletedBonus(UserDataStorage.Level_With_Modes_Reward);
            UserDataStorage.Level_With_Modes_Reward = 0;
        }
	}
	
	
	/// <summary>
	/// Reads curScene, so it must run after the scene objects are switched. The lab gets corner y
	/// 42 and bottom y -7400, and any other scene gets 56 and -3200. DefaultFullHud must be active
	/// for GameObject.Find to return it.
	/// </summary>
	static void AdjustBottomPanel()
	{
		bool isLabScene 			= (curScene == Scene.LABORATORY);
		GameObject go 				= GameObject.Find("DefaultFullHud");

		
		Transform left_corner_metal	= go.transform.FindChild("BLA").FindChild("Metal_Corner");
		Transform right_corner_metal= go.transform.FindChild("BRA").FindChild("Metal_Corner");
		Transform bottom_meta 		= go.transform.FindChild("BottomAnchor").FindChild("MapHudBg");
		
		Vector3 left_pos			= left_corner_metal.localPosition;	left_pos.y = (isLabScene)?(42):(56);
 		Vector3 right_pos			= right_corner_metal.localPosition; right_pos.y = (isLabScene)?(42):(56); 
		Vector3 bottom_pos			= bottom_meta.localPosition;		bottom_pos.y = (isLabScene)?(-7400):(-3200);
		
		left_corner_metal.localPosition 	= left_pos;
		right_corner_metal.localPosition 	= right_pos; 
		bottom_meta.localPosition 			= bottom_pos;
	}

    void checkPremium()
    {
    }

    /// <summary>
    /// Turns on the map manager and IslandLock_1 and runs Init. With waitForInit, LoadMap runs 0.3
    /// s later through a coroutine started by name on _instance, so that method name must not
    /// change.
    /// </summary>
    public static void LoadLocation(bool waitForInit = false)
    {
        LabItemManager.AllLaboratoryItems = null;
        LocationMapManager._instance.gameObject.SetActiveRecursively(true);
        LocationMapManager._instance.gameObject.active = true;

        Util.GetChildByName(LocationMapManager._instance.transform, "IslandLock_1").SetActiveRecursively(true);

        LocationMapManager._instance.Init();
        if (waitForInit)
        {
            _instance.StartCoroutine("onMapLoadingComplete", 0.3f);
        }
        else
        {
            LoadMap();
        }
    }

    IEnumerator onMapLoadingComplete(float time)
    {
        yield return new WaitForSeconds(time);
        LoadMap();
    }

    /// <summary>
    /// The shared final step for the map: it enables the sound panel and location scene and
    /// disables the other two scenes. It then refreshes the HUD, item texts, daily button, counts
    /// and money, and starts looping map music.
    /// </summary>
    static void LoadMap()
    {
        if (!musicAndSoundPanel.active)
        {
            musicAndSoundPanel.SetActiveRecursively(true);
        }

        if (!locationScene.active)
        {
            locationScene.SetActiveRecursively(true);
        }
        if (achieveListScene.active)
        {
            achieveListScene.SetActiveRecursively(false);
        }
        if (labScene.active)
        {
            labScene.SetActiveRecursively(false);
        }

        AdjustBottomPanel();
        ItemInfo.instance.initButtonsAndTexts();
        DailyButtonScript.SetActive(true);
        _instance.BroadcastMessage("initCount");
		UserDataStorage.BroadcastForMoneyChange();

        SoundManager.Play(SoundManager.TRACK3, 0, true, SoundManager.music_volume, null);

        LocationMapManager._instance.MoveToPosition();

    }

    /// <summary>
    /// Counterpart to LoadMap for the achievement list. Broadcasting Start reruns the Start methods
    /// in the list's hierarchy so it rebuilds its contents.
    /// </summary>
    public static void LoadAchieveList()
    {
        SoundManager.Play(SoundManager.OPEN_SHOP, 20, false, 0.3f, null);

        LocationMapManager._instance.gameObject.SetActiveRecursively(false);
        if (musicAndSoundPanel.active)
        {
            musicAndSoundPanel.SetActiveRecursively(false);
        }

        if (locationScene.active)
        {
            locationScene.SetActiveRecursively(false);
        }
        if (!achieveListScene.active)
        {
            achieveListScene.SetActiveRecursively(true);
        }
        if (labScene.active)
        {
            labScene.SetActiveRecursively(false);
        }

        AdjustBottomPanel();
        ItemInfo.instance.initButtonsAndTexts();
        DailyButtonScript.SetActive(false);
        achieveListScene.BroadcastMessage("Start");
		UserDataStorage.BroadcastForMoneyChange();
    }

    /// <summary>
    /// The lab object is activated unconditionally, its Start methods are rerun by broadcast, and
    /// the new-skill check runs last, after money is refreshed.
    /// </summary>
    public static void LoadLaboratory()
    {
        LocationMapManager._instance.gameObject.SetActiveRecursively(false);
        LabItemManager.AllLaboratoryItems = null;

        SoundManager.Play(SoundManager.LAB_ENTER, 20, false, 0.3f, null);

        if (musicAndSoundPanel.active)
        {
            musicAndSoundPanel.SetActiveRecursively(false);
        }

        if (locationScene.active)
        {
            locationScene.SetActiveRecursively(false);
        }
        
        if (achieveListScene.active)
        {
            achieveListScene.SetActiveRecursively(false);
        }

        labScene.SetActiveRecursively(true);

        AdjustBottomPanel();
        ItemInfo.instance.initButtonsAndTexts();
        DailyButtonScript.SetActive(false);
        labScene.BroadcastMessage("Start");
        tutorWindow.showTutorWindow("lab", false);
		UserDataStorage.BroadcastForMoneyChange();
		
		LabItemManager.checkForNewSkillOpened();
    }

    public static void LoadStartScreen()
    {
        StartlocationScript.LoadStartScreen();
    }

    void OnApplicationPause(bool paused)
    {
    }

    /// <summary>
    /// Sends the device unique identifier as a query parameter; WaitForRequest handles the reply
    /// once the download finishes.
    /// </summary>
    void Make_Post_URL_Request()
    {
        string url = "https://rewards.example/ad/rewards?udid=" + SystemInfo.deviceUniqueIdentifier;
        WWW www = new WWW(url);
        StartCoroutine(WaitForRequest(www));
    }

    IEnumerator WaitForRequest(WWW www)
    {
        yield return www;
        if (www.error == null)
        {
            JSONObject json = new JSONObject(www.data);
            
            bool status = System.Convert.ToBoolean(json.GetField("status").ToString());

             if (json.HasField("flurry"))
             {
                JSONObject flurry = json.GetField("flurry");
                Debug.Log("flurry object: " + flurry);
                if (flurry.HasField("install"))
                {
                    // A reward is granted only when install and total_reward both parse above 0;
                    // for example, install 1 and total_reward 50 adds 50 crystals and shows the
                    // bonus window.
                    int install = System.Convert.ToInt32(flurry.GetField("install").ToString());
                    if(install > 0) 
                    {
                        if (flurry.HasField("total_reward"))
                        {
                            int total_reward = System.Convert.ToInt32(flurry.GetField("total_reward").ToString());

                            if(total_reward > 0) 
                            {
                                UserDataStorage.crystals += total_reward;
                                DailyWindowScript.ShowFlurryBonus(total_reward);
                            }
                        }
                    }
                }
            }

            showFlurryWindowLevel = System.Convert.ToInt32(json.GetField("showFlurryWindow").ToString());
        }
    }
	
	void Update ()
	{	
		// GetKeyUp fires once per release; outside the map it uses the delayed map load.
		if(Input.GetKeyUp(KeyCode.Escape)) 
		{
            WindowManager.CloseAllWindows();
            if (curScene != Scene.LOCATIONS)
            {
                LoadLocation(true);
            }
			else 
			{	
				StartlocationScript.LoadStartScreen();
			}			
		}	
	}

}
