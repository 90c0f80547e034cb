// M27–M30: quest progress, the quest list and window, achievement progress and popup, the achievement list.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class QuestAchieveTests : SceneShellTest
{
	/// <summary>
	/// Single throws unless exactly one quest has this id.
	/// </summary>
	static NUserData.QuestItemData Quest(int id) { return UserDataStorage.UserQuests.Single(q => q.quest_id == id); }

	[Fact]
	public void M27_QuestProgress_AdvancesTheMatchingQuestUpToItsGoalAndCompletesIt()
	{
		UserDataStorage.AddQuestProgress(QuestsData.QUEST_TYPE.KILL_UNITS, 30);   // quest 3: goal 50
		Assert.Equal(30, Quest(3).progress);
		Assert.False(Quest(3).completed);

		// 30 + 30 = 60 is capped at the goal of 50, which marks the quest completed and saves it.
		UserDataStorage.AddQuestProgress(QuestsData.QUEST_TYPE.KILL_UNITS, 30);
		NUserData.QuestItemData saved = Saved().user_quests.Single(q => q.quest_id == 3);
		Assert.Equal(50, saved.progress);
		Assert.True(saved.completed);
		Assert.Equal(0, Quest(2).progress);

		UserDataStorage.crystals -= 15;   // quest 8 collects crystals: spending adds nothing
		// Only the +20 counts toward quest 8, so its progress is 20.
		UserDataStorage.crystals += 20;
		Assert.Equal(20, Quest(8).progress);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void QuestProgress_CountsOnlyForTheQuestsSubValue()
	{
		// Quest 8 collects crystals (value_2 = 1).
		UserDataStorage.AddQuestProgress(QuestsData.QUEST_TYPE.COLLECT_RESOURCE, 100, (int)UserDataStorage.MoneyType.STARS);
		Assert.Equal(0, Quest(8).progress);
		UserDataStorage.AddQuestProgress(QuestsData.QUEST_TYPE.COLLECT_RESOURCE, 100, (int)UserDataStorage.MoneyType.CRYSTAL);
		Assert.Equal(100, Quest(8).progress);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M28_QuestList_ShowsARowPerOpenQuestAndTheWindowShowsTheDetails()
	{
		const string w = "WindowManager/Panel/QuestWindow/";
		// Window<T> comes from SceneShellTest; the paths below follow its WindowManager/Panel
		// layout.
		QuestWindowScript window = Window<QuestWindowScript>("QuestWindow");
		window.questTitle = Add<UILabel>(w + "Title");
		window.questDescr = Add<UILabel>(w + "Descr");
		window.questProgress = Add<UILabel>(w + "Progress");
		window.reward = Price(w + "Reward");
		// The row prefab is cloned once per listed quest. Its Quest_TF child holds the title, and
		// ButtonListener makes a click open the window.
		GameObject row = Prefab("QuestItem", "QuestItem");
		row.AddComponent<QuestItemScript>();
		row.AddComponent<ButtonListener>();
		GameObject title = new GameObject("Quest_TF");
		title.AddComponent<UILabel>();
		title.transform.parent = row.transform;
		NUserData.GetInstance().AddLabItem("spMele", 1);   // opens the quests that no other lab item opens
		// Quest 3 stands at 20 of its 50 kills. The boss kill leaves rows[4], quest 5, completed.
		UserDataStorage.AddQuestProgress(QuestsData.QUEST_TYPE.KILL_UNITS, 20);
		UserDataStorage.AddQuestProgress(QuestsData.QUEST_TYPE.KILL_BOSS, 1);
		Add<UITable>("Quests");
		QuestsManager manager = Add<QuestsManager>("Quests/List");
		manager.questItemPref = row;
		Frames(2);

		QuestItemScript[] rows = manager.GetComponentsInChildren<QuestItemScript>();
		Assert.Equal(Enumerable.Range(1, 11), rows.Select(r => r.id));   // quest 12 waits for quest 1
		// The ids start at 1, so rows[2] is quest 3.
		QuestItemScript kill = rows[2];
		Assert.Equal(Loc("#quest_name_3"), Text(kill, "Quest_TF"));
		Assert.Equal(QuestItemScript.QUEST_STATE.LOCKED, kill.State);   // opened by atkUnit
		Assert.Equal(QuestItemScript.QUEST_STATE.OPENED, rows[0].State);
		Assert.Equal(QuestItemScript.QUEST_STATE.COMPLETED, rows[4].State);

		Click(kill.gameObject);

		Assert.True(window.isShown);
		Assert.Equal(Loc("#quest_name_3"), window.questTitle.text);
		// The description's val_1 placeholder is filled with the goal, 50, and the reward is 5
		// crystals.
		Assert.Equal(Loc("#quest_descr_3").Replace("val_1", "50"), window.questDescr.text);
		Assert.Equal(Loc("#Progress") + ": 20 of 50", window.questProgress.text);
		Assert.Equal("5", window.reward._txt.text);
		Assert.Equal(UserDataStorage.MoneyType.CRYSTAL, window.reward._money_type);
		// Hide, then a one-second wait, so the next click shows the window again.
		window.Hide();
		Seconds(1);
		Click(rows[7].gameObject);   // quest 8 pays stars only
		Assert.Equal("2", window.reward._txt.text);
		Assert.Equal(UserDataStorage.MoneyType.STARS, window.reward._money_type);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M29_AchievementProgress_StoresTheTotalAndShowsEveryGradeCrossed()
	{
		Add<AchieveWindow>("AchieveWindow");
		UILabel name = Add<UILabel>("AchieveWindow/TitleTF");
		UILabel grade = Add<UILabel>("AchieveWindow/GradeTF");

		// 4 + 50 = 54 crosses the goals 1, 10 and 50, so three popups are queued.
		UserDataStorage.AddAchiveState("useX2", 4);    // goals 1, 10, 50
		UserDataStorage.AddAchiveState("useX2", 50);
		List<string> shown = new List<string>();
		// Each pass reads one popup, then waits 2.5 seconds for it to go. The grades are sorted
		// because only the set of grades is checked, not their order.
		for (int i = 0; i < 3; i++)
		{
			Frames(1);
			shown.Add(grade.text);
			Assert.True(grade.gameObject.active);
			Assert.Equal(Loc("#achieve_name_useX2"), name.text);
			Seconds(2.5f);
		}

		Assert.False(grade.gameObject.active);
		Assert.Equal(new[] { "1", "2", "3" }, shown.OrderBy(s => s));
		Assert.Equal(54f, NUserData.GetInstance().GetAchieve("useX2").data);
		Assert.Equal(3, UserDataStorage.GetAchiveGrade("useX2"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Achievements_WithoutAWindow_StillCount_AndAGradeNeedsItsGoal()
	{
		// 4 crosses goal 1 for grade 1, and +1 reaches 5 for grade 2. useShield has no progress,
		// so it stays at 0.
		UserDataStorage.AddAchiveState("postTwitter", 4);   // goals 1, 5, 20
		Assert.Equal(1, UserDataStorage.GetAchiveGrade("postTwitter"));
		UserDataStorage.AddAchiveState("postTwitter", 1);
		Assert.Equal(2, UserDataStorage.GetAchiveGrade("postTwitter"));
		Assert.Equal(0, UserDataStorage.GetAchiveGrade("useShield"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M30_AchievementList_ShowsEachRowsGrade()
	{
		// The rows are built before Begin, so they exist when the achievement list loads.
		Shell();
		AchieveItem got = Add<AchieveItem>("Scenes/AchieveList/Table/labGot"), none = Add<AchieveItem>("Scenes/AchieveList/Table/useShield");
		got.id = "labGot";
		none.id = "useShield";
		foreach (AchieveItem row in new[] { got, none })
		{
			foreach (string g in new[] { "Grade1", "Grade2", "Grade3" }) Make("Scenes/AchieveList/Table/" + row.id + "/" + g);
			Add<UILabel>("Scenes/AchieveList/Table/" + row.id + "/GradeTF");
		}
		// 12 passes goals 1 and 10 but not 30, so grade 2 lights Grade1 and Grade2.
		UserDataStorage.AddAchiveState("labGot", 12);   // goals 1, 10, 30
		Begin();

		SceneManager.LoadAchieveList();
		Frames(1);

		Assert.Equal(SceneManager.Scene.ACHIEVE_LIST, SceneManager.curScene);
		Assert.Equal("2", Text(got, "GradeTF"));
		Assert.Equal(new[] { true, true, false }, new[] { "Grade1", "Grade2", "Grade3" }.Select(g => got.transform.Find(g).gameObject.active));
		Assert.Equal("0", Text(none, "GradeTF"));
		Assert.False(none.transform.Find("Grade1").gameObject.active);

		// A table of two items: each icon comes in after the one before, its XP text flies, its exp is passed on.
		AchievesTableScript table = Add<AchievesTableScript>("Scenes/AchieveList/Achieves");
		List<float> paid = new List<float>();
		// callBack receives each item's expValue as that item finishes.
		table.callBack = v => paid.Add(v);
		AchievesTableScript.Data[] items = new AchievesTableScript.Data[2];
		for (int i = 0; i < 2; i++)
		{
			items[i].icon = Add<UISprite>("Icons/Icon" + i).gameObject;
			Add<UILabel>("Icons/Icon" + i + "/Title").gameObject.active = false;
			items[i].expValue = 10 * (i + 1);
		}
		// Init clones both icons. The second starts inactive at x = 5, tinted gray.
		table.Init(items, new Vector3(2, 2, 1), Color.gray);
		Transform first = table.transform.Find("Icon0(Clone)"), second = table.transform.Find("Icon1(Clone)");
		Assert.True(first.gameObject.active);
		Assert.False(second.gameObject.active);
		Assert.Equal(new Vector3(5, 0, 0), second.localPosition);
		Assert.Equal(Color.gray, second.GetComponent<UISprite>().color);
		Seconds(0.6f);
		// By 0.6 s the first icon has reached the target scale of (2, 2, 1) and shows "10XP".
		Assert.Equal(new Vector3(2, 2, 1), first.localScale);
		Assert.Equal("10XP", first.Find("Title").GetComponent<UILabel>().text);
		Seconds(0.5f);
		// By 1.1 s the first item's 10 exp has been passed on and the second icon is active; by
		// 2.2 s its 20 has been passed on too.
		Assert.Equal(new[] { 10f }, paid);
		Assert.True(second.gameObject.active);
		Seconds(1.1f);
		Assert.Equal("20XP", second.Find("Title").GetComponent<UILabel>().text);
		Assert.Equal(new[] { 10f, 20f }, paid);
		Assert.Empty(Engine.errors);
	}
}
