/*
 * Quit confirmation window on BaseWindowScript. ShowQuitWindow closes all windows through
 * WindowManager before showing this one. Yes hides it and loads the start screen, and No only
 * hides it.
 */
using UnityEngine;

public class QuitWindowScript : BaseWindowScript {
    void Start ()
	{
		Init();
		AddFuncToButton(Util.GetChildByName(transform, "YesBtn"), onYesClicked);
		AddFuncToButton(Util.GetChildByName(transform, "NoBtn"),  onNoClicked);
	}
	
	public static void ShowQuitWindow() 
	{
		WindowManager.CloseAllWindows();
		WindowManager.ShowWindow("QuitWindow", false);
	}
	
	public static bool isShown {
		get { 
			BaseWindowScript window = WindowManager.GetWindow("QuitWindow");
			return window.isShown; 
		}
	}
	
	private void onYesClicked() 
	{
        Debug.Log("onYesClicked " + name);  
		Hide();
        StartlocationScript.LoadStartScreen();	
	}
	
	private void onNoClicked() 
	{
        Debug.Log("onNoClicked " + name);  
        Hide();
	}	
}
