/*
 * Sets both first-capture flags on DomeAttackBS back to true when it starts.
 */
using UnityEngine;

public class LooseLevelBS : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        DomeAttackBS.first_enemy_capture = true;
        DomeAttackBS.first_player_capture = true;
    }
    void OnMouseDown() 
    { 
    }
    
 

}
