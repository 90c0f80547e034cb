// M18–M21: the daily bonus, the all-modes bonus, the install reward and the free rewards.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class RewardTests : GameTest, IDisposable
{
	// The ad-rewards service: a listener on this machine that WWW is pointed at. It takes one
	// request and answers it with reply, or with no reply closes the connection.
	sealed class Service
	{
		/// <summary>
		/// Port 0 lets the operating system pick a free port, which the constructor then reads back
		/// from LocalEndpoint, so each Service gets its own port.
		/// </summary>
		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		/// <summary>
		/// Both fields are written on the thread-pool task and read by the test thread, for example
		/// by Until(() =&gt; service.done), hence volatile.
		/// </summary>
		public volatile string request;
		public volatile bool done;

		public Service(string reply)
		{
			listener.Start();
			// From here on, every WWW request the game makes goes to this listener. Dispose sets
			// the override back to null so no later test sends to this closed port.
			WWW.hostOverride = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
			// The accept runs in the background so the constructor returns at once, and the test
			// thread can go on stepping frames while the game makes its request.
			Task.Run(async () => {
				try
				{
					using (TcpClient client = await listener.AcceptTcpClientAsync())
					{
						NetworkStream stream = client.GetStream();
						byte[] buffer = new byte[4096];
						// There is a single read of at most 4096 bytes, which is enough here
						// because only the request line at the start is used.
						int n = await stream.ReadAsync(buffer, 0, buffer.Length);
						// Only the request line is kept, for example "GET /ad/rewards?udid=…
						// HTTP/1.1", which M20 compares whole.
						request = Encoding.ASCII.GetString(buffer, 0, n).Split('\r')[0];
						// With a null reply, leaving the using block closes the connection without
						// any response. M20_NoAnswer uses this as the service not answering.
						if (reply != null)
						{
							byte[] body = Encoding.UTF8.GetBytes(reply);
							// Content-Length is the byte count of the UTF-8 body, not its
							// character count, so non-ASCII replies would still be framed right.
							byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
							await stream.WriteAsync(head, 0, head.Length);
							await stream.WriteAsync(body, 0, body.Length);
						}
					}
				}
				catch (Exception) { }
				// Any exception in accepting, reading or writing is swallowed above, so done is
				// still set and a waiting Until ends early instead of running its full 5 s.
				done = true;
				// Stopping frees the port. A Service answers exactly one connection, so each Map
				// call makes a new one.
				listener.Stop();
			});
		}
	}

	/// <summary>
	/// Holds the Service made by the latest Map call. Tests poll its done and request fields.
	/// </summary>
	Service service;

	void IDisposable.Dispose()
	{
		// The override is cleared first, before the shared cleanup, so even a failed test leaves
		// WWW aimed back at its normal host.
		WWW.hostOverride = null;
		Dispose();
	}

	// Steps frames, giving the request time, until the condition holds (at most about 5 s).
	static void Until(Func<bool> condition)
	{
		// There are 250 tries of 20 ms sleep plus one frame each, so about 5 s of wall time. The
		// condition is checked first, so it returns at once if it already holds. A timeout does
		// not fail here; the asserts after it report it.
		for (int i = 0; i < 250 && !condition(); i++)
		{
			Thread.Sleep(20);
			// Frames are stepped as well as sleeping, so the game's coroutines can notice a
			// response that arrived on the socket.
			Frames(1);
		}
	}

	/// <summary>
	/// Builds the minimum a window script needs: a WindowManager at UI, the Fade sprite under
	/// UI/Panel, the window itself, and its From_Top_Objects transform as upPositionContainer.
	/// </summary>
	static T Window<T>(string name) where T : BaseWindowScript
	{
		Add<WindowManager>("UI");
		Add<UISprite>("UI/Panel/Fade");
		T w = Add<T>("UI/Panel/" + name);
		w.upPositionContainer = Make("UI/Panel/" + name + "/From_Top_Objects").transform;
		return w;
	}

	static DailyWindowScript DailyWindow()
	{
		DailyWindowScript w = Window<DailyWindowScript>("DailyWindow");
		foreach (string label in new[] { "bonusTF", "textTF", "titleTF" })
			Add<UILabel>("UI/Panel/DailyWindow/" + label);
		// The close button's ButtonListener reports to the window object, so Click on BtnClose
		// reaches the window's own handler.
		Add<ButtonListener>("UI/Panel/DailyWindow/BtnClose").receiver = w.gameObject;
		return w;
	}

	/// <summary>
	/// The label path is relative to the window and may be nested, for example
	/// "watch_video/RewardPrice/reward_price_tf".
	/// </summary>
	static string Text(BaseWindowScript window, string label)
	{
		return window.transform.Find(label).GetComponent<UILabel>().text;
	}

	/// <summary>
	/// Reads the persisted user data rather than UserDataStorage, so an assert through Saved()
	/// checks that a reward was saved, not only counted in memory.
	/// </summary>
	static NUserData Saved()
	{
		return XmlUtil.XmlUtility.XmlStr2Obj<NUserData>(EncryptedPlayerPrefs.GetString("user_data"));
	}

	// The island map scene as SceneManager.Start finds it: its three sub-scenes, the map with the
	// first level, the HUD parts it moves, the info panel and the daily window.
	DailyWindowScript Map(string reply)
	{
		// The listener starts before the scene is built, so it already owns the host override when
		// the map makes its ad-rewards request.
		service = new Service(reply);
		// Marking today as visited keeps the daily bonus from showing, so any window that does
		// show comes from the reward under test. M18 shows that yesterday's date brings the bonus.
		PlayerPrefs.SetString("lastVisit", DateTime.Now.ToLongDateString());
		Add<Camera>("Camera").gameObject.tag = "MainCamera";
		DailyWindowScript daily = DailyWindow();
		Make("SoundAndMusicPanel");
		foreach (string part in new[] { "BLA/Metal_Corner", "BRA/Metal_Corner", "BottomAnchor/MapHudBg" })
			Make("DefaultFullHud/" + part);
		ItemInfo info = Add<ItemInfo>("DefaultFullHud/ItemInfo");
		string t = "DefaultFullHud/ItemInfo/Tooltip/";
		info.tooltipp = Make("DefaultFullHud/ItemInfo/Tooltip");
		foreach (string label in new[] { "BankBtn/Label", "FreeBtn/Label", "Text", "Title" })
			Add<UILocalizeFonts>(t + label).gameObject.AddComponent<UILabel>();
		info.tooltippTF = Add<UILabel>(t + "Text");
		info.tooltipTitleTF = Add<UILabel>(t + "Title");
		info.BuyOrUpgLabel = Add<UILabel>(t + "BuyLabel");
		info.tooltippBG = Make(t + "BG");
		PriceBS price = Add<PriceBS>(t + "BuyBtn/PriceRightIco");
		price._txt = Add<UILabel>(t + "BuyBtn/PriceRightIco/Label");
		price._star = Add<UISprite>(t + "BuyBtn/PriceRightIco/Star").gameObject;
		price._crystal = Add<UISprite>(t + "BuyBtn/PriceRightIco/Crystal").gameObject;
		Make(t + "MapBtn");
		Make(t + "TopLeftAnchor/PremiumAccBtn");
		Make(t + "TopLeftAnchor/QuestionLabBtn");

		Add<Drag_Zoom>("Map");
		Add<LocationMapManager>("Map");
		Make("Map/IslandLock_1");
		Add<UILabel>("Map/MapLevel31/LevelNameTF");
		Make("Map/MapLevel31/ModeSpritesContainer");
		foreach (string sprite in new[] { "CityCanCapture", "CityCaptured", "CityLocked", "NotAll" })
			Add<UISprite>("Map/MapLevel31/" + sprite);
		// Level 31 is the one M19 marks in Level_With_Modes_Reward. An empty next array gives the
		// map no further levels to link.
		Level level = Add<Level>("Map/MapLevel31");
		level.number = 31;
		level.next = new Level[0];

		Add<SceneManager>("Scenes");
		Make("Scenes/Locations");
		Make("Scenes/AchieveList");
		Add<LabItemManager>("Scenes/Laboratory/LabMainContainer").AdjustDragPanelHeight = false;
		return daily;
	}

	[Fact]
	public void M18_DailyBonus_OnceADay()
	{
		// M18 builds no map, so lastVisit is unset and the first SetActive pays the bonus.
		DailyWindowScript window = DailyWindow();
		Add<DailyButtonScript>("DailyBtn");
		Frames(1);

		DailyButtonScript.SetActive(true);
		// Waits for the window's show transition before isShown is read.
		Seconds(1.5f);
		Assert.True(window.isShown);
		Assert.Equal("+10", Text(window, "bonusTF"));
		Assert.Equal("Daily bonus", Text(window, "titleTF"));
		// The fixture starts the player at 515 crystals, so 525 is a single bonus of 10.
		Assert.Equal(515 + 10, Saved().crystals);
		Click(GameObject.Find("UI/Panel/DailyWindow/BtnClose"));
		Seconds(1);
		Assert.False(window.isShown);

		// The same day: nothing more.
		DailyButtonScript.SetActive(true);
		// Same day: lastVisit now holds today, so neither the window nor the balance changes.
		Seconds(1.5f);
		Assert.False(window.isShown);
		Assert.Equal(515 + 10, UserDataStorage.crystals);

		// A day later: the bonus again.
		PlayerPrefs.SetString("lastVisit", DateTime.Now.AddDays(-1).ToLongDateString());
		// With lastVisit set to yesterday, this call sees a new day. The total goes to 535, a
		// second 10, and the "daily" counter goes from 1 to 2.
		DailyButtonScript.SetActive(true);
		Assert.True(window.isShown);
		Assert.Equal(515 + 20, UserDataStorage.crystals);
		Assert.Equal("2", PlayerPrefs.GetString("daily", "0"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M19_AllModesCompleted_ShowsTheLevelAndAddsItsReward()
	{
		// Flags level 31 as having every mode completed. Map(null) makes the service hang up, so
		// no install reward mixes into the balance.
		UserDataStorage.Level_With_Modes_Reward = 31;
		DailyWindowScript window = Map(null);
		Frames(1);
		Seconds(1.5f);

		// The expected reward is taken from the same RewardLevelData function, doubled, so the
		// test follows that table instead of a fixed number.
		int reward = RewardLevelData.GetDefaultCrystalCount(31, Level.LevelMode.DEFAULT) * 2;
		Assert.True(window.isShown);
		Assert.Equal("Level mastered!", Text(window, "titleTF"));
		Assert.Equal("You completed every mode of Green Meadow. Here is your reward!", Text(window, "textTF"));
		Assert.Equal("+" + reward, Text(window, "bonusTF"));
		Assert.Equal(515 + reward, Saved().crystals);
		// The flag is cleared to 0 once paid, which is what keeps the second map entry below from
		// paying again.
		Assert.Equal(0, UserDataStorage.Level_With_Modes_Reward);
		// Waits until the first service has closed before the next Map starts another listener and
		// takes over the host override.
		Until(() => service.done);

		// The next map entry adds nothing.
		ToMap();
		window = Map(null);
		Frames(1);
		Seconds(1.5f);
		Assert.False(window.isShown);
		Assert.Equal(515 + reward, UserDataStorage.crystals);
		Until(() => service.done);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M20_InstallReward_AddsCrystalsAndShowsTheBonus()
	{
		// The reply reports status true, an install reward with total_reward 25 and
		// showFlurryWindow 33. The asserts expect +25 crystals, a "Bonus" window and
		// showFlurryWindowLevel 33.
		DailyWindowScript window = Map("{\"status\":true,\"flurry\":{\"install\":1,\"total_reward\":25},\"showFlurryWindow\":33}");
		Frames(1);
		// The response comes in on another thread, so frames are stepped until the balance moves
		// off 515.
		Until(() => UserDataStorage.crystals != 515);
		Seconds(1.5f);

		// The request line carries the device's unique identifier as the udid query parameter.
		Assert.Equal("GET /ad/rewards?udid=" + SystemInfo.deviceUniqueIdentifier + " HTTP/1.1", service.request);
		Assert.Equal(515 + 25, Saved().crystals);
		Assert.True(window.isShown);
		Assert.Equal("+25", Text(window, "bonusTF"));
		Assert.Equal("Bonus", Text(window, "titleTF"));
		Assert.Equal(33, SceneManager.showFlurryWindowLevel);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M20_InstallReward_NoAnswerChangesNothing()
	{
		DailyWindowScript window = Map(null);
		Frames(1);
		Until(() => service.done);
		Seconds(1);

		// A non-null request proves the game did ask. The asserts after it show that a dropped
		// connection leaves the crystals, the window and showFlurryWindowLevel unchanged.
		Assert.NotNull(service.request);
		Assert.Equal(515, UserDataStorage.crystals);
		Assert.False(window.isShown);
		Assert.Equal(0, SceneManager.showFlurryWindowLevel);
		Assert.Empty(Engine.errors);
	}

	// The free-reward window with a button per reward name, the error window and the map it asks.
	static FreeRewardWindowScript FreeRewards(params string[] names)
	{
		// The map object is added because the free-reward code asks it, as the comment above says,
		// before the windows are built.
		Add<LocationMapManager>("Map");
		ErrorWindowScript error = Window<ErrorWindowScript>("ErrorWindow");
		error.ErrorTitle = Add<UILabel>("UI/Panel/ErrorWindow/Title");
		error.ErorDescr = Add<UILabel>("UI/Panel/ErrorWindow/Descr");
		error.ErrorBtnlabel = Add<UILabel>("UI/Panel/ErrorWindow/OkBtn/Label");
		FreeRewardWindowScript window = Window<FreeRewardWindowScript>("FreeRewardWindow");
		window.flyingRewardFab = Prefab("test/FlyingReward", "FlyingReward");
		window.flyingRewardFab.AddComponent<FlyingReward>();
		// The prefab gets a Label child because M21 reads "FlyingReward(Clone)/Label", the name
		// Unity gives an instantiated copy.
		new GameObject("Label").AddComponent<UILabel>().transform.parent = window.flyingRewardFab.transform;
		foreach (string name in names)
		{
			string path = "UI/Panel/FreeRewardWindow/" + name;
			// reward_name equals the button's object name, so each button reports its own reward.
			Add<RewardBtnScript>(path).reward_name = name;
			Add<UIImageButton>(path + "/Image Button");
			Add<ButtonListener>(path + "/Image Button").receiver = window.gameObject;
			Add<UISprite>(path + "/RewardPrice/crystal");
			Add<UILabel>(path + "/RewardPrice/reward_price_tf");
		}
		Frames(1);
		// Shows the window through WindowManager and waits 1.5 s for its show to finish before any
		// button is clicked.
		WindowManager.ShowWindow("FreeRewardWindow");
		Seconds(1.5f);
		return window;
	}

	static GameObject RewardButton(string name)
	{
		return GameObject.Find("UI/Panel/FreeRewardWindow/" + name + "/Image Button");
	}

	[Fact]
	public void M21_FreeReward_WatchedVideoAddsTheReward()
	{
		// Without this flag, clicking watch_video opens the error window instead, as the next test
		// shows.
		AdColony.testVideoAvailable = true;
		FreeRewards("watch_video");
		Assert.Equal("+5", Text(WindowManager.GetWindow("FreeRewardWindow"), "watch_video/RewardPrice/reward_price_tf"));
		Click(RewardButton("watch_video"));
		Frames(1);

		Assert.Contains("ShowVideoAd YOUR_ADCOLONY_ZONE_ID", AdColony.calls);
		Assert.Equal(515 + 5, Saved().crystals);
		Assert.Contains("watch_video", Saved().clicked_rewards);
		Assert.Equal("+5", GameObject.Find("FlyingReward(Clone)/Label").GetComponent<UILabel>().text);
		// The video button stays enabled after paying, unlike facebook_post, which is disabled
		// once rewarded.
		Assert.True(RewardButton("watch_video").GetComponent<UIImageButton>().enabled);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void FreeRewards_EachServiceItsFailureAndTheClickedButton()
	{
		FreeRewards("watch_video", "facebook_post", "twitter", "invite_friend", "tap_joy");
		ErrorWindowScript error = (ErrorWindowScript)WindowManager.GetWindow("ErrorWindow");

		// No video to show: the error window.
		Click(RewardButton("watch_video"));
		// No testVideoAvailable is set here, so the video reward fails into the error window.
		Assert.True(error.isShown);
		Assert.Equal("No videos are available right now. Please try again later.", error.ErorDescr.text);
		// No Facebook account: an alert, twice for two tries.
		Click(RewardButton("facebook_post"));
		// Each failed Facebook login raises its own alert, so two taps give two showAlert calls.
		Frames(1);
		Click(RewardButton("facebook_post"));
		Frames(1);
		Assert.Equal("Could not log in to Facebook. Please try again later.", EtceteraAndroid.lastAlert.message);
		Assert.Equal(2, EtceteraAndroid.calls.Count(c => c.StartsWith("showAlert")));
		// Logged in at the third try: one post, one reward, the button done.
		FacebookAndroid.testLoginSucceeds = true;
		// Login now succeeds: exactly one post is made, 3 stars are added to the starting 50, and
		// the button is disabled.
		Click(RewardButton("facebook_post"));
		Frames(1);
		Assert.Single(FacebookAndroid.calls, c => c.StartsWith("Facebook.postMessageWithLinkAndLinkToImage I'm winning"));
		Assert.Equal(50 + 3, UserDataStorage.stars);
		Assert.False(RewardButton("facebook_post").GetComponent<UIImageButton>().enabled);
		// Offer wall and invitation: their services are asked; a second tap adds nothing more.
		Click(RewardButton("tap_joy"));
		// Tapping tap_joy only launches the offer wall. It is not found in clicked_rewards at the
		// end.
		Assert.Contains("launchOfferWallNow", SponsorPaySDKDemo.calls);
		Click(RewardButton("invite_friend"));
		Assert.StartsWith("showEmailComposer  | Come and fight with me! | <", EtceteraAndroid.calls.Last());
		Click(RewardButton("invite_friend"));
		// The Twitter page: the reward three seconds after it opened, once.
		Click(RewardButton("twitter"));
		Assert.Contains("showWebView https://twitter.com/ExampleGameAccount", EtceteraAndroid.calls);
		// Waits just over the three seconds after the page opened. The second tap and wait below
		// show the Twitter reward is paid only once.
		Seconds(3.1f);
		Click(RewardButton("twitter"));
		Seconds(3.1f);
		// Compared with the balances after the Facebook post, the invite and Twitter rewards
		// together add 2 stars and 5 crystals.
		Assert.Equal(50 + 3 + 2, Saved().stars);
		Assert.Equal(515 + 5, Saved().crystals);
		// Sorted before comparing, so the order in which rewards were saved does not matter.
		Assert.Equal(new[] { "facebook_post", "invite_friend", "twitter" }, Saved().clicked_rewards.OrderBy(r => r));

		// Shown again: the rewards already taken stay off.
		Engine.Reset();
		// After Engine.Reset, the window is rebuilt from saved data alone. The twitter entry in
		// clicked_rewards is what keeps its button disabled.
		FreeRewards("twitter");
		Assert.False(RewardButton("twitter").GetComponent<UIImageButton>().enabled);
		Assert.Empty(Engine.errors);
	}
}
