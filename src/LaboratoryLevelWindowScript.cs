/*
 * Shows the pre-level laboratory panel. It pauses the game and stops the level timer while the
 * panel is up, fades in a dark overlay, and broadcasts InitLevelItem so the child items fill
 * themselves. The apply and skip buttons both close the panel. Closing runs ContinueLevel, which
 * sets up the active items, clears the pause, resumes the timer and starts the first tutorial
 * coroutine. The anchors under itemInfo are on only while the panel is shown, and the drag panel
 * is rescaled once, on the first Update, from the screen aspect ratio.
 */
using UnityEngine;

public class LaboratoryLevelWindowScript : BaseWindowScript
{
    bool _shouldShowLabWindow = false;
    public bool AdjustDragPanelHeight = true;
    public LevelLabItemInfo itemInfo;
    public float panelHeightCoef = 1500f;
    public float containerScaleCoef = 0.6f;
    GameObject _DragPanel;
    public GameObject _LabFade;
    public Vector3 contAnchorOrigScale;
    public LaboratoryLevelWindowScript() {}

    /// <summary>
    /// Looked up by name through WindowManager on every access; the as-cast yields null if the
    /// registered window is not of this type.
    /// </summary>
    public static LaboratoryLevelWindowScript instance {
        get {
            return WindowManager.GetWindow("LaboratoryLevelWindow") as LaboratoryLevelWindowScript;
        }
    }

    /// <summary>
    /// The getter ignores the value stored by the setter: it is false with no current level,
    /// otherwise true only when the user has lab items and the window is not already shown.
    /// </summary>
    public bool shouldShowLabWindow {
        get {
            if (CurrentLevelData.current == null) return false;
            return UserDataStorage.hasLabItems && isShown == false;
        }
        set {
            _shouldShowLabWindow = value;
        }
    }

    /// <summary>
    /// Found lazily on first access, and the original scale is captured at that moment, so
    /// contAnchorOrigScale holds the scale from before Update changes it.
    /// </summary>
    GameObject DragPanel {
        get {
            if (_DragPanel == null) {
                _DragPanel = Util.GetChildByName(this.transform, "Panel/CenterAnchor");
                contAnchorOrigScale = _DragPanel.transform.localScale;
            }
            return _DragPanel;
        }
    }

    public GameObject LabFade {
        get {
            if (_LabFade == null) {
                _LabFade = Util.GetChildByName(this.transform, "LabFade");
            }
            return _LabFade;
        }
    }

    public void hideLabFade() {
        LabFade.active = false;
        Debug.Log("hideLabFade");
    }
    public void showLabFade() {
        LabFade.active = true;
        Debug.Log("showLabFade");
    }
    void Start() {

        // itemInfo must be assigned before Start, because its buttons are wired here.
        AddFuncToButton(itemInfo.applyBtn, onApplyClick);
        AddFuncToButton(itemInfo.skipBtn, onSkipClick);

        UserDataStorage.resetActiveItems();

        base.Init();
    }

    void Update() {
        // Runs once, then clears the flag. The scale grows with width/height and the clip height
        // with height/width: at 1920x1080 with the default coefficients the scale factor is
        // 0.6*1.778≈1.067 and the clip height is 1500*1080/1920=843.75.
        if (this.AdjustDragPanelHeight) {
            DragPanel.transform.localScale = contAnchorOrigScale * containerScaleCoef * (float)Screen.width / Screen.height;
            AdjustDragPanelHeight = false;
            // clipRange is a Vector4 struct, so it is copied, edited and written back.
            Vector4 panelClipRect = DragPanel.GetComponent<UIPanel>().clipRange;
            panelClipRect.w = panelHeightCoef * Screen.height / Screen.width;
            DragPanel.GetComponent<UIPanel>().clipRange = panelClipRect;
        }
    }
    public override void Show() {
        setAnchorsEnabled(true);
        PauseBS.Pause = true;
        LevelTimer.Stop();

        // The fade starts fully transparent and tweens to 90% black over 0.1 seconds.
        UISprite fadeSprite = fade.GetComponent<UISprite>();
        fadeSprite.alpha = 0f;
        fade.active = true;
        TweenColor.Begin(fade, 0.1f, new Color(0f, 0f, 0f, 0.9f));

        base.Show();

        upPositionContainer.localPosition = normalUpContainerPos;
        base.gameObject.BroadcastMessage("InitLevelItem");
        hideLabFade();

    }

    public override void Hide() {

        // Returns early when the window is not shown, so ContinueLevel runs only on a real close.
        if (!isShown) return;
        ContinueLevel();

        base.Hide();

        upPositionContainer.localPosition = hiddenUpContainerPos;
    }

    public void onApplyClick() {

        this.Hide();
        PauseBS.Pause = false;
    }
    public void onSkipClick() {

        this.Hide();
        PauseBS.Pause = false;
    }

    /// <summary>
    /// Apply plays the purchase sound; any other button, skip included, plays the plain press
    /// sound.
    /// </summary>
    protected override void OnBtnSound(GameObject gmo) {
        string soundName;
        switch (gmo.name) {
            case "ApplyBtn":
                soundName = SoundManager.BUY;
                break;
            case "SkipBtn":
                soundName = SoundManager.PRESS_BUTTON;
                break;
            default:
                soundName = SoundManager.PRESS_BUTTON;
                break;
        }
        SoundManager.Play(soundName);

    }

    /// <summary>
    /// Called only from Hide. It needs an ActiveItemsContainer object in the scene, and it starts
    /// the tutorial coroutine on UIGameBS with an argument of 1.
    /// </summary>
    void ContinueLevel() {
        GameObject.Find("ActiveItemsContainer")
            .GetComponent<ActiveItemsController>().InitActiveItems();
        setAnchorsEnabled(false);
        PauseBS.Pause = false;
        LevelTimer.Resume();
        UIGameBS.Instance.StartCoroutine("ShowFirstTutorialWindow", 1f);

        checkEnableSkills();
    }
    void checkEnableSkills() {
        rightButtonsTestScript.instance.InitSkillPanel();
    }


    /// <summary>
    /// Toggles the UIAnchor on each direct child of itemInfo; children without one are skipped.
    /// </summary>
    void setAnchorsEnabled(bool _enabled) {
        for (int i = 0, childs = itemInfo.transform.childCount; i < childs; i++) {
            UIAnchor anchor = itemInfo.transform.GetChild(i).GetComponent<UIAnchor>();
            if (anchor != null) {
                anchor.enabled = _enabled;
            }
        }
    }


}
