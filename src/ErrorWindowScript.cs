/*
 * Shows one shared error dialog whose title, description and button text are filled from
 * localization keys picked by an error kind. ShowErrorWindow gets the dialog from WindowManager,
 * fills its three labels and binds the OK button to either quitting or closing, then asks
 * WindowManager to show it. Start only wires the close button. HasInternetConnection reads the
 * device's reachability and decides whether the no-internet text is applied.
 */
using UnityEngine;

public class ErrorWindowScript : BaseWindowScript {

    /// <summary>
    /// Error kinds. NO_INTERNET is pinned to 0 and the rest follow as 1 to 3 in declaration order.
    /// </summary>
    public enum ERROR_TYPE
    {
        NO_INTERNET = 0,
        NO_ADS_AVAILABLE,
        NO_VIDEO_AVAILABLE,
        PURCHASE_FAILED
    }
    
    public UILabel ErrorTitle;
    public UILabel ErorDescr;
    public UILabel ErrorBtnlabel;

    public bool fakeShow = false;

    // Use this for initialization
    void Start() 
    {
        Init();
        AddFuncToButton(Util.GetChildByName(transform, "BtnClose"), OnCloseBtnClicked);
    }

    /// <summary>
    /// Bound to the OK button only in the no-internet case. It closes every window and then
    /// requests that the application quit; the log line runs after Quit is requested.
    /// </summary>
    void onRestartGameClicked()
    {
        WindowManager.CloseAllWindows();
        Application.Quit();
        Debug.Log("restart game!");
    }

    public static void ShowErrorWindow(ERROR_TYPE type)
    {
        ErrorWindowScript errorWindow = WindowManager.GetWindow("ErrorWindow") as ErrorWindowScript;

        // Only on the scene with this exact name, every open window is closed first so the error
        // dialog appears alone.
        if(Application.loadedLevelName == "AnimatterWars_locations") {
            WindowManager.CloseAllWindows();
        }

        switch(type)
        {
            case ERROR_TYPE.NO_INTERNET:
                // The labels and OK button are reconfigured only when reachability reports neither
                // Wi-Fi nor carrier data. Otherwise the window still opens below with whatever
                // text and bindings it last held.
                if(!HasInternetConnection()) {
                    errorWindow.ErrorTitle.text = Localization.instance.Get("#error_window_title");
                    errorWindow.ErorDescr.text = Localization.instance.Get("#error_no_inet_descr");
                    errorWindow.ErrorBtnlabel.text = Localization.instance.Get("#restart_game");
                    // Here OK quits the application instead of just closing this window, unlike
                    // every other case.
                    errorWindow.AddFuncToButton(Util.GetChildByName(errorWindow.transform, "OkBtn"), errorWindow.onRestartGameClicked);
                }
                break;
            case ERROR_TYPE.NO_ADS_AVAILABLE:
                errorWindow.ErrorTitle.text = Localization.instance.Get("#error_window_title");
                errorWindow.ErorDescr.text = Localization.instance.Get("#error_no_ads_descr");
                errorWindow.ErrorBtnlabel.text = Localization.instance.Get("#Ok");
                errorWindow.AddFuncToButton(Util.GetChildByName(errorWindow.transform, "OkBtn"), errorWindow.OnCloseBtnClicked);
                break;
            case ERROR_TYPE.NO_VIDEO_AVAILABLE:
                errorWindow.ErrorTitle.text = Localization.instance.Get("#error_window_title");
                errorWindow.ErorDescr.text = Localization.instance.Get("#error_no_video_desrc");
                errorWindow.ErrorBtnlabel.text = Localization.instance.Get("#Ok");
                errorWindow.AddFuncToButton(Util.GetChildByName(errorWindow.transform, "OkBtn"), errorWindow.OnCloseBtnClicked);
                break;
            case ERROR_TYPE.PURCHASE_FAILED:
                errorWindow.ErrorTitle.text = Localization.instance.Get("#error_purchase_title");
                errorWindow.ErorDescr.text = Localization.instance.Get("#error_purchase_descr");
                errorWindow.ErrorBtnlabel.text = Localization.instance.Get("#Ok");
                errorWindow.AddFuncToButton(Util.GetChildByName(errorWindow.transform, "OkBtn"), errorWindow.OnCloseBtnClicked);
                break;
            default:
                errorWindow.ErrorTitle.text = Localization.instance.Get("#error_window_title");
                errorWindow.ErorDescr.text = Localization.instance.Get("#error_window_title");
                errorWindow.ErrorBtnlabel.text = Localization.instance.Get("#Ok");
                errorWindow.AddFuncToButton(Util.GetChildByName(errorWindow.transform, "OkBtn"), errorWindow.OnCloseBtnClicked);
                break;
        }

        // Reached for every error kind, including a no-internet request while a connection exists.
        WindowManager.ShowWindow("ErrorWindow", false);
    }
    
    public static bool HasInternetConnection()
    {       
        // True only for Wi-Fi or carrier-data reachability. Any other value, such as not
        // reachable, gives false.
        if(iPhoneSettings.internetReachability == iPhoneNetworkReachability.ReachableViaWiFiNetwork || 
           iPhoneSettings.internetReachability == iPhoneNetworkReachability.ReachableViaCarrierDataNetwork) 
        return true;
        return false;
    }
}
