/*
 * Drives a free-reward panel made of child buttons. On Start, an Amazon build removes the offer
 * buttons and compacts the layout, then every direct child carrying a RewardBtnScript is
 * initialised before the base window is set up and the close button wired. Show activates the
 * object, starts SponsorPay initialisation on non-Amazon builds when its singleton exists, shows
 * the base window and reinitialises the reward buttons.
 */
using UnityEngine;
using System.Collections;

public class FreeRewardWindowScript : BaseWindowScript {

    public GameObject flyingRewardFab = null;

    public GameObject[] hideForAmazon;

    /// <summary>
    /// Each flag lets its layout adjustment run at most once per instance, since repeating the
    /// offsets would move the buttons again and shrink the background further.
    /// </summary>
    bool AdjustedForAmazon = false;
    bool AdjustedForFlurry = false;

    // Use this for initialization
    void Start() 
    {
        if(NUserData.isAmazon)
        {
            AdjustForAmazon();
        }
        initPricesAndCounts();
        Init();
        AddFuncToButton(Util.GetChildByName(transform, "BtnClose"), OnCloseBtnClicked);
    }

    void AdjustForAmazon()
    {
        if(AdjustedForAmazon) {
            return;
        }
        AdjustedForAmazon = true;
        // The offer buttons are destroyed only if present. The four share buttons and
        // BackgroundPanel below are looked up without a null check, so they must exist as direct
        // children.
        if(transform.FindChild("FlurryBtn") != null)
            Destroy(transform.FindChild("FlurryBtn").gameObject);
        if(transform.FindChild("TapjoyBtn") != null)
            Destroy(transform.FindChild("TapjoyBtn").gameObject);
            
        // Moves each share button up 260 local units, twice the 130 used in AdjustForFlurry, which
        // removes one button instead of two.
        transform.FindChild("FacebookBtn").localPosition += new Vector3(0,260,0);
        transform.FindChild("EmailBtn").localPosition += new Vector3(0,260,0);
        transform.FindChild("LikeBtn").localPosition += new Vector3(0,260,0);
        transform.FindChild("TwitterBtn").localPosition += new Vector3(0,260,0);
        
        // Halves the panel's y scale. For example, a scale of 2 loses 1 and ends at 1.
        transform.FindChild("BackgroundPanel").localScale -= new Vector3(0, transform.FindChild("BackgroundPanel").localScale.y /2,0);
    }
    
    void AdjustForFlurry()
    {
        if(AdjustedForFlurry) {
            return;
        }
        AdjustedForFlurry = true;
        if(transform.FindChild("TapjoyBtn") != null)
            Destroy(transform.FindChild("TapjoyBtn").gameObject);
         
        transform.FindChild("FacebookBtn").localPosition += new Vector3(0,130,0);
        transform.FindChild("EmailBtn").localPosition += new Vector3(0,130,0);
        transform.FindChild("LikeBtn").localPosition += new Vector3(0,130,0);
        transform.FindChild("TwitterBtn").localPosition += new Vector3(0,130,0);
        
        // Cuts the y scale by a quarter. For example, a scale of 2 loses 0.5 and ends at 1.5.
        transform.FindChild("BackgroundPanel").localScale -= new Vector3(0,
                                                                         transform.FindChild("BackgroundPanel").localScale.y *0.25f,
                                                                        0);
    }
    
    void initPricesAndCounts()
    {
        // Scans direct children only, so RewardBtnScript components nested deeper are not reached.
        for(int i = 0; i < transform.childCount; i++)
        {
            GameObject child = transform.GetChild(i).gameObject;
            if(child.GetComponent<RewardBtnScript>() != null)
            {
                child.GetComponent<RewardBtnScript>().InitRewardBtn();
            }
        }
    }
    
    /// <summary>
    /// Coroutine that initialises the plugin, waits one second of scaled game time, then starts the
    /// singleton's own initialisation.
    /// </summary>
    IEnumerator InitSponsorPay() {
        Debug.Log("InitSponsorPay");
        SponsorPayPluginMonoBehaviour.Init();
        yield return new WaitForSeconds(1);
        SponsorPaySDKDemo.instance.StartToInit();
    }

    // Update is called once per frame
    void Update() 
    {

    }
    
    public override void Show()
    {
        if(!NUserData.isAmazon) {
            bool isCaptured = false;
            Level level = LocationMapManager.GetLevelByRealNum(SceneManager.showFlurryWindowLevel);
            isCaptured = (level != null && UserDataStorage.IsLevelCaptured(level.number));
            
        }
        
        gameObject.active = true;

        if(SponsorPaySDKDemo.instance == null) {
           Debug.Log("if(SponsorPaySDKDemo.instance == null){");
        }
        
        // SponsorPay initialisation is skipped on Amazon builds and whenever the singleton is
        // missing; in that case only the log above records it.
        if(!NUserData.isAmazon && SponsorPaySDKDemo.instance != null) {
            Debug.Log("InitSponsorPay !NUserData.isAmazon && SponsorPaySDKDemo.instance != null");
            SponsorPaySDKDemo.instance.StartToInit();
        }

        base.Show();
        // InitRewardBtn runs again on each reward child every time the window is shown, after
        // base.Show, not only at Start.
        initPricesAndCounts();
    }
    
    void OnFacebookBtnClicked()
    {

    }

} // class FreeRewardWindowScript
