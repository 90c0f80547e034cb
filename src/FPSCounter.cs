/*
 * Measures the frame rate on the frame step: frames counted over half a second of game time give
 * the rate. GetFPS gives -1 until the first half second has been measured. The first call creates
 * the counter on an object of its own that is kept across scenes.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour {
	
	public float interval = 0.5f;
	
	private static FPSCounter _instance;
	private static float _fps = -1;
	
	private int _frames;
	private float _elapsed;
	
	public static float GetFPS() {
		if(_instance == null) {
			_fps = -1;
			GameObject counter = new GameObject("FPSCounter");
			DontDestroyOnLoad(counter);
			_instance = counter.AddComponent<FPSCounter>();
		}
		return _fps;
	}
	
	void Awake() {
		_instance = this;
		_frames = 0;
		_elapsed = 0;
	}
	
	void Update() {
		// Time stands still while the game time is scaled to 0; the last rate stays.
		if(Time.deltaTime <= 0) return;
		
		_frames++;
		_elapsed += Time.deltaTime;
		if(_elapsed >= interval) {
			_fps = _frames / _elapsed;
			_frames = 0;
			_elapsed = 0;
		}
	}
	
	void OnDestroy() {
		if(_instance == this) {
			_instance = null;
			_fps = -1;
		}
	}
}
