/*
 * Drives the premium island on the location map. Start shows it open or locked depending on the
 * user's premium flag. Locked means the lock widgets are visible and the picture is dimmed, and a
 * click opens the premium purchase window. OpenWithAnimation fades the picture back to full color
 * over one second and only then runs Open, which hides the lock and updates level states.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class PremiumIslandScript : MonoBehaviour 
{
	UISprite _islandImg;
	
	private UISprite islandImg 
	{
		get
		{
			if (_islandImg == null)
			{
				_islandImg = transform.FindChild("Island_Pic").GetComponent<UISprite>();
			}
			
			return _islandImg;
		}
	}
	
	// Use this for initialization
	void Start () 	
	{
		Util.GetChildByName(transform, "IslandLock_Label").GetComponent<UILabel>().text = 
			Localization.instance.Get("#premium");
			
		if (UserDataStorage.IsPremium)
		{
			Open();
		}
		else
		{
			Close();
		}		
	}
	
	void onPremiumBought()
	{
		OpenWithAnimation();
	}
	
	public void Open()
	{
		SetLockActive(false);
		
		// Levels already unlocked or captured are left alone. Of the rest, island 5 levels that
		// are villages, have no previous level or follow a captured one become unlocked, and every
		// other level is set to locked.
		foreach (DictionaryEntry location in LocationMapManager._instance._levels)
		{
			Level lvl = location.Value as Level;
			
			if (lvl.State == Level.StateType.UNLOCKED) continue;
			if (lvl.State == Level.StateType.CAPTURED) continue;
			
			if (lvl.unlockIsland == 5
			&& (lvl.type == Level.Type.VILLAGE || lvl.prev_level == null
			|| lvl.prev_level.State == Level.StateType.CAPTURED))
			{
				lvl.State = Level.StateType.UNLOCKED;
			}
			else
			{
				lvl.State = Level.StateType.LOCKED;
			}
		}
	}
	
	public void Close()
	{
		SetLockActive(true);
		
		islandImg.color = new Color(0.4f, 0.4f, 0.4f, 1f);
	}

	public void OpenWithAnimation()
	{
		HOTween.To(islandImg, 1f,
				   new TweenParms()
						.Prop("color", new Color(1f, 1f, 1f, 1f))
						.OnComplete(Open)
		);
				
	}
	
	void SetLockActive(bool _active)
	{
		collider.GetComponent<BoxCollider>().enabled = _active;
		transform.FindChild("CrownImg").GetComponent<UISprite>().enabled = _active;
		transform.FindChild("IslandLock_Label").GetComponent<UILabel>().enabled = _active;
		transform.FindChild("UnlockBtn").GetComponent<UISprite>().enabled = _active;
		transform.FindChild("UnlockTF").GetComponent<UILabel>().enabled = _active;
	}
	
	void OnClick()
	{
		if(LocationMapManager.isJustDragged) return;
				
		WindowManager.ShowWindow("PremiumAccountWindow");
	}
			
}
