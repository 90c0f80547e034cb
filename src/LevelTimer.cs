/*
 * Runs the level clock on a UILabel. On each FixedUpdate while running, it computes elapsed time
 * as now minus start minus total paused time, multiplies it by the direction coefficient (+1, or
 * -1 after GoBack), adds the offset _delta_time and writes the result as MM:SS. The static methods
 * act on the single _instance set in Start. Direction and offset are static fields of their own.
 * The clock starts stopped; StartTime starts it and broadcasts onLevelTimerStarted to the parent's
 * hierarchy.
 */
using UnityEngine;

public class LevelTimer : MonoBehaviour {	
	
	private static int _direction_coef = 1;
	
	private float _start_time = 0;
	private static float _delta_time = 0;
	private string _time_text;
	private float _current_time;
	
	
	private float _pause_start_time = 0;
	private float _pause_time = 0;
	private float _pause_full_time = 0;
	
	private UILabel label;
	
	private bool _stopped;
	
	private  static LevelTimer _instance;
	
	// Use this for initialization
	void Start () {
		
		_instance = this;
		_start_time = Time.time;
		
		_pause_time = 0;
		_pause_full_time = 0;
		_stopped = true;
		label = gameObject.GetComponent<UILabel>();
	}
	
	void FixedUpdate(){
		TimerIteration();
	}
	
	private void TimerIteration(){
		if(!Stopped()){
			// Outside COLONIZATION the offset is cleared on every tick, so AddTime and
			// StartWithTime only last in that mode.
			_current_time = Time.time - _start_time - _pause_full_time;
			
			if(UserDataStorage.mode != Level.LevelMode.COLONIZATION)
				_delta_time = 0;
					
			float shown_time = _direction_coef * _current_time + _delta_time;
			
			_time_text = GetString(shown_time);
			 
			label.text = _time_text;
		}else{
			// While stopped this holds the length of the current pause. Resume adds it to the
			// total, so stopping at 10 s and resuming at 14 s removes 4 s.
			_pause_time = Time.time - _pause_start_time;
		}
	}
	
	
	public static void AddTime( float time ){
		_delta_time += time;
	}
	
	public static void StartWithTime( float delta_time_ = 0 ){
		_delta_time = delta_time_;
	}
	
	public static void GoBack(){
		_direction_coef = -1;
	}
	
	public static void GoForward(){
		_direction_coef = 1;
	}
	
	public static void Reset(){
		
		if(_instance == null) return;
		
		_delta_time = 0;
		
		
		_instance._start_time = Time.time;
		_instance._pause_time = 0;
		_instance._pause_full_time = 0;
		
		_delta_time = 0;
	}
	
	public static void Stop(){
		if(_instance != null){
			_instance._stopped = true;
			_instance._pause_start_time = Time.time;	
		}
	}
	
	public static void Resume(){
		if(_instance != null){
			
			_instance._stopped = false;
			_instance._pause_full_time += _instance._pause_time;
			_instance._pause_time = 0;
			_instance._pause_start_time = 0;
		}
	}
	
	public static bool Stopped(){
		if(_instance == null) return true;
		// The clock also counts as stopped while the game UI is not ready, so no time is shown and
		// the pause length keeps growing.
		return _instance._stopped || !UIGameBS.Instance.ui_ready;
	}
	
	public static void StartTime(){
		if(_instance == null) return;
		_instance._stopped = false;
		_instance._start_time = Time.time;
		_instance._pause_time = 0;
		_instance._pause_full_time = 0;
		_instance.transform.parent.BroadcastMessage("onLevelTimerStarted");
		
	}
	
	public static float GetLevelTime(){
		if(_instance == null) return 0;
		// Floors the signed, offset value. GetFactTime floors the raw elapsed time without
		// direction or offset.
		return Mathf.FloorToInt(_direction_coef * _instance._current_time + _delta_time);
	}
	
	public static float GetFactTime(){
		if(_instance == null) return 0;
		return Mathf.FloorToInt(_instance._current_time);
	}
	
	/// <summary>
	/// Example: 125.7 gives 2 minutes and 5 seconds, so "02:05". Minutes above 99 are printed in
	/// full.
	/// </summary>
	public static string GetString( float time_ ){
		
		int minutes = (int)(time_ / 60);
		
		int secs = (int)(time_ % 60);
		
		string result_minutes = (minutes > 9) ? ("" + minutes) : ("0" + minutes);
		string result_secs = (secs > 9) ? ("" + secs) : ("0" + secs);
		
		return result_minutes + ":" + result_secs;
		
	}
	
	public static LevelTimer GetInstance(){
		return _instance;
	}
}
