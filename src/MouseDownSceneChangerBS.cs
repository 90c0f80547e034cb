/*
 * On click, plays the button sound and then loads the scene chosen by _location.
 */
using UnityEngine;

public class MouseDownSceneChangerBS : MonoBehaviour {

    public SceneManager.Scene _location;
    void OnClick() {
        SoundManager.Play(SoundManager.PRESS_BUTTON, SoundManager.click_distance, false, SoundManager.click_sound, null);

        // Values not listed here play the sound but load nothing.
        switch (_location) {
            case SceneManager.Scene.LABORATORY: SceneManager.LoadLaboratory();break;
            case SceneManager.Scene.LOCATIONS: SceneManager.LoadLocation(true);break;
            case SceneManager.Scene.ACHIEVE_LIST: SceneManager.LoadAchieveList(); break;
            case SceneManager.Scene.MAIN_MENU: SceneManager.LoadStartScreen(); break;
        }
    }
	void Start () {
	}
	
}
