/*
 * Shows a level intro window with the level name in upper case, two text lines and fixed BATTLE
 * and CLOSE labels. Battle loads the level in level_number and Close hides the window.
 */
using UnityEngine;

public class LocationWindowScript : BaseWindowScript
{
    #region встановл. до запуск
    public int level_number;
    public string level_name;
    public string text1;
    public string text2;
    public GameObject picturePrefab;
    #endregion
    void Start() {
        Init();
        AddFuncToButton(Util.GetChildByName(transform, "BtnBattle"), OnBattleBtnClicked);
        AddFuncToButton(Util.GetChildByName(transform, "BtnClose"), OnCloseBtnClicked);
    }
    //показать
    public override void Show() {
        // ToUpper on a null level_name throws, so the name must be set before Show.
        transform.Find("titleTF").gameObject.GetComponent<UILabel>().text = (level_name).ToUpper();
        transform.Find("text1TF").gameObject.GetComponent<UILabel>().text = text1;
        transform.Find("text2TF").gameObject.GetComponent<UILabel>().text = text2;
        transform.Find("BtnBattle").Find("Label").gameObject.GetComponent<UILabel>().text = "BATTLE";
        transform.Find("BtnClose").Find("Label").gameObject.GetComponent<UILabel>().text = "CLOSE";

        base.Show();
    }
    //нажата кнопка старт
    public void OnBattleBtnClicked() {
        Debug.Log("OnBattleClicked!");
        // Loads by number; the window itself is not hidden here.
        CurrentLevelData.LoadLevel(level_number);
    }
    //нажата кнопка Закрыть
    public void OnCloseBtnClicked() {
        Debug.Log("OnCloswBtnClicked!");
        Hide();
    }
}
