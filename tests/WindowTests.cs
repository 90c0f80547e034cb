// M10–M11: windows shown, queued and hidden through WindowManager and their buttons; the error
// window. Also the quit window of M4.
using UnityEngine;
using Xunit;

public class WindowTests : GameTest
{
	/// <summary>
	/// The path prefix of the window panel, used for every window and button path.
	/// </summary>
	const string Win = "Windows/Panel/";

	static GameObject Button(string path, GameObject receiver)
	{
		Add<ButtonListener>(path).receiver = receiver;
		return Make(path);
	}

	static GameObject Find(string window, string child)
	{
		// TrimEnd('/') lets an empty child name the window itself, so Find("Fade", "") finds
		// Windows/Panel/Fade.
		return GameObject.Find("Windows/Panel").transform.Find((window + "/" + child).TrimEnd('/')).gameObject;
	}

	static BaseWindowScript Window(string name)
	{
		return WindowManager.GetWindow(name);
	}

	// The window panel with its fade and the error, no-money and quit windows; their buttons tell
	// their window (the receiver the prefabs set).
	static void BuildWindows()
	{
		// The fade starts inactive. Showing a window turns it on, at alpha 0.8 in M10.
		Add<UISprite>(Win + "Fade").gameObject.active = false;
		ErrorWindowScript error = Add<ErrorWindowScript>(Win + "ErrorWindow");
		error.ErrorTitle = Add<UILabel>(Win + "ErrorWindow/Title");
		error.ErorDescr = Add<UILabel>(Win + "ErrorWindow/Description");
		error.ErrorBtnlabel = Add<UILabel>(Win + "ErrorWindow/OkBtn/Label");
		foreach (string b in new[] { "OkBtn", "BtnClose" }) Button(Win + "ErrorWindow/" + b, error.gameObject);
		GameObject noMoney = Add<NoMoneyWindowScript>(Win + "NoMoneyWindow").gameObject;
		foreach (string b in new[] { "BtnClose", "BankBtn", "FreeBtn" }) Button(Win + "NoMoneyWindow/" + b, noMoney);
		GameObject quit = Add<QuitWindowScript>(Win + "QuitWindow").gameObject;
		foreach (string b in new[] { "YesBtn", "NoBtn" }) Button(Win + "QuitWindow/" + b, quit);
		// The WindowManager is added after all the windows, and one frame is stepped before the
		// tests start.
		Add<WindowManager>("Windows");
		Frames(1);
	}

	[Fact]
	public void M10_Windows_OneShownAtATime_TheQueuedOneAfterAHide_ButtonsRunTheirCallbacks()
	{
		BuildWindows();
		GameObject fade = Find("Fade", "").gameObject;
		Assert.False(Window("NoMoneyWindow").gameObject.active);
		Assert.False(Window("QuitWindow").gameObject.active);

		WindowManager.ShowWindow("NoMoneyWindow");
		// A second ShowWindow while NoMoneyWindow is shown is held back: QuitWindow stays
		// inactive.
		WindowManager.ShowWindow("QuitWindow");
		Seconds(1.5f);
		Assert.True(Window("NoMoneyWindow").isShown);
		Assert.True(Window("NoMoneyWindow").gameObject.active);
		Assert.False(Window("QuitWindow").gameObject.active);
		Assert.True(fade.active);
		Assert.Equal(0.8f, fade.GetComponent<UISprite>().alpha, 3);

		Click(Find("NoMoneyWindow", "BtnClose"));
		Seconds(2f);
		Assert.False(Window("NoMoneyWindow").gameObject.active);
		// Hiding NoMoneyWindow shows the held-back QuitWindow.
		Assert.True(Window("QuitWindow").isShown);
		Assert.True(Window("QuitWindow").gameObject.active);

		Click(Find("QuitWindow", "NoBtn"));
		Seconds(1.2f);
		Assert.False(Window("QuitWindow").isShown);
		Assert.False(Window("QuitWindow").gameObject.active);
		// With no window left, the manager reports none active and the fade is turned off.
		Assert.False(WindowManager.HasActiveWindows());
		Assert.False(fade.active);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void QuitWindow_ClosesTheOthers_NoOnlyHides_YesLoadsTheStartScreen()
	{
		UserDataStorage.WatchedStartMovie = true;
		Add<StartlocationScript>("Global_Map_UI");
		BuildWindows();
		WindowManager.ShowWindow("NoMoneyWindow");
		Seconds(1.2f);
		// Showing the quit window hides NoMoneyWindow instead of waiting behind it.
		QuitWindowScript.ShowQuitWindow();
		Seconds(1.2f);
		Assert.True(QuitWindowScript.isShown);
		Assert.False(Window("NoMoneyWindow").isShown);

		Click(Find("QuitWindow", "NoBtn"));
		Seconds(1.2f);
		Assert.False(QuitWindowScript.isShown);
		// No only hides the window. No scene is loaded, so loadedLevelName stays "".
		Assert.Equal("", Application.loadedLevelName);

		QuitWindowScript.ShowQuitWindow();
		Seconds(1.2f);
		Click(Find("QuitWindow", "YesBtn"));
		Frames(1);
		Assert.Equal("startScreen", Application.loadedLevelName);
		// Yes loads startScreen, and OnLoadStartScreen.loaded is false after it.
		Assert.False(OnLoadStartScreen.loaded);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void M11_ErrorWindow_ShowsTheTextsOfItsType_OkCloses()
	{
		BuildWindows();
		// Each error type fills the title, description and button label with its own texts.
		ErrorWindowScript.ShowErrorWindow(ErrorWindowScript.ERROR_TYPE.PURCHASE_FAILED);
		Seconds(1.2f);
		ErrorWindowScript error = (ErrorWindowScript)Window("ErrorWindow");
		Assert.True(error.isShown);
		Assert.Equal("Purchase failed", error.ErrorTitle.text);
		Assert.Equal("The purchase could not be completed. You were not charged.", error.ErorDescr.text);
		Assert.Equal("OK", error.ErrorBtnlabel.text);

		Click(Find("ErrorWindow", "OkBtn"));
		Seconds(1.2f);
		Assert.False(error.isShown);
		Assert.False(error.gameObject.active);
		Assert.False(Application.isQuitting);
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void ErrorWindow_NoInternetOnTheMap_ClosesTheOtherWindows_OkQuits()
	{
		ToMap();
		iPhoneSettings.internetReachability = iPhoneNetworkReachability.NotReachable;
		BuildWindows();
		WindowManager.ShowWindow("NoMoneyWindow");
		Seconds(1.2f);
		// With no internet reachability on the map, NO_INTERNET hides NoMoneyWindow and labels the
		// button "Restart the game".
		ErrorWindowScript.ShowErrorWindow(ErrorWindowScript.ERROR_TYPE.NO_INTERNET);
		Seconds(1.2f);
		ErrorWindowScript error = (ErrorWindowScript)Window("ErrorWindow");
		Assert.False(Window("NoMoneyWindow").isShown);
		Assert.True(error.isShown);
		Assert.Equal("Oops!", error.ErrorTitle.text);
		Assert.Equal("Restart the game", error.ErrorBtnlabel.text);

		Click(Find("ErrorWindow", "OkBtn"));
		// OK starts quitting at once, before the window finishes hiding.
		Assert.True(Application.isQuitting);
		Seconds(1.2f);
		Assert.False(error.isShown);
		Assert.Empty(Engine.errors);
	}
}
