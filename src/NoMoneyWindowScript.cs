/*
 * A window with close, bank and free-reward buttons; the last two hide it before opening
 * BankWindow or FreeRewardWindow.
 */
using UnityEngine;

public class NoMoneyWindowScript : BaseWindowScript {
    // Use this for initialization
    void Start()
    {
        Init();
        AddFuncToButton(Util.GetChildByName(transform, "BtnClose"), OnCloseBtnClicked);
        AddFuncToButton(Util.GetChildByName(transform, "BankBtn"), OnBankBtnClicked);
        AddFuncToButton(Util.GetChildByName(transform, "FreeBtn"), OnFreeBtnClicked);
    }

    /// <summary>
    /// Adds nothing to the base Show.
    /// </summary>
    public override void Show()
    {
        base.Show();
    }

    void OnBankBtnClicked()
    {
        Hide();
        WindowManager.ShowWindow("BankWindow", true);
    }

    void OnFreeBtnClicked()
    {
        Hide();
        WindowManager.ShowWindow("FreeRewardWindow", true);
    }
}
