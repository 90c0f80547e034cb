/*
 * Fills the quest window from quest_id after the base Show. It sets the localized name, the
 * description, progress against the quest's first value and a single reward.
 */
using UnityEngine;

public class QuestWindowScript : BaseWindowScript
{
    public UILabel questTitle;
    public UILabel questDescr;
    public UILabel questProgress;
    public int quest_id;
    public PriceBS reward;
    void Start() {
        Init();
        AddFuncToButton(Util.GetChildByName(transform, "OkBtn"), OnCloseBtnClicked);
        AddFuncToButton(Util.GetChildByName(transform, "BtnClose"), OnOkBtnClicked);
    }
    //показать
    public override void Show() {
        base.Show();
        initWindow();
    }
    //заполнить окно данными квеста и наградой
    private void initWindow() {
        NUserData.QuestItemData quest = UserDataStorage.GetQuest(quest_id);
        questTitle.text = Localization.instance.Get("#quest_name_" + quest_id);
        questDescr.text = QuestsData.GetQuestDescription(quest_id);
        // With progress 3 and a target value of 10 this reads "Progress: 3 of 10"; only the word
        // Progress is localized.
        questProgress.text = Localization.instance.Get("#Progress") + ": "+ quest.progress + " of " + QuestsData.GetValue_1(quest_id);
        int starsReward = QuestsData.GetStarReward(quest_id);
        int crystallReward = QuestsData.GetCrystallReward(quest_id);
        // Crystals take priority: stars are shown only when the crystal reward is 0 or less, and
        // with neither above 0 the reward widget is left unchanged.
        if (crystallReward > 0)
        {
            reward.SetData(UserDataStorage.MoneyType.CRYSTAL, crystallReward);
        }
        else if (starsReward > 0)
        {
            reward.SetData(UserDataStorage.MoneyType.STARS, starsReward);
        }
    }
    //закрыть
    private void OnOkBtnClicked() {
        Hide();
    }
}
