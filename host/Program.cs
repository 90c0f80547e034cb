// The start: does the host's part for the first scene. It puts the start screen's scripts on
// objects as the scene would, steps frames, presses Play once and steps on, then exits.
using System;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		GameObject managers = new GameObject("StartScreenManagers");
		managers.tag = "manager_container";
		managers.AddComponent<StartScreenManagersContScript>();

		GameObject screen = new GameObject("StartScreen");
		UILabel loading = Label(screen.transform, "LoadingLabel");
		UILabel play = Label(Button(screen.transform, "PlayBtn").transform, "PlayLabel");
		play.transform.parent.gameObject.AddComponent<PlayBtnScript>();
		UILabel multiplayer = Label(Button(screen.transform, "MultiplayerBtn").transform, "MultiplayerLabel");
		UILabel support = Label(Button(screen.transform, "SupportBtn").transform, "SupportLabel");
		OnLoadStartScreen start = screen.AddComponent<OnLoadStartScreen>();
		start.loadingTF = loading;
		start.playBtnTF = play;
		start.multiplTF = multiplayer;
		start.supportTF = support;

		Engine.Step(10);
		Console.WriteLine("Start screen: " + play.text + " | " + multiplayer.text + " | " + support.text);
		Console.WriteLine("Pressing Play");
		play.transform.parent.gameObject.SendMessage("OnClick");
		Engine.Step(10);
		Console.WriteLine("Loaded scene: " + Application.loadedLevelName);
		return 0;
	}

	static GameObject Button(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}

	static UILabel Label(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.AddComponent<UILocalize>();
		return go.AddComponent<UILabel>();
	}
}
