/*
 * Drives the player's skill panel. On start it finds the three player skill buttons and registers
 * player and enemy skill slots with SkillLevel, and each later left click on a skill object is
 * routed to SkillLevel.UseSkill as the player. The panel slides between local x 5 (hidden) and 0
 * (shown) with HOTween, and clicks are ignored while the center Fade overlay is active.
 */
using UnityEngine;
using Holoville.HOTween;


public class rightButtonsTestScript : MonoBehaviour {

		
	private UIImageButton[] buttons = new UIImageButton[3];
	public Camera _cam;
	private static rightButtonsTestScript _instance;
	public static rightButtonsTestScript instance
		{
		get 
			{
			return _instance;
			}
		}
	
	public GameObject _SkillPanel;
	
	public GameObject SkillPanel
	{
		get
		{
			// Found by scene name on first access when not assigned in the inspector.
			if( _SkillPanel == null ) {
				_SkillPanel = GameObject.Find( "SkillsPlayer" );
			}
			return _SkillPanel;
		}
	}
	
	public Vector3 skillPanelShowingPos;
	public Vector3 skillPanelHiddenPos;
	
	
	
	void  Start(){
		_instance = this;
		buttons[0] = Util.GetChildByNameHierarchy( transform , "SkillsPlayer.Skill1.skill" ).GetComponent< UIImageButton >( );
		buttons[1] = Util.GetChildByNameHierarchy( transform , "SkillsPlayer.Skill2.skill" ).GetComponent< UIImageButton >( );
		buttons[2] = Util.GetChildByNameHierarchy( transform,  "SkillsPlayer.Skill3.skill" ).GetComponent< UIImageButton >( );
		

		// Init runs before any slot is registered; the Skill1 to Skill3 type order here must match
		// the switch in UseSkill.
		SkillLevel.Init( );
		
		SkillLevel.AddGameObjectToSkill( Util.GetChildByNameHierarchy( transform , "SkillsPlayer.Skill1" ) , SkillLevel.Type.BOOST_PRODUCTION );
		SkillLevel.AddGameObjectToSkill( Util.GetChildByNameHierarchy( transform , "SkillsPlayer.Skill2" ) , SkillLevel.Type.BOOST_UNIT );
		SkillLevel.AddGameObjectToSkill( Util.GetChildByNameHierarchy( transform , "SkillsPlayer.Skill3" ) , SkillLevel.Type.TOWER_GOD_MODE );
		
		SkillLevel.AddGameObjectToSkillEnemy( Util.GetChildByNameHierarchy( transform , "SkillsEnemy.Skill1" ) , SkillLevel.Type.BOOST_PRODUCTION );
		SkillLevel.AddGameObjectToSkillEnemy( Util.GetChildByNameHierarchy( transform , "SkillsEnemy.Skill2" ) , SkillLevel.Type.BOOST_UNIT );
		SkillLevel.AddGameObjectToSkillEnemy( Util.GetChildByNameHierarchy( transform , "SkillsEnemy.Skill3" ) , SkillLevel.Type.TOWER_GOD_MODE );
	}
	
	public static void SetEnabled ( bool enabled ) {

		for(int i = 0; i < _instance.buttons.Length; i++){
			_instance.buttons[i].enabled = enabled;
		}
		
	}
	
	void Update() {
		
		if( centerUITestScript.FadeActive() )
		{
			return;
		}
		
		if( Input.GetMouseButtonDown( 0 ) )
		{
			Util.MouseObjInfo objInfo = Util.GetMouseObjectInfo( _cam );
			// Every object under the cursor whose lowercase name contains "skill" is passed on.
			if( objInfo.gameObjs != null ) { //check if 2 or more objects under cursor
				for( int i = 0; i < objInfo.gameObjs.Length; i++ ) {		
					if( objInfo.gameObjs[ i ].name.ToLower( ).IndexOf( "skill" ) > -1 ) {
						UseSkill( objInfo.gameObjs[ i ] );
					}
				}
			}
		}
	}
	
	public void InitSkillPanel( )
	{
		UserDataStorage.CheckEnableSkills( );
		
		SkillLevel.RefreshData( );
		
		// The panel is snapped hidden first so that, with no skills, it stays off-screen, and with
		// skills it slides in from x 5.
		HideSkillPanelWithoutTwen( );
		
		if( UserDataStorage.HasAnySkill )
		{
			ShowSkillPanel( );
		}
	}
	
	private void HideSkillPanelWithoutTwen( ) 
	{
		// Keeps the current y and z and only moves x to 5, with no animation.
		skillPanelHiddenPos = SkillPanel.transform.localPosition;
		skillPanelHiddenPos.x = 5.0f;
		SkillPanel.transform.localPosition = skillPanelHiddenPos;
	}
	
	public void HideSkillPanel( )
	{
		skillPanelHiddenPos = SkillPanel.transform.localPosition;
		skillPanelHiddenPos.x = 5.0f;
		
		HOTween.To( SkillPanel.transform, 1.0f, new TweenParms( ).Prop( "localPosition", skillPanelHiddenPos ).Ease( EaseType.EaseInCubic ) );
	}
	
	public void ShowSkillPanel( )
	{
		// Snapping to hidden first means the one-second slide always starts from x 5, even if the
		// panel was already showing.
		HideSkillPanelWithoutTwen( );
		skillPanelShowingPos = SkillPanel.transform.localPosition;
		skillPanelShowingPos.x = 0.0f;
		
		HOTween.To( SkillPanel.transform, 1.0f, new TweenParms( ).Prop( "localPosition", skillPanelShowingPos ).Ease( EaseType.EaseInOutCubic ) );
	}
	 
	private void UseSkill( GameObject gmo )
	{
		// Walks up from the clicked child to the parent whose name contains "skill"; names other
		// than Skill1 to Skill3 are ignored.
		GameObject skill = Util.GetParentByPartOfName( gmo.transform , "skill");
		switch( skill.name ){
			case "Skill1":
				SkillLevel.UseSkill( SkillLevel.Type.BOOST_PRODUCTION , SquadData.OwnerType.PLAYER );
				break;
			case "Skill2":
				SkillLevel.UseSkill( SkillLevel.Type.BOOST_UNIT , SquadData.OwnerType.PLAYER );
				break;
			case "Skill3":
				SkillLevel.UseSkill( SkillLevel.Type.TOWER_GOD_MODE , SquadData.OwnerType.PLAYER );
				break;
		}
	}
}
