// M1–M4: the start screen, Play, the intro movie and the ways back out.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartScreenTests : GameTest
{
	OnLoadStartScreen BuildStartScreen()
	{
		// The managers container is tagged manager_container.
		Add<StartScreenManagersContScript>("Managers").gameObject.tag = "manager_container";
		OnLoadStartScreen start = Add<OnLoadStartScreen>("StartScreen");
		start.loadingTF = Label("StartScreen/LoadingLabel");
		start.playBtnTF = Label("StartScreen/PlayBtn/Label");
		start.multiplTF = Label("StartScreen/MultiplayerBtn/Label");
		start.supportTF = Label("StartScreen/SupportBtn/Label");
		Add<PlayBtnScript>("StartScreen/PlayBtn");
		return start;
	}

	static UILabel Label(string path)
	{
		// UILocalize is added before UILabel on each label, and the tests read the resulting text.
		Add<UILocalize>(path);
		return Add<UILabel>(path);
	}

	[Fact]
	public void M1_StartScreen_LocalizesLabelsPlaysMusicAndAddsOfferWallPoints()
	{
		// The 7 offer-wall points reported at start are credited as 7 crystals.
		TapjoyAndroid.testPoints = 7;
		float crystals = UserDataStorage.crystals;
		OnLoadStartScreen start = BuildStartScreen();
		Frames(3);

		Assert.Equal("Play", start.playBtnTF.text);
		Assert.Equal(Localization.instance.Get("#support"), start.supportTF.text);
		Assert.Equal(Localization.instance.Get("#mutliplayer"), start.multiplTF.text);
		// The #support key is compared through the localization table and must not appear raw,
		// which proves the key was resolved.
		Assert.NotEqual("#support", start.supportTF.text);
		Assert.False(start.loadingTF.gameObject.active);
		AudioSource music = GameObject.Find("SOUND_" + SoundManager.TRACK3).GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Assert.True(FlurryAndroid.sessionStarted);
		Assert.Equal(crystals + 7, UserDataStorage.crystals);

		// Back at the start screen in the same session: the next report is credited once.
		TapjoyAndroid.testPoints = 9;
		// Reloads the start screen in the same session. Only the new report of 9 is added, for a
		// total of 7 + 9.
		Application.LoadLevel("startScreen");
		BuildStartScreen();
		Frames(3);
		Assert.Equal(crystals + 7 + 9, UserDataStorage.crystals);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M2_Play_ShowsTheLoadingLabelAndRequestsTheMapScene()
	{
		OnLoadStartScreen start = BuildStartScreen();
		Frames(2);
		// The Play button is the label's parent object.
		Click(start.playBtnTF.transform.parent.gameObject);

		Assert.True(start.loadingTF.gameObject.active);
		Assert.False(start.playBtnTF.transform.parent.gameObject.active);
		Assert.False(start.supportTF.transform.parent.gameObject.active);
		Assert.Equal("locations", Scene());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void PlayButton_WithTheMapAlreadyThere_StartsTheLocationAndDestroysTheStartScreen()
	{
		// With the movie already watched and Global_Map_UI present, Play needs no scene load:
		// loadedLevelName stays "", the map camera turns on and StartScreen is destroyed.
		UserDataStorage.WatchedStartMovie = true;
		OnLoadStartScreen start = BuildStartScreen();
		Make("Global_Map_UI");
		Camera cam = Add<Camera>("MapCamera");
		Add<StartlocationScript>("Global_Map_UI");
		Frames(2);
		cam.gameObject.active = false;
		Click(start.playBtnTF.transform.parent.gameObject);
		Frames(1);

		Assert.True(cam.gameObject.active);
		Assert.Null(GameObject.Find("StartScreen"));
		Assert.Equal("", Application.loadedLevelName);
		Assert.Empty(Engine.errors);
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}

	// The intro movie of two frames, started by the first map entry; the movie shown.
	static MovieInGameStart Movie()
	{
		GameObject prefab = Prefab("NewGameMovieUI", "NewGameMovieUI");
		prefab.active = true;
		// The movie is built inside the prefab as two frames and a text label. When
		// StartlocationScript starts, the first map entry shows it.
		MovieInGameStart movie = Child<MovieInGameStart>(prefab, "StartGameMovie");
		movie.MovieText = Child<UILabel>(movie.gameObject, "Text");
		movie.MovieFrames = new List<UISprite> { Child<UISprite>(movie.gameObject, "Frame1"), Child<UISprite>(movie.gameObject, "Frame2") };
		Add<StartlocationScript>("Global_Map_UI");
		Frames(1);
		// The movie is fetched by name from the scene, so the instance on screen is returned, not
		// the prefab's component.
		return GameObject.Find("StartGameMovie").GetComponent<MovieInGameStart>();
	}

	[Fact]
	public void M3_IntroMovie_ShowsItsFramesTappedThroughThenStartsTheFirstBattle()
	{
		MovieInGameStart playing = Movie();
		GameObject shown = playing.gameObject;
		// After 2.5 s, frame 1 is fully shown with the first intro text.
		Seconds(2.5f);
		Assert.Equal(Localization.instance.Get("#MovieIntro_1"), playing.MovieText.text);
		Assert.Equal(1f, playing.MovieFrames[0].alpha);
		Assert.Equal(0f, playing.MovieFrames[1].alpha);
		// Each tap moves on to the next frame. The movie is not marked watched until after the
		// last frame.
		Click(shown);
		Seconds(2.5f);
		Assert.Equal(Localization.instance.Get("#MovieIntro_2"), playing.MovieText.text);
		Assert.Equal(1f, playing.MovieFrames[1].alpha);
		Assert.False(UserDataStorage.WatchedStartMovie);
		Click(shown);
		// After the last tap and 7 s, the movie is marked watched and the first battle, level 31,
		// is requested.
		Seconds(7f);

		Assert.True(UserDataStorage.WatchedStartMovie);
		Assert.Equal(31, CurrentLevelData.current.level_number);
		Assert.Equal("level_31", Scene());
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void IntroMovie_ATapDuringAFrameFadeGoesOnOnce()
	{
		MovieInGameStart playing = Movie();
		// Tapped while the first frame fades out: the second frame fades in and stays.
		Seconds(5.3f);
		// Tapping here moves the movie on once: frame 2 stays at full alpha, and the movie is not
		// finished.
		Click(playing.gameObject);
		Seconds(5.5f);
		Assert.False(UserDataStorage.WatchedStartMovie);
		Assert.Equal(1f, playing.MovieFrames[1].alpha);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M4_Escape_OnTheStartScreen_AsksAndQuitsOnlyOnYes()
	{
		BuildStartScreen();
		Frames(2);
		Input.PressKey(KeyCode.Escape);
		Frames(1);

		Assert.Equal("Leaving already?", EtceteraAndroid.lastAlert.title);
		// Answering No neither quits nor ends the analytics session.
		EtceteraAndroid.PressAlertButton("No");
		Assert.False(Application.isQuitting);
		Assert.DoesNotContain("onEndSession", FlurryAndroid.calls);
		Input.PressKey(KeyCode.Escape);
		Frames(1);
		// A second Escape brings the alert back. Yes quits and ends the session exactly once.
		EtceteraAndroid.PressAlertButton("Yes");
		Assert.True(Application.isQuitting);
		Assert.Single(FlurryAndroid.calls, "onEndSession");
		Assert.Empty(Engine.errors);
	}
}
