/*
 * A static front end over the NUserData singleton that holds the player's progress. Each member
 * reads or changes the singleton, and most writes save at once. The money setters also feed quest
 * progress and refresh the UI, and many actions add to achievement counts. NewLevelCheck rebuilds
 * the experience thresholds, which are cached in static fields, from the stored level. LoadUser or
 * the exp setter must therefore run before GetExpBarPercent or NextLevelExp give meaningful
 * values. Lab items go through unlocking, level-ups and activation per battle, with star and
 * crystal costs looked up in LabData.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
public class UserDataStorage: MonoBehaviour{
	/// <summary>
	/// These values are passed as the second quest value for COLLECT_RESOURCE quests, so a quest
	/// can target one currency.
	/// </summary>
	public enum MoneyType{
		CRYSTAL=1,
		STARS=2
	}

	private static NUserData dataobj;
	/// <summary>
	/// Every access fetches the singleton again and refreshes the cached field.
	/// </summary>
	private static NUserData _dataobj{
		get{ 
			dataobj=NUserData.GetInstance();
			return dataobj;
		}
	}


	

	
	/// <summary>
	/// Stored inverted: 0 means the lab has not been visited yet, and setting true writes 0. The
	/// same holds for the shop and skill flags below, and every set saves.
	/// </summary>
	public static bool isFirstInLab{
		get{
			return _dataobj.has_been_in_lab==0;
		}
		set{
			_dataobj.has_been_in_lab=value?0:1;
			SaveUser();
		}
	}

	public static bool isFirstInShop{
		get{
			return _dataobj.has_been_in_shop==0;
		}
		set{
			_dataobj.has_been_in_shop=value?0:1;
			SaveUser();
		}
	}

	public static bool isFirstTimeSkill{
		get{
			return _dataobj.has_been_using_skill==0;
		}
		set{
			_dataobj.has_been_using_skill=value?0:1;
			SaveUser();
		}
	}
	
	
	/// <summary>
	/// Unlike the first-visit flags, 1 here means the movie was watched.
	/// </summary>
	public static bool WatchedStartMovie{
		get{
			return(_dataobj.watched_start_movie == 1);
		}
		set{
			_dataobj.watched_start_movie=value?1:0; 
			SaveUser();
		}
	}

	public static bool hasLabItems{
		get{
            // True once any lab item has been raised above level 0.
            for (int i = 0; i < _dataobj.lab_items.Count; i++) {
                if (_dataobj.lab_items[i].level > 0) {
                    return true;
                }
            }
            return false;
        }
	}

    // Tutorial
    public static bool IsTutorialComplete(int level)
    {
        return _dataobj.HasTutorial(level);
    }

	public static List<int> HasEnteredMode{
		get{
			// An empty list is filled with 17 zeros on first read so callers can index it; a
			// stored list of any other length is returned as is.
			if(_dataobj.has_entered_mode.Count==0){
				for(int i=0;i<17;i++){
					_dataobj.has_entered_mode.Add(0);
				}
			}
			return _dataobj.has_entered_mode;
		}
		set{
			_dataobj.has_entered_mode=value;
		}
	}
	
	//captured levels
	public static List<int> LevelsCaptured{
		get{
			return _dataobj.levels_captured;
		}
		set{
			// A longer new list adds one to levComplete, however many entries were added.
			if(_dataobj.levels_captured.Count<value.Count)AddAchiveState("levComplete",1);
			_dataobj.levels_captured=value;
		}
	}
	
	public static bool IsLevelCaptured(int level){
		for(int i=0;i<LevelsCaptured.Count;i++){
			if(LevelsCaptured[i]==level)return true;
		}
		return false;
	}
	//exp
	public static float exp{
		get{
			return _dataobj.exp;
		}
		set{
			_dataobj.exp=value;
			// NewLevelCheck raises the level by at most one per assignment.
			NewLevelCheck(_dataobj.exp);
			Debug.Log("level: "+_dataobj.level+" "+GetExpBarPercent());
			_dataobj.SaveUser();
		}
	}
	public static float crystals{
		get{
			return _dataobj.crystals;
		}
		set{
			float gained=value-_dataobj.crystals;
			_dataobj.crystals=value;
			// Quest progress receives the amount gained; spending adds nothing.
			AddQuestProgress(QuestsData.QUEST_TYPE.COLLECT_RESOURCE,(int)Math.Max(gained,0),(int)MoneyType.CRYSTAL);
			_dataobj.SaveUser();
			BroadcastForMoneyChange();
		}
	}
	public static float stars{
		get{
			return _dataobj.stars;
		}
		set{
			// Here quest progress runs before the new value is stored, and this setter saves again
			// afterwards with it.
			AddQuestProgress(QuestsData.QUEST_TYPE.COLLECT_RESOURCE,(int)Math.Max(value-_dataobj.stars,0),(int)MoneyType.STARS);
			_dataobj.stars=value;
			_dataobj.SaveUser();
			BroadcastForMoneyChange();
		}
	}
	
	/// <summary>
	/// Refreshes price colours and money displays through UIRoot and, when a game UI exists, in
	/// that UI as well.
	/// </summary>
	public static void BroadcastForMoneyChange(){
		UIRoot.Broadcast("setPriceColor");
		UIRoot.Broadcast("initMoneyPanel");
		if(UIGameBS.Instance!=null){
			UIGameBS.Instance.BroadcastMessage("initCrystalInfo");
			UIGameBS.Instance.BroadcastMessage("setPriceColor");
		}
	}

	public static float rang{
		get{
			return _dataobj.rang;
		}
		set{
			_dataobj.rang=value;
			_dataobj.SaveUser();
		}
	}

     #region experience

    private static float _cur_level_exp = 0;
    private static float _next_level_exp = 100;
    /// <summary>
    /// Supplies coefficients, the daily bonus and the achievement grade goals; one instance serves
    /// the whole run.
    /// </summary>
    private static GameConstantsBase _gcb = new GameConstantsBase();
    public static Level.LevelMode mode = Level.LevelMode.DEFAULT;

    public static float GetExpBarPercent()
    {
        // Gives the fraction of the current level done: with cur 100, next 300 and exp 200 it
        // returns 0.5.
        return (_dataobj.exp - _cur_level_exp) / (_next_level_exp - _cur_level_exp);
    }

    public static float NextLevelExp
    {
        get { return _next_level_exp; }
    }

    private static void SetLevel()
    {
    }

    public static int lvl
    {
        get
        {
            return _dataobj.level;
        }
    }
    #endregion

    #region labItems

    public static bool HasLabItem(string id_)
    {
        return _dataobj.HasLabItem(id_);
    }

    public static object IsLabItemOpened(String id_)
    {
        // A missing item is created at level 0, so a level is always returned, boxed as object.
        if (!_dataobj.HasLabItem(id_)) {
            _dataobj.AddLabItem(id_, 0);
        }
        return _dataobj.GetLabItem(id_).level;
    }
    public static float GetLabItemBonus(String id_)
    {
        return GetActiveItemBonus(id_);
    }
    public static int GetDailyBonus()
    {
		return _gcb.dailyBonus;
    }
    public struct LevelStatus
    {
        public Level.LevelMode mode;
        public int stars_num;
    }
	
	public static void UnlockLabItem(string id){
		_dataobj.UnlockLabItem(id);
		SaveUser();
	}
	public static bool IsLabItemUnlocked(string id){
		return _dataobj.IsLabItemUnlocked(id);
		
	}

    public static void OpenLabItem(String id_) {
        // This runs before the increment, so the tutorial shows only while no item has a level
        // above 0.
        if(!hasLabItems){
			SceneManager.tutorWindow.showTutorWindow("first_lab_item", false);
		}
        if (!_dataobj.HasLabItem(id_)) {
            _dataobj.AddLabItem(id_, 0);
        }
        NUserData.LabItemsData data = _dataobj.GetLabItem(id_);
        // The stored level is raised by one; an item that was just added at 0 becomes 1.
        int new_level = data.level;
        new_level++;
		
        _dataobj.SetLabItem(id_, new_level);
        AddQuestProgress(QuestsData.QUEST_TYPE.RESEARCH_SKILLS,1,LabData.GetItemIntId(id_));
        _dataobj.SaveUser();
        AddAchiveState("labGot", 1);
		
		// The logged price is the one for the level just reached.
		int price=LabData.GetPrice(id_,_dataobj.GetLabItem(id_).level);
		string eventname="BUY_LABITEM_"+id_;
		Dictionary<string,string> event_params=new Dictionary<string, string>();
		event_params.Add("price",price.ToString());
		FlurryAndroid.logEvent(eventname,event_params,false);
    }

    public static void ResetLabItems()
    {
        // Both amounts are computed from lab_items and unlocked_lab_items, so they must be taken
        // before those lists are cleared. The refund equals all stars spent, and the crystal fee
        // is three times that.
        stars += allSpentStars;
        crystals-=ResetLabCrystalPrice;
        _dataobj.lab_items = new List<NUserData.LabItemsData>();
        _dataobj.unlocked_lab_items = new List<string>();
        _dataobj.SaveUser();
    }
    #endregion

    #region general data
    public static void LoadUser() {

            _dataobj.LoadUser();
            NewLevelCheck(_dataobj.exp);
    }

    public static void ResetUser()
    {
        _dataobj.ResetUser();
        _dataobj.LoadUser();
    }

    public static void SaveUser()
    {
        _dataobj.SaveUser();
    }

    /// <summary>
    /// Rebuilds the cached thresholds from the stored level, where level n+1 costs (n+1)*100 more.
    /// For level 2 the loop leaves cur at 100, next at 300 and i at 2. If data_ exceeds 300, the
    /// level becomes 3, the player gets 30 stars and one crystal, and next becomes 600. At level 0
    /// the loop does not run, so next is 0 and cur keeps its earlier static value. Returns whether
    /// a level was gained.
    /// </summary>
    static bool NewLevelCheck(float data_) {
        int i = -1;
        int cur_level = _dataobj.level;
        _next_level_exp = 0;
        while (++i < cur_level) {
            _cur_level_exp = _next_level_exp;
            _next_level_exp += (i + 1) * 100;
        }
        if (data_ > _next_level_exp) {
            _dataobj.level= _dataobj.level+ 1;
            // The rewards change the stored fields directly rather than through the money setters,
            // so no quest progress or UI broadcast happens here.
            _dataobj.stars += (i+1)*10;
			_dataobj.crystals++;
            _cur_level_exp = _next_level_exp;
            _next_level_exp += (i + 1) * 100;
            _dataobj.SaveUser();

            return true;
        }
        return false;
    }
    #endregion

    #region premium
    public static void AddPremium()
    {
        // Returns early whenever IsPremium is already true.
        if (IsPremium) return;
        _dataobj.premium = 1;
        // The bonus goes through the money setters, so each addition saves, updates quests and
        // refreshes the UI.
        stars += 50;
        crystals += 500;
        UIRoot.Broadcast("onPremiumBought");
        LocationMapManager.onPremiumBought();
        AddAchiveState("buyPremium", 1);
        SaveUser();

    }
    public static bool IsPremium
    {
        get
        {
            return NUserData.defPremium == 1;
        }
    }
    #endregion

	#region skills
	public static void CheckEnableSkills(){
		// Premium players get one charge of each skill whose count is zero.
		if(!IsPremium)return;
		if(!HasActiveSkill(SkillLevel.Type.BOOST_UNIT))AddSkillToStorage(SkillLevel.Type.BOOST_UNIT,1);
		if(!HasActiveSkill(SkillLevel.Type.BOOST_PRODUCTION))AddSkillToStorage(SkillLevel.Type.BOOST_PRODUCTION,1);
		if(!HasActiveSkill(SkillLevel.Type.TOWER_GOD_MODE))AddSkillToStorage(SkillLevel.Type.TOWER_GOD_MODE,1);
	}
	
    public static void AddSkillToStorage(SkillLevel.Type skill_type, int count)
    {
        // A record is created at 0 first, so count is always added to an existing entry.
        if (!_dataobj.HasSkillItem(skill_type))
        {
            _dataobj.AddSkillItem(skill_type, 0);
        }
        _dataobj.AddCountSkillItem(skill_type, count);
        _dataobj.SaveUser();
    }
    public static void UseSkill(SkillLevel.Type skill_type)
    {
        if (!_dataobj.HasSkillItem(skill_type))
        {
            // Without a record nothing is spent and no achievement is counted.
            return;
        }
        _dataobj.AddCountSkillItem(skill_type, -1);

        switch (skill_type)
        {
            case SkillLevel.Type.BOOST_UNIT:
                AddAchiveState("useX2", 1);
                break;
            case SkillLevel.Type.BOOST_PRODUCTION:
                AddAchiveState("useNatality", 1);
                break;
            case SkillLevel.Type.TOWER_GOD_MODE:
                AddAchiveState("useShield", 1);
                break;
        }

        _dataobj.SaveUser();
    }
    public static bool HasActiveSkill(SkillLevel.Type skill_type)
    {
        NUserData.SkillsData data = _dataobj.GetSkillItem(skill_type);
        return (data.count > 0);
    }

    public static bool HasAnySkill {
        get {
            return GetSkillCount(SkillLevel.Type.BOOST_PRODUCTION) > 0 ||
                       GetSkillCount(SkillLevel.Type.TOWER_GOD_MODE) > 0 ||
                       GetSkillCount(SkillLevel.Type.BOOST_UNIT) > 0;
        }
    }
    public static int GetSkillCount(SkillLevel.Type skill_type)
    {
        // A count of zero or below is reported as 0.
        if (HasActiveSkill(skill_type))
        {
            return _dataobj.GetSkillItem(skill_type).count;
        }
        return 0;
    }

	#endregion

    #region tutorial
    public static float GetCoef(string id_)
    {
        return _gcb.GetCoef(id_);
    }

    public static void AddTutorialComplete(int level)
    {
        // Each level is recorded only once, and the save runs either way.
        if (!_dataobj.HasTutorial(level)) {
            _dataobj.tutorial.Add(level);
        }
        _dataobj.SaveUser();
    }

    public static void AddMovieComplete(int level)
    {
        if (!_dataobj.HasMovie(level)) {
            _dataobj.movie.Add(level);
        }
        _dataobj.SaveUser();
    }

    public static bool IsMovieComplete(int level)
    {
        return _dataobj.HasMovie(level);
    }
    #endregion

    #region achievements
    /// <summary>
    /// Adds data_ to the achievement's running total and shows a window for each grade goal this
    /// call crosses. With goals {1, 5, 10}, a total of 4 and data_ of 2, the total becomes 6 and
    /// only grade 2 is shown. A new achievement starts from 0, so its first call can cross several
    /// goals. When no AchieveWindow exists nothing is shown, but the total is still stored.
    /// </summary>
    public static void AddAchiveState(string id_,float data_){
        float before_data = 0;
		if (!_dataobj.HasAchieve(id_)) {
			_dataobj.AddAchieve(id_,data_);
		} else {
			NUserData.AchievsData aData=_dataobj.GetAchieve(id_);
			before_data = aData.data;
			_dataobj.SetAchieve(id_, aData.data+data_);
			aData.data = aData.data + data_;
		}
		float after_data=_dataobj.GetAchieve(id_).data;
		
		float[] gradeGoals=_gcb.GetAchiveData(id_);
		int idx=gradeGoals.Length;
		while(--idx>-1){
			float goal=gradeGoals[idx];
			if(before_data<goal && after_data>=goal && AchieveWindow.Exists()){
				AchieveWindow.instance.showAchievement(id_,idx+1);
			}
		}
	}
	/// <summary>
	/// Returns the highest grade whose goal the total reaches: goals {1, 5, 10} and a total of 6
	/// give 2, and a total below the first goal gives 0.
	/// </summary>
	public static int GetAchiveGrade(string id){
		NUserData.AchievsData data=_dataobj.GetAchieve(id);
		float total=data.data;
		
		float[] gradeGoals=_gcb.GetAchiveData(id);
		int idx=gradeGoals.Length;
		while(--idx>-1){
			float goal=gradeGoals[idx];
			if(total>=goal){
				return idx+1;
			}
		}
		return 0;
	}
	
	
	//ALL ACLIEVED STARS
	public static int allAchievedStars{
		get{
			int sum=0;
			// Sums the stars recorded for every level mode.
			for(int i=0;i<_dataobj.level_modes.Count;i++){
				sum+=_dataobj.level_modes[i].stars_count;
			}
			return sum;
		}
	}
	//ALL SPENT ON TECHNOLOGIES STARS
	public static int allSpentStars{
		get{
			int sum=0;
			// An item at level L has paid for levels 1 through L, so level 3 adds the prices of
			// levels 1, 2 and 3.
			for(int j=0;j<_dataobj.lab_items.Count;j++){
				NUserData.LabItemsData pr=_dataobj.lab_items[j];
				for(int i=0;i<pr.level;i++){
					sum+=LabData.GetPrice(pr.id,i+1);
				}
			}
			for(int i=0;i<_dataobj.unlocked_lab_items.Count;i++){
				sum+=LabData.GetUnlockPrice(_dataobj.unlocked_lab_items[i]);
			}
			return sum;
		}
	}
	public static int ResetLabCrystalPrice{
		get{
			// Three crystals are charged for each star spent in the lab.
			float price=allSpentStars*3;
			return (int)Math.Floor(price);		
		}
	}
	//ALL BOUGHT STARS
	public static int allBoughtStars{
		get{
			// Stars not explained by play: the current stars plus those spent in the lab, minus
			// those earned in level modes.
			int sum=Convert.ToInt32(stars)-allAchievedStars+allSpentStars;
			return sum;
		}
	}
	#endregion achievements
	
	#region levels
	public static bool HasCompletedAllModes(int level){
		// A mode counts as finished only once it has at least one star.
		Level lvl=LocationMapManager.GetLevel(level);
		for(int i=0;i<lvl.modes.Length;i++){
			if(!IsLevelModeFinished(level,lvl.modes[i]))return false;
		}
		return true;
	}
	public static void AddLevelModeFinished(int level_number, Level.LevelMode mode, int stars_num)
	{
		// just marks the first record for this mode, so the reward flag is set only when that mode
		// completes the set, not on replays.
		bool just=false;
        if (!_dataobj.HasLevelModesData(level_number, mode)) {
			_dataobj.AddLevelModesData(level_number, mode);
			just=true;
        }
        // Stars are stored before the check below, which reads them.
        _dataobj.AddLevelModeStarsData(level_number, mode, stars_num);
		if(just && HasCompletedAllModes(level_number)){
			Level_With_Modes_Reward=level_number;
		}
        _dataobj.SaveUser();
    }
	/// <summary>
	/// Holds the last level whose modes were all finished through AddLevelModeFinished; it is 0
	/// until then and nothing here resets it.
	/// </summary>
	public static int Level_With_Modes_Reward=0;
    public static bool IsLevelModeFinished(int level_number, Level.LevelMode mode)
    {
		if(!_dataobj.HasLevelModesData(level_number, mode)){
			return false;
		}else{
			NUserData.LevelModeData data = _dataobj.GetLevelModeStarsData(level_number, mode);
			return (data.stars_count>0);
		}
    }
	
	public static int GetLevelModeStarsNumber(int level_number, Level.LevelMode mode){
		if(!_dataobj.HasLevelModesData(level_number, mode)){
			return 0;
		}else{
			NUserData.LevelModeData data = _dataobj.GetLevelModeStarsData(level_number, mode);
			return data.stars_count;
		}
	}
	
    public static int GetStarsSumForLevel(int level_number, Level.LevelMode[] modes)
    {
        int starsum = 0;
        foreach (Level.LevelMode mode in modes)
        {
			starsum+=GetLevelModeStarsNumber(level_number,mode);
        }
        return starsum;
    }
	
	public static List<NUserData.LevelCompleteData> AllCompletedLevels {
			get{ return _dataobj.level_completed; }
		}
	
	public static void AddLevelCompleted(int level_number)
	{
        if (!_dataobj.IsLevelComplete(level_number))
        {
            _dataobj.AddLevelComplete(level_number, 0);
			// Set only on a first completion.
			Just_Completed_Level=level_number;
        }
        _dataobj.SetLevelComplete(level_number, 1);
        _dataobj.SaveUser();
    }
	
	public static int Just_Completed_Level=0;
	
	public static int GetLevelCompeleNumber(int level_number)
    {
        if (!_dataobj.IsLevelComplete(level_number))
        {
            return 0;
        }
        else
        {
			NUserData.LevelCompleteData data = _dataobj.GetLevelComplete(level_number);
			return data.count;
		}
    }
	
	#endregion
	
	#region activeitems
	
	public static int TotalActiveLabItemsPrice{
		get{
			int sum=0;
			// Adds the activation price of each chosen item at its stored level.
			for(int i=0;i<_dataobj.active_lab_items.Count;i++){
				NUserData.LabItemsData plabItem=_dataobj.active_lab_items[i];
				sum+=LabData.GetActivatePrice(plabItem.id,plabItem.level);
			}
			return sum;
		}
	}
	
	public static void applyChosenActiveLabItems(){
		// The total is taken before resetActiveItems clears the list, and the crystals setter
		// saves and refreshes the UI.
		crystals-=TotalActiveLabItemsPrice;
		for(int i=0;i<_dataobj.active_lab_items.Count;i++){
				NUserData.LabItemsData plabItem=_dataobj.active_lab_items[i];
				AddQuestProgress(QuestsData.QUEST_TYPE.ACTIVATE_SKILLS,1,LabData.GetItemIntId(plabItem.id));
		}
		resetActiveItems();
	}
	
	public static List<NUserData.LabItemsData> AllActiveLabItems{
		get{return _dataobj.active_lab_items;}
	}
    
	
	public static bool HasActiveLabItem(string id){
		NUserData.LabItemsData item=_dataobj.getActiveLabItem(id);
		// True only when the object returned by the lookup is itself an element of
		// active_lab_items.
		int idx=_dataobj.active_lab_items.IndexOf(item);
		return idx>-1;
	}
	public static NUserData.LabItemsData GetActiveLabItem(string id){
		return _dataobj.getActiveLabItem(id);
	}

	public static void resetActiveItems(){
		// Clears the skill items as well as the chosen lab items.
		_dataobj.active_lab_items=new List<NUserData.LabItemsData>();
		_dataobj.skill_items=new List<NUserData.SkillsData>();
		_dataobj.SaveUser();
	}
	
	public static void AddActiveLabItem(string id, int level){
		_dataobj.addActiveLabItem(id,level);
	}
	
	public static void RemoveActiveLabItem(string id){
		_dataobj.removeActiveLabItem(id);
	}
	
	public static float GetActiveItemBonus(string id){
		NUserData.LabItemsData item=_dataobj.getActiveLabItem(id);
		float bonus=0;
		// Items at level 0 or below give no bonus.
		if(item.level>0)bonus=LabData.getValueByIdProcent(item.id,item.level);
		return bonus;
	}
	#endregion
	#region openedislands
	
	public static bool isIslandOpened(int island_id){
		return _dataobj.unlocked_islands.IndexOf(island_id)>-1;
	}
	
	public static void addUnlockedIsland(int island_id){
		// Stars are charged only the first time an island is opened, and the save runs either way.
		if(!isIslandOpened(island_id)){
			_dataobj.unlocked_islands.Add(island_id);
			stars-=LockedIslandData.GetPrice(island_id);
		}
		SaveUser();
	}
	#endregion
    #region quests

    public static List<NUserData.QuestItemData> UserQuests {
		get{
			// An empty quest list is set up on first read.
			if(_dataobj.user_quests.Count==0){
				_dataobj.InitQuests();
			}
			return _dataobj.user_quests;
		}
	}
	
	
	//getQuest
	public static NUserData.QuestItemData GetQuest(int id) {
        return _dataobj.GetQuest(id);
    }
	
	/// <summary>
	/// Advances every unfinished quest of quest_type whose second and third values match val_2 and
	/// val_3; a stored 0 matches anything. Progress is capped at the quest's first value, and
	/// reaching it marks the quest completed. With a goal of 5 and progress of 3, adding 4 gives 5
	/// and completes the quest. One save follows the whole pass.
	/// </summary>
	public static void AddQuestProgress(QuestsData.QUEST_TYPE quest_type, int progress, int val_2=0, int val_3=0)
    {
        for (int i = 0; i < UserQuests.Count; i++)
        {
            NUserData.QuestItemData uquest = _dataobj.user_quests[i];
            if (QuestsData.GetType(uquest.quest_id) == quest_type)
            { 
                int goal = QuestsData.GetValue_1(uquest.quest_id);
                int quest_val_2 = QuestsData.GetValue_2(uquest.quest_id);
                int quest_val_3 = QuestsData.GetValue_3(uquest.quest_id);
                if (!uquest.completed && (val_2 == quest_val_2 || quest_val_2==0) && (val_3 == quest_val_3 || quest_val_3==0))
                {
                    uquest.progress = Math.Min(uquest.progress + progress, goal);
                    _dataobj.user_quests[i] = uquest;
                    if (uquest.progress == goal)
                    {
						Debug.Log("QUEST "+uquest.quest_id+ " IS COMPLETED");
                        AddQuestCompleted(uquest.quest_id);
                    }
                }

            }
        }
        SaveUser();
    }
    public static void AddQuestCompleted(int quest_id)
    {
        NUserData.QuestItemData quest = GetQuest(quest_id);
        // Sets the flag and saves even when the quest was already completed.
        quest.completed = true;
        int idx = _dataobj.user_quests.IndexOf(GetQuest(quest_id));
        if (idx > -1) _dataobj.user_quests[idx] = quest;
		Debug.LogWarning("QUEST COMPLETED: "+quest_id);
        SaveUser();
    }

    #endregion

    public static void AddFreeRewardClicked(string reward_name) { 
		_dataobj.AddFreeRewardClicked(reward_name);
		SaveUser();
	}
	public static bool HasClickedFreeReward(string reward_name) { 
		return _dataobj.HasClickedFreeReward(reward_name);
	}
	
	static bool achiveSended=true;
	
	public static float playerSkill=0;
	
	public static void SetSound(bool on){
		// Sound and music are stored as 1 or 0 and saved on every change.
		_dataobj.sound_on=on?1:0;
		_dataobj.SaveUser();
	}

	public static void SetMusic(bool on){
		_dataobj.music_on=on?1:0;
		_dataobj.SaveUser();
	}
	
	public static bool GetSound(){
		return _dataobj.sound_on==1;
	}
	
	public static bool GetMusic(){
		return _dataobj.music_on==1;
	}
	

}
