/*
 * Plays an intro camera move. Once started, it stops the level timer and runs a spline path, and
 * either the end of the path or a mouse release finishes it. Finishing restores the game UI and
 * starts the level. The static instance lets IsPlaying report whether that movie is still running.
 */
using UnityEngine;
using System.Collections;

public class StandartMovie : Movie {
    public static StandartMovie instance;
    
	public SplineController spline_controller;
	bool ready;
	public GameObject fade;
	public GameObject label;
	public bool completed = false;
	public Camera ui_camera;
    public bool playing = true;
	
	// Use this for initialization
	void Start () {
		Init ();	
        instance = this;
		ready = false;
	}

	public override void StartMovie() {
		LevelCenterMessageScript.checkIfShouldShowMessage ();
		ready = false;
		base.StartMovie ();
	}

	// Update is called once per frame
	void Update () {
		// StartMovie clears ready, so the next frame takes the else branch once to launch the
		// spline; only later frames accept a mouse release as a skip.
		if(ready && started) {
			if(Input.GetMouseButtonUp(0)) {
				OnComplete();
			} 
		} else {
			ready = true;
			
			if(started) {
				playing = true;
                LevelTimer.Stop();
				spline_controller.SetCallBack(new OnEndCallback(OnComplete));
				spline_controller.StartMove();
			}
		}
	}
	
    void OnComplete() {
		// Both the spline callback and the click can call this, and the flag lets only the first
		// one through.
		if(completed) return;
		LevelCenterMessageScript.setMessageActive (false, string.Empty);
		completed = true;
        playing = false;
		Util.DeactivateObject(gameObject);
        UIGameBS.Instance.FadeFast();

		// Reactivated before StartCoroutine, because a coroutine can't start on an inactive
		// object.
		gameObject.active = true;
		StartCoroutine("ShowFade", 0.3f);
        EndPlay();
		LevelInitiator.InitLevelAfterMovie();
	}
	
	IEnumerator ShowFade(float time) {
		yield return new WaitForSeconds(time);
        UIGameBS.Instance.ShowUI(0.3f);
		StartCoroutine("ShowText", 0.9f);
	}

	IEnumerator ShowText(float time) {
		yield return new WaitForSeconds(time);
	}

    public static bool IsPlaying() {
        if (instance == null) return false;
        return instance.playing;
    }
}
