/*
 * Shows tutorial popups that slide in from the bottom. showTutorWindow sets the localized
 * description and decides from per-user first-visit flags whether to open the window, then rewires
 * the OK button to either close it or go to the laboratory. The children listed in
 * childs_to_delay_activate are switched on only after the show animation completes and are
 * switched off before the hide animation starts.
 */
using Holoville.HOTween;
using UnityEngine;

public class TutorialWindowScript : BaseWindowScript
{	
		public GameObject[] childs_to_delay_activate;
		
		
		
		private UILabel _tutorTitle;
		private UILabel _tutorDescr;
		private Transform _bottomObjects;
		
		private UILabel tutorTitle {
				get {
						if (_tutorTitle == null) {
								_tutorTitle = bottomObjects.FindChild ("TutorialTitle_TF").gameObject.GetComponent<UILabel> ();
						}
						return _tutorTitle;
				}
		}
		
		private UILabel tutorDescr {
				get {
						if (_tutorDescr == null) {
								_tutorDescr = bottomObjects.FindChild ("TutorialDescr_TF").gameObject.GetComponent<UILabel> ();
						}
						return _tutorDescr;
				}
		}
		
		private Transform bottomObjects {
				get {
						if (_bottomObjects == null) {
								_bottomObjects = transform.Find ("From_Bottom_Objects");
						}
						return _bottomObjects;
				}
		}
		

public void showTutorWindow (string tutorType, bool showAnyway = false)
	{	
		// For example, "lab" reads the key "#lab_tutorial_descr". The text is set even when the
		// window ends up not being shown.
		string descrKey = "#" + tutorType + "_tutorial_descr";
						tutorDescr.text = Localization.instance.Get (descrKey);
						
						bool show_this_tutor = false;
						switch (tutorType) {
						case "lab":
								// The first-visit flag is cleared as soon as it is read, so the
								// lab and shop tutorials appear only once unless showAnyway is
								// set.
								show_this_tutor = UserDataStorage.isFirstInLab;
								UserDataStorage.isFirstInLab = false;
								break;
						case "shop":
								show_this_tutor = UserDataStorage.isFirstInShop;
								UserDataStorage.isFirstInShop = false;
								break;
						case "first_lab_item":
								show_this_tutor = !UserDataStorage.hasLabItems;
								break;
						}
						
						// Any tutorType not listed in the switch, such as "lab_descr", is shown
						// only when showAnyway is true.
						show_this_tutor = show_this_tutor || showAnyway;
						
						
						// If the window is already open, nothing is rewired and only the
						// description text changes.
						if (!isShown && show_this_tutor) {			
								WindowManager.ShowWindow ("TutorialWindow", true);
								// The old OK handler is removed first so that only one action runs
								// per press.
								RemoveFuncFromButton (Util.GetChildByName (bottomObjects, "OkBtn"));
								if (tutorType == "lab_descr") {
										AddFuncToButton (Util.GetChildByName (bottomObjects, "OkBtn"), goToLaboratory);
								} else {
										AddFuncToButton (Util.GetChildByName (bottomObjects, "OkBtn"), OnCloseBtnClicked);
								}
						}
}

void Start ()
	{	
		// The hidden position sits 600 units below the down container.
		hiddenDownContainerPos = new Vector3 (downPositionContainer.localPosition.x, downPositionContainer.localPosition.y - 600, downPositionContainer.localPosition.z);	
		
		Init ();
	
		AddFuncToButton (Util.GetChildByName (bottomObjects, "BtnClose"), OnCloseBtnClicked);
		AddFuncToButton (Util.GetChildByName (bottomObjects, "OkBtn"), OnCloseBtnClicked);
}

public override void Show ()
	{
		base.Show (childs_to_delay_activate);
}

void goToLaboratory ()
	{
		Hide ();
		UserDataStorage.isFirstInLab = false;
	
		SceneManager.LoadLaboratory();
}

protected override void OnCompleteWindowShow ()
	{
		base.OnCompleteWindowShow ();
	
		//show childs objects
		foreach (GameObject obj in childs_to_delay_activate) {
				obj.SetActiveRecursively (true);
		}
}

public override void OnCloseBtnClicked ()
	{
		Hide ();
}

public override void Hide ()
	{	
		// Switches the slide-out easing before the base Hide animates.
		downObjectsEaseType = EaseType.EaseInCubic;
		//hide childs objects
		foreach (GameObject obj in childs_to_delay_activate) {
				obj.SetActiveRecursively (false);
		}
		
		base.Hide ();
}
}
