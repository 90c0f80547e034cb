/*
 * Offers a premium account. The buy button hides the window, opens the store page, moves to the
 * laboratory when the current scene is the main menu, and refreshes the premium button; close only
 * hides. The top-right anchor is enabled only from the end of the show animation until the next
 * Hide.
 */
using UnityEngine;

public class PremiumAccountWindowScript : BaseWindowScript
{
    void Start() {
        Init();
        AddFuncToButton(Util.GetChildByNameHierarchy(transform, "From_Top_Objects/TopRightAnchor/BtnClose"), OnCloseBtnClicked);
        AddFuncToButton(Util.GetChildByNameHierarchy(transform, "From_Top_Objects/BuyPremiumBtn"), OnPremiumAccBtnClicked);
        // Stays off until the show animation completes and OnCompleteWindowShow enables it.
        Util.GetChildByNameHierarchy(transform, "From_Top_Objects/TopRightAnchor").GetComponent<UIAnchor>().enabled = false;
    }
    void Update() {
    }
    //купить премиум аккаунт. переход в маркет. если на первой сцене, то переход в лабораторию.
    void OnPremiumAccBtnClicked() {
        Hide();
        Application.OpenURL("market://details?id=com.example.app");
        if (SceneManager.curScene == SceneManager.Scene.MAIN_MENU) {
            SceneManager.LoadLaboratory();
        }
        ItemInfo.instance.AdjustPremiumBtn();
    }
    //закрыть окно, ничего не делать
    public override void OnCloseBtnClicked() {
        Hide();
    }
    //перед закрытием, анимация событие.
    public override void Hide() {
        Util.GetChildByNameHierarchy(transform, "From_Top_Objects/TopRightAnchor").GetComponent<UIAnchor>().enabled = false;
        base.Hide();
    }
    //событие пр показе.
    protected override void OnCompleteWindowShow() {
        base.OnCompleteWindowShow();
        Util.GetChildByNameHierarchy(transform, "From_Top_Objects/TopRightAnchor").GetComponent<UIAnchor>().enabled = true;

    }
}
