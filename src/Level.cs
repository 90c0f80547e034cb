/*
 * Drives one level node on the location map. It tracks whether the level is captured, unlocked or
 * locked, shows the matching city sprite, name label and mode markers, and opens the game window
 * when clicked. Init must run before State is set, because the CAPTURED case walks next_lev and
 * Init is what fills it. Capturing a level sets each successor that is not yet captured to
 * UNLOCKED, so unlocks spread forward along the next links. Start records number against
 * number_real in a static dictionary shared by all levels, which GetRealNumber reads. Mode
 * progress is read from the stars stored for each mode.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level : MonoBehaviour {
	
	public enum StateType { CAPTURED, UNLOCKED, LOCKED };
	public enum Type { CITY, VILLAGE };
	public enum LevelMode
	{
        DEFAULT, STAY_ALIVE, WIN_IN, ATTACK, DEFENCE, ABLEPSIA , HELL, NEED_FOR_SPEED, BOBBY_FISHER_MODE, NOT_ONE_STEP_BACK, CANNON_RUSH, PAZZLE,
		KING_OF_THE_HILL, CHESS, COLONIZATION, ON_EQUAL, KILL_THE_BOSS,
	};
	
	public  bool lastLevelOnIsland = false;
	
    public  int unlockIsland;
	

	public  int _number_real = 0;
	

	public  Level _prev_level;
	
	/// <summary>
	/// Shared by every Level instance and keyed by number. Levels whose Start has not run are
	/// absent, so lookups for them fall back to 0.
	/// </summary>
	static System.Collections.Generic.Dictionary<int, int> level_num = new System.Collections.Generic.Dictionary<int, int>();
	
	public Level.Type type;
	
	public Level[] next;
	
	public int number;
	
	public string name = "Level ";
	public string _title;
	public string text1 = "#location_window_text_1_level_";
	public string text2 = "#location_window_text_2_level_";
	/// <summary>
	/// The length of this array sets how many mode markers are enabled and is what all_modes
	/// compares the completed count against.
	/// </summary>
	public Level.LevelMode[] modes = new Level.LevelMode[6];
	public Level.LevelMode mode;
	private Level[] next_lev;
	public UISprite cityLocked;
	public UISprite cityCaptured;
	
	public UISprite cityCanCapture;
	
	private UISprite notAllCapruted;
	
	public Level.StateType _state;
	
	
	/// <summary>
	/// True only for the object with exactly this name; every other level reads false.
	/// </summary>
	public bool lockedByPremium{
		get {
			return gameObject.name == "MapLevel42";
		}
	}
	
	/// <summary>
	/// Parses the digits left after removing "MapLevel" from the object name, so "MapLevel12" gives
	/// 12. The result is cached, but 0 means not yet parsed, so a name that parses to 0 is parsed
	/// again on every read. Convert.ToInt32 throws if what remains is not a number.
	/// </summary>
	public int number_real{
		get{
			if(_number_real == 0){
				string tmp = gameObject.name;
				tmp = tmp.Replace("MapLevel","");
				_number_real = System.Convert.ToInt32(tmp);
			}
			return _number_real;
		}
		
	}
	
	public Level prev_level{
		get{
			return _prev_level;
		}
	}
	
	void Start(){
		// The existing key is removed first because Dictionary.Add throws on a duplicate key, so a
		// repeated Start or a shared number overwrites the entry.
		if(level_num.ContainsKey(number)){
			level_num.Remove(number);
		}
		level_num.Add(number, number_real);
		title = "#name_level_" + number;
	}
	
	/// <summary>
	/// Re-applies the title so the label is localized again each time the node is re-enabled.
	/// </summary>
	void OnEnable(){
		title = "#name_level_" + number;
	}
	
	
	
	public UILabel _nameLabel;
	public UILabel nameLabel {
		
		get {
			if( _nameLabel == null )
			{
				_nameLabel = ( transform.FindChild("LevelNameTF") as Transform).GetComponent<UILabel>();
			}
			return _nameLabel;
		}
	}
	
	/// <summary>
	/// The getter returns the raw localization key. The setter also writes the translated text into
	/// nameLabel, so setting it requires the LevelNameTF child.
	/// </summary>
	private string title{
		get {
			return _title;
		}
		
		set {
			_title = value;
			nameLabel.text = Localization.instance.Get(_title);
		}
		
	}

	
	private UILabel _starsCount_TF;
	/// <summary>
	/// Looked up once under StarsContainer and cached in the backing field.
	/// </summary>
	private UILabel starsCount_TF
	{
		get
		{
			if( _starsCount_TF == null )
			{
				Transform container_ = gameObject.transform.Find("StarsContainer");
				
				_starsCount_TF = container_.Find("StarsCountTF").gameObject.GetComponent<UILabel>();
			}
			return _starsCount_TF;
		}
	}
	
	private UISprite _starsCount_Star;
	private UISprite starsCount_Star
	{
		get
		{
			if( _starsCount_Star == null )
			{
				Transform container_ = gameObject.transform.Find("StarsContainer");
				
				_starsCount_Star = container_.Find("StarSprite").gameObject.GetComponent<UISprite>();
			}
			return _starsCount_Star;
		}
	}
	
	private GameObject _modesContainer;
	private GameObject modesContainer{
		get{
			if(_modesContainer == null){
				_modesContainer = (transform.FindChild("ModeSpritesContainer") as Transform).gameObject;
			}
			return _modesContainer;
		}
	}
	
	
	
	/// <summary>
	/// True when every entry in modes has at least one star. An empty modes array also gives true,
	/// since 0 equals 0.
	/// </summary>
	private bool all_modes{
		get{
			
			return completed_modes == modes.Length;
	
		}
	}
	
	/// <summary>
	/// Counts the modes with a star count above zero. It reads storage on every access, so it is
	/// recomputed on each use inside initModes' loop.
	/// </summary>
	private int completed_modes{
		get{
			int count = 0;
			for( int i = 0; i< modes.Length; i++){
				if( UserDataStorage.GetLevelModeStarsNumber(number, modes[i]) > 0 ){
					count++;
				}
			}
			return count;
		}
	}
	
	private List<UISprite> _level_modes;
	
	/// <summary>
	/// Built from children named Mode_1 to Mode_N, where N is the container's child count. An empty
	/// list is rebuilt on the next read.
	/// </summary>
	private List<UISprite> level_modes {
		
		get { 
			
			if (_level_modes == null || _level_modes.Count == 0)
			{
				_level_modes = new List<UISprite>();
				
				for (int i = 0, iMax = modesContainer.transform.childCount; i < iMax; ++i) {
					UISprite sprite = (modesContainer.transform.FindChild("Mode_" + (i + 1).ToString()) as Transform).GetComponent<UISprite>();
					
					 _level_modes.Add(sprite);	
				}
			}
				
			return _level_modes; 
				
		}
	}
	
	
	/// <summary>
	/// Applies only when unlockIsland is above 0. It hides everything, including the locked sprite,
	/// when island 5 is used without premium or when the island script reports locked.
	/// </summary>
	private void initLockedIsland(){
		if( unlockIsland > 0 )
		{
			LockedIslandScript is_cityman = LocationMapManager.GetInstance().GetIsland(unlockIsland);
 
            if (unlockIsland == 5 && !UserDataStorage.IsPremium)
                HideAll();

            if (is_cityman != null && is_cityman.locked){
				HideAll();
				return;
			}
		}
	}
	
	/// <summary>
	/// When every mode has stars, the marker row is hidden and the name label moves to y = 10. Each
	/// marker is enabled only if its index is within modes.Length. The first completed_modes
	/// markers get the filled sprite and the rest get the empty one, so the count decides the fill,
	/// not which modes were completed. Example: 3 modes with 2 completed and 6 sprites fills
	/// markers 0 and 1, leaves marker 2 empty and disables markers 3 to 5.
	/// </summary>
	private void initModes()
	{
		if(all_modes)
		{

			modesContainer.SetActiveRecursively(false);
			
			Vector3 localPos_nameLabel = nameLabel.gameObject.transform.localPosition;
			
			localPos_nameLabel.y = 10;
			
			nameLabel.gameObject.transform.localPosition = localPos_nameLabel;
		}
		
		string modeSprName = "mode_pimp";
		string modeNullSprName = "mode_pimp_n";
		
		for(int i = 0; i< level_modes.Count; i++ )
		{
			UISprite sprite = level_modes[i];
			
			Vector3 localPos_sprite = sprite.transform.localPosition;
			
			Vector3 localScale_sprite = sprite.transform.localScale;
			
			sprite.enabled = i < modes.Length;
			
			sprite.spriteName = i < completed_modes ? modeSprName : modeNullSprName;
			
			sprite.transform.localPosition = localPos_sprite;
			
			sprite.transform.localScale = localScale_sprite;
		}
	}
	
	/// <summary>
	/// Overwrites the sprite fields with the children found by name. HideAll and the view methods
	/// rely on all four being present.
	/// </summary>
	private void initGraphics(){

		cityCanCapture = (transform.FindChild("CityCanCapture") as Transform).gameObject.GetComponent<UISprite>();

		cityCaptured = (transform.FindChild("CityCaptured") as Transform).gameObject.GetComponent<UISprite>();

		cityLocked = (transform.FindChild("CityLocked") as Transform).gameObject.GetComponent<UISprite>();
		

		notAllCapruted = (transform.FindChild("NotAll") as Transform).gameObject.GetComponent<UISprite>();
	}
	
	public static int GetRealNumber(int num){
		
		if(level_num.ContainsKey(num)){
			return level_num[num];
		}
		
		return 0;
		
	}
	
	/// <summary>
	/// Null entries in next stay null at the same index in next_lev. The CAPTURED case skips them.
	/// </summary>
	public void Init() 
	{	
		initGraphics();
		
		initModes();
		
		next_lev = new Level[next.Length];
		
		for(int i = 0; i < next.Length; i++)
		{
			if(next[i] == null) continue;
			next_lev[i] = next[i];
		}
		
		gameObject.active = true;
		
		title = "#name_level_" + number;
	}
	
	public Level.StateType State
	{
			
		set {
			
			_state = value;
			
			HideAll();
		
			switch(_state)
			{
				case StateType.CAPTURED:
				CapturedView();
				
				for(int i = 0; i < next_lev.Length; i++)
				{
					// Captured successors keep their state. An unlocked successor does not walk
					// its own next links, so unlocking goes only one step forward.
					if(next_lev[i] != null && next_lev[i].State != StateType.CAPTURED ) next_lev[i].State = StateType.UNLOCKED; 
				}
				break;
				
				case StateType.UNLOCKED:
				UnlockedView();
				
				
				
				break;
				
				case StateType.LOCKED:
				LockedView();
				// Runs after LockedView, so for a locked island it can hide the locked sprite that
				// was just shown.
				initLockedIsland();
				break;
				
				default :
				LockedView();
				break;
			}
			
		}
	
		
		get {
			return _state;
		}
		
	}
	
	/// <summary>
	/// Changes only the visuals. _state is untouched, so OnVirtualClick still acts on the real
	/// state.
	/// </summary>
	public void FalseLock(){

		LockedView();

	}
	
	public void falseUnlock(){
	
		UnlockedView();
	
	}
	
	private void HideAll()
	{
		GameObject cityLocked_ = cityLocked.gameObject;
		
			notAllCapruted.gameObject.active = false;
			nameLabel.gameObject.active = false;
			cityCanCapture.gameObject.active = false;
			cityCaptured.gameObject.active = false;
			cityLocked_.active = false;
			
			modesContainer.SetActiveRecursively(false);
		
	}
	
	/// <summary>
	/// Shows the full capture sprite only when all modes have stars, otherwise the NotAll sprite.
	/// initModes runs after the container is activated, so for fully completed levels the markers
	/// end up hidden again.
	/// </summary>
	private void CapturedView(){
		
		HideAll();
		
		if(all_modes)
		{
			cityCaptured.gameObject.active = true;
		}else{
			notAllCapruted.gameObject.active = true;
		}
		
		nameLabel.gameObject.active = true;
		
		modesContainer.SetActiveRecursively(true);
		
		initModes();
	}
	
	private void LockedView(){
		
		HideAll();
		
		cityLocked.gameObject.active = true;
		
		nameLabel.gameObject.active = false;
		
		modesContainer.SetActiveRecursively(false);
	}
	
	private void UnlockedView(){
		
		HideAll();
		
		nameLabel.gameObject.active = true;
		
		cityCanCapture.gameObject.active = true;
		
		modesContainer.SetActiveRecursively(true);
		
		initModes();
	}	
	
	
	void OnVirtualClick(){			
		
		// Locked levels ignore clicks. For other levels the window's fields are filled before
		// ShowWindow, so it opens with this level's data.
		if(State == StateType.UNLOCKED || State == StateType.CAPTURED)
		{
			
			NGameWindowScript wind = (NGameWindowScript)(WindowManager.GetWindow("NGameWindow"));
			
			wind.level_name = Localization.instance.Get("#name_level_"+number);
			
			wind.level_number = number;
			
			wind.level = this;
			
			wind.mode = mode;
			
			WindowManager.ShowWindow("NGameWindow",true);
			
		}
	
	}
	
	
	
}
