/*
 * Handles one free-reward button. InitRewardBtn looks up the amount and currency for reward_name,
 * hooks the click handler up through the parent FreeRewardWindowScript and greys out one-time
 * rewards that were already claimed. A click runs the action that reward_name selects: an offer
 * wall, a video ad, a social post, a web page or an email. The reward is credited from that
 * action's callback or after a delay. addMoney credits the currency and records the claim, and
 * disableButton turns the image button off; later clicks and delayed grants check that button's
 * enabled flag.
 */
using System.Collections;
using UnityEngine;

public class RewardBtnScript : MonoBehaviour
{
		public string reward_name;
		public int reward;
		public UserDataStorage.MoneyType money_type;
		
		/// <summary>
		/// Cached email body; since the cache test compares against an empty string, a resource
		/// whose text is empty is reloaded on every read.
		/// </summary>
		private static string _emailHTML = string.Empty;
		
		private FreeRewardWindowScript _rewardWindow;
		
		
		
		private FreeRewardWindowScript rewardWindow {
				get {
						if (_rewardWindow == null) {
								// Assumes the button's direct parent carries the
								// FreeRewardWindowScript.
								_rewardWindow = gameObject.transform.parent.gameObject.GetComponent<FreeRewardWindowScript> ();
						}
						return _rewardWindow;
				}
		}
		
		private bool AdAlreadyRecieved;
		private System.Action fbLoginSucceeded;
		private System.Action<string> fbLoginFailed;
		
		
		
		
		
		
		
		
		
		
		
