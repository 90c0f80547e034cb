/*
 * Drives the end-of-level results window: on Show it stops the level timer, plays fireworks or a
 * defeat sound, shows a localized Victory or Defeat title, and then brings up the panel with the
 * buttons that fit the result. On a win, OnCompleteWindowShow starts a chain of callbacks: the
 * first result line is typed in, then the earned stars pop in one by one, then the remaining lines
 * follow, each handing over to the next through OnLineComplete and current_index. Callers fill the
 * result lines with AddLineData before the window is shown, and OnCompleteWindowHide clears them.
 * The resume, restart and social buttons lead back to the map, restart the level, or post to
 * Twitter or Facebook.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;

using UnityEngine;
public class GameOverWindowScript : BaseWindowScript
{
	/// <summary>
	/// One result row: _name is the child object it is written into ("line1", "line2", ...), _exp
	/// is the display form of _exp_val, and _total marks the row drawn lower and larger.
	/// </summary>
	struct LineData
	{
		public string _name;
		public string _title;
		public string _value;
		public int _exp_val;
		public string _exp;
		public bool _total;
		public bool need_show_value;
	}
	
	public bool winner;
	public GameObject salutePrefab;
	public GameObject sparkPrefab;
	
	/// <summary>
	/// Objects destroyed outright when the window opens after a defeat.
	/// </summary>
	public GameObject[] hide_when_loose;
	
	public int twitterExp = 10;
	public int facebookExp = 10;
	
	/// <summary>
	/// Set in the inspector; this class never reads them.
	/// </summary>
	public Vector3 normalScale;
	public Vector3 looserScale;
	
	public float buttonNY;
	public float buttonLY;
	
	/// <summary>
	/// Result rows in display order, built by AddLineData and nulled by ClearLineData.
	/// </summary>
	private LineData[] lines;
	/// <summary>
	/// Number of direct children whose name contains "line", counted in Start; it sizes expIcons
	/// and bounds ClearTextLines.
	/// </summary>
	public int lines_num;
	
	/// <summary>
	/// Index of the next row for OnLineComplete to animate; setting it past the end of lines stops
	/// the chain.
	/// </summary>
	private int current_index;
	private LineData total;
	
	/// <summary>
	/// Per-row "SExpIcon" objects, slot i for child "line{i+1}", refilled by every ClearTextLines
	/// call; a slot is null when a row has no icon.
	/// </summary>
	private GameObject[] expIcons;
	
	private ArrayList salutes = new ArrayList();
	private Vector3 salutePos;
	
	/// <summary>
	/// star_number is how many stars were earned and max_star_number how many the level offers;
	/// both index into the three-slot star arrays below.
	/// </summary>
	public bool need_stars = true;
	public int star_number = 2;
	public int max_star_number = 3;
	
	private GameObject[] stars = new GameObject[3];
	private GameObject[] starTexts = new GameObject[3];
	
	/// <summary>
	/// Set by Hide so that ShowSalute does not start a new round of fireworks once the window is
	/// closing.
	/// </summary>
	private bool ended;
	
	/// <summary>
	/// Lazily resolved sibling of this window that holds the Victory and Defeat title sprites and
	/// the defeat hint.
	/// </summary>
	private GameObject _mainTitleCont;
	private GameObject mainTitleCont
	{
		get
		{
			if (_mainTitleCont == null)
			{
				_mainTitleCont = transform.parent.FindChild("LevelMainTitleContainer").gameObject;
			}
			return _mainTitleCont;
		}
	}
	
	private UILabel _defeatHint;
	private UILabel defeatHint
	{
		get
		{
			if (_defeatHint == null)
			{
				_defeatHint = mainTitleCont.transform.FindChild("DefeatHintLabel").gameObject.GetComponent<UILabel>();
			}
			return _defeatHint;
		}
	}
	
	private UISprite _defeatHint_BG;
	private UISprite defeatHint_BG
	{
		get
		{
			if (_defeatHint_BG == null)
			{
				_defeatHint_BG = mainTitleCont.transform.FindChild("DefeatHint_BG").gameObject.GetComponent<UISprite>();
			}
			return _defeatHint_BG;
		}
	}
	
	
	// Use this for initialization
	void Start()
	{
		// Fireworks are placed relative to the window's position here, before Show can move it.
		salutePos = transform.position;
		Init();
		
		// define lines count
		
		lines_num = 0;
		// Only direct children are counted, and any name containing "line" counts, so the child
		// objects must be named line1..lineN with no gaps for ClearTextLines to find them all.
		foreach (Transform child in transform)
		{
			if (child.gameObject.name.IndexOf("line") > -1) lines_num++;
		}
		
		ClearTextLines();
		
		// Without level data, the level number is parsed from the scene name's last
		// underscore-separated part, e.g. "Level_12" gives 12; a non-numeric tail makes
		// Convert.ToInt32 throw a FormatException.
		if (CurrentLevelData.current == null)
		{
			string full_name = Application.loadedLevelName;
			
			string[] name_parts = full_name.Split(new char[] { '_' });
			int level_number = Convert.ToInt32(name_parts[name_parts.Length - 1]);				
			CurrentLevelData.InitNewLevel(level_number);
		}
		
		stars[0] = GetChild("Star_1");
		stars[1] = GetChild("Star_2");
		stars[2] = GetChild("Star_3");
		
		starTexts[0] = Util.GetChildByNameHierarchy(transform, "StarTexts.Star_1_TF");
		starTexts[1] = Util.GetChildByNameHierarchy(transform, "StarTexts.Star_2_TF");
		starTexts[2] = Util.GetChildByNameHierarchy(transform, "StarTexts.Star_3_TF");
		
		// Labels under stars 2 and 3 show the time limits for those stars, and star 1 shows zero;
		// ShowStarsTimeText later reveals only the labels of stars that were not earned.
		float star_1 = 0.0f;
		float star_2 = LevelData.GetMaxTimeByLevelMode (CurrentLevelData.current.level_number, UserDataStorage.mode);
		float star_3 = LevelData.GetTimeByLevelMode (CurrentLevelData.current.level_number, UserDataStorage.mode);
		
		starTexts[0].GetComponent<UILabel>().text = LevelTimer.GetString (star_1);
		starTexts[1].GetComponent<UILabel>().text = LevelTimer.GetString (star_2);
		starTexts[2].GetComponent<UILabel>().text = LevelTimer.GetString (star_3);
		
		ClearStars();
		
		AddFuncToButton(GetChild("BtnResume"), OnResumeBtnClicked);
		AddFuncToButton(GetChild("BtnRestart"), OnRestartBtnClicked);
		AddFuncToButton(GetChild("BtnTwitter"), OnTwitterBtnClicked);
		AddFuncToButton(GetChild("BtnFaceBook"), OnFaceBookBtnClicked);
		// The defeat-layout buttons reuse the same handlers as their victory-layout counterparts.
		AddFuncToButton(GetChild("BtnMap_Defeat"), OnResumeBtnClicked);
		AddFuncToButton(GetChild("BtnRestart_Defeat"), OnRestartBtnClicked);
		
		mainTitleCont.SetActiveRecursively(false);
	}
	
	void OnResumeBtnClicked()
	{
		gameObject.SetActiveRecursively(false);
		HideWithoughTween();
		if (winner)
		{
			UserDataStorage.applyChosenActiveLabItems();
		}
		// The locations scene loads only when no other queued window is waiting; otherwise the
		// next window in the queue is shown and the scene stays.
		WindowManager.DeleteWindowFromQueue(this.name);		
		if (!WindowManager.HasActiveWindows())
		{
			LoadingLevelPanelScript.isReady = true;
			LoadingLevelPanelScript.isLoading = true;
			StartlocationScript.LOADING_AFTER_LEVEL = true;
			
			GC.Collect();
			
			Application.LoadLevel("AnimatterWars_locations");
		} 
		else
		{
			WindowManager.ShowNext();
		}
	}
	
	private void OnRestartBtnClicked()
	{
		Hide();
		
		CurrentLevelData.RestartLevel();
	}
	
	void OnTwitterBtnClicked()
	{
		TwitterAndroid.showLoginDialog();
		// Removing before adding keeps repeated clicks from subscribing the handler more than once
		// to the static event.
		TwitterAndroidManager.loginDidSucceedEvent -= OnTwitterLoginSucceeded;
		TwitterAndroidManager.loginDidSucceedEvent += OnTwitterLoginSucceeded;
	}

	void OnTwitterLoginSucceeded(string username)
	{
		Debug.Log("LOGIN OK. INFO: " + username);
		OnEventTwitterLogin();
	}

	void OnEventTwitterLogin()
	{
		TwitterAndroid.postUpdate(Localization.instance.Get("#GameOverTwitter"));
		UserDataStorage.AddAchiveState("postTwitter", 1);
	}

	void OnFaceBookBtnClicked()
	{
		FacebookAndroid.loginWithRequestedPermissions(new string[]{"publish_stream", "photo_upload"});
		FacebookManager.loginSucceededEvent -= OnEventFacebookLogin;
		FacebookManager.loginSucceededEvent += OnEventFacebookLogin;
	}

	void OnDestroy()
	{
		// The manager events are static, so the handlers must be removed here, or a later login
		// would call back into a destroyed window.
		TwitterAndroidManager.loginDidSucceedEvent -= OnTwitterLoginSucceeded;
		FacebookManager.loginSucceededEvent -= OnEventFacebookLogin;
	}

	void OnEventFacebookLogin()
	{
		StartCoroutine(UploadImageToFacebookCoroutine());
	}

	IEnumerator UploadImageToFacebookCoroutine()
	{
		// With no valid session nothing happens, and the progress dialog is never opened.
		bool sessionValid = FacebookAndroid.isSessionValid();
		if (sessionValid)
		{

			EtceteraAndroid.showProgressDialog("Please, wait...", "Uploading to facebook");

			// ReadPixels has to run after the frame is rendered, or it would capture an unfinished
			// back buffer.
			yield return new WaitForEndOfFrame();
			Texture2D tex = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			tex.ReadPixels(new Rect(0,0,Screen.width, Screen.height), 0, 0, false);
			yield return 0;
			byte[] bytes = tex.EncodeToPNG();
			Destroy(tex);

			Facebook.instance.postImage(bytes, Localization.instance.Get("#GameOverFacebook"), completionHandler);
		}
	}

	void completionHandler(string error, object result)
	{
		// The progress dialog opened in UploadImageToFacebookCoroutine is closed here on both
		// success and error.
		EtceteraAndroid.hideProgressDialog();
		if (error != null)
		{
			Debug.LogError(error);
		}
		else
		{
			ResultLogger.logObject(result);
			UserDataStorage.AddAchiveState("postFacebook", 1);
		}
	}

	public override void Show()
	{
		// The timer stays stopped until OnCompleteWindowHide resumes it. The old row effects, text
		// and stars are cleared first, so a window shown a second time starts blank.
		LevelTimer.Stop();
		ended = false;
		Util.ActivateObject(gameObject);
		DestroyLinesEffect();
		ClearTextLines();
		ClearStars();
		rightButtonsTestScript.SetEnabled(false);
		
		// The string form of StartCoroutine is used, so WaitShow gets its 2.3 s delay as the
		// single argument; only a win waits that long.
		StartCoroutine("WaitShow", 2.3f);
		SoundManager.stopMusic();
	}
	
	
	IEnumerator ShowAfterSalute(float time)
	{
		yield return new WaitForSeconds (time);
	}
	
	IEnumerator WaitShow (float time)
	{
		if(winner == true)
		{
			ShowSalute();		
			SoundManager.Play(SoundManager.FIREFORKS, 100, false, 0.2f);	
		}
		else
		{
			SoundManager.Play(SoundManager.LOSE, 100, false, 0.2f);	
		}
		
		if(winner == true)
		{
			yield return new WaitForSeconds (time);
		}
		
		// The fade switches to the buttons atlas while the title is up, and HideMainTitle switches
		// it back to the main atlas.
		SetFadeAtlas(UIGameBS.Instance.buttons_atlas);
		
		showMainTitle();
		
		GameObject back = transform.Find("back_panel").gameObject;
		if(winner == true)
		{
			// Each result moves playerSkill by 0.1, and the value is kept within -0.5 to 0.5.
			UserDataStorage.playerSkill += 0.1f;
			if ( UserDataStorage.playerSkill > 0.5f ) UserDataStorage.playerSkill = 0.5f;
			
			// With only one star available, the Star_1 and Star_2 objects and their labels swap
			// places, so the first star shown is the Star_2 object.
			if ( max_star_number == 1 )
			{
				GameObject _temp_star = stars[0];
				stars[0] = stars[1];
				stars[1] = _temp_star;
			
				GameObject _temp_star_tf = starTexts[0];
				starTexts[0] = starTexts[1];
				starTexts[1] = _temp_star_tf;
			}
			
			
			
			
			ScreenShotLogo.visible = true;
			// A click on the background during the win animation jumps straight to the finished
			// table (onWindowClick).
			AddFuncToButton(back, onWindowClick);
			
			GetChild("BtnResume").SetActiveRecursively(true);
			GetChild("BtnRestart").SetActiveRecursively(true);
			GetChild("BtnRestart_Defeat").SetActiveRecursively(false);
			GetChild("BtnMap_Defeat").SetActiveRecursively(false);
			
			WriteTextInField("titleTF", Localization.instance.Get("#Victory"), null);
			
			StartCoroutine("HideMainTitle", 2.3f);
			
			// The slot layout is: 0-1 for unused stars (left null when all three are available), 2
			// to 1+n for the n exp icons, then the two defeat buttons. For example, with three
			// icons and max_star_number 2 the size is 7, slot 0 holds Star_3, slot 1 is null,
			// slots 2-4 hold the icons and slots 5-6 hold the buttons.
			GameObject[] childs_not_activate = new GameObject[4 + expIcons.Length];
			
			if(max_star_number == 1)
			{
				childs_not_activate[0] = stars[1];
				childs_not_activate[1] = stars[2];
			}
			else if(max_star_number == 2)
			{
				childs_not_activate[0] = stars[2];
			}
			
			for(int i=0; i<expIcons.Length; i++)
			{
				childs_not_activate[i + 2] = expIcons[i];
			}
			
			childs_not_activate[2 + expIcons.Length] = GetChild("BtnRestart_Defeat");
			childs_not_activate[3 + expIcons.Length] = GetChild("BtnMap_Defeat");
			
			Show(2.8f, childs_not_activate);
		}
		else
		{
			UserDataStorage.playerSkill -= 0.1f;
			if ( UserDataStorage.playerSkill < -0.5f ) UserDataStorage.playerSkill = -0.5f;
			GetChild("BtnResume").SetActiveRecursively(false);
			GetChild("BtnRestart").SetActiveRecursively(false);
			GetChild("BtnRestart_Defeat").SetActiveRecursively(true);
			GetChild("BtnMap_Defeat").SetActiveRecursively(true);
			
			// Only the first three slots are filled, and the rest stay null.
			GameObject[] childs_not_activate = new GameObject[3 + hide_when_loose.Length];
			
			childs_not_activate[0] = GetChild("post_table");
			childs_not_activate[1] = GetChild("TwitterBtn");
			childs_not_activate[2] = GetChild("FacebookBtn");
			
			for(int i=0; i<hide_when_loose.Length; i++)
			{
				Destroy (hide_when_loose[i]);
			}
			
			// On defeat, the base class's hidden and shown positions of the up container are
			// shifted downward, which places the shorter defeat layout.
			hiddenUpContainerPos -= new Vector3(0, 51000, 0);
			
			normalUpContainerPos += new Vector3(0, -3500, 0);

            Show(1f, childs_not_activate);
		}
	}
	
	void onWindowClick()
	{
		Debug.Log("clicked");
		
		DestroyLinesEffect();
		
		// Moving current_index past the end makes any pending OnLineComplete return without
		// starting another row, and then every row is written at once.
		current_index = lines.Length + 1;
		ClearTextLines();
		
		for(int i=0; i<lines.Length; i++)
		{
			writeValuesInLine("line" + (i + 1), lines[i]);
		}
		
		// The handler is removed so the skip can run only once per showing.
		RemoveFuncFromButton(GetChild("back_panel"));
	}
	
	void writeValuesInLine(string line_name, LineData line_data)
	{
		GameObject line = GetChild(line_name);
		
		if(line == null) return;
		
		// The total row is moved down 30 units and scaled by 1.5. Both are relative changes, so
		// they add up with every call that reaches this point, including the one in
		// SetTextLineData.
		if(line_data._total)
		{
			line.transform.localPosition += new Vector3(0, -30, 0);
			
			if(line.transform.Find("ExpLineTF") != null) line.transform.Find("ExpLineTF").localScale *= 1.5f;
			if(line.transform.Find("ExpLineTF") != null) line.transform.Find("SExpIcon").localScale *= 1.5f;
			if(line.transform.Find("ExpLineTF") != null) line.transform.Find("NameLineTF").localScale *= 1.5f;
			if(line.transform.Find("ExpLineTF") != null) line.transform.Find("ValueLineTF").localScale *= 1.5f;
		}
		
		GameObject nameLine = Util.GetChildByName (line.transform, "NameLineTF");
		if(nameLine != null)
		{
			nameLine.GetComponent<UILabel>().text = line_data._title;
		}
		
		GameObject valueLine = Util.GetChildByName (line.transform, "ValueLineTF");
		// Rows added with need_value_show false keep their value label empty.
		if(valueLine != null && line_data.need_show_value)
		{
			valueLine.GetComponent<UILabel>().text = line_data._value;
		}
		
		GameObject expLine = Util.GetChildByName (line.transform, "ExpLineTF");
		if(expLine != null)
		{
			expLine.GetComponent<UILabel>().text = line_data._exp;
		}
		
		GameObject expIconLine = Util.GetChildByName (line.transform, "SExpIcon");
		if(expIconLine != null)
		{
			expIconLine.active = true;
		}
	}
	
	public override void Hide()
	{
		ScreenShotLogo.visible = false;
		// ended also stops the salute loop, because the next DestroySalutes round calls
		// ShowSalute, which returns early once ended is set.
		RemoveFuncFromButton(GetChild("back_panel"));
		ended = true;	
		base.Hide();
	}
	
	override protected void OnCompleteWindowHide()
	{
		// Restores normal game speed after the window closes.
		Time.timeScale = 1f;
		
		DestroySalute(false);
		
		DestroyLinesEffect();
		
		// lines must be non-null here, or this line throws before ClearLineData runs.
		current_index = lines.Length + 1;
		ClearLineData();
		
		Util.DeactivateObject(gameObject);
		transform.position = normalUpContainerPos;
		
		// Pairs with the LevelTimer.Stop in Show.
		LevelTimer.Resume();
	}
	
	void DestroyLinesEffect()
	{
		if(lines == null) return;
		
		for(int i=0; i<lines.Length; i++)
		{
			LineData line = lines[i];
			
			// Effects are removed by the path "lineN.child" for each field that a text effect may
			// have been put on.
			DestroyLineEffect(line._name, "titleTF");
			DestroyLineEffect(line._name, "valueTF");
			DestroyLineEffect(line._name, "expTF");
			DestroyLineEffect(line._name, "NameLineTF");
		}
	}
	
	void DestroyLineEffect(string line, string gameObjectName)
	{
		GameObject field = Util.GetChildByNameHierarchy(transform, line + "." + gameObjectName);
		if(field != null)
		{
			TextAppearanceScript.DestroyEffect(field);
		}
	}
	
	IEnumerator HideMainTitle(float time)
	{
		yield return new WaitForSeconds(time);
		
		// Takes the first active child that has a UISprite, which is the title chosen by
		// showMainTitle, and falls back to child 0 if none matches.
		GameObject titleToHide = mainTitleCont.transform.GetChild(0).gameObject;
		for(int i=0; i<mainTitleCont.transform.childCount; i++)
		{
			if(mainTitleCont.transform.GetChild(i).gameObject.active && mainTitleCont.transform.GetChild(i).gameObject.GetComponent<UISprite>() != null)
			{
				titleToHide = mainTitleCont.transform.GetChild(i).gameObject;
				break;
			}
		}
		
		Util.TweenObjectAlpha(titleToHide, 0.3f, 1, 0);
		
		if(defeatHint.gameObject.active)
		{
			HOTween.To(defeatHint, 0.7f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)));
		}
		
		SetFadeAtlas(UIGameBS.Instance.main_atlas);
	}
	
	void showMainTitle ()
	{
		// Deactivates every title and hint, and then turns on only the container itself, so
		// exactly one title is shown below.
		mainTitleCont.SetActiveRecursively(false);
		
		mainTitleCont.active = true;
		
		ShowFade();
		
		GameObject titleToShow;
		
		if(winner)
		{
			// The title art is chosen by language: Russian gets the _Rus sprite, and every other
			// language gets _Eng.
			if (Localization.instance.currentLanguage == "Russian") {
				titleToShow = mainTitleCont.transform.FindChild("Victory_Rus").gameObject;
			} else {
				titleToShow = mainTitleCont.transform.FindChild("Victory_Eng").gameObject;
			}
			
			titleToShow.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0f);
			titleToShow.active = true;
			
			// The victory title starts at 60% of its scale and springs back to full size with an
			// elastic ease while it fades in.
			Vector3 fullScale = Util.CopyVector (titleToShow.transform.localScale);
			titleToShow.transform.localScale = new Vector3(fullScale.x * 0.6f, fullScale.y * 0.6f, fullScale.z * 0.6f);
			
			HOTween.To(titleToShow.GetComponent<UISprite>(), 0.7f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f)));
			
			HOTween.To(titleToShow.transform, 0.7f, new TweenParms().Prop("localScale", fullScale).Ease(EaseType.EaseOutElastic));
		}
		else
		{
			if (Localization.instance.currentLanguage == "Russian") {
				titleToShow = mainTitleCont.transform.FindChild("Defeat_Rus").gameObject;
			} else {
				titleToShow = mainTitleCont.transform.FindChild("Defeat_Eng").gameObject;
			}
			
			defeatHint.color = new Color(1f, 1f, 1f, 0f);
				
			defeatHint.active = true;
			
			// The hint text is looked up per game mode, e.g. mode 2 reads the key
			// "#tutorial_level_mode_2".
			defeatHint.text = Localization.instance.Get("#tutorial_level_mode_" + UserDataStorage.mode);
				
			HOTween.To(defeatHint, 0.7f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f)));
		}

		// On both paths the chosen title's alpha is reset to zero and faded in over one second;
		// for a win, this runs alongside the 0.7 s tweens above.
		titleToShow.GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0f);
		titleToShow.active = true;
			
		HOTween.To(titleToShow.GetComponent<UISprite>(), 1f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f)));
	}
	
	override protected void OnCompleteWindowShow()
	{
		if(winner == true)
		{
			// Starts the row chain at row 0, which requires at least one row added through
			// AddLineData when the player has won.
			current_index = 0;
			SetTextLineData(lines[current_index]);
			gameObject.BroadcastMessage("SetView");
		}
		
		ShowFade();
	}
	
	void ClearTextLines()
	{
		// Rebuilds expIcons from scratch, so icons found in a previous pass are not kept.
		expIcons = new GameObject[lines_num];
		
		for(int i=0; i<lines_num; i++)
		{
			ClearTextLine("line" + (i + 1), i+1);
		}
	}
	
	void ClearTextLine(string name, int number)
	{
		GameObject line = GetChild(name);
		if(line == null) return;
		
		GameObject nameLine = Util.GetChildByName (line.transform, "NameLineTF");
		if(nameLine != null)
		{
			nameLine.GetComponent<UILabel>().text = string.Empty;
		}
		
		GameObject valueLine = Util.GetChildByName (line.transform, "ValueLineTF");
		if(valueLine != null)
		{
			valueLine.GetComponent<UILabel>().text = string.Empty;
		}
		
		GameObject expLine = Util.GetChildByName (line.transform, "ExpLineTF");
		if(expLine != null)
		{
			expLine.GetComponent<UILabel>().text = string.Empty;
		}
		
		GameObject expIconLine = Util.GetChildByName (line.transform, "SExpIcon");
		if(expIconLine != null)
		{
			expIconLine.active = false;
		}
		
		// Stores the icon even when it is null, keeping slot number-1 aligned with its row.
		expIcons[number - 1] = Util.GetChildByName (line.transform, "SExpIcon");
	}
	
	void SetTextLineData(LineData line)
	{
		// The score-line sound plays 0.25 s after the row starts, which matches the start of the
		// typing effect.
		StartCoroutine("Sound", 0.25f);
		
		if(line._total)
		{
			GameObject lineObject = GetChild(line._name);
			if(lineObject != null)
			{
				lineObject.transform.localPosition += new Vector3(0, -30, 0);
				if(lineObject.transform.Find("ExpLineTF") != null) lineObject.transform.Find("ExpLineTF").localScale *= 1.5f;
				if(lineObject.transform.Find("ExpLineTF") != null) lineObject.transform.Find("SExpIcon").localScale *= 1.5f;
				if(lineObject.transform.Find("ExpLineTF") != null) lineObject.transform.Find("NameLineTF").localScale *= 1.5f;
				if(lineObject.transform.Find("ExpLineTF") != null) lineObject.transform.Find("ValueLineTF").localScale *= 1.5f;
			}
		}
		
		// Each row runs in three steps: the name is typed, then the value is typed if the row asks
		// for it, and then the exp text scales in with sparks. OnLineComplete then moves on to the
		// next row.
		TextAppearanceScript.OnCompleteDelegate onComplete = delegate()
		{
			TextAppearanceScript.OnCompleteDelegate onValueComplete = delegate()
			{
				ShowSparksText(line._name, "ExpLineTF", line._exp, OnLineComplete);
			};
			
			if(line.need_show_value)
			{
				WriteTextInFieldWithEffect(line._name, "ValueLineTF", line._value, onValueComplete);
			}
			else
			{
				onValueComplete.Invoke();
			}
		};
		
		WriteTextInFieldWithEffect(line._name, "NameLineTF", line._title, onComplete);
	}
	
	IEnumerator Sound(float time)
	{
		yield return new WaitForSeconds (time);
		SoundManager.Play(SoundManager.SCORE_LINE, 100, false, 0.3f);	

	}
	
	
	void OnLineComplete()
	{
		// Row 0 is special: after it finishes, the stars play, and ShowNextStar calls back here
		// with current_index 1. For three rows, the order is row 0, the stars, row 1 (index
		// becomes 2), row 2 (index becomes 3), and then the chain stops.
		if(current_index == 0)
		{
			current_index++;
			
			if(winner == true)
			{
				StartStars();
			}
			
			return;
		}
		
		if(lines == null) return;
		if(current_index >= lines.Length) return;
		
		SetTextLineData(lines[current_index]);
		current_index++;
	}
	
	void ClearStars()
	{
		for (int i = 0; i < stars.Length; i++)
		{
			// Every star is dimmed to alpha 0.2 and hidden, and all three Star_N children must
			// exist.
			UISprite spr = stars[i].GetComponent<UISprite>();
			spr.alpha = 0.2f;
			stars[i].active = false;
		}		
		ClearStarTexts();
	}
	
	void ClearStarTexts()
	{
		for (int i = 0; i < starTexts.Length; i++)
		{
			starTexts[i].active = false;
			starTexts[i].GetComponent<UILabel>().enabled = false;
		}
	}
	
	void WriteTextInFieldWithEffect(string line, string gameObjectName, string value_, TextAppearanceScript.OnCompleteDelegate callBack)
	{
		// GetChild(line) must find the row, or this throws. A missing field invokes the callback
		// at once, so the chain still moves on.
		GameObject _field = Util.GetChildByName(GetChild(line).transform, gameObjectName);
		
		if(_field == null)
		{
			if(callBack != null)
			{
				callBack.Invoke();
			}
			
			return;
		}
		
		_field.active = true;
		
		TextAppearanceScript.WriteTextEffect(_field, value_, 5e-3f, callBack);
	}
	
	/// <summary>
	/// callBack is ignored here, and the text is set with no effect.
	/// </summary>
	void WriteTextInField(string gameObjectName, string value_, TextAppearanceScript.OnCompleteDelegate callBack)
	{
		GameObject _field = GetChild(gameObjectName);
		if(_field == null) return;
		
		UILabel tfLabel = _field.GetComponent<UILabel>();
		tfLabel.text = value_;
		_field.active = true;
	}
	
	void ShowTextScale(GameObject _field, string value_, TextAppearanceScript.OnCompleteDelegate callBack)
	{
		// The callback is invoked only when the field is missing.
		if(_field == null)
		{
			if(callBack != null)
			{
				callBack.Invoke();
			}
			
			return;
		}
		
		_field.active = true;
		_field.GetComponent<UILabel>().text = value_;
	}
	
	void ShowSparksText(string line, string gameObjectName, string value_, TextAppearanceScript.OnCompleteDelegate callBack)
	{
		// A missing row returns without invoking callBack, so the chain ends at this row.
		if(GetChild(line) == null)
		{
			return;
		}
		
		GameObject _field = Util.GetChildByName(GetChild(line).transform, gameObjectName);
		
		if(_field == null)
		{
			if(callBack != null)
			{
				callBack.Invoke();
			}
			
			return;
		}
		
		// The row's exp icon appears only after the scale effect finishes, just before the chain
		// continues.
		TextAppearanceScript.ScaleTextEffect(_field, value_, 0.3f, delegate()
		{
			Util.GetChildByName (GetChild(line).transform, "SExpIcon").active = true;
			callBack();
		});
		_field.active = true;
		BaseWindowScript.showSpark(_field, "spark");
	}
	
	public void ClearLineData()
	{
		lines = null;
	}
	
	public void AddLineData(string _title, string _value, int _exp, bool _total = false, bool need_value_show=true)
	{
		// Grows the array by one each call, copying the existing rows. The new row is named after
		// its 1-based position, so the first call fills "line1" and the second fills "line2".
		LineData[] _lines = new LineData[lines != null ? lines.Length + 1 : 1];
		
		if(lines != null)
		{
			for(int i=0; i<lines.Length; i++)
			{
				_lines[i] = lines[i];
			}
		}
		
		LineData _line = new LineData();
		
		_line._name = "line" + _lines.Length;
		_line._title = _title;
		_line._value = _value;
		_line._exp_val = _exp;
		
		// For example, an _exp of 25 shows as "+25".
		_line._exp = "+" + _exp;
		_line._total = _total;
		_line.need_show_value = need_value_show;
		
		_lines[_lines.Length - 1] = _line;
		
		lines = _lines;
		
		// Only the most recently added total row is kept in total.
		if(_total)
		{
			total = _line;
		}
	}
	
	IEnumerator HideSalutes()
	{
		yield return new WaitForSeconds(3f);
		
		DestroySalute(false);
	}
	
	int curr;
	
	void ShowSalute()
	{
		// The list is replaced even when ended is set, so rockets from an earlier round are no
		// longer tracked.
		salutes = new ArrayList();
		curr = 0;
		
		if(ended) return;
		
		salutePrefab.layer = 8;
		
		// Ten rockets are launched 0.4 s apart (0 to 3.6 s). Once all have had time to play, at
		// 4.6 s DestroySalutes clears them and starts a new round, and this repeats until ended is
		// set.
		for(int i = 0; i < 10; i++)
		{
			StartCoroutine("NShowSalute", 0.4f * i);
		}
		
		StartCoroutine("DestroySalutes", 0.4f * 11.5f);
	}
	
	IEnumerator DestroySalutes(float time)
	{
		yield return new WaitForSeconds (time);
		
		DestroySalute(true);
	}
	
	IEnumerator NShowSalute(float time)
	{
		yield return new WaitForSeconds(time);
		
		GameObject salute = (GameObject)Instantiate(salutePrefab);
		salute.transform.localScale += new Vector3(2, 2, 2);
		// Random.Range with int arguments excludes the maximum, so the x offset falls in -40..799,
		// the y offset in -40..39, and z is always 20 units in front.
		Vector3 newPos = salutePos + new Vector3(UnityEngine.Random.Range(-40, 800), UnityEngine.Random.Range(-40, 40), 20);
		
		salute.transform.position = newPos;
		salute.transform.Rotate(new Vector3(0, 180, 0));
		
		salutes.Add(salute);
	}
	
	void DestroySalute(bool show_again)
	{
		if(salutes != null)
		{
			for(int i=0; i<salutes.Count; i++)
			{
				Destroy((GameObject)salutes[i]);
			}
		}
		
		// When show_again is true, ShowSalute makes a fresh list. Otherwise the list stays null,
		// and the "spark" children that showSpark added are removed as well.
		salutes = null;
		
		if (show_again == true)
		{
			ShowSalute();
		}
		else
		{
			foreach (Transform child in transform)
			{
				if(child.gameObject.name == "spark")
				{
					Destroy(child.gameObject);
				}
			}
		}
	}
	
	void ClearTextField(string field_name)
	{
		GameObject _field = GetChild(field_name);
		if(_field == null) return;
		
		UILabel tfLabel = _field.GetComponent<UILabel>();
		tfLabel.text = string.Empty;
	}
	
	int current_star = 0;
	
	void StartStars()
	{
		current_star = 0;
		
		// With no stars earned, the chain goes straight on to the next row, and the star time
		// labels stay hidden.
		if(star_number <= 0) { OnLineComplete(); return; }
		
		ShowStar(stars[current_star]);
	}
	
	void ShowStar(GameObject star)
	{

		SoundManager.Play(SoundManager.ADD_STARS, 10, false, 0.5f);

		star.active = true;
		Vector3 scale = star.transform.localScale;
		// Each star swells by 10 units on every axis and springs back, with two 0.2 s elastic
		// tweens. Only when the second tween finishes does ShowNextStar run, so the stars appear
		// one after another.
		Vector3 newscale = scale + new Vector3(10, 10, 10);
		
		HOTween.To(star.transform, 0.2f, new TweenParms().Prop("localScale", newscale).Ease(EaseType.EaseOutElastic).OnComplete(delegate() {
			HOTween.To(star.transform, 0.2f, new TweenParms().Prop("localScale", scale).Ease(EaseType.EaseOutElastic).OnComplete(delegate() {
				ShowNextStar();
			}));
		}));
		
		TweenColor.Begin(star, 0.4f, new Color(1f, 1f, 1f, 1f));
		BaseWindowScript.showSpark(star, "spark");
	}
	
	void ShowNextStar()
	{
		current_star++;
		
		// After the last earned star, the row chain continues and the time labels of the remaining
		// stars are shown.
		if(current_star >= star_number)
		{
			OnLineComplete();
			ShowStarsTimeText();
			return;
		}
		
		ShowStar(stars[current_star]);
	}
	
	void ShowStarsTimeText()
	{
		// Shows labels only for the stars that were not earned; for example, star_number 1 and
		// max_star_number 3 reveal the labels of slots 1 and 2.
		for(int i = star_number; i < max_star_number; i++)
		{
			starTexts[i].active = true;
			starTexts[i].GetComponent<UILabel>().enabled = true;
		}
	}
}
