/*
 * On scene start, records the current level as captured, saves user data, and sets both
 * DomeAttackBS first-capture flags to true.
 */
using UnityEngine;

public class WinNextLevelLoaderBS : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		Debug.Log("Add finished level");
		UserDataStorage.LevelsCaptured.Add(LocationMapManager.current_level);
		UserDataStorage.SaveUser();
		DomeAttackBS.first_enemy_capture = true;
		DomeAttackBS.first_player_capture = true;
	}
	
	void OnMouseDown()
	{
	}
}
