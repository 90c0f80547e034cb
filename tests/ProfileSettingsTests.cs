// M31–M38: the player profile, reset, experience, sound, language, social links, support e-mail
// and the recorded UI component types.
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ProfileSettingsTests : GameTest
{
	// A new process: the profile in memory is dropped and PlayerPrefs read again from its file.
	static void NewProcess()
	{
		// Clears NUserData's private static _instance by reflection, so the next UserDataStorage
		// access builds the profile again from the stored prefs.
		typeof(NUserData).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		// The self-assignment is there for the setter's side effect; assigning the same value
		// still re-reads the file.
		PlayerPrefs.path = PlayerPrefs.path;
	}

	[Fact]
	public void M31_Profile_NewGetsDefaultsAndSavedChangesSurviveANewProcess()
	{
		// Starting values of a new profile: 50 stars, 515 crystals, level 1, music on and first
		// visit to the lab.
		Assert.Equal(50f, UserDataStorage.stars);
		Assert.Equal(515f, UserDataStorage.crystals);
		Assert.Equal(1, UserDataStorage.lvl);
		Assert.True(UserDataStorage.GetMusic());
		Assert.True(UserDataStorage.isFirstInLab);

		// Each of these four calls saves on its own, which is why they all survive NewProcess with
		// no explicit save.
		UserDataStorage.stars = 77;
		UserDataStorage.SetMusic(false);
		UserDataStorage.AddSkillToStorage(SkillLevel.Type.BOOST_UNIT, 2);
		UserDataStorage.AddLevelCompleted(3);
		NewProcess();

		Assert.Equal(77f, UserDataStorage.stars);
		Assert.False(UserDataStorage.GetMusic());
		Assert.Equal(2, UserDataStorage.GetSkillCount(SkillLevel.Type.BOOST_UNIT));
		// One AddLevelCompleted(3) gives level 3 a completion count of 1.
		Assert.Equal(1, UserDataStorage.GetLevelCompeleNumber(3));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M32_ResetButton_PutsASavedProfileBackToItsDefaults()
	{
		UserDataStorage.stars = 5;
		UserDataStorage.AddTutorialComplete(31);
		UserDataStorage.WatchedStartMovie = true;
		NewProcess();
		// Confirms the 5 stars reached storage, so the reset has a saved profile to undo.
		Assert.Equal(5f, UserDataStorage.stars);

		// Click resets the memory values immediately, with no frame. The second NewProcess shows
		// the stored profile was reset too, WatchedStartMovie included.
		Click(Add<ResetButtonScript>("ResetBtn").gameObject);

		Assert.Equal(50f, UserDataStorage.stars);
		Assert.Equal(515f, UserDataStorage.crystals);
		Assert.False(UserDataStorage.IsTutorialComplete(31));
		NewProcess();
		Assert.Equal(50f, UserDataStorage.stars);
		Assert.False(UserDataStorage.WatchedStartMovie);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M33_Exp_LevelsUpWithItsRewardAndTheWindowWritesItsLines()
	{
		// 150 exp lifts level 1 to 2 and pays that level's reward of 20 stars and 1 crystal: 50 →
		// 70 and 515 → 516.
		UserDataStorage.exp = 150;
		Assert.Equal(2, UserDataStorage.lvl);
		Assert.Equal(70f, UserDataStorage.stars);
		Assert.Equal(516f, UserDataStorage.crystals);

		LevelUpWindowScript window = Add<LevelUpWindowScript>("LevelUpWindow");
		foreach (string f in new[] { "titleTF", "OkBtn/Label", "levelTF", "availableTF", "achieveTF", "goldTF", "kristallTF" })
			Add<UILabel>("LevelUpWindow/" + f);
		Make("LevelUpWindow/gold");
		Make("LevelUpWindow/kristall");
		Make("LevelUpWindow/availablePos");
		GameObject upgrade = Prefab("test/Upgrade", "Upgrade");
		// The Sprite child under the Upgrade prefab is what the window shows as the icon1 entry.
		new GameObject("Sprite").AddComponent<UISprite>().transform.parent = upgrade.transform;
		window.fade = Add<UISprite>("Fade").gameObject;
		window.salutePrefab = Prefab("Salute", "Salute");
		// The salute prefab is active, so its clones are active and are found by
		// FindObjectsOfType.
		window.salutePrefab.active = true;
		Frames(1);
		window.level = UserDataStorage.lvl;
		window.available_title = "New towers";
		window.gold_value = 20;
		window.kristall_value = 1;
		window.AddNewAvailable(upgrade);
		window.Show();
		// Five seconds lets the show, the salutes and the icon appear before the labels are read.
		Seconds(5);

		Assert.Equal("2", window.GetChild("levelTF").GetComponent<UILabel>().text);
		Assert.Equal("New towers", window.GetChild("availableTF").GetComponent<UILabel>().text);
		Assert.Equal("20", window.GetChild("goldTF").GetComponent<UILabel>().text);
		Assert.Equal("1", window.GetChild("kristallTF").GetComponent<UILabel>().text);
		Assert.True(window.GetChild("kristall").active);
		Assert.Equal(6, Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == "Salute(Clone)"));
		Assert.True(window.transform.Find("icon1").gameObject.active);

		// The next level-up lists only its own upgrade.
		window.AddNewAvailable(upgrade);
		window.Show();
		Seconds(5);
		Assert.Single(window.transform.Cast<Transform>(), t => t.name.StartsWith("icon"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void Exp_LevelNeedsMoreThanItsThresholdAndRisesOneLevelPerChange()
	{
		// 100 exp keeps level 1, while the 150 exp in M33 reached level 2.
		UserDataStorage.exp = 100;
		Assert.Equal(1, UserDataStorage.lvl);
		// Setting 1000 raises only one level, to 2; setting the same value again raises it to 3.
		UserDataStorage.exp = 1000;
		Assert.Equal(2, UserDataStorage.lvl);
		UserDataStorage.exp = 1000;
		Assert.Equal(3, UserDataStorage.lvl);
		// 50 starting stars, plus 20 for level 2, plus 30 for level 3, gives 100.
		Assert.Equal(50f + 20 + 30, UserDataStorage.stars);
		Assert.Equal(600f, UserDataStorage.NextLevelExp);
	}

	[Fact]
	public void M34_MusicAndSoundButtons_SaveTheSettingAndStopAndResumeTheMusic()
	{
		MusicAndSoundScript panel = Add<MusicAndSoundScript>("SoundAndMusicPanel");
		foreach (string b in new[] { "MusicButton", "SoundButton" })
		{
			Add<UIImageButton>("SoundAndMusicPanel/" + b);
			Add<UISprite>("SoundAndMusicPanel/" + b + "/Background");
			Add<ButtonListener>("SoundAndMusicPanel/" + b).receiver = panel.gameObject;
		}
		// The music starts before the panel's first frame. Its object is named SOUND_ plus the
		// track, which is how the AudioSource is found.
		SoundManager.Play(SoundManager.TRACK3, 0, true, SoundManager.music_volume, null);
		AudioSource music = GameObject.Find("SOUND_" + SoundManager.TRACK3).GetComponent<AudioSource>();
		Frames(1);
		// The music that played before the panel started plays on, and is the one the button stops.
		Assert.True(music.isPlaying);

		// Each click toggles the setting. Off stops the AudioSource, saves false and switches the
		// sprite to btn_music_press; the second click resumes it.
		Click(panel.musicBtn);
		Assert.False(music.isPlaying);
		Assert.False(UserDataStorage.GetMusic());
		Assert.Equal("btn_music_press", Make("SoundAndMusicPanel/MusicButton/Background").GetComponent<UISprite>().spriteName);
		Click(panel.musicBtn);
		Assert.True(music.isPlaying);
		Assert.True(UserDataStorage.GetMusic());

		// Sound off clears both the saved setting and SoundManager.play_sounds.
		Click(panel.soundBtn);
		Assert.False(UserDataStorage.GetSound());
		Assert.False(SoundManager.play_sounds);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void SoundManager_MusicLoadedOnDemandIsStoppedAndResumed()
	{
		SoundManager.Play(SoundManager.TRACK3, 0, true, 0.4f);
		AudioSource music = GameObject.Find("SOUND_" + SoundManager.TRACK3).GetComponent<AudioSource>();
		Assert.True(music.isPlaying);

		SoundManager.stopMusic();
		Assert.False(music.isPlaying);
		SoundManager.resumeMusic();
		Assert.True(music.isPlaying);
		// After resuming, the volume is SoundManager.music_volume, not the 0.4 passed to Play.
		Assert.Equal(SoundManager.music_volume, music.volume);
	}

	[Fact]
	public void M35_LanguageSelection_SwitchesToRussianAndBack()
	{
		UILabel label = Add<UILabel>("UI/PlayLabel");
		Add<UILocalize>("UI/PlayLabel").key = "#play";
		UIPopupList list = Add<LanguageSelection>("UI/Languages").GetComponent<UIPopupList>();
		Frames(1);
		Assert.Equal(new[] { "English", "Russian" }, list.items);
		Assert.Equal("Play", label.text);

		// Setting selection switches the language, relabels UILocalize labels at once and stores
		// Language in PlayerPrefs, where it survives NewProcess.
		list.selection = "Russian";

		Assert.Equal("Russian", Localization.instance.currentLanguage);
		Assert.Equal("Играть", label.text);
		NewProcess();
		Assert.Equal("Russian", PlayerPrefs.GetString("Language"));

		list.selection = "English";

		Assert.Equal("English", Localization.instance.currentLanguage);
		Assert.Equal("Play", label.text);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M36_SocialButtons_OpenTheGamePagesAndAskForAReview()
	{
		// The buttons are clicked in this order, and the plugin calls are expected in the same
		// order.
		foreach (SocialButton.Social_type type in new[] { SocialButton.Social_type.FaceBook, SocialButton.Social_type.Twitter, SocialButton.Social_type.RateApp })
		{
			SocialButton button = Add<SocialButton>(type.ToString());
			button.type = type;
			Click(button.gameObject);
		}

		Assert.Equal(new[] {
			"showWebView http://www.facebook.com/pages/ExampleGame/000000000000000",
			"showWebView https://twitter.com/ExampleGame",
			"askForReviewNow " + Localization.instance.Get("#RateAppTitle") + " | " + Localization.instance.Get("#RateAppMessage") + " | com.example.game | False"
		}, EtceteraAndroid.calls);
		// Checks that the key resolves to text, so the expected review call is not built from raw
		// keys.
		Assert.NotEqual("#RateAppTitle", Localization.instance.Get("#RateAppTitle"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M37_SupportButton_ComposesTheSupportEmail()
	{
		Click(Add<SupportBtnScript>("SupportBtn").gameObject);

		string body = ((TextAsset)Resources.Load("emailSupportHTML")).text;
		// The body must not be empty, or the compose assert could pass with no body at all.
		Assert.NotEmpty(body);
		Assert.Equal(new[] { "showEmailComposer support@game-studio.example | Support request | " + body + " | True" }, EtceteraAndroid.calls);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M38_SaverAndResetScripts_RecordComponentTypesAndAddThemBack()
	{
		Add<SaverScript>("Panel");
		Add<UISprite>("Panel/Icon");
		Add<UILabel>("Panel/Icon/Text");
		// Two frames let SaverScript record the component types of each child, both Icon and its
		// nested Text.
		Frames(2);
		Assert.Contains("UISprite", Make("Panel/Icon").GetComponent<SaverScript>().types);
		Assert.Contains("UILabel", Make("Panel/Icon/Text").GetComponent<SaverScript>().types);

		// Object.Destroy takes effect at the end of the frame, so Frames(1) runs before
		// ResetScript looks at the children.
		Object.Destroy(Make("Panel/Icon").GetComponent<UISprite>());
		Object.Destroy(Make("Panel/Icon/Text").GetComponent<UILabel>());
		Frames(1);
		// ResetScript adds back, on each child, the types its SaverScript recorded.
		Add<ResetScript>("Panel");
		Frames(1);

		Assert.NotNull(Make("Panel/Icon").GetComponent<UISprite>());
		Assert.NotNull(Make("Panel/Icon/Text").GetComponent<UILabel>());
		Assert.Empty(Engine.errors);
	}
}
