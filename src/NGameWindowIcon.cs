/*
 * Drives one play-mode icon in the level popup: its sprite, lock tint, gold or silver frame,
 * selection particles and a row of up to three stars. Init must run before ShowIcon. It records
 * the icon's rest position and scale once, then collapses the icon to (0,0,5) at zero scale. Show
 * tweens the icon back to rest, and Hide tweens it to the collapsed state again. The owning window
 * holds the current selection, which icon clicks and OnShown feed back into.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Core;


public class NGameWindowIcon : MonoBehaviour {
	
	public Level.LevelMode   mode;
	public int lockLevel;
	
	public NGameWindowScript     window;
	public GameObject   button;
	public GameObject   gold_frame;
	public GameObject   silver_frame;
	public GameObject   particles;
	public GameObject   stars;
	public GameObject   gmo_lock;
	public UISprite     check;
	
	/// <summary>
	/// Backing value for Locked. Start and OnEnable reapply it, so the tints are right after the
	/// object is activated.
	/// </summary>
	bool                locked = false;
	
	Vector3         normalPosition;
	Vector3         normalScale;
	
	bool  inited = false;
	
	public  int fake_stars_num_for_test;
	
	private Vector3 leftStar_InitPos;
	private Vector3 rightStar_InitPos;
	private Vector3 leftStarBG_InitPos;
	private Vector3 rightStarBG_InitPos;
	
	// Use this for initialization
	void Start () {
		// The lock object stays active. Its visibility comes only from the sprite alpha set in
		// Locked.
		gmo_lock.active = true;
		Locked = locked;
	}
	
	public bool    UserComplete()	{
		// A mode counts as complete once at least one star has been earned.
		return UserDataStorage.GetLevelModeStarsNumber(window.level_number, mode) > 0;
	}
	
	void OnEnable ()  {
		Locked = locked;
		
		if ( UserDataStorage.GetLevelModeStarsNumber(window.level_number, mode ) == LevelData.MaxStarCountForLevelMode(window.level_number, mode ) ) {
			check.alpha = 0f;
		}
		else {
			check.alpha = 0f;
		}
	}
	
	public Level.LevelMode    Mode {
		get { return mode; }
		set {
			mode = value;
			UIImageButton ib = button.GetComponent<UIImageButton>();
			ib.normalSprite = string.Empty;
			ib.hoverSprite = string.Empty;
			ib.pressedSprite = string.Empty;
			// The normal, hover and pressed states all use the same mode sprite, so the icon looks
			// the same when hovered or pressed.
			ib.normalSprite = IconModeData.GetNormalName( mode );
			ib.hoverSprite = IconModeData.GetNormalName( mode );
			ib.pressedSprite = IconModeData.GetNormalName( mode );
			ib.transform.FindChild("Background").gameObject.GetComponent<UISprite>().spriteName = IconModeData.GetNormalName( mode );
		}
	}
	
	void SetStars() {
		// Reassigns the mode so the button sprites match the current mode before the stars are
		// laid out.
		Mode = mode;
		
		int   maxStars = LevelData.MaxStarCountForLevelMode(window.level_number, mode);
		int   userStars = UserDataStorage.GetLevelModeStarsNumber(window.level_number, mode);
		
		// The lists start in the order Left, Right, Center. The switch reorders them so that
		// indices 0 to maxStars-1 are the slots to fill, in display order.
		var starsArr =	new GameObject[] { stars.transform.Find("Star_Left").gameObject, stars.transform.Find("Star_Right").gameObject, stars.transform.Find("Star_Center").gameObject };
		var bgPanelArr = new GameObject[] { stars.transform.Find("Star_Left_canvas").gameObject, stars.transform.Find("Star_Right_canvas").gameObject, stars.transform.Find("Star_Center_canvas").gameObject };
		
		List<GameObject>  starsList  = new List<GameObject>( starsArr );
		List<GameObject>  bgPanelList  = new List<GameObject>( bgPanelArr );
		
		switch ( maxStars ) {
		// With one star, Center is swapped into slot 0, so only the middle star shows.
		case 1:
			var temp1 = starsList[0];
			starsList[0] = starsList[2];
			starsList[2] = temp1;
			
			var temp2 = bgPanelList[0];
			bgPanelList[0] = bgPanelList[2];
			bgPanelList[2] = temp2;
			break;
		case 2:
			// With two stars, Left and Right sit 10 units either side of Center's x, and Center
			// goes unused.
			var centerStarPos = starsList[2].transform.localPosition;
			Vector3 leftStarPos = new Vector3(centerStarPos.x - 10, centerStarPos.y, centerStarPos.z);
			Vector3 rightStarPos = new Vector3(centerStarPos.x + 10, centerStarPos.y, centerStarPos.z);
			
			var centerBgPos = bgPanelList[2].transform.localPosition;
			Vector3 leftBgPos = new Vector3(centerBgPos.x - 10, centerBgPos.y, centerBgPos.z);
			Vector3 rightBgPos = new Vector3(centerBgPos.x + 10, centerBgPos.y, centerBgPos.z);
			
			starsList[0].transform.localPosition = leftStarPos;
			starsList[1].transform.localPosition = rightStarPos;
			bgPanelList[0].transform.localPosition = leftBgPos;
			bgPanelList[1].transform.localPosition = rightBgPos;
			break;
		case 3:
			//указатели на 2 последние gameobjects в списке меняются местами
			var temp3 = starsList[1];
			starsList[1] = starsList[2];
			starsList[2] = temp3;
			
			var temp4 = bgPanelList[1];
			bgPanelList[1] = bgPanelList[2];
			bgPanelList[2] = temp4;
			
			//возвращение на первоначальные позиции
			starsList[0].transform.localPosition = leftStar_InitPos;
			starsList[2].transform.localPosition = rightStar_InitPos;
			
			bgPanelList[0].transform.localPosition = leftStarBG_InitPos;
			bgPanelList[2].transform.localPosition = rightStarBG_InitPos;
			break;
		}
		
		//выключить все					
		for (int j = 0; j < 3; j++ ) {
			starsList[j].active = false;
			bgPanelList[j].active = false;
		}
		
		//пройти цикл, который включает bgPanel звезд до максимального количества для этого уровня режима.					
		for (int d = 0; d < maxStars; d++ ) {
			starsList[d].active = false;
			bgPanelList[d].active = true;
		}
		
		for (int k = 0; k < userStars; k++ ) {
			starsList[k].active = true;
			bgPanelList[k].active = false;
		}		
	}
	
	public void   Init() {
		// Capturing happens only once, because later calls would otherwise record the collapsed
		// position and zero scale set below.
		if (!inited) {
			inited = true;
			normalPosition = Util.CopyVector( transform.localPosition );
			normalScale = Util.CopyVector( transform.localScale );
			
			leftStar_InitPos   = stars.transform.Find("Star_Left").localPosition;
			rightStar_InitPos  = stars.transform.Find("Star_Right").localPosition;
			
			leftStarBG_InitPos   = stars.transform.Find("Star_Left_canvas").localPosition;
			rightStarBG_InitPos  = stars.transform.Find("Star_Right_canvas").localPosition;
		}
		
		
		Util.ActivateObject(gameObject);
		bool finished = UserDataStorage.IsLevelModeFinished(window.level_number,  mode);
		// The gold frame marks a finished mode, and silver marks any other.
		gold_frame.active = finished;
		silver_frame.active = !finished;
		if ( UserDataStorage.GetLevelModeStarsNumber(window.level_number, mode) == LevelData.MaxStarCountForLevelMode(window.level_number, mode) ) {
			check.alpha = 0f;
		}
		else
		{
			check.alpha = 0f;
		}
		
		Selected = false;
		// Starts from the collapsed state that Show tweens out of.
		transform.localPosition = new Vector3(0f, 0f, 5f);
		transform.localScale = new Vector3(0f, 0f, 0f);
		SetStars();
	}
	
	public void    ShowIcon( float time ) {
		StartCoroutine("Show", time);	
	}

	IEnumerator Show( float time ) {
		yield return new WaitForSeconds( time );
		
		// Position and scale both take 0.7 s. Only the position tween reports completion.
		Holoville.HOTween.HOTween.To (transform, 0.7f, new TweenParms().Prop ("localPosition", normalPosition).Ease(EaseType.EaseInOutBack).OnComplete( 
            new TweenDelegate.TweenCallback(OnShown )
        )
        );
		
		Holoville.HOTween.HOTween.To (transform, 0.7f, new TweenParms().Prop ("localScale", normalScale).Ease(EaseType.EaseInOutBack));
	}
	
	public void HideIcon( float time ) {
		StartCoroutine("Hide", time);	
	}

	IEnumerator Hide( float time) {
		yield return new WaitForSeconds( time );
		
		Holoville.HOTween.HOTween.To (transform, 0.7f, new TweenParms().Prop ("localPosition",  new Vector3(0f, 0f, 5f) ).Ease(EaseType.EaseInOutBack));
		Holoville.HOTween.HOTween.To (transform, 0.7f, new TweenParms().Prop ("localScale",  new Vector3(0f, 0f, 0f)  ).Ease(EaseType.EaseInOutBack));
	}
	
	
	void OnShown() {
		// If the window picked this icon while it was still animating in, re-running the click
		// turns its particles on once it arrives.
		if (window.SelectedIcon == this) {
			OnMouseClick();
		}
	}
	
	
	public bool   Locked {
		get {return locked;}
		set {
			locked = value;
	
			UIImageButton ib = button.GetComponent<UIImageButton>();
			UISprite floor = ib.transform.FindChild("Background").gameObject.GetComponent<UISprite>();
			
			UISprite lockback = gmo_lock.GetComponent<UISprite>();
			// When locked, the lock sprite becomes fully opaque, and the silver frame and
			// background are grayed to 0.3 and 0.4. Unlocking restores white at full alpha.
			lockback.color = locked ? new Color(1, 1, 1, 1) : new Color(1, 1, 1, 0);
			
			UISprite frame = silver_frame.GetComponent<UISprite>();
			frame.color = locked ? new Color(0.3f, 0.3f, 0.3f, 1) : new Color(1, 1, 1, 1);
			
			if ( locked )
				check.alpha = 0f;
			
			floor.color = locked ? new Color(0.4f, 0.4f, 0.4f, 1) : new Color(1, 1, 1, 1);
		}
	}
	
	public bool  Selected {
		// Write-only, and it only toggles the selection particles.
		set { particles.active = value; }
	}
	
	public void OnMouseClick() {
		// The window's setter turns off the other icons' particles and updates the texts, then
		// this icon turns its own on.
		window.SelectedIcon = this;
		Selected = true;
	}
}
