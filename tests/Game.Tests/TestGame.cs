using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using GameHost;
using StandInServer;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The game as the host starts it: the server stand-in in process on free ports, a fresh PlayerPrefs folder, and the
// first scene built by the host's own code. Tests that use it belong to the "Engine" collection.
public sealed class TestGame : IDisposable
{
	public readonly Server Server;
	// The exceptions the game logged since the last start.
	public readonly List<string> Exceptions = new List<string>();
	private readonly string prefsFolder;

	public TestGame()
	{
		UnityPlayer.Reset();
		prefsFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(prefsFolder);
		UnityPlayer.SetPlayerPrefsFolder(prefsFolder);
		Server = new Server(new ServerSettings { HttpPort = 0, ChatPort = 0 });
		Server.Start();
	}

	public static GameLogic Logic
	{
		get { return GameLogic.Instance; }
	}

	public static bool InMain
	{
		get { return Logic.State == GameState.Main; }
	}

	// Starts the game (again, as a new launch of the app would: PlayerPrefs are kept).
	public void Start()
	{
		UnityPlayer.Reset();
		Prime31.GoogleIABManager.RemoveAllHandlers();
		Exceptions.Clear();
		Application.logMessageReceived += (message, stackTrace, type) =>
		{
			if (type == LogType.Exception)
				Exceptions.Add(message + "\n" + stackTrace);
		};
		FirstScene.Build(Server.AccountServerUrl, Server.AssetBundlesUrl);
	}

	// Starts the game and runs it to its main screen.
	public void StartToMain()
	{
		Start();
		Assert.True(RunUntil(() => InMain), "The game stopped in " + Logic.State);
	}

	// Runs frames until the condition holds (checked before each frame); false if maxFrames ran out first.
	public bool RunUntil(Func<bool> condition, int maxFrames = 600)
	{
		return UnityPlayer.RunUntil(condition, maxFrames);
	}

	// Starts a new player (or, with started, uses the one at the main screen), sets it past the first tutorial on the
	// server (then change) and starts the game again, to the team screen.
	public void StartPastTutorial(Action<JsonObject> change = null, bool started = false, int settleFrames = 3)
	{
		if (!started)
			StartToMain();
		lock (Server.State.Sync)
		{
			JsonObject player = ServerPlayer();
			PastTutorial(player);
			if (change != null)
				change(player);
		}
		StartToMain();
		Assert.Equal(MainSubState.Team, Logic.MainSubState);
		Settle(settleFrames);
	}

	public static void PastTutorial(JsonObject player)
	{
		player["activeTutorialId"] = "";
		player["finishedTutorialIds"] = new JsonArray("TutorialStart");
	}

	// Runs until no command waits for the server and no transition runs, then the extra frames.
	public void Settle(int frames = 3)
	{
		Assert.True(RunUntil(() => GameServer.Instance.IsIdle && !GUI3DManager.Instance.TransitionManager.IsExecutingTransition()));
		RunUntil(() => false, frames);
	}

	// Declines the team screen's first prompt, to link the account that is linked to no signed-in platform account: its
	// Close button, then OK on the second question, which counts a refusal.
	public void DeclineSyncAccount()
	{
		int refusals = PlayerPrefsWrapper.GetInt("SyncAccountRefusalCount", 0);
		Tap(Popup("AskSyncAccountFirst").CloseButton);
		Tap(Popup("AskSyncAccountSecond").OkButton);
		Assert.Equal(refusals + 1, PlayerPrefsWrapper.GetInt("SyncAccountRefusalCount", 0));
		Settle(5);
	}

	// Closes what the team screen shows on its own at the start (daily rewards, offers).
	public void ClosePopups()
	{
		while (GUI3DPopupManager.Instance.CurrentPopup != null)
		{
			GUI3DPopupManager.Instance.CurrentPopup.Close(PopupResult.Cancel, true);
			Settle();
		}
	}

	// The server's copy of the player the game is logged in as.
	public Account ServerAccount()
	{
		return Server.State.FindAccount(GameData.Instance.PlayerData.PlayerId);
	}

	public JsonObject ServerPlayer()
	{
		return ServerAccount().Player;
	}

	// A tap: only on a button that shows and takes taps.
	public static void Tap(Button button)
	{
		Assert.True(button.gameObject.activeInHierarchy && button.interactable, button.name + " can't be tapped");
		button.onClick.Invoke();
	}

	// A tap on a toggle that shows and takes taps.
	public static void Tap(Toggle toggle)
	{
		Assert.True(toggle.gameObject.activeInHierarchy && toggle.interactable, toggle.name + " can't be tapped");
		toggle.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
	}

	// A tap on the back button the prefab gives a screen whose code has none (GuiPrefabs.BackButtons), then settles.
	public void TapBack(string gui)
	{
		Tap(Gui<GUI3D>(gui).transform.Find("backButton").GetComponent<Button>());
		Settle();
	}

	public static T Gui<T>(string name) where T : Component
	{
		GUI3D gui = GUI3DManager.Instance.GetActiveGUI(name);
		Assert.True(gui != null, name + " is not showing");
		return gui.GetComponent<T>();
	}

	public static GUI3DPopup Popup(string name)
	{
		GUI3DPopup popup = GUI3DPopupManager.Instance.GetShowingPopup(name);
		Assert.True(popup != null, name + " is not showing");
		return popup;
	}

	public void Dispose()
	{
		UnityPlayer.Reset();
		Server.Stop();
		UnityPlayer.SetPlayerPrefsFolder(null);
		Directory.Delete(prefsFolder, true);
	}
}
