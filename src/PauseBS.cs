/*
 * The battle's pause flag. The pause and laboratory windows set it; every battle Update (domes,
 * squads, bullets, the AI, birds, the attack manager) reads it and does nothing while it is set.
 */
using UnityEngine;

public class PauseBS : MonoBehaviour {
	
	public static bool Pause = false;
}
