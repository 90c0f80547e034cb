/*
 * Tracks statistics for the level being played and decides when it ends. A static current
 * instance, also stored in levels_data under its level number, is replaced by InitNewLevel.
 * Gameplay code feeds counters through the Add methods and reports unit and dome totals through
 * SetScores and SetDomes, each of which runs CheckTheEnd. CheckTheEnd applies the mode's win or
 * loss rule and calls ShowGameOver, which turns the counters into crystal reward rows and stars,
 * fills the game-over window, credits storage on a win and logs an analytics event.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[Serializable]
public class CurrentLevelData {
	/// <summary>
	/// One earned achievement: the prefab to show, the experience it grants and its name.
	/// </summary>
	public struct AchieveData {
		public GameObject prefab;
		public int exp;
		public string name;
	}

	public int level_number;
	public int real_level_number;
	public int time_left;
	/// <summary>
	/// Holds one value per dome; GetRecaptured reports the largest of them, not a sum.
	/// </summary>
	public Dictionary<DomeBehaviourScript, int> tower_recaptured = new Dictionary<DomeBehaviourScript, int>();
	public int killed;
	public int lost;
	public int produced;
	public int birds_hited;
	public int total_scores;
	public int towers_captured;
	public int towers_lost;
	public int player_units_number;
	public int enemy_units_number;
	public int player_domes_number;
	public int enemy_domes_number;
	public int enemy_killed_by_boss;
	public bool used_skills;
	public Dictionary<SkillLevel.Type, int> used_skill = new Dictionary<SkillLevel.Type, int>();
	public bool victory;
	/// <summary>
	/// Set by EndLevel; once it is true, CheckTheEnd returns immediately.
	/// </summary>
	public bool _ended;

    /// <summary>
    /// Maps a level number to its CurrentLevelData; it is created on the first InitNewLevel.
    /// </summary>
    public static Hashtable levels_data; 
	public static CurrentLevelData current;
	public static AchieveData[] achieves = null;
	/// <summary>
	/// Time.time of the last check that found the losing side's units still out; the victory and
	/// defeat checks both wait 2 seconds after it.
	/// </summary>
	private static float units_out_time = 0;

	public CurrentLevelData() {
		Reset();
	}

	/// <summary>
	/// Replaces any stored data for this number with a fresh object; Remove comes first because
	/// Hashtable.Add throws on a duplicate key. Fields that Reset leaves alone, such as
	/// towers_captured, start at zero because the object is new.
	/// </summary>
	public static void InitNewLevel(int _number) {
        if (levels_data == null) levels_data = new Hashtable();
        levels_data.Remove(_number);
        levels_data.Add(_number, new CurrentLevelData());
		current = levels_data[_number] as CurrentLevelData;
		current.Reset();
		current.level_number = _number;
		current.real_level_number = Level.GetRealNumber(_number);
		current._ended = false;
		current.victory = false;

        // The start event always reports winner true and zero crystals.
        string eventName = "STARTED_LEVEL_" + current.real_level_number;
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("mode", UserDataStorage.mode.ToString());
        param.Add("winner", "true");
        param.Add("crystals", "0");
        FlurryAndroid.logEvent(eventName, param, false);
	}

	public static void RestartLevel() {
		// Skills used in this attempt go back to storage before InitNewLevel replaces used_skill
		// and the counts are lost.
		foreach (KeyValuePair<SkillLevel.Type, int> data in current.used_skill) {
			UserDataStorage.AddSkillToStorage(data.Key, data.Value);
		}
		InitNewLevel(current.level_number);
		TutorialScript.ResetTutorial();
		current._ended = false;
		LevelInitiator.ResetGUI();
		LevelInitiator.StartNormal(false);
		UnitsPool.Reset();
		
        string eventName = "RESTARTED_LEVEL_" + current.real_level_number;
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("mode", UserDataStorage.mode.ToString());
        FlurryAndroid.logEvent(eventName, param, false);
        // The scene number comes from the loaded scene's name: "AnimatterWars_level_5" splits into
        // three parts, and the third, 5, is reloaded.
        Application.LoadLevel("AnimatterWars_level_" + Convert.ToInt32(Application.loadedLevelName.Split('_')[2]));
	}

	public static void LoadLevel(int level_number) {
        GC.Collect();
        LoadingLevelPanelScript.isLoading = true;
		InitNewLevel(level_number);
		TutorialScript.restart_count = -1;
		TutorialScript.ResetTutorial();
        LevelInitiator.show_movie = true;
		LevelInitiator.StartNormal(false);
		UnitsPool.Reset();
        Application.LoadLevelAsync("AnimatterWars_level_" + current.level_number);
		current._ended = false;
	}

    public void Reset()
    {
		// level_number is zeroed here, so callers set it after Reset.
		level_number = 0;
		time_left = 0;
		killed = 0;
		lost = 0;
		produced = 0;
		birds_hited = 0;
		player_units_number = 0;
		enemy_units_number = 0;
		player_domes_number = 0;
		enemy_domes_number = 0;
        enemy_killed_by_boss = 0;

		tower_recaptured = new Dictionary<DomeBehaviourScript, int>();
		// Resetting also rearms the first-capture flags in DomeAttackBS, as EndLevel does.
		DomeAttackBS.first_enemy_capture = true;
		DomeAttackBS.first_player_capture = true;

		_ended = false;
		used_skills = false;
		used_skill = new Dictionary<SkillLevel.Type, int>();
    }

    public static void AddLostUnits(int data_)
    {
        current.lost += data_;
    }

    public static void AddKilledUnits(int killed, SquadData.SquadType squad_type)
    {
        current.killed += killed;
        UserDataStorage.AddAchiveState("uniKill", killed);
        UserDataStorage.AddQuestProgress(QuestsData.QUEST_TYPE.KILL_UNITS, killed, (int)squad_type, current.real_level_number);
    }

    public static void AddProducedUnits(int produced, SquadData.SquadType squad_type)
    {
        current.produced += produced;
        UserDataStorage.AddAchiveState("uniCreate", produced);
        UserDataStorage.AddQuestProgress(QuestsData.QUEST_TYPE.PRODUCE_UNITS, produced, (int)squad_type, current.real_level_number);
    }

	public static void AddTowesCaptured(int tow_capt, SquadData.SquadType tower_type)
	{
		current.towers_captured += tow_capt;
		UserDataStorage.AddAchiveState("towCaptured", tow_capt);
        UserDataStorage.AddQuestProgress(QuestsData.QUEST_TYPE.CAPTURE_TOWERS, tow_capt, (int)tower_type, current.real_level_number);
	}

    public static void AddTowesLost(int data_)
    {
        // In this mode any call ends the level in defeat, even with data_ 0.
        if(UserDataStorage.mode == Level.LevelMode.NOT_ONE_STEP_BACK)
        {
            ShowGameOver(false);
        }
        current.towers_lost += data_;
    }


    /// <summary>
    /// The number is not used; each call only reruns the end check.
    /// </summary>
    public static void AddPlayerUnit(int _number) {
		CheckTheEnd();
	}

	public static void AddEnemyUnit(int _number) {
		CheckTheEnd();
	}

	public static void SetTowerRecaptured(DomeBehaviourScript dbs, int val) {
		// Ignored when no level is active.
		if (current == null || current.tower_recaptured == null) return;
		current.tower_recaptured[dbs] = val;
	}

	public static int GetRecaptured() {
		// Starts at 0, so an empty map yields 0.
		int max = 0;
		foreach (KeyValuePair<DomeBehaviourScript, int> pair in current.tower_recaptured) {
			if (pair.Value > max) max = pair.Value;
		}
		return max;
	}

	public static void SetScores(int _player, int _enemy) {
        // With no level active, level 1 is set up silently so the scores have somewhere to go;
        // SetDomes does the same but logs a warning.
        if (current == null) InitNewLevel(1);
        current.player_units_number = _player;
		current.enemy_units_number = _enemy;
		CheckTheEnd();
	}
	
	public static void SetDomes(int _player, int _enemy) {
        if (current == null) 
        {
            Debug.LogWarning("LEVEL INITED BAD");
            InitNewLevel(1);
        }
		current.player_domes_number = _player;
		current.enemy_domes_number = _enemy;
		CheckTheEnd();
	}

	public static bool Ended() {
        if (current == null) return false;
		return current._ended;
	}

	private static void CheckTheEnd() {
        // Nothing happens once the level has ended or while the level timer is stopped.
        if (current._ended)
            return;
        if (LevelTimer.Stopped())
            return;

        // Colonization is lost when the level time runs out, whatever the domes.
        if (UserDataStorage.mode == Level.LevelMode.COLONIZATION && LevelTimer.GetLevelTime() <= 0)
        {
            ShowGameOver(false);
            return;
        }
        // These two modes can only be lost here, when no player domes are left; otherwise the
        // check ends without testing for victory.
        if (UserDataStorage.mode == Level.LevelMode.KING_OF_THE_HILL || UserDataStorage.mode == Level.LevelMode.KILL_THE_BOSS)
        {
            if (current.player_domes_number == 0)
            {
                EndLevel();
                ShowGameOver(false);
            }
            return;
        }
        // Counts reported in the first 2 seconds of play never end the level.
        if (LevelTimer.GetFactTime() <= 2)
            return;
        // Enemy losses are tested before player losses, so if neither side has domes, only the
        // enemy case runs in this call.
        if (current.enemy_domes_number == 0 && Time.time - units_out_time > 2) {
            // While enemy units are still out, the time is noted and the next attempt waits at
            // least 2 more seconds.
            if (UnitsPool.UnitsOut(SquadData.OwnerType.ENEMY)) {
                units_out_time = Time.time;
                return;
            }

            /* Do victory :) */
            UserDataStorage.LevelsCaptured.Add(current.level_number);
            UserDataStorage.SaveUser();
            EndLevel();
			CreateAchieves();
			current.victory = true;
            #region victory movie
            // A movie named after the level, for example "3MovieEnd" for level 3, takes the place
            // of the game-over window when it exists.
            Movie m = Movie.GetMovie(current.level_number + "MovieEnd");
            if (m != null)
            {
                m.active = true;
                Movie.StartMovie(current.level_number + "MovieEnd");
            }
            else
                ShowGameOver(true);
            #endregion
            return;
        } else if (current.player_domes_number == 0 && Time.time - units_out_time > 2) {
            if (UnitsPool.UnitsOut(SquadData.OwnerType.PLAYER)) {
                units_out_time = Time.time;
                return;
            }
            
            /* Do defeat :( */
            EndLevel();
            ShowGameOver(false);
            return;
        }

        // Puzzle mode is also lost once the player has no units, even with domes left.
        if (UserDataStorage.mode == Level.LevelMode.PAZZLE && current.player_units_number == 0)
        {
            ShowGameOver(false);
        }
	}

	public static void ShowGameOver(bool winner) {
		// The level is marked ended first, so later end checks return early.
		EndLevel();

		GameOverWindowScript gows = (GameOverWindowScript) WindowManager.GetWindow("GameOverWindow");
		gows.winner = winner;
        // Read before AddLevelModeFinished updates storage, so it reflects earlier results: a
        // level with no stars yet in this mode earns the default crystal row.
        bool is_captured = UserDataStorage.GetLevelModeStarsNumber(current.level_number, UserDataStorage.mode) > 0;
        if (winner)
        {
            UserDataStorage.AddTutorialComplete(current.level_number);
            UserDataStorage.AddLevelCompleted(current.level_number);
            UserDataStorage.AddQuestProgress(QuestsData.QUEST_TYPE.COMPLETE_MODES, 1, (int)UserDataStorage.mode, current.real_level_number);
        }

		int crystals = 0;
		gows.AddLineData(Localization.instance.Get("#Time"), LevelTimer.GetString(LevelTimer.GetFactTime()), 0, false, true);
        gows.max_star_number = Mathf.Clamp(LevelData.MaxStarCountForLevelMode(current.level_number, UserDataStorage.mode), 0, 3);
        gows.star_number = Mathf.Clamp(LevelData.GetStarsByLevelMode(current.level_number, UserDataStorage.mode, LevelTimer.GetFactTime(), LevelTimer.GetLevelTime()), 0,gows.max_star_number);
        gows.need_stars = !LevelData.HasDefaultStars(Level.GetRealNumber(current.level_number), UserDataStorage.mode);


        int reward_ways_num = 0;
        if (!is_captured)
        {
            crystals += AddData(gows, "#level_completed", 0, RewardLevelData.GetDefaultCrystalCount(Level.GetRealNumber(current.level_number), UserDataStorage.mode));
            reward_ways_num++;
        }

        // Each lookup returns a pair: [0] is the crystal reward and [1] the value shown on the
        // row; a zero reward adds no row.
        int[] addPair = RewardLevelData.GetMoreCrystalCount("#Units_created", current.produced);
        if (addPair[0] > 0)
        {
            crystals += AddData(gows, "#Units_created", addPair[1], addPair[0]);
            reward_ways_num++;
        }

        addPair = RewardLevelData.GetMoreCrystalCount("#Enemy_destroyed", current.killed);
        if (addPair[0] > 0)
        {
            crystals += AddData(gows, "#Enemy_destroyed", addPair[1], addPair[0]);
            reward_ways_num++;
        }

        addPair = RewardLevelData.GetMoreCrystalCount("#Tower_captured", current.towers_captured);
        if (addPair[0] > 0)
        {
            crystals += AddData(gows, "#Tower_captured", addPair[1], addPair[0]);
            reward_ways_num++;
        }

        addPair = RewardLevelData.GetMoreCrystalCount("#Tower_recaptured", GetRecaptured());
        if (addPair[0] > 0)
        {
            crystals += AddData(gows, "#Tower_recaptured", addPair[1], addPair[0]);
            reward_ways_num++;
        }
        addPair = RewardLevelData.GetLessCrystalCount("#No_lost_towers", current.towers_lost);
        if (addPair[0] > 0)
        {
            crystals += AddData(gows, "#No_lost_towers", addPair[1], addPair[0]);
            reward_ways_num++;
        }

        addPair = RewardLevelData.GetLessCrystalCount("#Units_lost", current.lost);
        // The first six rows need no check, and each later row checks the count first, so the
        // window lists at most six reward rows.
        if (addPair[0] > 0 && reward_ways_num < 6)
        {
            crystals += AddData(gows, "#Units_lost", addPair[1], addPair[0]);
            reward_ways_num++;
        }

        if (current.birds_hited > 0 && reward_ways_num < 6)
        {
            // One crystal per bird hit: 4 birds add 4 crystals.
            crystals += current.birds_hited;
            AddData(gows, "#Birds_Hited", current.birds_hited, current.birds_hited);
            reward_ways_num++;
        }

        if (reward_ways_num < 6)
        {
            addPair = RewardLevelData.GetMoreCrystalCount("#Boss_eat_enemy", current.enemy_killed_by_boss);
            if (addPair[0] > 0)
            {
                crystals += AddData(gows, "#Boss_eat_enemy", addPair[1], addPair[0]);
                reward_ways_num++;
            }
        }

        if (reward_ways_num < 6 && !UserDataStorage.IsLevelCaptured(current.level_number))
        {
            addPair = RewardLevelData.GetMoreCrystalCount("#Level_completed_times", UserDataStorage.GetLevelCompeleNumber(current.level_number));
            if (addPair[0] > 0)
            {
                crystals += AddData(gows, "#Level_comleted_times", addPair[1], addPair[0]);
                reward_ways_num++;
            }
        }
        // crystals now holds the sum of every reward row added above.
        gows.AddLineData(Localization.instance.Get("#Total"), string.Empty, crystals, true, true);

        if (winner)
        {
            // Stored stars only grow. With 1 stored and 3 earned, 2 are added and 3 are saved;
            // with 3 stored and 2 earned, nothing is added and 3 stays.
            int newStarCount = Mathf.Max(gows.star_number, UserDataStorage.GetLevelModeStarsNumber(current.level_number, UserDataStorage.mode));
            int newAddStarCount = gows.star_number - UserDataStorage.GetLevelModeStarsNumber(current.level_number, UserDataStorage.mode);
            newAddStarCount = Mathf.Max(0, newAddStarCount);
            UserDataStorage.stars += newAddStarCount;
            UserDataStorage.AddLevelModeFinished(current.level_number, UserDataStorage.mode, newStarCount);
            // Crystals are credited only on a win, although total_scores below records them either
            // way.
            UserDataStorage.crystals += crystals;
        }

	    current.total_scores = crystals;
        WindowManager.ShowWindow("GameOverWindow", true);
        

        string eventName = "COMPLETED_LEVEL_" + current.real_level_number;
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("mode", UserDataStorage.mode.ToString());
        param.Add("winner", winner.ToString());
        param.Add("crystals", UserDataStorage.TotalActiveLabItemsPrice.ToString());
        param.Add("time", LevelTimer.GetFactTime().ToString());
        FlurryAndroid.logEvent(eventName, param, false);
	}

	/// <summary>
	/// Adds one row and returns its reward so callers can sum it.
	/// </summary>
	private static int AddData(GameOverWindowScript gows, string key, int val, int _win_crystals) {
		gows.AddLineData(Util.GetLocalizedStringWithValue(key,val), string.Empty + val, _win_crystals, false, false);

		return _win_crystals;
	}

	/// <summary>
	/// Adds three fixed entries, all loading the same resource prefab.
	/// </summary>
	public static void CreateAchieves() {
        CreateAchieve("testAchievePrefab", "someAchieveName1", 120);
        CreateAchieve("testAchievePrefab", "someAchieveName2", 150);
        CreateAchieve("testAchievePrefab", "someAchieveName3", 10);
	}

	public static void CreateAchieve(string pref_name, string achieve_name, int exp) {
		GameObject gmo = (GameObject) Resources.Load(pref_name);

		AddAchieve(new AchieveData() { prefab = gmo, name = achieve_name, exp = exp });
	}

	public static void AddAchieve(AchieveData achieveData) {
		// The array grows by one on each call, and earlier entries are copied across so their
		// order is kept.
		AchieveData[] new_achi = new AchieveData[achieves != null ? achieves.Length + 1 : 1];
		if (achieves != null) {
			for (int i = 0; i < achieves.Length; i++) {
				new_achi[i] = achieves[i];
			}
		}

		new_achi[new_achi.Length - 1] = achieveData;
		achieves = new_achi;
	}

	public static void EndLevel() {
		// Rearms the first-capture flags and sets _ended, which stops CheckTheEnd for the rest of
		// the level.
		DomeAttackBS.first_enemy_capture = true;
		DomeAttackBS.first_player_capture = true;
		current._ended = true;
	}
}
