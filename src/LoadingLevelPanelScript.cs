/*
 * Shows the loading label and a half-transparent fade once both static flags, isReady and
 * isLoading, are true. Each setter re-checks the pair, except that setting isLoading to false does
 * not. checkCanShow finds the panel by object name and does nothing when it is absent. Start
 * clears both flags and hides the label.
 */
using UnityEngine;

public class LoadingLevelPanelScript : MonoBehaviour {

	private static bool _isReady = false;
	private static bool _isLoading = false;
	
	public static bool isReady{
		get{
			return _isReady;	
		}
		set{
			_isReady = value;
			checkCanShow();
		}
	}
	
	public static bool isLoading{
		get{
			return _isLoading;
		}
		set{
			_isLoading = value ;
			if( _isLoading )
				checkCanShow();
		}
	}
	
	// Use this for initialization
	void Start () {
		isLoading = false;
		isReady = false;
		
		transform.FindChild("Loading_TF").gameObject.active = false;
	}

	static void checkCanShow(){
		if(isReady && isLoading){
			if ( GameObject.Find("LoadingLevelPanel") == null ) return;
			GameObject.Find("LoadingLevelPanel").GetComponent<LoadingLevelPanelScript>().showLoading();
		}
	}
	
	public void showLoading(){
		transform.FindChild("Loading_TF").gameObject.active = true;
		
		ShowFade();
		
	}
	
	private void ShowFade(){
		GameObject fade = transform.parent.FindChild("Fade").gameObject;
		UISprite fade_sprite = fade.GetComponent<UISprite>();
		fade_sprite.alpha = 0.5f;
		fade.active = true;
	}
	
	private bool isInLevelLoading{
		
		get{
			return ( Application.loadedLevelName != "AnimatterWars_locations" && GameObject.Find("GameOverWindow") != null );
		}
	}
}
