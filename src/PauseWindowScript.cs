/*
 * Runs the in-game pause window. Show pauses the game, disables the right-hand buttons and fades
 * in the sprites under Center. When the show animation ends, the level timer stops, the fade is
 * shown and clicking the fade resumes play. Resume and Restart hide the window, while Map
 * deactivates it and loads the locations scene directly. When the hide animation ends, the window
 * leaves the WindowManager queue and the timer, the time scale and the right buttons are restored.
 */
using UnityEngine;
using System;

public class PauseWindowScript : BaseWindowScript
{
    //расстояние за рамками экрана
    private Vector3 hiddenDeltaPos;
    //расстояние на котором находится когда видно
    private Vector3 showedDeltaPos;

    /// <summary>
    /// Passed to setCenterSpritesActive by Hide; Resume sets it true, Restart and Map set it false.
    /// </summary>
    private bool hideLabels = true;

    // Use this for initialization
    void Start() {

        downPositionContainer = transform.FindChild("From_Bottom_Objects");
        upPositionContainer = transform.FindChild("From_Top_Objects");

        // Each container sits at 0 when shown and 300 units above or below when hidden, keeping
        // its own z.
        normalUpContainerPos = new Vector3(0, 0, upPositionContainer.localPosition.z);
        hiddenUpContainerPos = new Vector3(0, 300, upPositionContainer.localPosition.z);
        normalDownContainerPos = new Vector3(0, 0, downPositionContainer.localPosition.z);
        hiddenDownContainerPos = new Vector3(0, -300, downPositionContainer.localPosition.z);

        Init();
        AddFuncToButton(Util.GetChildByNameHierarchy(transform, "From_Bottom_Objects.ButtonResume"), OnResumeBtnClicked);
        AddFuncToButton(Util.GetChildByNameHierarchy(transform, "From_Bottom_Objects.ButtonRestart"), OnRestartBtnClicked);
        AddFuncToButton(Util.GetChildByNameHierarchy(transform, "From_Bottom_Objects.ButtonMap"), OnMenuBtnClicked);
        Util.GetChildByNameHierarchy(transform, "From_Top_Objects.TopRightAnchor").GetComponent<UIAnchor>().enabled = false;//hide anchor

        GameObject soundBtn = Util.GetChildByNameHierarchy(transform, "From_Top_Objects.TopRightAnchor.SoundAndMusicPanel").GetComponent<MusicAndSoundScript>().soundBtn;
        GameObject musicBtn = Util.GetChildByNameHierarchy(transform, "From_Top_Objects.TopRightAnchor.SoundAndMusicPanel").GetComponent<MusicAndSoundScript>().musicBtn;
        ButtonClickDelegate emptyBtnClick = () => { };

        AddFuncToButton(soundBtn, emptyBtnClick);
        AddFuncToButton(musicBtn, emptyBtnClick);
    }
    //нажата кнопка продолжить
    void OnResumeBtnClicked() {
        hideLabels = true;
        // The fade's click handler is removed before hiding, so later clicks on the fade do not
        // call resume again.
        RemoveFuncFromButton(Util.GetChildByNameHierarchy(transform.parent, "Fade"));
        Hide();
    }
    //переход на карту локаций
    void OnMenuBtnClicked() {
        hideLabels = false;
        gameObject.SetActiveRecursively(false);

        LoadingLevelPanelScript.isReady = true;
        LoadingLevelPanelScript.isLoading = true;

        StartlocationScript.LOADING_AFTER_LEVEL = true;
        PauseBS.Pause = false;
        GC.Collect();
        Application.LoadLevel("AnimatterWars_locations");

    }
    //начать уровень заново
    void OnRestartBtnClicked() {
        hideLabels = false;
        Hide();
        CurrentLevelData.RestartLevel();
    }
    //изменить прозрачность по очереди, детям
    void setCenterSpritesActive(bool _active, bool _hideLabels = true, GameObject spritesContainer = null) {
        if (spritesContainer == null) {
            spritesContainer = GetChild("Center");
        }
        if (_active) {
            // Only activation is recursive; on hide the objects stay active and just fade to
            // transparent.
            spritesContainer.SetActiveRecursively(true);
        }
        // Recurses into any child that has children, so the whole tree is handled. Sprites jump to
        // alpha 0 when showing or 1 when hiding, then tween over one second to the opposite value.
        Color curCol = _active ? new Color(1, 1, 1, 0) : new Color(1, 1, 1, 1);
        Color goalCol = _active ? new Color(1, 1, 1, 1) : new Color(1, 1, 1, 0);
        for (int i = 0; i < spritesContainer.transform.childCount; i++) {
            Transform child = spritesContainer.transform.GetChild(i);
            if (child.childCount > 0) {
                setCenterSpritesActive(_active, _hideLabels, child.gameObject);
            }
            if (child.GetComponent<UISprite>() != null) {
                child.GetComponent<UISprite>().color = curCol;
                child.active = true;
                Holoville.HOTween.HOTween.To(child.GetComponent<UISprite>(), 1f, new Holoville.HOTween.TweenParms().Prop("color", goalCol));
            }
            // Labels get the goal color at once, and only when _hideLabels is true; otherwise they
            // keep their current color.
            if (child.GetComponent<UILabel>() != null && _hideLabels) {
                child.active = true;
                child.GetComponent<UILabel>().color = goalCol;
            }

        }
    }
    //перед открытием ставится пауза и показываются спрайты центра
    public override void Show() {

        // A repeated Show while the window is shown is ignored.
        if (isShown == true)
            return;

        PauseBS.Pause = true;
        rightButtonsTestScript.SetEnabled(false);
        setCenterSpritesActive(true);
        base.Show();
    }
    //before closing
    public override void Hide() {
        if (isShown == false)
            return;
        setCenterSpritesActive(false, hideLabels);
        PauseBS.Pause = false;
        // The anchor is enabled only between the end of the show animation and the next Hide.
        Util.GetChildByNameHierarchy(transform, "From_Top_Objects.TopRightAnchor").GetComponent<UIAnchor>().enabled = false;
        base.Hide();
    }
    //показ окна завершён
    protected override void OnCompleteWindowShow() {
        LevelTimer.Stop();
        ShowFade();
        AddFuncToButton(Util.GetChildByNameHierarchy(transform.parent, "Fade"), OnResumeBtnClicked);
        Util.GetChildByNameHierarchy(transform, "From_Top_Objects.TopRightAnchor").GetComponent<UIAnchor>().enabled = true;

    }

    ///функция при закрытии
    protected override void OnCompleteWindowHide() {
        // isShown is cleared here, after the hide animation, not in Hide; Time.timeScale is set to
        // 1 whatever it was before.
        isShown = false;
        WindowManager.DeleteWindowFromQueue(name);
        Time.timeScale = 1;
        rightButtonsTestScript.SetEnabled(true);
        LevelTimer.Resume();
    }


}
