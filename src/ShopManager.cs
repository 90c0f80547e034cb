/*
 * Holds the shop's item list as a shared instance. ReturnAllToStart hides the tooltip and clears
 * the buy intent of every non-null item, and does nothing more when the instance or its list is
 * missing.
 */
using UnityEngine;
using Holoville.HOTween;

public class ShopManager : MonoBehaviour {
	private Camera _cam;	
	
	public static ShopManager instance;
	public ShopItemScript[] scripts;
	
	// Use this for initialization
	void Start () 
	{
		instance = this;
		
		_cam = Util.GetCamByName ("Camera");		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
			
	public static void ReturnAllToStart ()
	{
		ItemInfo.HideTooltip ();
		
		if (instance == null || instance.scripts == null)
		{
			return;
		}
		
		for (int i = 0; i < instance.scripts.Length; i++)
		{
			if (instance.scripts[i] != null)
				instance.scripts[i].ReturnStartPos();
		}		
	}
	
	public static int CountAvailableItems ()
	{
		return 0;
	}
}
