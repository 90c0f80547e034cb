/*
 * Shared window behaviour. Init records the direct children and the shown and hidden positions of
 * the up and down containers, then snaps them hidden and deactivates the window. Each Show
 * overload activates the object, runs commonShow and tweens the containers to their normal
 * positions. OnCompleteWindowShow then fades in the backdrop. Hide may fade the backdrop out and
 * tweens the containers away; OnCompleteWindowHide then deactivates the window and asks
 * WindowManager to show the next queued window. Buttons are registered in button_data, and
 * ButtonClick runs OnBtnSound and then the stored callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// This class is a base for all windows extended from window and hole windows
public class BaseWindowScript : MonoBehaviour
{
	/// <summary>
	/// Maps each direct child's name to its GameObject. A later child with the same name replaces
	/// an earlier one.
	/// </summary>
	protected Hashtable _childs = new Hashtable();
	
	public delegate void ButtonClickDelegate();
	
	protected struct ButtonData
	{
		public ButtonClickDelegate callBack;
		public GameObject button;
	}
	
	/// <summary>
	/// Maps a button GameObject to its boxed ButtonData.
	/// </summary>
	protected Hashtable button_data = new Hashtable();
	
	public Camera camera;
	
	// Link to Fade GameObject
	public GameObject fade;
	
	// True if window is active or not
	public bool isShown = false;
	
	// Links of containers for objects that needs to be shown up and down the camera
	public Transform upPositionContainer;
	public Transform downPositionContainer;
	
	/// <summary>
	/// A zero vector means not set: Init fills only positions that are still zero, so values a
	/// subclass sets before Init are kept.
	/// </summary>
	protected Vector3 normalUpContainerPos;
	protected Vector3 normalDownContainerPos;
	protected Vector3 hiddenUpContainerPos;
	protected Vector3 hiddenDownContainerPos;
	
	/// <summary>
	/// Static prefab caches shared by every window, each loaded from Resources on first use.
	/// </summary>
	private static GameObject _spark_pref = null;
	private static GameObject _open_wave_pref = null;
	
	public Holoville.HOTween.EaseType downObjectsEaseType = Holoville.HOTween.EaseType.EaseInOutBack;
	
	// Use this for initialization
	protected virtual void Init()
	{
		foreach (Transform child in transform) 
		{
			if (_childs.ContainsKey(child.gameObject.name)) _childs.Remove(child.gameObject.name);
			_childs.Add(child.gameObject.name, child.gameObject);
		}
		
		// Without an up container, the window's own transform is moved.
		if(upPositionContainer == null)
			upPositionContainer = transform;
		
		if (normalUpContainerPos.magnitude == 0)
			normalUpContainerPos = new Vector3(upPositionContainer.localPosition.x, upPositionContainer.localPosition.y, upPositionContainer.localPosition.z);
		
		// The default hidden offsets are large: +35500 on y for the up container and -25500 for
		// the down container.
		if (hiddenUpContainerPos.magnitude == 0)
			hiddenUpContainerPos = new Vector3(upPositionContainer.localPosition.x, (upPositionContainer.localPosition.y + 35500f), upPositionContainer.localPosition.z);
		
		if(downPositionContainer != null)
		{
			if (normalDownContainerPos.magnitude == 0)
				normalDownContainerPos = new Vector3(downPositionContainer.localPosition.x, downPositionContainer.localPosition.y, downPositionContainer.localPosition.z);
			
			if (hiddenDownContainerPos.magnitude == 0)
				hiddenDownContainerPos = new Vector3(downPositionContainer.localPosition.x, (downPositionContainer.localPosition.y - 25500f), downPositionContainer.localPosition.z);
		}
		
		// Init always leaves the window hidden and inactive; it becomes visible only through a
		// Show call.
		HideWithoughTween();
		Util.DeactivateObject(gameObject);
		isShown = false;
	}
	
	/// <summary>
	/// Snaps the containers to their hidden positions without a tween.
	/// </summary>
	public void HideWithoughTween()
	{
		if(upPositionContainer != null)
			upPositionContainer.localPosition = hiddenUpContainerPos;
		
		if(downPositionContainer != null)
			downPositionContainer.localPosition = hiddenDownContainerPos;
	}
	
	protected virtual void SetFadeAtlas(UIAtlas atlas)
	{
		UISprite fadeSprite = fade.GetComponent<UISprite>();
		
		fadeSprite.atlas = atlas;
		fadeSprite.spriteName = "black";
	}
	
	private void commonShow()
	{
		
		// Points the backdrop's FadeTapClick, if it has one, at this window.
		FadeTapClick fadeCallback = fade.GetComponent<FadeTapClick>();
		
		if(fadeCallback != null) {
			fadeCallback.SetReceiver(gameObject);
		}
		
		SoundManager.Play(SoundManager.OPEN_WINDOW, 100, false, 1.0f);
		
		LevelTimer.Stop();
		// Snapping to the hidden position first means the show tween always starts off screen.
		HideWithoughTween();
		Time.timeScale = 1.0f;
		
		isShown = true;
	}
	
	/**
	 * Activates the window to be shown with a delay
	 * @param float delay - waiting time in seconds
	 */
	public virtual void Show(float delay)
	{
		Util.ActivateObject(gameObject);
		commonShow();
		// The up container tweens only when the FPS is above 20 or reported as -1. Otherwise it
		// snaps into place and completes at once, ignoring delay, while the down container still
		// tweens.
		if(FPSCounter.GetFPS() > 20f||FPSCounter.GetFPS() == -1) {
			Holoville.HOTween.HOTween.To(upPositionContainer, 1, 
				new Holoville.HOTween.TweenParms().Prop("localPosition", normalUpContainerPos)
				.Ease(Holoville.HOTween.EaseType.EaseInOutBack)
				.OnComplete(OnCompleteWindowShow)
			.Delay(delay));
		} else {
			upPositionContainer.localPosition = normalUpContainerPos;
			OnCompleteWindowShow();
		}
		
		if(downPositionContainer != null){
			Holoville.HOTween.HOTween.To(downPositionContainer, 1, 
					new Holoville.HOTween.TweenParms().Prop("localPosition", normalDownContainerPos)
					.Ease(downObjectsEaseType)
				 .Delay(delay));
		}
	}
	
	/**
	 * Activates the window to be shown with default settings
	 */
	public virtual void Show()
	{
		Util.ActivateObject(gameObject);
		commonShow();
		Holoville.HOTween.HOTween.To(upPositionContainer, 1, 
			new Holoville.HOTween.TweenParms().Prop("localPosition", normalUpContainerPos)
			.Ease(Holoville.HOTween.EaseType.EaseInOutBack)
			.OnComplete(OnCompleteWindowShow));
		
		if(downPositionContainer != null) {
			Holoville.HOTween.HOTween.To(downPositionContainer, 1, 
				new Holoville.HOTween.TweenParms().Prop("localPosition", normalDownContainerPos)
				.Ease(downObjectsEaseType));
		}
	}
	
	/**
	 * Activates the window to be shown with default settings
	 * @param GameObject name - object to don't activate
	 */
	public virtual void Show(GameObject [] child_not_activate)
	{
		// This overload and the delayed one below skip the FPS check and always tween.
		Util.ActivateObject(gameObject, child_not_activate);
		
		commonShow();
		Holoville.HOTween.HOTween.To(upPositionContainer, 1, 
			new Holoville.HOTween.TweenParms().Prop("localPosition", normalUpContainerPos)
			.Ease(Holoville.HOTween.EaseType.EaseInOutBack)
			.OnComplete(OnCompleteWindowShow));
		
		if(downPositionContainer != null) {
			Holoville.HOTween.HOTween.To(downPositionContainer, 1, 
				new Holoville.HOTween.TweenParms().Prop("localPosition", normalDownContainerPos)
				.Ease(downObjectsEaseType));
		}
	}
	
	/**
	 * Activates the window to be shown related to the given delay
	 * @param GameObject name - object to don't activate
	 */
	public virtual void Show(float delay, GameObject [] child_not_activate)
	{
		Util.ActivateObject(gameObject, child_not_activate);
	
		commonShow();
		Holoville.HOTween.HOTween.To(upPositionContainer, 1, 
			new Holoville.HOTween.TweenParms().Prop("localPosition", normalUpContainerPos)
			.Ease(Holoville.HOTween.EaseType.EaseInOutBack)
			.OnComplete(OnCompleteWindowShow)
			.Delay(delay));
		
		if(downPositionContainer != null) {
			Holoville.HOTween.HOTween.To(downPositionContainer, 1, 
				new Holoville.HOTween.TweenParms().Prop("localPosition", normalDownContainerPos)
				.Ease(downObjectsEaseType)
				.Delay(delay));
		}
	}
	
	protected virtual void OnCompleteWindowShow()
	{
		// The backdrop fades in only after the up container's tween has finished.
		Time.timeScale = 1.0f;
		ShowFade();
	}
	
	/// <summary>
	/// Returns true whenever a different LaboratoryLevelWindow is registered and shown. Otherwise
	/// the answer comes from WindowManager.JustOneWindowShowed().
	/// </summary>
	protected bool shouldHideFade 
	{
		get{
			if(this is LaboratoryLevelWindowScript) {
				return WindowManager.JustOneWindowShowed();
			}
			
			if(!WindowManager.instance._windows.ContainsKey("LaboratoryLevelWindow")) {
				return WindowManager.JustOneWindowShowed();
			}
			
			BaseWindowScript window = WindowManager.instance._windows["LaboratoryLevelWindow"];
			
			if(window == null) {
				return WindowManager.JustOneWindowShowed();
			}
			
			if(window.isShown) {
				return true;
			}
			
			return WindowManager.JustOneWindowShowed();
		}
	}
	
	public virtual void Hide()
	{
		SoundManager.Play(SoundManager.CLOSE_WINDOW, 100, false, 1.0f);
		
		Time.timeScale = 1.0f;
		
		if(shouldHideFade) {
			HideFade();
		}
		
		// Hiding takes 0.6 s, against 1 s for showing.
		Holoville.HOTween.HOTween.To(upPositionContainer, 0.6f, 
			new Holoville.HOTween.TweenParms().Prop("localPosition", hiddenUpContainerPos)
			.Ease(Holoville.HOTween.EaseType.EaseInOutBack)
			.OnComplete(OnCompleteWindowHide));
		
		
		if(downPositionContainer != null) {

			Holoville.HOTween.HOTween.To(downPositionContainer, 0.6f, 
				new Holoville.HOTween.TweenParms().Prop("localPosition", hiddenDownContainerPos)
				.Ease(downObjectsEaseType));

		}
	}
	
	protected virtual void OnCompleteWindowHide()
	{
		
		Time.timeScale = 1.0f;
		
		// isShown turns false only when the hide tween ends, so it stays true during the
		// animation.
		isShown = false;
		
		Util.DeactivateObject(gameObject);
		
		WindowManager.DeleteWindowFromQueue(name);
		WindowManager.ShowNext();
	}
	
	public GameObject GetChild(string name)
	{
		// Returns null for a name that was not recorded, since the Hashtable indexer yields null
		// and the as cast keeps it.
		return _childs[name] as GameObject;
	}
	
	/// <summary>
	/// A null button is ignored; registering a button again replaces its callback.
	/// </summary>
	public void AddFuncToButton (GameObject button, ButtonClickDelegate callBack)
	{
		if(button == null) {
			return;
		}
		
		
		if(button_data == null) {
			button_data = new Hashtable();
		}
		
		if(button_data.ContainsKey(button)) {
			button_data.Remove(button);
		}
		
		ButtonData buttonData = new ButtonData();
		buttonData.button = button;
		buttonData.callBack = callBack;
		button_data.Add(button, buttonData);
	}
	
	public void RemoveFuncFromButton(GameObject button)
	{
		
		if(button == null) {
			return;
		}
		
		if(button_data != null && button_data.ContainsKey(button)) button_data.Remove(button);
	}
	
	protected virtual void ButtonClick(GameObject button)
	{
		// An unregistered object gives null here, so only then is the fade check reached.
		if (button_data[button] != null)
		{
			OnBtnSound(button);
			((ButtonData)button_data[button]).callBack();
		}
		else if(button == fade)
		{
			//if is not a button
			OnFadeClick();
		}
		
	}
	
	protected virtual void OnBtnSound(GameObject gmo)
	{
		SoundManager.Play(SoundManager.PRESS_BUTTON, SoundManager.click_distance, false, SoundManager.click_sound);
	}
	
	/// <summary>
	/// Returns false if any hit object other than "Fade" is a registered button; an empty array
	/// gives true.
	/// </summary>
	private bool shouldCountClickOnFade(GameObject[] hitedObjects)
	{
		for (int i=0; i<hitedObjects.Length; i++) {
			GameObject obj = hitedObjects[i];

			if (obj.name != "Fade" && button_data.ContainsKey(obj))
				return false;
		}
		
		return true;
	}
	
	protected virtual void OnFadeClick()
	{
		
	}
	
	protected virtual void ShowFade()
	{
		// While a different laboratory window is shown, the fade is handed to it instead of this
		// window's own backdrop.
		if(LaboratoryLevelWindowScript.instance != null && LaboratoryLevelWindowScript.instance.isShown && LaboratoryLevelWindowScript.instance != this) {
			LaboratoryLevelWindowScript.instance.showLabFade();
			return;
		}
		
		// An already active backdrop is not faded again.
		if(fade.active) return;
		
		UISprite fade_sprite = fade.GetComponent<UISprite>();
		// The fade starts fully transparent and tweens to 80% black over 0.4 s.
		fade_sprite.alpha = 0;
		
		fade.active = true;
		
		TweenColor.Begin(fade, 0.4f, new Color(0,0,0,0.8f));
	}
	
	protected virtual void HideFade()
	{
		if(LaboratoryLevelWindowScript.instance != null && LaboratoryLevelWindowScript.instance.isShown && LaboratoryLevelWindowScript.instance != this) {
			LaboratoryLevelWindowScript.instance.hideLabFade();
			return;
		}
		
		// The backdrop is kept active during the 0.3 s fade-out, then switched off by the
		// coroutine after the same 0.3 s.
		fade.active = true;

		TweenColor.Begin(fade, 0.3f, new Color(0,0,0,0));
		StartCoroutine("OnCompleteHideFade",0.3f);
	}
	
	protected virtual void OnCompleteShowFade()
	{

	}
	
	private IEnumerator OnCompleteHideFade(float time)
	{
		yield return new WaitForSeconds(time);
		fade.active = false;
	}
	
	/// <summary>
	/// Deactivates children first, depth-first, then the object itself.
	/// </summary>
	public void DeactivateObject(GameObject gmo)
	{
		foreach (Transform child in gmo.transform) 
		{
			DeactivateObject(child.gameObject);
		}
		gmo.active = false;
	}
	
	public void ActivateObject(GameObject gmo)
	{
		gmo.active = true;
		foreach (Transform child in gmo.transform) 
		{
			ActivateObject(child.gameObject);
		}
	}
	
	/// <summary>
	/// Activates only the direct children not listed, with no recursion. Here active means the
	/// child is excluded.
	/// </summary>
	protected void ActivateObject(GameObject gmo, GameObject [] child_not_activate)
	{
		gmo.active = true;
		foreach (Transform child in gmo.transform) 
		{
			bool active = false;
			
			for (int i = 0; i < child_not_activate.Length; i++) 
			{
				GameObject not_active = child_not_activate[i];
				
				if (child.gameObject == not_active) 
				{
					active = true;
					break;
				}
			}
			
			if(!active)
				child.gameObject.active = true;
		}
	}
	
	private static GameObject spark_pref {
		get{
			if(_spark_pref == null) {
				_spark_pref = (GameObject)Resources.Load("Effects/ExperienceSpaks");
			}
			return _spark_pref;
		}
	}
	
	private static GameObject open_wave_pref {
		get{
			if(_open_wave_pref == null) {
				_open_wave_pref = (GameObject)Resources.Load("Effects/OpenedLevelWave");
			}
			return _open_wave_pref;
		}
	}
	
	/// <summary>
	/// Any type other than "open_wave" uses the spark prefab.
	/// </summary>
	public static void showSpark(GameObject target, string type = "spark")
	{
		GameObject pref = spark_pref;
		
		switch(type) {
			case "spark":
				pref = spark_pref;
				break;
			case "open_wave":
				pref = open_wave_pref;
				break;
			default:
				break;
		}
		
		// The effect is placed 35 units toward negative z from the target, turned 180° about y,
		// and given the target's layer on itself and its direct children. It is then placed under
		// the target's parent.
		GameObject spark = (GameObject)Instantiate(pref, target.transform.position+new Vector3(0,0,-35), target.transform.rotation);
		
		spark.transform.Rotate(new Vector3(0,180,0));
		
		spark.layer = target.layer;

		for (int i=0; i<spark.transform.childCount; i++)
			spark.transform.GetChild(i).gameObject.layer = target.layer;
		
		spark.name = "spark";
		spark.transform.parent = target.transform.parent;
	}
	
	public virtual void OnCloseBtnClicked()
	{
		Hide();
	}
}
