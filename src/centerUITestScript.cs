/*
 * Exposes the scene's Fade overlay through a static instance so other scripts can test whether it
 * is shown and hide it together with the LocationWindow.
 */
using UnityEngine;

public class centerUITestScript : MonoBehaviour {
	
	private GameObject fade;
	private static centerUITestScript _instance;
	
	void  Start(){
		_instance = this;
		fade = Util.GetChildByName( transform , "Fade" );
		fade.active = false;
	}
		
	public static bool FadeActive()
	{
		return _instance != null && _instance.fade.active;
	}
	
	public static void Deactivate ()
	{
		if( _instance == null )
			return;
			
		Util.DeactivateObject( _instance.transform.Find("Fade").gameObject );
		Util.DeactivateObject( _instance.transform.Find("LocationWindow").gameObject );
	}

}
