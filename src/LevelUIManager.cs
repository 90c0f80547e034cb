/*
 * Sets up the in-level UI. It finds the scene's "UI" object or loads it from Resources, binds the
 * three skill buttons and the dome attack state panel, and registers each centerUI child whose
 * name contains "window". Windows are stored by object name with their GameObject and a
 * BaseWindowScript found as the component named after the object plus "Script". The static Show
 * methods use _instance and the table, so they work only after Start. Update ignores clicks while
 * the fade is active. The analytics session ends on pause or quit and starts again on resume.
 */
using UnityEngine;
using System.Collections;

public class LevelUIManager : MonoBehaviour {
	
	private static LevelUIManager _instance;
	
	private struct WindowData{
		public GameObject mainGameObject;
		
		public BaseWindowScript bws;
	}
	
	private GameObject _ui;
	private Camera _cam;
	
	/// <summary>
	/// Values are boxed WindowData structs, so the Show methods unbox them with a cast before
	/// reaching bws.
	/// </summary>
	private System.Collections.Hashtable _windows = new System.Collections.Hashtable();
	
	private SkillScript[] skills;
	private GameObject fade;
	
	void OnApplicationQuit() {
		FlurryAndroid.onEndSession();
		Debug.Log("END SESSION");
	}
	
	void OnApplicationPause(bool pause)
	{
		if(pause == true) {
			FlurryAndroid.onEndSession();
		}else{
			FlurryAndroid.onStartSession("FLURRY_API_KEY", true, FlurryAndroid.useTestAds);
		}
	}
	
	void Start () {
		_instance = this;
		
		_ui = GameObject.Find("UI");
		
		if(_ui == null)
		{
			// A loaded prefab is renamed so that later lookups by the name "UI" find it.
			_ui = Instantiate(Resources.Load("UI")) as GameObject;
			_ui.name = "UI";
		}
		
		HardCodePlace();		
		
		_cam = Util.GetCamByName("Camera");
		
		fade = Util.GetChildByNameHierarchy( _ui.transform, "centerUI.Fade");
		// Starts hidden. Update uses its active flag to block clicks while a window is up.
		fade.active = false;
		
		GameObject center_ui = Util.GetChildByName(_ui.transform, "centerUI");
		
		
		foreach(Transform child in center_ui.transform){
			// The match ignores case: "PauseWindow" is registered together with its
			// "PauseWindowScript" component. Hashtable.Add throws if two windows share a name.
			if(child.gameObject.name.ToLower().IndexOf("window") > -1){
				WindowData window_data = new WindowData();
				window_data.mainGameObject = child.gameObject;
				window_data.bws = (BaseWindowScript)child.gameObject.GetComponent( child.gameObject.name + "Script" ); 
				window_data.bws.camera = _cam;
				window_data.bws.fade = fade;
				_windows.Add(child.gameObject.name, window_data);
			}
		}
		
	}
	
	
	/// <summary>
	/// SkillLevel.Init runs before any skill object is attached. Skill1 to Skill3 are bound to
	/// production boost, unit boost and tower god mode, in that order.
	/// </summary>
	private void HardCodePlace(){
		SkillLevel.Init();
		GameObject text = Util.GetChildByNameHierarchy(_ui.transform, "centerUI.mainTitleTF");
		
		text.active = false;
		
		SkillLevel.AddGameObjectToSkill(
			Util.GetChildByNameHierarchy(_ui.transform, "rightUI.Skills.Skill1"), 
			SkillLevel.Type.BOOST_PRODUCTION
			);
		
		SkillLevel.AddGameObjectToSkill(
			Util.GetChildByNameHierarchy(_ui.transform, "rightUI.Skills.Skill2"), 
			SkillLevel.Type.BOOST_UNIT
			);	
		
		SkillLevel.AddGameObjectToSkill(
			Util.GetChildByNameHierarchy(_ui.transform, "rightUI.Skills.Skill3"), 
			SkillLevel.Type.TOWER_GOD_MODE
			);
		
		
		GameObject dome_manager = Util.GetChildByName(Util.GetChildByName(transform,"GameManagers").transform, "DomeAttackManager" );
		
		
		DomeAttackBS das = dome_manager.GetComponent<DomeAttackBS>();		
		
		das.statePanel = Util.GetChildByNameHierarchy(_ui.transform, "bottomUI.StatePanel");
	}
	

	
	public static void ShowBankWindow(){
		BankWindowScript bws = (BankWindowScript)((WindowData)_instance._windows["BankWindow"]).bws;
		bws.Show();	
	}
	
