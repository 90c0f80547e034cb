/*
 * The state of a level's tutorial, and the component that starts it. A level whose scene holds
 * this component (on its "Tutorial" object) runs its tutorial: Start sets Complete to false, which
 * holds the AI and unit production back, and allow to false, which holds the player's input back
 * until the tutorial's first hint shows (UIGameBS.ShowFirstTutorialWindow). The level initiator
 * destroys the tutorial objects when the tutorial was already done or the mode is not the normal
 * one; it then sets not_show, and Complete and allow to true.
 * ResetTutorial runs when a level is loaded or restarted: no tutorial runs until one starts, and
 * restart_count counts the restarts since the level was loaded from the map (loading sets it to -1
 * first, so it is 0 on the first attempt).
 */
using UnityEngine;

public class TutorialScript : MonoBehaviour {
	
	public static bool Complete = true;
	public static bool allow = true;
	public static bool not_show = false;
	public static int restart_count = 0;
	
	public static void ResetTutorial() {
		restart_count++;
		Complete = true;
		allow = true;
		not_show = false;
	}
	
	void Start() {
		if(not_show) return;
		
		Complete = false;
		allow = false;
	}
	
	void OnDestroy() {
		// A tutorial that goes away unfinished no longer holds the battle.
		if(!Complete) {
			Complete = true;
			allow = true;
		}
	}
}
