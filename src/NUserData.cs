/*
 * Holds the player's saved progress as one XML-serializable object kept in a static singleton,
 * along with a few static build settings and store links. GetInstance creates a temporary object
 * whose LoadUser either deserializes the stored string into the singleton or resets itself to
 * defaults and becomes the singleton, saving in both cases. Per-entry records are small structs
 * kept in lists. Because list elements are copies, the update methods rebuild each list with
 * changed copies instead of editing it in place. SaveUser always writes the singleton, and only
 * the active-lab-item methods and InitQuests save by themselves.
 */
using System;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class NUserData
{
    public const string DEVELOPER_PUBLIC_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
    public const string APP_ID_FOR_FLURRY = "YOUR_FLURRY_API_KEY";

    /// <summary>
    /// Starting premium value for a reset user. When it is 1, ResetUser also grants bonus crystals
    /// and stars, and AppIcon picks the gold icon.
    /// </summary>
    public static int defPremium = 1;	
	public static bool isAmazon {
		get {
			return false;
		}
	}

    public static bool isTequila = false;

    public static string AndroidGameLink {
        get {
            string link = (defPremium == 1) ? "https://store.example/apps/details?id=com.example.gamegold" : "https://store.example/apps/details?id=com.example.gamegold";
            return link;
        }
    }
    public static string IOSGameLink {
        get {
            string link = (defPremium == 1) ? "https://apps.example/en/app/game/id000000000?mt=8" : "https://apps.example/en/app/game/id000000000?mt=8";
            return link;
        }
    }
    public static string AppIcon {
        get {
            string link = (defPremium == 1) ? "http://images.example/icons/icon_gold.jpg" : "http://images.example/icons/icon_free.jpg";
            return link;
        }
    }
    /// <summary>
    /// Shared singleton and the object SaveUser serializes. It stays null until the first
    /// GetInstance or LoadUser call assigns it.
    /// </summary>
    private static NUserData _instance = null;
    /// <summary>
    /// Public fields marked XmlAttribute become XML attributes, and the lists marked XmlElement
    /// become repeated elements. Private fields such as loaded are not written.
    /// </summary>
    [XmlAttribute]
    public string id = "user";
    [XmlAttribute]
    public float crystals = 0;
    [XmlAttribute]
    public float stars = 0;
    [XmlAttribute]
    public float exp = 1;
    [XmlAttribute]
    public int level = 1;
    [XmlAttribute]
    public int premium = 1;
    [XmlAttribute]
    public int sound_on = 1;
    [XmlAttribute]
    public int music_on = 1;
    [XmlAttribute]
    public float rang = 0;
    [XmlAttribute]
    public int has_been_in_shop = 0;
    [XmlAttribute]
    public int has_been_in_lab = 0;
    [XmlAttribute]
    public int has_been_using_skill = 0;
    [XmlAttribute]
    public int watched_start_movie = 0;
    [XmlElement]
    public List<int> tutorial = new List<int>();
    [XmlElement]
    public List<int> movie = new List<int>();
    [XmlElement]
    public List<int> levels_captured = new List<int>();
    [XmlElement]
    public List<LabItemsData> lab_items = new List<LabItemsData>();
    [XmlElement]
    public List<string> unlocked_lab_items = new List<string>();
    [XmlElement]
    public List<LabItemsData> active_lab_items = new List<LabItemsData>();
    [XmlElement]
    public List<AchievsData> achives_state = new List<AchievsData>();
    [XmlElement]
    public List<SkillsData> skill_items = new List<SkillsData>();
    [XmlElement]
    public List<LevelModeData> level_modes = new List<LevelModeData>();
    [XmlElement]
    public List<LevelCompleteData> level_completed = new List<LevelCompleteData>();
    [XmlElement]
    public List<int> has_entered_mode = new List<int>(17);
    [XmlElement]
    public List<int> unlocked_islands = new List<int>();
    [XmlElement]
    public List<QuestItemData> user_quests = new List<QuestItemData>();
    [XmlElement]
    public List<string> clicked_rewards = new List<string>();

    /// <summary>
    /// The lookups below return a default struct when nothing matches. An absent entry therefore
    /// shows up as a null id or key, a zero level or count, or quest_id 0.
    /// </summary>
    public struct LabItemsData
    {
        public string id;
        public int level;
    }
    public struct SkillsData
    {
        public SkillLevel.Type type;
        public int count;
    }
    public struct LevelModeData
    {
        public int level_number;
        public Level.LevelMode mode;
        public int stars_count;
    }
    public struct AchievsData
    {
        public string key;
        public float data;
    }
    public struct StarsModeData
    {
        public int stars_count;
        public Level.LevelMode level_mode;
    }
    public struct LevelCompleteData
    {
        public int level_number;
        public int count;
    }
    public struct QuestItemData
    {
        public int quest_id;
        public int progress;
        public bool completed;
    }

    /// <summary>
    /// XmlSerializer needs a public parameterless constructor to build the object during
    /// deserialization.
    /// </summary>
    public NUserData()
    {
    }
    /// <summary>
    /// Per-object guard so LoadUser reads storage only once per object. Because it is private it is
    /// not serialized, so a deserialized singleton starts with it false.
    /// </summary>
    private bool loaded = false;
    public void ResetUser()
    {
        // The stored string is deleted first. The defaults set below are not persisted until
        // SaveUser runs.
        EncryptedPlayerPrefs.DeleteKey("user_data");

        id = "user";
        crystals = 15;
        stars = 0;
        exp = 1;
        level = 1;
        // With defPremium 1 the user starts with 15 + 500 = 515 crystals and 0 + 50 = 50 stars;
        // otherwise with 15 and 0.
        if (defPremium == 1)
        {
            stars += 50;
            crystals += 500;
        }
        premium = defPremium;
        rang = 0;
        has_been_in_shop = 0;
        has_been_in_lab = 0;
        has_been_using_skill = 0;
        watched_start_movie = 0;
        sound_on = 1;
        music_on = 1;
        // Fresh lists replace the old ones instead of clearing them, so any other reference to an
        // old list keeps its contents.
        tutorial = new List<int>();
        movie = new List<int>();
        levels_captured = new List<int>();
        lab_items = new List<LabItemsData>();
        unlocked_lab_items = new List<string>();
        active_lab_items = new List<LabItemsData>();
        achives_state = new List<AchievsData>();
        skill_items = new List<SkillsData>();
        level_modes = new List<LevelModeData>();
        level_completed = new List<LevelCompleteData>();
        has_entered_mode = new List<int>(17);
        unlocked_islands = new List<int>();
        user_quests = new List<QuestItemData>();
        clicked_rewards = new List<string>();
    }

    public void LoadUser()
    {
        // A second call on the same object does nothing, even if storage changed meanwhile.
        if (loaded)
        {
            return;
        }
        loaded = true;
        if (EncryptedPlayerPrefs.HasKey("user_data"))
        {
            string data = EncryptedPlayerPrefs.GetString("user_data");
            // When data exists, the deserialized object becomes the singleton, not this one. This
            // object keeps its field initializer values.
            _instance = XmlUtil.XmlUtility.XmlStr2Obj<NUserData>(data);
            // Saving straight away rewrites the stored string from the freshly loaded object.
            SaveUser();
        }
        else
        {
            ResetUser();
            // After the reset this object itself becomes the singleton, so the defaults are what
            // gets saved.
            _instance = this;
            SaveUser();
        }
    }
    /// <summary>
    /// Serializes the static singleton rather than this. Calling it on any NUserData object
    /// therefore writes the shared state.
    /// </summary>
    public void SaveUser()
    {
        string data = XmlUtil.XmlUtility.Obj2XmlStr(_instance);
        EncryptedPlayerPrefs.SetString("user_data", data);
    }
    public static NUserData GetInstance()
    {
        // The temporary object only acts as a loader. Its LoadUser sets _instance, and that is
        // what is returned, whether it is the temporary object itself or a deserialized one.
        if (_instance == null)
        {
            NUserData user = new NUserData();
            user.LoadUser();
        }
        return _instance;
    }	
    public void UnlockLabItem(string id)
    {
        // The IndexOf check keeps each id in the list at most once.
        if (unlocked_lab_items.IndexOf(id) == -1)
        {
            unlocked_lab_items.Add(id);
        }
    }
    public bool IsLabItemUnlocked(string id)
    {
        return (unlocked_lab_items.IndexOf(id) > -1);
    }
    public void ResetUnlockedItems()
    {
        unlocked_lab_items = new List<string>();
    }
    /// <summary>
    /// Returns the first entry with the id, or a default struct with a null id and level 0 when the
    /// id is absent.
    /// </summary>
    public LabItemsData GetLabItem(string id)
    {
        foreach (LabItemsData _tmp in lab_items)
        {
            if (_tmp.id == id)
            {
                return _tmp;
            }
        }
        return new LabItemsData();
    }
    public bool HasLabItem(string id)
    {
        foreach (LabItemsData _tmp in lab_items)
        {
            if (_tmp.id == id)
            {
                return true;
            }
        }
        return false;
    }
    public void SetLabItem(string id, int level)
    {
        // Rebuilds the list because foreach yields read-only copies of struct elements. Every
        // entry with the id gets the new level. If none has it, the list is unchanged, so
        // AddLabItem must create the entry first.
        List<LabItemsData> lab_items_new = new List<LabItemsData>();
        foreach (LabItemsData _tmp in lab_items)
        {
            LabItemsData _l;
            _l = new LabItemsData();
            _l.level = _tmp.level;
            _l.id = _tmp.id;
            if (_tmp.id == id)
            {
                _l.level = level;
            }
            lab_items_new.Add(_l);
        }
        lab_items = lab_items_new;
    }
    /// <summary>
    /// Appends without checking for an existing id. With a duplicate, GetLabItem would only ever
    /// see the first entry.
    /// </summary>
    public void AddLabItem(string id, int level)
    {
        LabItemsData _l;
        _l = new LabItemsData();
        _l.level = level;
        _l.id = id;
        lab_items.Add(_l);
    }
    public void addActiveLabItem(string id, int level)
    {
        // Removing first keeps at most one active entry per id. The store is written twice, once
        // inside removeActiveLabItem and once below.
        removeActiveLabItem(id);
        LabItemsData _l;
        _l = new LabItemsData();
        _l.level = level;
        _l.id = id;
        active_lab_items.Add(_l);
        SaveUser();
    }
    public void removeActiveLabItem(string id)
    {
        LabItemsData _l = getActiveLabItem(id);
        // A missing item comes back as a default struct with a null id, which this check skips.
        if (!string.IsNullOrEmpty(_l.id))
        {
            // Remove matches by struct value, so it deletes the first entry equal in both id and
            // level.
            if (active_lab_items.IndexOf(_l) >= 0)
            {
                active_lab_items.Remove(_l);
            }
        }
        // Saves even when nothing was removed.
        SaveUser();
    }
    public LabItemsData getActiveLabItem(string id)
    {
        for (int i = 0; i < active_lab_items.Count; i++)
        {
            if (active_lab_items[i].id == id)
            {
                return active_lab_items[i];
            }
        }
        return new LabItemsData();
    }
    /// <summary>
    /// Returns the first entry of the type, or a default struct with count 0 when the type is
    /// absent.
    /// </summary>
    public SkillsData GetSkillItem(SkillLevel.Type type)
    {
        foreach (SkillsData _tmp in skill_items)
        {
            if (_tmp.type == type)
            {
                return _tmp;
            }
        }
        return new SkillsData();
    }
    public bool HasSkillItem(SkillLevel.Type type)
    {
        foreach (SkillsData _tmp in skill_items)
        {
            if (_tmp.type == type)
            {
                return true;
            }
        }
        return false;
    }
    public void AddSkillItem(SkillLevel.Type type, int count)
    {
        SkillsData _l;
        _l = new SkillsData();
        _l.count = count;
        _l.type = type;
        skill_items.Add(_l);
    }
    public void AddCountSkillItem(SkillLevel.Type type, int count)
    {
        // Rebuilt for the same reason as SetLabItem. A type with no entry is not added, so
        // AddSkillItem must create it first.
        List<SkillsData> skill_items_new = new List<SkillsData>();
        foreach (SkillsData _tmp in skill_items)
        {
            SkillsData _l;
            _l = new SkillsData();
            _l.count = _tmp.count;
            _l.type = _tmp.type;
            if (_tmp.type == type)
            {
                _l.count += count;
            }
            // The clamp applies to every entry, not only the matched type. For example, a stored
            // count of 2 with count -5 becomes 0 rather than -3.
            if (_l.count < 0)
            {
                _l.count = 0;
            }
            skill_items_new.Add(_l);
        }
        skill_items = skill_items_new;
    }
    public bool HasTutorial(int level)
    {
        foreach (int _tmp in tutorial)
        {
            if (_tmp == level)
            {
                return true;
            }
        }
        return false;
    }
    public bool HasMovie(int level)
    {
        foreach (int _tmp in movie)
        {
            if (_tmp == level)
            {
                return true;
            }
        }
        return false;
    }
    public void AddFreeRewardClicked(string reward_name)
    {
        // Checking first keeps each reward name in the list at most once.
        if (!HasClickedFreeReward(reward_name))
        {
            clicked_rewards.Add(reward_name);
        }
    }
    public bool HasClickedFreeReward(string reward_name)
    {
        return (clicked_rewards.IndexOf(reward_name) > -1);
    }
    //
    // ACHIVE MANAGERS FUNCTIONS
    //
    public bool HasAchieve(string key)
    {
        foreach (AchievsData _tmp in achives_state)
        {
            if (_tmp.key == key)
            {
                return true;
            }
        }
        return false;
    }
    public AchievsData GetAchieve(string key)
    {
        foreach (AchievsData _tmp in achives_state)
        {
            if (_tmp.key == key)
            {
                return _tmp;
            }
        }
        return new AchievsData();
    }
    public void SetAchieve(string key, float data)
    {
        // Replaces data on every entry with the key. Absent keys are not added; AddAchieve does
        // that.
        List<AchievsData> achives_state_new = new List<AchievsData>();
        foreach (AchievsData _tmp in achives_state)
        {
            AchievsData _l;
            _l = new AchievsData();
            _l.data = _tmp.data;
            _l.key = _tmp.key;
            if (_tmp.key == key)
            {
                _l.data = data;
            }
            achives_state_new.Add(_l);
        }
        achives_state = achives_state_new;
    }
    public void AddAchieve(string key, float data)
    {
        AchievsData _l;
        _l = new AchievsData();
        _l.key = key;
        _l.data = data;
        achives_state.Add(_l);
    }
    public bool HasLevelModesData(int level_number, Level.LevelMode mode)
    {
        foreach (LevelModeData _tmp in level_modes)
        {
            if (_tmp.level_number == level_number && (_tmp.mode == mode))
            {
                return true;
            }
        }
        return false;
    }
    public ArrayList CompletedLevelModes(int level_number)
    {
        // Returns the boxed mode of every entry for the level, in list order, or an empty list
        // when there are none.
        ArrayList arr = new ArrayList();
        foreach (LevelModeData _tmp in level_modes)
        {
            if (_tmp.level_number == level_number)
            {
                arr.Add(_tmp.mode);
            }
        }
        return arr;
    }
    public void AddLevelModesData(int level_number, Level.LevelMode mode)
    {
        LevelModeData _l;
        _l = new LevelModeData();
        _l.level_number = level_number;
        _l.mode = mode;
        level_modes.Add(_l);
    }
    /// <summary>
    /// Returns the first entry for the level in any mode, so a level with several modes yields only
    /// the earliest recorded one.
    /// </summary>
    public LevelModeData GetLevelModesData(int level_number)
    {
        foreach (LevelModeData _tmp in level_modes)
        {
            if (_tmp.level_number == level_number)
            {
                return _tmp;
            }
        }
        return new LevelModeData();
    }
    public LevelModeData GetLevelModeStarsData(int level_number, Level.LevelMode mode)
    {
        foreach (LevelModeData _tmp in level_modes)
        {
            if (_tmp.level_number == level_number && _tmp.mode == mode)
            {
                return _tmp;
            }
        }
        return new LevelModeData();
    }
    public void AddLevelModeStarsData(int level_number, Level.LevelMode mode, int stars_count)
    {
        // Overwrites stars_count on each entry matching both level and mode. With no match nothing
        // is added, so AddLevelModesData must record the pair first.
        List<LevelModeData> level_modes_new = new List<LevelModeData>();
        foreach (LevelModeData _tmp in level_modes)
        {
            LevelModeData _l;
            _l = new LevelModeData();
            _l.level_number = _tmp.level_number;
            _l.mode = _tmp.mode;
            _l.stars_count = _tmp.stars_count;
            if (_l.level_number == level_number && _l.mode == mode)
            {
                _l.stars_count = stars_count;
            }
            level_modes_new.Add(_l);
        }
        level_modes = level_modes_new;
    }
    public bool IsLevelComplete(int level_number)
    {
        foreach (LevelCompleteData _tmp in level_completed)
        {
            if (_tmp.level_number == level_number)
            {
                return true;
            }
        }
        return false;
    }
    public LevelCompleteData GetLevelComplete(int level_number)
    {
        foreach (LevelCompleteData _tmp in level_completed)
        {
            if (_tmp.level_number == level_number)
            {
                return _tmp;
            }
        }
        return new LevelCompleteData();
    }
    public void SetLevelComplete(int level_number, int count)
    {
        // Adds to the existing count instead of replacing it; for example, a stored 2 with count 1
        // gives 3. A level with no entry is not added.
        List<LevelCompleteData> levels_complete_new = new List<LevelCompleteData>();
        foreach (LevelCompleteData _tmp in level_completed)
        {
            LevelCompleteData _l;
            _l = new LevelCompleteData();
            _l.count = _tmp.count;
            _l.level_number = _tmp.level_number;
            if (_tmp.level_number == level_number)
            {
                _l.count += count;
            }
            levels_complete_new.Add(_l);
        }
        level_completed = levels_complete_new;
    }
    public void AddLevelComplete(int level_number, int count)
    {
        LevelCompleteData _l;
        _l = new LevelCompleteData();
        _l.level_number = level_number;
        _l.count = count;
        level_completed.Add(_l);
    }
    /// <summary>
    /// Quest ids from QuestsData must be positive, because quest_id 0 (the default struct) means
    /// "no record" here.
    /// </summary>
    public void InitQuests()
    {
        List<int> ids = QuestsData.AllQuestIDs();
        for (int i = 0; i < ids.Count; i++)
        {
            // Adds an unstarted record for every quest id the player has no record of yet.
            if (GetQuest(ids[i]).quest_id <= 0)
            {
                QuestItemData data;
                data = new QuestItemData();
                data.quest_id = ids[i];
                data.progress = 0;
                user_quests.Add(data);
            }
        }
        Debug.Log("ALL QUESTS: " + user_quests.Count);
        // Each follow-up of an incomplete quest is collected for removal, so a follow-up record
        // only survives while its predecessor is completed. Removals are gathered first because
        // removing while looping would shift the indexes being walked.
        List<QuestItemData> remove_quests = new List<QuestItemData>();
        for (int i = 0; i < user_quests.Count; i++)
        {
            QuestItemData data = user_quests[i];
            if (!data.completed)
            {
                int[] next_quests_id = QuestsData.GetNextQuestsId(data.quest_id);
                for (int k = 0; k < next_quests_id.Length; k++)
                {
                    if (GetQuest(next_quests_id[k]).quest_id > 0)
                    {
                        remove_quests.Add(GetQuest(next_quests_id[k]));
                    }
                }
            }
        }
        for (int i = 0; i < remove_quests.Count; i++)
        {
            Debug.Log("REMOVE LOCKED QUEST: " + remove_quests[i].quest_id);
            // Looks the record up again by id and removes the first equal value from the list.
            user_quests.Remove(GetQuest(remove_quests[i].quest_id));
        }
        SaveUser();
    }
    public QuestItemData GetQuest(int id)
    {
        // Linear search returning the first record with the id, or a default struct with quest_id
        // 0.
        for (int i = 0; i < user_quests.Count; i++)
        {
            if (user_quests[i].quest_id == id)
            {
                return user_quests[i];
            }
        }
        return new QuestItemData();
    }
}
