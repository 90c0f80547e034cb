using UnityEngine;

public class ScreenShotLogo : MonoBehaviour
{
	private static UISprite logo;
	
	// Use this for initialization
	void Start () {
	
	}
	
	public static bool visible {
		set {
		}
	}
}
