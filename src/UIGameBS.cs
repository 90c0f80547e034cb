/*
 * The root component of the battle HUD, the object "UI" that holds the level's panels, windows and
 * UI camera. AddUI attaches the HUD under the level initiator once per level: the HUD already in
 * the scene, or else a copy of the Resources prefab "UI" (with no such prefab there is no HUD, as
 * the callers allow). While the level starts or its movie plays, the widgets of the panels are kept
 * invisible.
 * ShowUI(delay) brings the HUD in once, after delay seconds: the UI camera on, the panels' widgets
 * and the dome labels fading back in, a shown cut-scene fade fading out. Then ui_ready is set and
 * the battle starts: the level clock runs (LevelTimer.StartTime), and the pre-battle laboratory
 * window shows where the laboratory window says it should (it stops the clock until it is closed);
 * else, as when that window closes, the level's tutorial, if one runs, gets its first hint after a
 * second (ShowFirstTutorialWindow) and the skill panel is set up (InitSkillPanel).
 * FadeFast drops the cut-scene fade at once. The atlases are the ones the windows' fade sprite
 * switches between.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIGameBS : MonoBehaviour {
	
	public const string HUD_NAME = "UI";
	
	public UIAtlas buttons_atlas;
	public UIAtlas main_atlas;
	public Camera ui_camera;
	public GameObject fade;
	public GameObject[] panels;
	public float appear_time = 0.5f;
	
	private static UIGameBS _instance;
	private static bool _added;
	
	private bool _ui_ready;
	private bool _showing;
	private bool _battle_started;
	private Dictionary<UIWidget, float> _alphas = new Dictionary<UIWidget, float>();
	
	public static UIGameBS Instance {
		get { return _instance; }
	}
	
	public static bool added {
		get { return _added; }
	}
	
	public bool ui_ready {
		get { return _ui_ready; }
	}
	
	void Awake() {
		_instance = this;
		HidePanels();
	}
	
	void OnDestroy() {
		if(_instance == this) {
			_instance = null;
			_added = false;
		}
	}
	
	public static void AddUI(Transform parent) {
		if(_added && _instance != null) return;
		
		UIGameBS hud = _instance;
		if(hud == null) {
			GameObject ui = GameObject.Find(HUD_NAME);
			if(ui == null) {
				Object prefab = Resources.Load(HUD_NAME);
				if(prefab == null) {
					Debug.LogError("UIGameBS: no HUD prefab \"" + HUD_NAME + "\" in Resources");
					return;
				}
				ui = (GameObject)Instantiate(prefab);
				ui.name = HUD_NAME;
			}
			hud = ui.GetComponent<UIGameBS>();
			if(hud == null) {
				hud = ui.AddComponent<UIGameBS>();
			}
			_instance = hud;
		}
		
		if(parent != null) {
			hud.transform.parent = parent;
		}
		_added = true;
	}
	
	public void ShowUI(float time) {
		if(_ui_ready || _showing) return;
		_showing = true;
		StartCoroutine(BringIn(time));
	}
	
	public void FadeFast() {
		if(fade == null) return;
		fade.active = false;
	}
	
	public void CameraOn() {
		if(ui_camera == null) {
			GameObject cam = Util.GetChildByNameRecursively(transform, "Camera");
			if(cam != null) {
				ui_camera = cam.GetComponent<Camera>();
			}
		}
		if(ui_camera == null) return;
		
		ui_camera.gameObject.active = true;
		ui_camera.enabled = true;
	}
	
	private void HidePanels() {
		if(panels == null) return;
		
		foreach(GameObject panel in panels) {
			if(panel == null) continue;
			foreach(UIWidget widget in panel.GetComponentsInChildren<UIWidget>()) {
				if(_alphas.ContainsKey(widget)) continue;
				_alphas.Add(widget, widget.color.a);
				widget.alpha = 0;
			}
		}
	}
	
	private IEnumerator BringIn(float time) {
		if(time > 0) {
			yield return new WaitForSeconds(time);
		}
		
		CameraOn();
		
		foreach(KeyValuePair<UIWidget, float> pair in _alphas) {
			if(pair.Key == null) continue;
			Color col = pair.Key.color;
			col.a = pair.Value;
			TweenColor.Begin(pair.Key.gameObject, appear_time, col);
		}
		_alphas.Clear();
		
		if(DomeInfoHolder.GetInstance() != null) {
			DomeInfoHolder.GetInstance().TweenToAppear(appear_time);
		}
		
		bool fading = fade != null && fade.active;
		if(fading) {
			UIWidget cover = fade.GetComponent<UIWidget>();
			if(cover != null) {
				Color col = cover.color;
				col.a = 0;
				TweenColor.Begin(fade, appear_time, col);
			}
		}
		
		_ui_ready = true;
		_showing = false;
		StartBattle();
		
		if(fading) {
			yield return new WaitForSeconds(appear_time);
			if(fade != null) {
				fade.active = false;
			}
		}
	}
	
	private void StartBattle() {
		if(_battle_started) return;
		_battle_started = true;
		
		LevelTimer.StartTime();
		
		LaboratoryLevelWindowScript lab = WindowManager.GetInstance() != null ? LaboratoryLevelWindowScript.instance : null;
		if(lab != null && lab.shouldShowLabWindow) {
			// Closing the window resumes the clock and then starts ShowFirstTutorialWindow.
			WindowManager.ShowWindow("LaboratoryLevelWindow", true);
		} else {
			StartCoroutine(ShowFirstTutorialWindow(1f));
			rightButtonsTestScript.instance.InitSkillPanel();
		}
	}
	
	private IEnumerator ShowFirstTutorialWindow(float time) {
		if(time > 0) {
			yield return new WaitForSeconds(time);
		}
		
		// A running tutorial now lets the player make its first move; its hand hint shows with it.
		if(!TutorialScript.Complete && !TutorialScript.not_show) {
			TutorialScript.allow = true;
		}
	}
}
