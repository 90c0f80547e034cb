/*
 * Plays a level's opening cutscene as a chain of coroutines. Each coroutine waits its delay and
 * then starts the next one by name. FirstStep starts the spline camera move and sends an AI squad
 * between two domes. The squad step leads on to a dark fade, a boss figure sliding in, a speech
 * bubble and a label, and all of these are hidden again 20 seconds later. The movie ends in one of
 * two ways: the spline camera finishing, or a skip by click or button. Either way it ends play,
 * shows the game UI, starts the level and records the movie as complete for the level number taken
 * from the scene name.
 */
using UnityEngine;
using System.Collections;

public class MovieAtFirstLevel : Movie {
	public DomeBehaviourScript dome_attack;
	public DomeBehaviourScript dome_victim;
	
	public Camera ui_camera;
	public Camera camera;
	
	public GameObject mfade;
	public GameObject boss;
	
	public GameObject speech_bubble;
	public GameObject speech_label;
	
	public GameObject point_to_look;
	
	public float send_squad_time = 1.8f;
	public float show_pirate_time = 2.5f;
	public float trajectory_speed = 8f; 
	
	public GameObject skipBtn;
	
	public Trajectory secondTrajectory;
	
	public DomeBehaviourScript dome; 
	
	public SplineController spline_controller;
	
	/// <summary>
	/// Becomes true only once the boss appears, and gates click-to-skip in Update.
	/// </summary>
	bool fade_shown;
	
	void Start () {
		Init();
		
		// Overlay pieces stay hidden until the coroutine chain reveals them.
		boss.active = false;
		speech_bubble.active = false;
		speech_label.active = false;
		mfade.active = false;
		
		Util.DeactivateObject(skipBtn);
		
		fade_shown = false;
	}
	
	public override void StartMovie (){
		base.StartMovie ();
		
		StartCoroutine("FirstStep",0.01f);
	}
	
	IEnumerator FirstStep(float time){
		yield return new WaitForSeconds(time);
		
		// The spline's end callback is one of the two routes that finish the movie.
		spline_controller.SetCallBack(OnCameraComplete);
		spline_controller.StartMove();
		
		LevelTimer.Stop();
		
		// Without both domes the fade and boss chain never runs, so fade_shown stays false and
		// only the skip button can end early.
		if (dome_attack != null && dome_victim != null) {
			StartCoroutine("SendSquad", send_squad_time);
		}
	}
	
	IEnumerator SendSquad(float time) {
		yield return new WaitForSeconds(time);
		NAIManager.SendSquadTo(dome_attack, dome_victim);
		StartCoroutine("ShowFade", show_pirate_time);
	}
	
	IEnumerator ShowFade(float time){
		yield return new WaitForSeconds(time);
		
		Util.ActivateObject(ui_camera.gameObject);
		boss.active = false;
		speech_bubble.active = false;
		speech_label.active = false;
		UISprite mfade_sprite = mfade.GetComponent<UISprite>();
		// Alpha is zeroed before activation so the tween fades up from transparent to 80% black.
		mfade_sprite.alpha = 0;
		mfade.active = true;
		TweenColor.Begin(mfade, 0.8f, new Color(0,0,0,0.8f));
		
		StartCoroutine("ShowBiker",1);
		
		Util.DeactivateObject(skipBtn);
	}
	
	IEnumerator ShowBiker(float time){
		yield return new WaitForSeconds(time);
		fade_shown = true;
		boss.active = true;
		
		// Saves the resting position, pushes the boss 700 units left, then tweens back over 0.3s
		// so it slides in from the left.
		Vector3 pos = Util.CopyVector(boss.transform.localPosition);
		boss.transform.localPosition -= new Vector3(700,0,0);
		Holoville.HOTween.HOTween.To(boss.transform, 0.3f, 
			new Holoville.HOTween.TweenParms().Prop( "localPosition", pos ).Ease(Holoville.HOTween.EaseType.EaseOutCubic)
		);
		
		StartCoroutine("ShowBubble", 0.5f);
	}
	
	IEnumerator ShowBubble(float time){
		yield return new WaitForSeconds(time);
		
		UISprite speech_bubble_sprite = speech_bubble.GetComponent<UISprite>();
		speech_bubble_sprite.alpha = 0;
		speech_bubble.active = true;
		TweenColor.Begin(speech_bubble, 0.2f, new Color(1,1,1,1));
		
		StartCoroutine("ShowSpeech", 0.3f);
	}
	
	IEnumerator ShowSpeech(float time) {
		yield return new WaitForSeconds(time);
		
		speech_label.active = true;
		
		Util.TweenObjectAlpha(speech_label, 0.8f, 0, 1);
		
		// The overlay stays up 20 seconds unless the camera finishes or the player skips first.
		StartCoroutine("GoBackToCamera", 20f);
	}
	
	IEnumerator GoBackToCamera(float time){
		yield return new WaitForSeconds(time);
		
		boss.active = false;
		speech_bubble.active = false;
		speech_label.active = false;
		
		mfade.active = false;
	}
	
	IEnumerator _ShowFade(float time){
		yield return new WaitForSeconds(time);
		
		UIGameBS.Instance.ShowUI(0.4f);
	}
	
	void OnCameraComplete() {
		EndPlay ();
		
		// Hides every direct child except the one named UIRoot.
		foreach (Transform child in transform) {
			if (child.name != "UIRoot") {
				Util.DeactivateObject(child.gameObject);
			}
		}
		
		if(UIGameBS.Instance != null){
			UIGameBS.Instance.FadeFast();
			UIGameBS.Instance.ShowUI(0.4f);
		}
		
		StartCoroutine("_ShowFade", 0.3f);
		
		LevelInitiator.InitLevelAfterMovie ();
		
		// Reads the third underscore-separated part of the scene name, e.g. "A_B_4" gives 4. Fewer
		// than three parts or a non-numeric part makes this throw.
		int level_id = System.Convert.ToInt32(Application.loadedLevelName.Split ('_')[2]);
		UserDataStorage.AddMovieComplete (level_id);
		
		
		Util.DeactivateObject (skipBtn);
	}
	
	IEnumerator Deactivate(float time){
		yield return new WaitForSeconds(time);
	}
	
	
	void Update () {
		// A release of the left mouse button skips only after the movie started and the boss has
		// been shown.
		if (Input.GetMouseButtonUp (0) && started && fade_shown) {
			SkipMovie();
		}
	}
	
	void SkipMovie() {
		EndPlay ();
		
		LevelInitiator.SkipMovie ();
		
		if(UIGameBS.Instance != null){
			UIGameBS.Instance.FadeFast();
			UIGameBS.Instance.ShowUI(0.4f);
		}
		
		LevelInitiator.InitLevelAfterMovie ();
		
		int level_id = System.Convert.ToInt32(Application.loadedLevelName.Split ('_')[2]);
		
		UserDataStorage.AddMovieComplete (level_id);
		
		Util.DeactivateObject (gameObject);
		Destroy (gameObject);
		// The key is the level number followed by Movie, e.g. level 4 gives "4Movie".
		Movie.DestroyMovie (level_id + "Movie");
	}
	
	void ButtonClick(GameObject button){
		if(button.name == "SkipBtn"){
			SkipMovie();
		}
	}
	
	
}
