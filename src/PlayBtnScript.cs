/*
 * Play button: loads the locations scene when no global map UI exists; otherwise starts it and
 * destroys the start screen.
 */
using UnityEngine;

public class PlayBtnScript : MonoBehaviour
{
	void OnClick()
	{
		if (GameObject.Find ("Global_Map_UI") == null) {
			OnLoadStartScreen.instance.showLoadingLabel();
			Application.LoadLevel("AnimatterWars_locations");
		} else {
			StartlocationScript._instance.StartLocation ();
			OnLoadStartScreen.DestroyStart ();
		}
	}
}
