/*
 * Shows a window announcing a newly unlocked lab skill. ShowNewSkillWindow stores the skill id on
 * the window and raises a flag. chekForShowWindow, called from Start, consumes the flag and opens
 * the window through WindowManager. Show then fills the title, the description and the NewSkill
 * item from LabData and Localization for the skill's first level.
 */
using UnityEngine;

public class NewSkillWindowScript : BaseWindowScript {
    public string new_skill_id = null;

    bool shouldShowWindow = false;

    public UILabel NewSkillDescr_TF = null;
    public UILabel NewSkillTitle_TF = null;

    void Start()
    {
        Init();

        AddFuncToButton(Util.GetChildByName(transform, "OkBtn"), OnCloseBtnClicked);

        chekForShowWindow();
    }

    public static void ShowNewSkillWindow(string skill_id)
    {
        NewSkillWindowScript new_skill_window = WindowManager.GetWindow("NewSkillWindow") as NewSkillWindowScript;

        new_skill_window.new_skill_id = skill_id;
        // Only the flag is set here; the window appears when chekForShowWindow next runs.
        new_skill_window.shouldShowWindow = true;
    }

    public void chekForShowWindow()
    {
        if (shouldShowWindow)
        {
            shouldShowWindow = false;
            WindowManager.ShowWindow("NewSkillWindow", true);
        }
    }
    public override void Show()
    {
        base.Show();
        InitNewSkillInfo();
    }

    void InitNewSkillInfo()
    {
        string locKey = LabData.GetKey(new_skill_id, "desc");
        string descr = Localization.instance.Get(locKey);
        float rep = LabData.GetValueById(new_skill_id, 1);

        // %rep% becomes the level-1 value, e.g. 15 for a skill whose first level gives 15.
        descr = descr.Replace("%rep%", rep.ToString());

        NewSkillTitle_TF.text = Localization.instance.Get("#skill_window_title");
        NewSkillDescr_TF.text = descr;

        Transform lab_item = transform.FindChild("NewSkill");

        UISprite icon = lab_item.FindChild("Icon").GetComponent<UISprite>();
        PriceBS price = lab_item.FindChild("PriceRightIco").GetComponent<PriceBS>();
        UILabel descr_label = Util.GetChildByNameHierarchy(lab_item, "ItemDescription/SkillDescrLabel").GetComponent<UILabel>();
        UISprite descr_icon = Util.GetChildByNameHierarchy(lab_item, "ItemDescription/SkillDescrIcon").GetComponent<UISprite>();
        
        // The level and frame widgets of the lab item are hidden in this window.
        lab_item.FindChild("LabItemLevel").active = false;
        lab_item.FindChild("LabItemLevelBg").active = false;
        lab_item.FindChild("lab_item_frame").active = false;

        icon.spriteName = new_skill_id;
        price.SetData(UserDataStorage.MoneyType.STARS, LabData.GetPrice(new_skill_id, 1));
        // Produces text such as +15% when LabData marks the skill as a percentage, and +15
        // otherwise.
        descr_label.text = "+" + LabData.GetValueById(new_skill_id, 1) + (LabData.IsProcent(new_skill_id) ? "%" : "");
        descr_icon.spriteName = LabData.descrIconSpriteName(new_skill_id);
    }
}
