/*
 * Handles a social-menu button: according to the Social_type set in the inspector, a click opens a
 * web view, loads the achievements scene or shows a store review prompt.
 */
using UnityEngine;

public class SocialButton : MonoBehaviour {
    public enum Social_type { FaceBook, Twitter, Achieves, Leaderboards, RateApp, GameCenter};
	public Social_type type;
    private bool gcInWork = false;

	// Use this for initialization
	void Start () {
	}
    
    /// <summary>
    /// A GameCenter button switches itself and its children off each time it is enabled, so that
    /// type never stays visible.
    /// </summary>
    void OnEnable() {
        if (type == Social_type.GameCenter) {
            gameObject.SetActiveRecursively(false);
        }
    }
	// Update is called once per frame
	void Update () {
	}

	void OnClick ()
	{
		switch (type) {
			case Social_type.FaceBook:
				Debug.Log ("FB Clicked!");
                EtceteraAndroid.showWebView("http://www.facebook.com/pages/ExampleGame/000000000000000");
				break;
			case Social_type.Twitter:
				Debug.Log ("TW Clicked!");
                EtceteraAndroid.showWebView("https://twitter.com/ExampleGame");
				break;
			case Social_type.Achieves:
				Debug.Log ("ACHIEVES Clicked!");
				SceneManager.LoadAchieveList();
				break;
            case Social_type.GameCenter:
                Debug.Log("GameCenter Clicked!");
	            break;
			case Social_type.Leaderboards:
				Debug.Log ("LEADERBOARDS Clicked!");
				break;
			case Social_type.RateApp:
					Localization localization = Localization.instance;
					// The prompt's title and message come from localization keys; the store
					// identifier and the false flag are passed straight to the plugin.
					EtceteraAndroid.askForReviewNow (localization.Get ("#RateAppTitle"), localization.Get ("#RateAppMessage"), "com.example.game", false);
				break;
		}
	}
}
