/*
 * Runs a cutscene over the level, then hands control back to the game. StartMovie starts the
 * spline controller and stops the level timer, and ShowFade darkens the screen. Chained
 * ShowNextWidget coroutines then reveal the widgets in order, with current_index also choosing the
 * speech key and the delay. After the last widget, GoBackToCamera waits and OnCameraComplete
 * restores the game UI and records the movie as complete. A click once the first widget has run
 * calls SkipMovie instead, which does the same bookkeeping and destroys the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

public class MovieAtLastLevel : Movie
{
	public GameObject mfade;
	
	public UIWidget[] widgets;
	
	public string[] speech_keys;
	
	public UIWidget[] leftAppearence;
	
	public float show_fade_time = 2f;
	
	public float time_after_widgets = 8f;
	
	public float[] widget_appearence_time = new float[] {1f, 0.2f, 0.2f};
	
	public GameObject skipBtn;
	
	public SplineController spline_controller;
		
	public Camera ui_camera;
	
	public Camera camera;
	
	private bool fade_shown;
	
	private int current_index;
	
	
	void Start(){
		
		// Turns off the whole movie object at once; the rest of this setup still runs in this
		// call.
		gameObject.active  = false;
		
		Init();
		
		DeactivateAllWidgets();
		
		current_index = 0;
		
		mfade.active = false;
		
		Util.DeactivateObject(skipBtn);
		
		fade_shown = false;
		
	}
	
	
	void DeactivateAllWidgets(){
		
		for(int i = 0; i < widgets.Length; i++){
			
			if(widgets[i] != null){
				
				widgets[i].gameObject.active = false;
								
			}
			
		}
		
	}
	
	
	public override void StartMovie ()
	{
		base.StartMovie();
		StartCoroutine("FirstStep", 0.01f);
	}
	
	
	IEnumerator FirstStep(float time){
		
		yield return new WaitForSeconds(time);
		
		spline_controller.StartMove();
		LevelTimer.Stop();
		StartCoroutine("ShowFade", show_fade_time);
		
	}
    
	
	IEnumerator ShowFade(float time){
		
		yield return new WaitForSeconds( time );
		
		Util.ActivateObject(ui_camera.gameObject);

		DeactivateAllWidgets();
		
		UISprite mfade_sprite = mfade.GetComponent<UISprite>();
		mfade_sprite.alpha = 0f;
		
		mfade.active = true;
		// The overlay starts fully transparent and tweens to black at 0.8 alpha over 0.8 seconds.
		TweenColor.Begin( mfade, 0.8f, new Color(0,0,0,0.8f) );
		
		current_index = 0;					
		// widget_appearence_time[0] serves as the delay both before and after the first widget.
		// With the defaults and three widgets, they appear at 1, 2 and 2.2 seconds, and the end
		// check comes at 2.4.
		StartCoroutine("ShowNextWidget", widget_appearence_time[current_index]);

		Util.DeactivateObject(skipBtn);

	}
	
	
	IEnumerator ShowNextWidget(float time){
		
		yield return new WaitForSeconds( time );
		
		// From here on, a mouse release in Update skips the movie.
		fade_shown = true;
		
		Util.DeactivateObject(skipBtn);
		
		if(current_index >= widgets.Length){

			StartCoroutine("GoBackToCamera", time_after_widgets);
			
		}else{
						
			UIWidget w = widgets[current_index];
			
			// Labels take their text from the speech key at the same index. Other widgets fade in,
			// or slide in from 700 units to the left if they are listed in leftAppearence.
			if(w is UILabel == false){
				
				w.gameObject.active = true;
				
				bool exist = false;

				foreach(UIWidget left_widget in leftAppearence){
					
					if(left_widget == w){
						exist = true;
						break;
					}
					
				}
				
				if(!exist){
					
					Util.TweenObjectAlpha(w.gameObject, 0.8f, 0f, 1f);
					
				}else{

					Vector3 pos = Util.CopyVector(w.transform.localPosition);
					
					w.transform.localPosition -= new Vector3(700f, 0f, 0f);

					HOTween.To( w.transform, 0.3f, new TweenParms().Prop ("localPosition", pos).Ease(EaseType.EaseOutCubic) );
					
				}
				
			}else{

				string text = Localization.instance.Get( speech_keys[current_index] );
				
				w.gameObject.active = true;
				((UILabel)w).text = text;
				w.GetComponent<UILocalize>().key = speech_keys[current_index];
				
				Util.TweenObjectAlpha(w.gameObject, 0.8f, 0f, 1f);
				
			}
						
			// The new coroutine yields before it reads current_index, so the increment below is
			// already in place when it resumes.
			StartCoroutine("ShowNextWidget", widget_appearence_time[current_index]);
			
		}
		
		current_index++;
		
	}
	
	
	IEnumerator GoBackToCamera(float time){
		
		yield return new WaitForSeconds( time );
		
		OnCameraComplete();
		DeactivateAllWidgets();
		mfade.active = false;
		
	}
	
	
	void OnCameraComplete(){
		
		EndPlay();
		
		foreach(Transform child in transform){
			
			// Every direct child except one named UIRoot is switched off.
			if(child.name != "UIRoot"){
				Util.DeactivateObject(child.gameObject);
			}
			
		}
		
		if(UIGameBS.Instance != null){
			UIGameBS.Instance.FadeFast();
			UIGameBS.Instance.ShowUI(0.4f);
		}
		
		StartCoroutine("_ShowFade", 0.3f);
		
		LevelInitiator.InitLevelAfterMovie();
		
		// The level number is the third underscore-separated part of the scene name, so a scene
		// named a_b_5 records 5; a shorter or non-numeric name throws here.
		UserDataStorage.AddMovieComplete( Convert.ToInt32( Application.loadedLevelName.Split('_')[2] ) ); 
		
		Util.DeactivateObject(skipBtn);
		
	}
	
	
	IEnumerator _ShowFade(float time){
		
		yield return new WaitForSeconds( time );
		
		UIGameBS.Instance.ShowUI(0.4f);
		
	}
	
	
	void Update(){
		
		if(Input.GetMouseButtonUp(0)
			&& started
		   	&& fade_shown){
			
			SkipMovie();
			
		}
		
	}
	
	
	void SkipMovie(){
		
		EndPlay();
		
		LevelInitiator.SkipMovie();
		
		if(UIGameBS.Instance != null){
			UIGameBS.Instance.FadeFast();
			UIGameBS.Instance.ShowUI(0.4f);
		}
		LevelInitiator.InitLevelAfterMovie();
		
		int level = Convert.ToInt32( Application.loadedLevelName.Split('_')[2] );

		UserDataStorage.AddMovieComplete(level);

		Util.DeactivateObject(gameObject);
		GameObject.Destroy(gameObject);
		
		// The movie name is built from the level number, so level 5 gives 5Movie.
		DestroyMovie( "" + level + "Movie" );
		
	}
	
	private void ButtonClick(GameObject button){
		
		if(button.name == "SkipBtn"){
			SkipMovie();
		}
		
	}
	
}
