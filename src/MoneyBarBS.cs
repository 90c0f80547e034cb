/*
 * Writes the player's star count to the gold label and the crystal count to the crystal label at
 * start or on demand, skipping any label that is unassigned.
 */
using UnityEngine;
using Holoville.HOTween;

public class MoneyBarBS : MonoBehaviour {


    public UILabel _gold;
    public UILabel _crystal;
    void Update() {

    }
	void Start () {
        initMoneyPanel();
    }

    public void initMoneyPanel() {
        if(_gold != null)
        {
            string goldString = string.Empty;
            // Each scene branch gives the same decimal text of the star count.
            if (SceneManager.curScene == SceneManager.Scene.MAIN_MENU) {
                goldString = UserDataStorage.stars.ToString();
            }
            else if (SceneManager.curScene == SceneManager.Scene.LOCATIONS) {
                goldString = UserDataStorage.stars.ToString();
            }
            else {
                goldString = string.Empty + UserDataStorage.stars;
            }
            _gold.text = goldString;
        
        }
        if (_crystal != null) _crystal.text = string.Empty+UserDataStorage.crystals;
    }
}
