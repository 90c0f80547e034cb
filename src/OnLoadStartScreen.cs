/*
 * Drives the start screen. Start forces landscape orientation, localizes and shows the play,
 * multiplayer and support buttons, starts the menu music, and initializes the offer-wall,
 * review-prompt, social and analytics plugins. The static instance lets other scripts call
 * showLoadingLabel and DestroyStart. While loaded is false, Update restores the buttons once no
 * level load is in progress. The analytics session ends on quit and pause and restarts on resume.
 */
using UnityEngine;
using System;

public class OnLoadStartScreen : MonoBehaviour
{
    public static OnLoadStartScreen instance;
    public static bool loaded = true;
	public UILabel loadingTF;
	public UILabel playBtnTF;
	public UILabel multiplTF;
	public UILabel supportTF;

    void OnApplicationQuit()
    {
        FlurryAndroid.onEndSession();
        Debug.Log("END SESSION");
    }
    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            FlurryAndroid.onEndSession();
        }
        else
        {
            FlurryAndroid.onStartSession(NUserData.APP_ID_FOR_FLURRY, true, FlurryAndroid.useTestAds);
        }
        // Orientation is forced again on every pause and resume, not only at Start.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    void Start()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        instance = this;
		playBtnTF.GetComponent<UILocalize>().key = "#play";
		multiplTF.GetComponent<UILocalize>().key = "#mutliplayer";
		supportTF.GetComponent<UILocalize>().key = "#support";
        StartlocationScript.LOADING_AFTER_LEVEL = false;
        SoundManager.Play(SoundManager.TRACK3, 0, true, 0.4f);

        Util.ActivateObject(playBtnTF.transform.parent.gameObject);
		Util.ActivateObject(multiplTF.transform.parent.gameObject);
		Util.ActivateObject(supportTF.transform.parent.gameObject);
		loadingTF.gameObject.active = false;
        TapjoyAndroid.init("YOUR_TAPJOY_APP_ID", "YOUR_TAPJOY_SECRET_KEY", true);
        TapjoyAndroid.getTapPoints();
        // Removing the handler before adding it keeps a single subscription if Start runs again,
        // so points are not credited twice.
        TapjoyAndroidManager.getUpdatePointsEvent -= OnUpdatePoints;
        TapjoyAndroidManager.getUpdatePointsEvent += OnUpdatePoints;

		Localization loc = Localization.instance;
		EtceteraAndroid.askForReview(3, 3, 3, loc.Get("#RateAppTitle"), loc.Get("#RateAppMessage"), "com.example.game", false);
		FacebookAndroid.init("YOUR_FACEBOOK_APP_ID");
		TwitterAndroid.init("YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET");
        FlurryAndroid.onStartSession(NUserData.APP_ID_FOR_FLURRY, true, FlurryAndroid.useTestAds);
        FlurryAndroid.setLogEnabled(true);
        // -1 is Unity's never-sleep value, which keeps the screen from dimming while the game
        // runs.
        Screen.sleepTimeout = -1;
    }
    static void OnUpdatePoints(int points)
    {
        // Adds the reported point balance to the stored crystals, then spends the same number of
        // points so they are not credited again on the next balance update.
        if (points != 0)
        {
            UserDataStorage.crystals += points;
            TapjoyAndroid.spendTapPoints(points);
        }
    }
    public void showLoadingLabel()
    {
		Util.DeactivateObject (playBtnTF.transform.parent.gameObject);
		Util.DeactivateObject (multiplTF.transform.parent.gameObject);
		Util.DeactivateObject (supportTF.transform.parent.gameObject);
		loadingTF.gameObject.active = true;
    }
    public static void DestroyStart()
    {
        // Needs Start to have run first so that instance is set.
        UnityEngine.Object.Destroy(instance.gameObject);
    }

    public void ButtonClick(GameObject button)
    {
        // The multiplayer button plays no click sound here; every other button does.
        if (button != multiplTF.transform.parent.gameObject)
        {
            SoundManager.Play(SoundManager.PRESS_BUTTON, SoundManager.click_distance, false, SoundManager.click_sound);
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
			string title = Localization.instance.Get("#quit_window_title"); 
			string message =  Localization.instance.Get("#quit_window_text");
			string yes = Localization.instance.Get("#yes");
			string no = Localization.instance.Get("#no");
			EtceteraAndroid.showAlert(title, message, yes, no);
			EtceteraAndroidManager.alertButtonClickedEvent += (buttonText) => {
				if(buttonText == yes) {
					Debug.Log("YES BTN CLICKED");
					Application.Quit();
				} else {
					Debug.Log("NO BTN CLICKED");
					Application.CancelQuit();
				}
			};
        }
        // Past this point Update waits for no level load to be in progress. It then sets loaded,
        // so the buttons are restored only once until loaded becomes false again.
        if (loaded)
        {
            return;
        }
        if (Application.isLoadingLevel == false)
        {
			Debug.Log("AFTER LOADING MAP COMPLETE");
            loaded = true;
			Util.ActivateObject(playBtnTF.transform.parent.gameObject);
			Util.ActivateObject(multiplTF.transform.parent.gameObject);
			Util.ActivateObject(supportTF.transform.parent.gameObject);
			loadingTF.gameObject.active = false;
        }
    }
}