		private static string emailHTML {
				get {
						if (_emailHTML == string.Empty) {
								_emailHTML = ((TextAsset)Resources.Load ("emailHTML", typeof(TextAsset))).text;
						}
						return _emailHTML;
				}
		}

public void InitRewardBtn ()
	{
	
		rewardWindow.AddFuncToButton (Util.GetChildByNameHierarchy (transform, "Image Button"), onRewardBtnClick);
		
		reward = RewardData.getRewardValueByName (reward_name);
		// Only "star" maps to STARS; any other money type name, including an unknown one, gives
		// CRYSTAL.
		money_type = RewardData.getMoneyTypeByName (reward_name) == "star" ? UserDataStorage.MoneyType.STARS : UserDataStorage.MoneyType.CRYSTAL;
		
			Util.GetChildByNameHierarchy (transform, "RewardPrice.crystal").active = money_type == UserDataStorage.MoneyType.CRYSTAL;
		
		Util.GetChildByNameHierarchy (transform, "RewardPrice.reward_price_tf").GetComponent<UILabel> ().text = "+" + reward.ToString ();
		
		// watch_video and tap_joy stay clickable even after a claim is recorded, so they can be
		// earned repeatedly.
		if (UserDataStorage.HasClickedFreeReward (reward_name) && reward_name != "watch_video" && reward_name != "tap_joy") {
				disableButton ();

				return;
		}
}

void onRewardBtnClick ()
	{
	
		if (!ErrorWindowScript.HasInternetConnection ()) {
				ErrorWindowScript.ShowErrorWindow (ErrorWindowScript.ERROR_TYPE.NO_INTERNET);
				return;
		}
	
		// A greyed-out button still receives clicks, so the enabled flag is the guard against
		// claiming twice.
		if (!transform.Find ("Image Button").GetComponent<UIImageButton> ().enabled) {
				return;
		}
	
		Localization loc = Localization.instance;
		
		if (reward_name == "tap_joy") {
				SponsorPaySDKDemo.instance.launchOfferWallNow ();
		} 
		
		
		if (reward_name == "watch_video") {
				string zoneId = string.Empty;

				zoneId = "YOUR_ADCOLONY_ZONE_ID";


				Debug.Log ("ADCOLONY " + AdColony.IsVideoAvailable (zoneId));

				// The start and finish callbacks are static and are reassigned on every click, so
				// only the most recently clicked button's handler credits the reward.
				if (AdColony.IsVideoAvailable (zoneId)) {
						Debug.Log ("SHOW VIDEO ADdddd");
						AdColony.OnVideoStarted = () => {
								Debug.Log ("OnVideoStarted");
						};
			
			
			
						AdColony.OnVideoFinished = () => {
								Debug.Log ("OnVideoFinished");
								addMoney (reward);
				
						};
			
						AdColony.ShowVideoAd (zoneId);
				} else {
						ErrorWindowScript.ShowErrorWindow (ErrorWindowScript.ERROR_TYPE.NO_VIDEO_AVAILABLE);
				}
		} 
		if (reward_name == "facebook_post") {

				string postText = NUserData.defPremium == 1 ? "#gold_" : "#free_";
				string linkName = NUserData.defPremium == 1 ? "#gold_" : "#free_";   
				string link = string.Empty;
				string iconLink = NUserData.AppIcon;

				
				
		
				postText += "ANDROID_FB_PostMessage";
				linkName += "ANDROID_FB_LinkName";

				link = NUserData.AndroidGameLink;
				FacebookAndroid.loginWithRequestedPermissions (new string[] {
						"publish_stream"
				});
			
				// Removing the previous handlers first keeps repeated clicks from stacking several
				// posts onto one successful login.
				FacebookManager.loginSucceededEvent -= fbLoginSucceeded;
				FacebookManager.loginFailedEvent -= fbLoginFailed;
				FacebookManager.loginSucceededEvent += fbLoginSucceeded = () => {
						Facebook.instance.postMessageWithLinkAndLinkToImage (loc.Get (postText), link, loc.Get (linkName), iconLink, "OutFight", OnFbSuccess);
				};
				FacebookManager.loginFailedEvent += fbLoginFailed = (string reason) => {
						string[] answers = {
								"OK"
						};
						EtceteraAndroid.showAlert (loc.Get ("#ErrorTitle"), loc.Get ("#FacebookLoginFailed"), answers [0]);
				};
		}
		
		if (reward_name == "twitter") {
				EtceteraAndroid.showWebView ("https://twitter.com/ExampleGameAccount");
			
				// The reward is granted 3 seconds after the page opens, whether or not the user
				// acts on it.
				StartCoroutine (showAndAdd (3));
		}
		
		if (reward_name == "facebook_group") {
				EtceteraAndroid.showWebView ("http://www.facebook.com/pages/ExampleGamePage/000000000000000");
				StartCoroutine (showAndAdd (3));
		}
		
		if (reward_name == "invite_friend") {
				EtceteraAndroid.showEmailComposer (string.Empty, loc.Get ("#EmailTitle"), emailHTML, true);
				StartCoroutine (showAndAdd (3));
		}
}

void OnFbSuccess (string str, object obj)
	{
		Debug.Log (str);
		addMoney (reward);
		disableButton ();
}

void addMoney (int plusMoney)
	{
		if (money_type == UserDataStorage.MoneyType.STARS) {
				UserDataStorage.stars += plusMoney;
		} else if (money_type == UserDataStorage.MoneyType.CRYSTAL) {
				UserDataStorage.crystals += plusMoney;
		}
	
		// Reads the _rewardWindow field directly, so the rewardWindow getter must already have
		// filled it, as InitRewardBtn does.
		GameObject rewardPopup = (GameObject)Instantiate (_rewardWindow.flyingRewardFab);
		rewardPopup.GetComponent<FlyingReward> ().reward = plusMoney;
		// Placing the popup 100 units back along z keeps it in front of the button.
		rewardPopup.transform.position = gameObject.transform.position - Vector3.forward * 100;
	
		// Recording the claim is what makes InitRewardBtn grey out this button on the next init.
		UserDataStorage.AddFreeRewardClicked (reward_name);
}

void disableButton ()
	{
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>()) {
				widget.color = Color.gray;
		}
	
		transform.Find ("Image Button").GetComponent<UIImageButton> ().enabled = false;
}

IEnumerator showAndAdd (float time)
	{
		yield return new WaitForSeconds (time);
		// If the button is clicked twice within 3 seconds, two coroutines run. The first one
		// credits the reward and disables the button, so the second one stops here.
		if (!transform.Find ("Image Button").GetComponent<UIImageButton> ().enabled) {
				yield break;
		}
		addMoney (reward);
		disableButton ();
}
}