	public static void ShowLevelUpWindow(){
		LevelUpWindowScript lws = (LevelUpWindowScript)((WindowData)_instance._windows["LevelUpWindow"]).bws;
		lws.Show();	
	}
	
	public static void ShowPauseWindow(){
		((WindowData)_instance._windows["PauseWindow"]).bws.Show();	
	}
	
	
	public static void ShowGameOverWinner(){
		GameOverWindowScript gows = (GameOverWindowScript)((WindowData)_instance._windows["GameOverWindow"]).bws;
		
		gows.winner = true;
		
		// Only the Time row comes from the game, through LevelTimer. The other rows are passed
		// fixed numbers.
		gows.AddLineData("Time", LevelTimer.GetString(LevelTimer.GetLevelTime()), 100);
		gows.AddLineData("Killed","" + 10, 120);
		gows.AddLineData("Produced","" + 15,130);		
		gows.AddLineData("Lost","" + 25,0);
		
		gows.AddLineData("Total","",250,true);
		
		gows.Show();
		
	}
	
	public static void ShowGameOverLooser(){
		GameOverWindowScript gows = (GameOverWindowScript)((WindowData)_instance._windows["GameOverWindow"]).bws;
		
		gows.winner = false;
		
		

		gows.AddLineData("Time", LevelTimer.GetString(LevelTimer.GetLevelTime()), 100);
		gows.AddLineData("Killed","" + 10, 120);
		gows.AddLineData("Produced","" + 15,130);		
		gows.AddLineData("Lost","" + 25,0);
		
		gows.AddLineData("Total","",250,true);
		
		gows.Show();
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(fade.active) return;

		// On release of the left button, every object under the pointer is checked. Each name that
		// matches opens its window, and any name containing "skill" is sent to UseSkill.
		if(Input.GetMouseButtonUp(0))
		{
			Util.MouseObjInfo moi = Util.GetMouseObjectInfo(_cam);
			
			for(int i = 0; i < moi.gameObjs.Length; i++)
			{
				if( moi.gameObjs[i].name == "PauseBtn" ) ShowPauseWindow();
				if( moi.gameObjs[i].name == "winTestBtn" ) ShowGameOverWinner();
				if( moi.gameObjs[i].name == "looseTestBtn" ) ShowGameOverLooser();
				if( moi.gameObjs[i].name == "levelupTestBtn" ) ShowLevelUpWindow();
				if( moi.gameObjs[i].name == "bankTestBtn" ) ShowBankWindow();
				
				if( moi.gameObjs[i].name.ToLower().IndexOf("skill") > -1){
					UseSkill( moi.gameObjs[i] );
				}
			}
		}
	}
	
	/// <summary>
	/// Walks up to the ancestor whose name contains "skill" and uses that skill for the player.
	/// Names other than Skill1 to Skill3 do nothing.
	/// </summary>
	private void UseSkill( GameObject gmo ){
		
		GameObject target = Util.GetParentByPartOfName(gmo.transform, "skill");
		
		switch(target.name){	
		case "Skill1":
			SkillLevel.UseSkill(SkillLevel.Type.BOOST_PRODUCTION, SquadData.OwnerType.PLAYER);
			break;
			
		case "Skill2":
			SkillLevel.UseSkill(SkillLevel.Type.BOOST_UNIT, SquadData.OwnerType.PLAYER);
			break;
			
		case "Skill3":
			SkillLevel.UseSkill(SkillLevel.Type.TOWER_GOD_MODE, SquadData.OwnerType.PLAYER);
			break;
		}
	}
	
}
