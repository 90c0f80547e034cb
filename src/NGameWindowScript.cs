/*
 * Runs the level-start popup. Show assigns the level's modes to the icons, sets their locks and
 * Init state, and opens the base window. ShowIcons then staggers the icon entrances, picks a
 * default mode, and after a short delay Shown enables closing. Closing goes through OnFadeClick,
 * which hides the icons in reverse, then HideAll, then Hide, which tweens the containers away.
 * OnCompleteWindowHide then deactivates the window and advances the window queue. The shown flag
 * gates the start button and the closing path so they only act between those phases.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

public class NGameWindowScript : BaseWindowScript {
	
	
	public NGameWindowIcon[]   icons;
	public GameObject     startBtn;
	
	public UILabel        levelNameTF;
	public UILabel        titleTF;
	public UILabel        dataTF;
	public UILabel        lockTF;
	
	// for buttons
	public Level level;
	public Level.LevelMode mode;
	
	public int     level_number;
	public string  level_name;
	public GameObject panel;
	/// <summary>
	/// Captured in Start. Selecting a locked mode offsets the panel and lock label from these
	/// values, so the unlocked case restores them exactly.
	/// </summary>
	public Vector3 normalScalePanel;
	public Vector3 normalPosLock;
	
	public UISprite    closeBtn;
	
	NGameWindowIcon _selectedIcon;
	
	/// <summary>
	/// True only from Shown until OnFadeClick. Starting a mode or closing the window does nothing
	/// while the popup is animating.
	/// </summary>
	bool	 shown = false;
	
	// Use this for initialization
	void Start () {
		normalScalePanel = panel.transform.localScale;
		normalPosLock = lockTF.gameObject.transform.position;
		
		Init();

		Util.DeactivateObject(lockTF.gameObject);
		
		AddFuncToButton(startBtn, this.OnStartBtnClick);
		
		for (int key = 0; key < icons.Length; key++) {
			// Each icon's button is wired to that icon's own click handler.
			AddFuncToButton( icons[key].button, this.icons[key].OnMouseClick);
		}
		
		Clear();
		
		titleTF.text = Localization.instance.Get( IconModeData.GetKey( Level.LevelMode.DEFAULT, "title") );
		dataTF.text = Localization.instance.Get( IconModeData.GetKey( Level.LevelMode.DEFAULT, "data")  );
		lockTF.text = string.Empty;
		
		Util.DeactivateObject(closeBtn.gameObject);
	}
	

	
	void OnStartBtnClick() {
		if (!SelectedIcon.Locked && shown) {
			SoundManager.Play (SoundManager.START, 100, false, 0.5F);
			showSpark(startBtn, "spark");
			UserDataStorage.mode = SelectedIcon.mode;
			// Loading waits 0.9 s after the sound and spark start. OnFadeClick then closes the
			// popup. A second press waits anew instead of loading twice.
			StopCoroutine("WaitLoad");
			StartCoroutine("WaitLoad", 0.9f);
		}
	}

	IEnumerator WaitLoad( float time ) {
		yield return new WaitForSeconds( time );
		CurrentLevelData.LoadLevel( level_number );
		OnFadeClick();
	}

	void Clear() {
		levelNameTF.text = string.Empty;
		titleTF.text = string.Empty;
		dataTF.text = string.Empty;
		Util.DeactivateObject(startBtn);
		Util.DeactivateObject(closeBtn.gameObject);
	}
	
	public override void Show() {
		panel.transform.localScale = normalScalePanel;
		
		levelNameTF.text = Localization.instance.Get(level_name);
		titleTF.text = Localization.instance.Get( IconModeData.GetKey( Level.LevelMode.DEFAULT, "title") );
		dataTF.text = Localization.instance.Get( IconModeData.GetKey( Level.LevelMode.DEFAULT, "data")  );
		lockTF.text = string.Empty;
		
		Util.DeactivateObject(lockTF.gameObject);
		
		// The two extra slots hold the start button and the close button's parent.
		GameObject[] buttons = new GameObject[icons.Length + 2];
		Level.LevelMode[] modes = level.modes;
		
		ModeOrderChecker.InitUserModes( level_number, modes );
		
		int modeNum = 0;
		for (int key = 0; key < icons.Length; key++) {
			NGameWindowIcon icon = icons[key];
			// Modes wrap around when there are more icons than modes. With four icons and three
			// modes, the icons get modes 0, 1, 2 and 0.
			icon.Mode = modes[modeNum];
			icon.Locked = ModeOrderChecker.NewIsLockedMode( level.number, icon.Mode );
			
			modeNum++;
			if (modeNum >= modes.Length) modeNum = 0;
			buttons[key] = icons[key].gameObject;
			
			// Init runs after Mode and Locked are set, so the frames and stars read the new mode.
			icon.Init();
		}
		
		buttons[buttons.Length - 2] = startBtn;
		buttons[buttons.Length - 1] = closeBtn.transform.parent.gameObject;
		base.Show( buttons );
		
		StartCoroutine("ShowIcons");
	}
	
	IEnumerator ShowIcons() {
		
		yield return new WaitForSeconds(0.6f);
		levelNameTF.text = Localization.instance.Get(level_name);
		UIRoot.Broadcast( "OnLocalizeFonts", "test" );
		
		for (int i = 0; i < icons.Length; i++) {
			NGameWindowIcon icon = icons[i];
			// Entrance delays grow by 0.03 s per icon: 0.03, 0.06, 0.09 and so on.
			icon.ShowIcon( (i + 1) * 0.03f);
		}
		
		// default selected not first mode of a level, but next after Completed
		_selectedIcon = null;
		for (int i = 0; i < icons.Length; i++) {
			NGameWindowIcon icon = icons[i];
			// The first unlocked mode without stars is preselected. If there is none, DEFAULT is
			// used.
			if ( ! icon.UserComplete() && ! icon.Locked ) {
				SelectedIcon = icon;
				mode = SelectedIcon.mode;
				break;
			}
		}
		
		if ( SelectedIcon == null ) {
			for (int i = 0; i < icons.Length; i++) {
				NGameWindowIcon icon = icons[i];
				if ( icon.mode == Level.LevelMode.DEFAULT ) {
					SelectedIcon = icon;
					mode = SelectedIcon.mode;
					break;
				}
			}
		}
		
		// With four icons, shown becomes true 0.15 s after the entrances are scheduled.
		StartCoroutine("Shown", (icons.Length + 1) * 0.03f);
	}
	
	protected override void OnCompleteWindowShow() {
	}
	
	IEnumerator Shown(float time) {
		yield return new WaitForSeconds(time);
		shown = true;
		closeBtn.transform.parent.gameObject.active = true;
		ShowFade();
		
		Util.TweenObjectAlpha(closeBtn.gameObject, 0.8f, 0f, 1f);
	}
	
	protected override void OnFadeClick() {
		if (!shown) return;
		shown = false;
		
		if (SelectedIcon != null) SelectedIcon.Selected = false;
		
		// Icons leave last to first. With four icons, icon 3 waits 0.04 s and icon 0 waits 0.16 s.
		for (int i = icons.Length - 1; i >= 0; i--) {
			NGameWindowIcon icon = icons[i];
			icon.HideIcon( (icons.Length - i) * 0.04f);
		}
		
		Util.TweenObjectAlpha(closeBtn.gameObject, 0.5f, 1f, 0f);
		
		// The wait outlasts the last hide delay. With four icons it is 0.27 s.
		StartCoroutine("HideAll", (icons.Length + 1) * 0.04f + 0.07f);
	}
	
	IEnumerator HideAll(float time) {
		yield return new WaitForSeconds(time);
		Hide();
	}
	
	public override void Hide() {
		SoundManager.Play (SoundManager.CLOSE_WINDOW, 100, false, 1.0F);
		
		Time.timeScale = 1;
		
		// The fade is left in place while a level is loading.
		if ( ! LoadingLevelPanelScript.isLoading )
			HideFade();
		
		LoadingLevelPanelScript.isReady = true;
		
		// Only the upper container's tween triggers OnCompleteWindowHide.
		HOTween.To (upPositionContainer, 1f,
            new TweenParms().Prop("localPosition", hiddenUpContainerPos)
            .Ease(EaseType.EaseInOutBack)
                .OnComplete(OnCompleteWindowHide)
        );
		
		if (downPositionContainer != null)
			HOTween.To (downPositionContainer, 1f, new TweenParms().Prop("localPosition", hiddenDownContainerPos).Ease(EaseType.EaseInOutBack));
	}
	
	protected override void OnCompleteWindowHide() {
		Util.DeactivateObject(gameObject);
		WindowManager.DeleteWindowFromQueue (this.name);	
		WindowManager.ShowNext();
		shown = false;
	}

	protected override void ButtonClick(GameObject button)
	{
		// Buttons registered with AddFuncToButton run their callback. Otherwise, the close button
		// or the fade background starts the closing path.
		if (button_data[button] != null)
		{
			OnBtnSound(button);
			((ButtonData)button_data[button]).callBack();	
		}
		else if (button.name == "BtnClose" || button == fade)
		{
			OnFadeClick();
		}
	}

	public NGameWindowIcon    SelectedIcon {
		get { return this._selectedIcon; }
		set {
			this._selectedIcon = value;
			
			for(int i = 0; i < icons.Length; i ++)
				if (icons[i] != this._selectedIcon) icons[i].Selected = false;
			
			Localization localization = Localization.instance;
			titleTF.text = localization.Get( IconModeData.GetKey(this._selectedIcon.mode, "title") );
			dataTF.text = localization.Get( IconModeData.GetKey(this._selectedIcon.mode, "data")  );
			
			// A locked mode hides the start button, shows the unlock text 10 units lower, and
			// stretches the panel's y scale by 40.
			if (this._selectedIcon.Locked) {
				Util.DeactivateObject(startBtn);
				Util.ActivateObject(lockTF.gameObject);
				lockTF.text = ModeOrderChecker.NewGetLockString(level_number, this._selectedIcon.mode);
				
				lockTF.gameObject.transform.position = normalPosLock + new Vector3(0f, -10f, 0f);
				panel.transform.localScale = normalScalePanel + new Vector3(0f, 40f, 0f);
				
			} else {
				Util.ActivateObject(startBtn);
				Util.DeactivateObject(lockTF.gameObject);
				lockTF.gameObject.transform.position = normalPosLock;
				panel.transform.localScale = normalScalePanel;
			}
		}
	}
	
}
