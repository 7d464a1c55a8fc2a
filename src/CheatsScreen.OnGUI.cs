/*
 * Draws a developer cheat and debug panel with Unity's immediate-mode GUI, and the current mode
 * value decides what the panel shows. Each OnGUI pass scales a virtual canvas of fixed height to
 * the real screen, opens one bordered area and runs a switch on mode to draw that mode's buttons,
 * labels and lists. Most buttons either call SwitchTo to move to another mode, or send a named
 * command through the game server's Cheat method, with arguments computed from current GameData
 * values. Fields such as scrollPosition, selectedHero, hideGui and the shard and avatar-test flags
 * carry state between passes, and static fields keep debug toggles across every instance of the
 * screen. Callbacks from ads, popups, shard queries and server calls change these fields later,
 * and the next pass draws the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class CheatsScreen : GUI3DScreen
{
	/// <summary>
	/// Unity calls OnGUI several times per frame, once for each GUI event such as Layout and
	/// Repaint, so every branch below runs repeatedly and should draw the same controls in the same
	/// order within one frame. A button returns true only on the event that carries the click, and
	/// its block runs only then.
	/// </summary>
	public void OnGUI()
	{
		// While hideGui is set the panel draws nothing at all. The Test GUI buttons set it before
		// they show an ad or a sprite popup, and the popup's callback clears it, so this panel
		// does not draw over the popup.
		if (this.hideGui)
		{
			return;
		}
		// Init runs at the start of every drawing pass, ahead of the server error check and all of
		// the mode drawing below.
		this.Init();
		// Once the game server reports an error the panel stops drawing. The Restart buttons
		// further down set such an error on purpose, so after one of them is pressed this check
		// hides the panel from the next pass on.
		if (MonoBehaviorSingleton<GameServer>.Instance.Error)
		{
			return;
		}
		// scale maps the virtual canvas height onto the real screen height, and screenWidth
		// becomes the virtual width that keeps the screen's aspect ratio. For example, with
		// screenHeight 720 on a 1920x1080 screen, scale is 1080 / 720 = 1.5 and screenWidth is
		// 1920 / 1.5 = 1280.
		float scale = (float)Screen.height / this.screenHeight;
		this.screenWidth = (float)Screen.width / scale;
		// The 0.1 floor keeps the GUI matrix from shrinking to almost nothing on a very small
		// window. It is applied after screenWidth was computed, so only the matrix uses the
		// floored value.
		if (scale < 0.1f)
		{
			scale = 0.1f;
		}
		// Scaling around the origin multiplies every later GUI coordinate by scale. The rest of
		// this method therefore lays out in virtual units, and Unity stretches them to real
		// pixels.
		GUIUtility.ScaleAroundPivot(Vector2.one * scale, Vector2.zero);
		// The panel is centred horizontally with a 25-unit margin on each side, starts 25 units
		// from the top and leaves 50 units below. Its x is W / 2 - (W - 50) / 2 = 25. With the
		// 1280x720 canvas from the example above, the box sits at (25, 25) and measures 1230 by
		// 645.
		Rect rect = new Rect(this.screenWidth * 0.5f - (this.screenWidth - 50f) / 2f, 25f, this.screenWidth - 50f, this.screenHeight - 75f);
		// The box has empty text, so it only paints the background frame. The layout area opened
		// next on the same rect holds the controls.
		GUI.Box(rect, string.Empty);
		// This area and the vertical group opened after it are closed at the very end of the
		// method. Every case must therefore balance its own Begin and End calls, or the closing
		// pair would end the wrong group.
		GUILayout.BeginArea(rect);
		GUILayout.BeginVertical();
		// Standard height for menu buttons in the column layouts. It is an int, so each use casts
		// it to float.
		int minHeight = 64;
		// The column rects are relative to the outer area. Each column is half the width minus 20
		// wide, is offset by 10 and starts at y 70, which keeps it clear of the Return button laid
		// out at the top. In a 1230-wide area the left column starts at x 10 and the right at x
		// 625, and both are 595 wide.
		Rect leftColumn = new Rect(rect.width * 0f / 2f + 10f, 70f, rect.width / 2f - 20f, rect.height - 50f);
		Rect rightColumn = new Rect(rect.width * 1f / 2f + 10f, 70f, rect.width / 2f - 20f, rect.height - 50f);
		// The switch value is read once here. A SwitchTo call inside a case does not stop the rest
		// of that case from drawing in the current pass.
		switch (this.mode)
		{
		// Player submenu. The Return button sits in the normal flow at the top, and the two
		// columns hold buttons that only change mode.
		case CheatsScreen.Mode.MainPlayer:
			if (GUILayout.Button("Return", GUILayout.MinHeight(60f)))
			{
				this.SwitchTo(CheatsScreen.Mode.Main);
			}
			// GUILayout.BeginArea inside the outer area places the column relative to that area.
			// Each column area is closed before the next one opens.
			GUILayout.BeginArea(leftColumn);
			if (GUILayout.Button("Edit XP / Level / Gold / Gems / Honor Points / Energy", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditXpLevelGoldGemsHonorPointsEnergy);
			}
			if (GUILayout.Button("Edit Squad", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditSquad);
			}
			if (GUILayout.Button("Edit Training Squad", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditTrainingSquad);
			}
			if (GUILayout.Button("Edit Boosts", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditBoosts);
			}
			if (GUILayout.Button("Edit Resources", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditResources);
			}
			if (GUILayout.Button("Edit Summon scrolls", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditSummonScrolls);
			}
			if (GUILayout.Button("Edit Lucky stones", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditLuckyStones);
			}
			if (GUILayout.Button("Edit Campaign Progress", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditCampaignProgress);
			}
			if (GUILayout.Button("Edit Runes", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditRunes);
			}
			GUILayout.EndArea();
			GUILayout.BeginArea(rightColumn);
			if (GUILayout.Button("Edit Quest Progress", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditQuestProgress);
			}
			if (GUILayout.Button("Edit Missions Progress", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditMissionProgress);
			}
			if (GUILayout.Button("Edit Stats", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditStats);
			}
			if (GUILayout.Button("Edit Finished Tutorial", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditFinishedTutorials);
			}
			if (GUILayout.Button("Edit Daily Rewards", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditDailyRewards);
			}
			if (GUILayout.Button("Edit Next PvP Matchmaking Player Id", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditPvpMatchmakingPlayerId);
			}
			if (GUILayout.Button("View Reset Options", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainResetOptions);
			}
			GUILayout.EndArea();
			break;
		// Reset options send one server cheat per button, with no arguments and no confirmation
		// step. No callback is passed, so this panel shows no result for the request.
		case CheatsScreen.Mode.MainResetOptions:
			if (GUILayout.Button("Return", GUILayout.MinHeight(60f)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainPlayer);
			}
			GUILayout.BeginArea(leftColumn);
			if (GUILayout.Button("Reset Player (on server)", GUILayout.MinHeight((float)minHeight)))
			{
				// Every Cheat call in this method has the same shape: a command name, three string
				// arguments that are empty when unused, the current server time, and a null final
				// argument. Numbers and booleans are turned into strings with ToString before they
				// are passed.
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("resetPlayer", string.Empty, string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("Reset Vault Progress", GUILayout.MinHeight((float)minHeight)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("resetVaultProgress", string.Empty, string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("Reset Event Limits", GUILayout.MinHeight((float)minHeight)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("clearEventLimits", string.Empty, string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("Reset Event Dungeon Progress", GUILayout.MinHeight((float)minHeight)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("clearDungeonProgress", string.Empty, string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("Reset Ad Network Data", GUILayout.MinHeight((float)minHeight)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("resetAdNetwork", string.Empty, string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("Reset Multiplayer Prizes Progress", GUILayout.MinHeight((float)minHeight)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("clearMultiPlayerPrizeProgress", string.Empty, string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("Reset First Time Offers", GUILayout.MinHeight((float)minHeight)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("resetFirstTimeOffers", string.Empty, string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.EndArea();
			break;
		// Guild submenu. Some buttons here put their condition before GUILayout.Button, so the
		// button is not drawn at all while the condition is false, and the menu changes with the
		// player's guild state.
		case CheatsScreen.Mode.MainGuild:
			if (GUILayout.Button("Return", GUILayout.MinHeight(60f)))
			{
				this.SwitchTo(CheatsScreen.Mode.Main);
			}
			GUILayout.BeginArea(leftColumn);
			if (GUILayout.Button("Edit Guild", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditGuild);
			}
			if (GUILayout.Button("Edit Guild Upgrades", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditGuildUpgrades);
			}
			if (GUILayout.Button("Edit Guild War", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditGuildWar);
			}
			if (GUILayout.Button("Force Update Guild Stats", GUILayout.MinHeight((float)minHeight)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("forceUpdateGuildState", string.Empty, string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("Read Lastest Guild War Season Data", GUILayout.MinHeight((float)minHeight)))
			{
				// Asks the cron manager to run the named cron type at once, without waiting for it
				// to come due.
				MonoBehaviorSingleton<CronManager>.Instance.ForceUpdateCron<UpdateActiveWarSeasonDataCron>(null);
			}
			// Shown only for a player without a guild who has a pending join request that has not
			// expired at the current server time.
			if (GameData.Instance.PlayerData.GuildData == null && GameData.Instance.PlayerData.PendingJoinGuildRequest != null && !GameData.Instance.PlayerData.PendingJoinGuildRequest.IsExpired(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) && GUILayout.Button("Force Update Pending Join Guild Request Data", GUILayout.MinHeight((float)minHeight)))
			{
				MonoBehaviorSingleton<CronManager>.Instance.ForceUpdateCron<UpdateJoinGuildRequestCron>(null);
			}
			if (GameData.Instance.PlayerData.GuildData != null && GUILayout.Button("Read Latest Guild Data", GUILayout.MinHeight((float)minHeight)))
			{
				MonoBehaviorSingleton<CronManager>.Instance.ForceUpdateCron<UpdateGuildDataCron>(null);
			}
			// Shown only while the player's guild has active war data.
			if (GameData.Instance.PlayerData.GuildData != null && GameData.Instance.PlayerData.GuildData.ActiveWarData != null && GUILayout.Button("Read Latest Guild War Data", GUILayout.MinHeight((float)minHeight)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.ReadGuildWarUpdate(null);
			}
			// The join cooldown editor is offered only while the player has no guild.
			if (GameData.Instance.PlayerData.GuildData == null && GUILayout.Button("Edit Join Guild Cooldown Time", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditJoinGuildCooldownTime);
			}
			// Shown only when the guild has at least one help request in its list.
			if (GameData.Instance.PlayerData.GuildData != null && GameData.Instance.PlayerData.GuildData.HelpRequests.Count > 0 && GUILayout.Button("Reset guild help", GUILayout.MinHeight((float)minHeight)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("resetGuildHelp", string.Empty, string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.EndArea();
			break;
		// Test GUI. Every button here opens full-screen content, so each one hides this panel
		// first and relies on the content's close callback to show the panel again.
		case CheatsScreen.Mode.MainTestGUI:
			if (GUILayout.Button("Return", GUILayout.MinHeight(60f)))
			{
				this.SwitchTo(CheatsScreen.Mode.Main);
			}
			GUILayout.BeginArea(leftColumn);
			if (GUILayout.Button("Test Ad Network - Video Reward", GUILayout.MinHeight((float)minHeight)))
			{
				// hideGui is set before the ad call, so the next pass draws nothing. The callback
				// ignores its bool argument and brings the panel back whatever the outcome of the
				// ad.
				this.hideGui = true;
				MonoBehaviorSingleton<AdNetworkManager>.Instance.ShowVideoReward(delegate(bool a)
				{
					this.hideGui = false;
				});
			}
			if (GUILayout.Button("Test Ad Network - Offer Wall", GUILayout.MinHeight((float)minHeight)))
			{
				this.hideGui = true;
				MonoBehaviorSingleton<AdNetworkManager>.Instance.ShowOfferWall(delegate(bool a)
				{
					this.hideGui = false;
				});
			}
			GUILayout.EndArea();
			GUILayout.BeginArea(rightColumn);
			// This viewer and the ones after it hand the popup a new List copied from the
			// factory's sprite collection, so the popup works on its own list object. When the
			// popup closes, the panel reappears and Resources.UnloadUnusedAssets releases assets
			// that nothing references any more.
			if (GUILayout.Button("View Hero Portraits", GUILayout.MinHeight((float)minHeight)))
			{
				this.hideGui = true;
				ViewSpritesPopup.Show(new List<Sprite>(MonoBehaviorSingleton<PortraitFactory>.Instance.portraitSprites), delegate(GUI3DPopup a, PopupResult b)
				{
					this.hideGui = false;
					Resources.UnloadUnusedAssets();
				});
			}
			if (GUILayout.Button("View Skill Icons", GUILayout.MinHeight((float)minHeight)))
			{
				this.hideGui = true;
				ViewSpritesPopup.Show(new List<Sprite>(MonoBehaviorSingleton<SkillIconFactory>.Instance.icons), delegate(GUI3DPopup a, PopupResult b)
				{
					this.hideGui = false;
					Resources.UnloadUnusedAssets();
				});
			}
			if (GUILayout.Button("View Hero Stat Icons", GUILayout.MinHeight((float)minHeight)))
			{
				this.hideGui = true;
				ViewSpritesPopup.Show(new List<Sprite>(MonoBehaviorSingleton<HeroStatIconFactory>.Instance.icons), delegate(GUI3DPopup a, PopupResult b)
				{
					this.hideGui = false;
					Resources.UnloadUnusedAssets();
				});
			}
			if (GUILayout.Button("View Resource Icons", GUILayout.MinHeight((float)minHeight)))
			{
				this.hideGui = true;
				ViewSpritesPopup.Show(new List<Sprite>(MonoBehaviorSingleton<ResourcesIconFactory>.Instance.icons), delegate(GUI3DPopup a, PopupResult b)
				{
					this.hideGui = false;
					Resources.UnloadUnusedAssets();
				});
			}
			if (GUILayout.Button("View Luck Stone Icons", GUILayout.MinHeight((float)minHeight)))
			{
				this.hideGui = true;
				ViewSpritesPopup.Show(new List<Sprite>(MonoBehaviorSingleton<LuckyStonesIconFactory>.Instance.icons), delegate(GUI3DPopup a, PopupResult b)
				{
					this.hideGui = false;
					Resources.UnloadUnusedAssets();
				});
			}
			if (GUILayout.Button("View Shop Icons", GUILayout.MinHeight((float)minHeight)))
			{
				this.hideGui = true;
				ViewSpritesPopup.Show(new List<Sprite>(MonoBehaviorSingleton<ShopIconFactory>.Instance.icons), delegate(GUI3DPopup a, PopupResult b)
				{
					this.hideGui = false;
					Resources.UnloadUnusedAssets();
				});
			}
			if (GUILayout.Button("View Flag Icons", GUILayout.MinHeight((float)minHeight)))
			{
				this.hideGui = true;
				ViewSpritesPopup.Show(new List<Sprite>(MonoBehaviorSingleton<FlagIconFactory>.Instance.icons), delegate(GUI3DPopup a, PopupResult b)
				{
					this.hideGui = false;
					Resources.UnloadUnusedAssets();
				});
			}
			if (GUILayout.Button("View Player Portraits", GUILayout.MinHeight((float)minHeight)))
			{
				this.hideGui = true;
				ViewSpritesPopup.Show(new List<Sprite>(MonoBehaviorSingleton<PlayerPortraitFactory>.Instance.icons), delegate(GUI3DPopup a, PopupResult b)
				{
					this.hideGui = false;
					Resources.UnloadUnusedAssets();
				});
			}
			if (GUILayout.Button("View Special Dungeon Icons", GUILayout.MinHeight((float)minHeight)))
			{
				this.hideGui = true;
				ViewSpritesPopup.Show(new List<Sprite>(MonoBehaviorSingleton<SpecialDungeonsIconFactory>.Instance.icons), delegate(GUI3DPopup a, PopupResult b)
				{
					this.hideGui = false;
					Resources.UnloadUnusedAssets();
				});
			}
			GUILayout.EndArea();
			break;
		// Top menu. ShowStats is drawn in the flow above the columns, then two columns of buttons
		// follow; most of them only change mode.
		case CheatsScreen.Mode.Main:
			this.ShowStats();
			GUILayout.BeginArea(leftColumn);
			if (GUILayout.Button("Player Cheats", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainPlayer);
			}
			if (GUILayout.Button("Friend cheats", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditFriends);
			}
			if (GUILayout.Button("Guild Cheats", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainGuild);
			}
			if (GUILayout.Button("Switch Shard", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.SwitchShard);
			}
			if (GUILayout.Button("Test GUI", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainTestGUI);
			}
			if (GUILayout.Button("Debug Options", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.DebugOptions);
			}
			// The editor account screen can be reached only inside the Unity editor, because this
			// button is not drawn anywhere else.
			if (Application.isEditor && GUILayout.Button("Edit Editor Account", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditEditorAccount);
			}
			// testingMode is reset to None before the switch, so entering Avatar Tests always
			// shows the start buttons instead of resuming an earlier run.
			if (GUILayout.Button("Avatar Tests", GUILayout.MinHeight((float)minHeight)))
			{
				this.testingMode = CheatsScreen.TestingMode.None;
				this.SwitchTo(CheatsScreen.Mode.AvatarTests);
			}
			if (GUILayout.Button("Localization Options", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainLocalization);
			}
			GUILayout.EndArea();
			GUILayout.BeginArea(rightColumn);
			if (GUILayout.Button("Test Match", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.TestMatch);
			}
			if (GUILayout.Button("Battle Editor", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.BattleEditor);
			}
			// The label casts DownloadProgress to int, which truncates, so a progress of 99.8
			// shows as 99%.
			if (GUILayout.Button("Clear Asset Bundle Cache (download: " + (int)MonoBehaviorSingleton<AssetBundlesManager>.Instance.DownloadProgress + "%)", GUILayout.MinHeight((float)minHeight)))
			{
				// The steps run in a fixed order: the Team screen's heroes are cleared, the loaded
				// asset bundles are unloaded, Caching.expirationDelay is set to 0, and then
				// CleanCache deletes the cached bundles. The bool that CleanCache returns is
				// logged.
				TeamScreen teamScreen = MonoBehaviorSingleton<GUI3DManager>.Instance.GetActiveGUI("Team").GetComponent<TeamScreen>();
				teamScreen.ClearHeroes();
				MonoBehaviorSingleton<AssetBundlesManager>.Instance.UnloadAssetBundles();
				Caching.expirationDelay = 0;
				Debug.Log("Deleted asset bundle cache: " + Caching.CleanCache());
			}
			if (GUILayout.Button("Restart Game", GUILayout.MinHeight((float)minHeight)))
			{
				// Restart goes through the server error path. SetError with the Restart type
				// records the error, and that same error makes the check at the top of OnGUI stop
				// drawing this panel.
				MonoBehaviorSingleton<GameServer>.Instance.SetError("User Requested Restart", GameServerErrorType.Restart);
			}
			if (GUILayout.Button("Clear Player Prefs And Quit Game", GUILayout.MinHeight((float)minHeight)))
			{
				// Deletes all stored preferences, then saves at once so that the deletion is
				// written out.
				PlayerPrefsWrapper.DeleteAll();
				PlayerPrefsWrapper.Save();
			}
			if (GUILayout.Button("Test Tutorial", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.TestTutorial);
			}
			// showEditors is static, so the choice holds for every instance of this screen. The
			// label names the action the button will perform, not the current state.
			if (GUILayout.Button((!CheatsScreen.showEditors) ? "Show Editors" : "Hide Editors", GUILayout.MinHeight((float)minHeight)))
			{
				CheatsScreen.showEditors = !CheatsScreen.showEditors;
			}
			if (GUILayout.Button("Crash Game", GUILayout.MinHeight((float)minHeight)))
			{
				this.SwitchTo(CheatsScreen.Mode.CrashGame);
			}
			// The developer master list flag is stored in player prefs as 0 or 1. Either toggle
			// writes the other value, saves it at once and then requests a restart through the
			// error path.
			if (PlayerPrefsWrapper.GetInt("developerMasterList", 0) == 1)
			{
				if (GUILayout.Button("Disable Developer Master List", GUILayout.MinHeight((float)minHeight)))
				{
					PlayerPrefsWrapper.SetInt("developerMasterList", 0);
					PlayerPrefsWrapper.Save();
					MonoBehaviorSingleton<GameServer>.Instance.SetError("User Requested Restart", GameServerErrorType.Restart);
				}
			}
			else if (GUILayout.Button("Enable Developer Master List", GUILayout.MinHeight((float)minHeight)))
			{
				PlayerPrefsWrapper.SetInt("developerMasterList", 1);
				PlayerPrefsWrapper.Save();
				MonoBehaviorSingleton<GameServer>.Instance.SetError("User Requested Restart", GameServerErrorType.Restart);
			}
			GUILayout.EndArea();
			break;
		// The trimmed text is stored back into the field, so surrounding spaces also disappear
		// from the text box. An id that is empty after trimming sends nothing.
		case CheatsScreen.Mode.EditPvpMatchmakingPlayerId:
			if (GUILayout.Button("Return", GUILayout.MinHeight(60f)))
			{
				this.SwitchTo(CheatsScreen.Mode.Main);
			}
			GUILayout.Label("Next matchmaking player id:");
			// The text field returns the edited text on every pass, and it is stored straight back
			// into the field. This keeps typed input between passes.
			this.nextMatchmakingPlayerId = GUILayout.TextField(this.nextMatchmakingPlayerId, GUILayout.MinHeight(50f));
			if (GUILayout.Button("Set as next matchmaking player id", GUILayout.MinHeight(50f)))
			{
				this.nextMatchmakingPlayerId = this.nextMatchmakingPlayerId.Trim();
				if (this.nextMatchmakingPlayerId.Length > 0)
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("forceNextPvpMatchmakingPlayerId", this.nextMatchmakingPlayerId, string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					// After the cheat is sent, the cached find-opponent result is invalidated so
					// that the next opponent search does not reuse a result fetched before the
					// forced id was set.
					PvpFindOpponentSelectorPopup.InvalidateFindOpponentResultData();
				}
			}
			break;
		// Avatar tests advance one step per frame while a testing mode is active, and they are
		// driven from this GUI code.
		case CheatsScreen.Mode.AvatarTests:
		{
			if (GUILayout.Button("Return", GUILayout.MinHeight(60f)))
			{
				this.SwitchTo(CheatsScreen.Mode.Main);
			}
			// The error flag is read before the test update below can change testingErrors. Within
			// one frame the Layout and Repaint events therefore see the same set of controls, and
			// errors added during a Repaint appear from the next frame on.
			bool hasTestingErrors = !string.IsNullOrEmpty(this.testingErrors);
			switch (this.testingMode)
			{
			case CheatsScreen.TestingMode.None:
				if (GUILayout.Button("Start Testing All Avatars In Battle", GUILayout.MinHeight(60f)))
				{
					this.StartTestingAllAvatarsInBattle();
				}
				if (GUILayout.Button("Start Testing All Avatars Instantiation", GUILayout.MinHeight(60f)))
				{
					this.StartTestingAllAvatarsInstantiation();
				}
				break;
			case CheatsScreen.TestingMode.AllAvatarsInBattle:
				if (GUILayout.Button("Stop Testing", GUILayout.MinHeight(60f)))
				{
					this.StopTesting();
				}
				// Unity sends several events to OnGUI in each frame. Running the update only on
				// Repaint advances the test exactly once per frame instead of once per event.
				if (Event.current.type == EventType.Repaint)
				{
					this.UpdateTestAllAvatarsInBattle();
				}
				// Shows the current position, the total and the current avatar id, as kept by the
				// test methods.
				GUILayout.Label(string.Format("Testing avatar battle {0}/{1} : {2}", this.testingAvatarNumber, this.testingAvatarCount, this.testingAvatarId));
				break;
			case CheatsScreen.TestingMode.AllAvatarsInstantiation:
				if (GUILayout.Button("Stop Testing", GUILayout.MinHeight(60f)))
				{
					this.StopTesting();
				}
				if (Event.current.type == EventType.Repaint)
				{
					this.UpdateTestAllAvatarsInstantiation();
				}
				GUILayout.Label(string.Format("Testing avatar instantiation {0}/{1} : {2}", this.testingAvatarNumber, this.testingAvatarCount, this.testingAvatarId));
				break;
			}
			if (hasTestingErrors)
			{
				GUILayout.Label(this.testingErrors);
			}
			break;
		}
		case CheatsScreen.Mode.SwitchShard:
		{
			if (GUILayout.Button("Return", GUILayout.MinHeight(60f)))
			{
				this.SwitchTo(CheatsScreen.Mode.Main);
			}
			// When no query is outstanding, a new ListShards request starts. The reply clears the
			// flag, so the next pass starts another request, and the list keeps being fetched for
			// as long as this mode stays open.
			if (!this.shardListQueryInProgress)
			{
				this.shardListQueryInProgress = true;
				MonoBehaviorSingleton<AccountServer>.Instance.ListShards(delegate(bool res, SimpleShardData[] shards)
				{
					// The reply is applied only while the flag is still set. A failed query stores
					// an empty array, which replaces the waiting label with an empty list.
					if (this.shardListQueryInProgress)
					{
						this.shardListQueryInProgress = false;
						if (res)
						{
							this.shardsList = shards;
						}
						else
						{
							this.shardsList = new SimpleShardData[0];
						}
					}
				});
			}
			// switchingShardResult keeps the outcome of the last switch until another switch
			// finishes. The outcome is either the login status name or the text Error.
			if (this.switchingShardResult != null)
			{
				GUILayout.Label("Last switch shard result: " + this.switchingShardResult);
			}
			// Three states are possible: no list yet, a switch in progress, or the list of
			// buttons. During a switch the list is hidden, so no second switch can start before
			// the callback clears switchingShard.
			if (this.shardsList == null)
			{
				GUILayout.Label("Waiting shards list from server");
			}
			else if (this.switchingShard)
			{
				GUILayout.Label("Switching shard..");
			}
			else
			{
				// BeginScrollView returns the new offset, which is stored in scrollPosition. Every
				// list mode in this method shares that field.
				this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
				for (int i = 0; i < this.shardsList.Length; i++)
				{
					SimpleShardData simpleShardData = this.shardsList[i];
					GUILayout.BeginHorizontal();
					string shardLabel = string.Format("{0}\nName: {1} Description: {2}", simpleShardData.shardId, simpleShardData.name, simpleShardData.description);
					// The current shard is painted green and every other shard black. The
					// backgroundColor set here stays in effect for later controls until the next
					// assignment.
					if (simpleShardData.shardId == GameData.Instance.AccountLoginResponseData.shardId)
					{
						GUI.backgroundColor = Color.green;
					}
					else
					{
						GUI.backgroundColor = Color.black;
					}
					// The id check comes after the button call, so clicking the current shard's
					// button does nothing. A click on any other shard starts a switch and sets
					// switchingShard until the callback runs.
					if (GUILayout.Button(shardLabel, GUILayout.MinHeight(50f)) && simpleShardData.shardId != GameData.Instance.AccountLoginResponseData.shardId)
					{
						this.switchingShard = true;
						MonoBehaviorSingleton<GameServer>.Instance.SwitchShard(simpleShardData.shardId, delegate(bool res, LoginStatus loginStatus)
						{
							if (res)
							{
								this.switchingShardResult = loginStatus.ToString();
							}
							else
							{
								this.switchingShardResult = "Error";
							}
							this.switchingShard = false;
						});
					}
					GUILayout.Space(20f);
					GUILayout.EndHorizontal();
				}
				GUILayout.EndScrollView();
			}
			break;
		}
		// The debug toggles flip static fields, so each setting lasts while the process runs and
		// applies to every instance. Each label shows the current bool value.
		case CheatsScreen.Mode.DebugOptions:
			if (GUILayout.Button("Return", GUILayout.MinHeight(60f)))
			{
				this.SwitchTo(CheatsScreen.Mode.Main);
			}
			GUILayout.BeginArea(leftColumn);
			if (GUILayout.Button("Show performance: " + CheatsScreen.showPerformance, GUILayout.MinHeight((float)minHeight)))
			{
				CheatsScreen.showPerformance = !CheatsScreen.showPerformance;
			}
			if (GUILayout.Button("Ignore idle: " + CheatsScreen.ignoreIdle, GUILayout.MinHeight((float)minHeight)))
			{
				CheatsScreen.ignoreIdle = !CheatsScreen.ignoreIdle;
				// NeverSleep keeps the device screen on while ignoreIdle is true. Turning the
				// toggle off restores the system's own sleep setting.
				Screen.sleepTimeout = ((!CheatsScreen.ignoreIdle) ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep);
			}
			if (GUILayout.Button("Send Analytics: " + CheatsScreen.analyticsEnabledForDeveloper, GUILayout.MinHeight((float)minHeight)))
			{
				CheatsScreen.analyticsEnabledForDeveloper = !CheatsScreen.analyticsEnabledForDeveloper;
			}
			if (GUILayout.Button("Show Battle Debug Options: " + CheatsScreen.showBattleDebug, GUILayout.MinHeight((float)minHeight)))
			{
				CheatsScreen.showBattleDebug = !CheatsScreen.showBattleDebug;
			}
			if (GUILayout.Button("Show Version: " + CheatsScreen.showVersionText, GUILayout.MinHeight((float)minHeight)))
			{
				CheatsScreen.showVersionText = !CheatsScreen.showVersionText;
			}
			if (GUILayout.Button("Force Update CRON Now (Notifications, etc..)", GUILayout.MinHeight((float)minHeight)))
			{
				MonoBehaviorSingleton<CronManager>.Instance.ForceUpdateCrons();
			}
			if (GUILayout.Button("Show Errors: " + GameLogic.debugShowErrors, GUILayout.MinHeight((float)minHeight)))
			{
				GameLogic.debugShowErrors = !GameLogic.debugShowErrors;
			}
			// Toggles the cheats button on the TeamScreen singleton. That button's visibility is
			// separate from this panel's own hideGui state.
			if (GUILayout.Button("Show Cheats Button: " + GUI3DScreenSingleton<TeamScreen>.Instance.cheatsButtonVisible, GUILayout.MinHeight((float)minHeight)))
			{
				GUI3DScreenSingleton<TeamScreen>.Instance.cheatsButtonVisible = !GUI3DScreenSingleton<TeamScreen>.Instance.cheatsButtonVisible;
			}
			GUILayout.EndArea();
			// The right column is opened and closed again with no controls inside it.
			GUILayout.BeginArea(rightColumn);
			GUILayout.EndArea();
			break;
		case CheatsScreen.Mode.EditEditorAccount:
			GUILayout.Label("Edit Editor Account");
			if (GUILayout.Button("Return", GUILayout.MinHeight(60f)))
			{
				this.SwitchTo(CheatsScreen.Mode.Main);
			}
			GUILayout.Label("Editor Account Id:");
			// Each pass reads the current value into the text field and writes the field's content
			// back through the setter, so typed text takes effect as soon as it is typed. The
			// player name works the same way.
			PlatformLoginData.Instance.SetEditorAccountAliasId(GUILayout.TextField(PlatformLoginData.Instance.GetAccountAliasId()));
			GUILayout.Label("Editor Player Name:");
			PlatformLoginData.Instance.SetEditorPlayerName(GUILayout.TextField(PlatformLoginData.Instance.GetPlatformUserName()));
			if (GUILayout.Button("Restart Game"))
			{
				MonoBehaviorSingleton<GameServer>.Instance.SetError("Restart", GameServerErrorType.Restart);
			}
			break;
		// Localization tools: two toggles for debug display, followed by a language stepper.
		case CheatsScreen.Mode.MainLocalization:
			if (GUILayout.Button("Return", GUILayout.MinHeight(60f)))
			{
				this.SwitchTo(CheatsScreen.Mode.Main);
			}
			GUILayout.BeginArea(leftColumn);
			if (GUILayout.Button("Show Text Field Localization Ids: " + GUI3DLocalization.Instance.DebugFieldsVisible, GUILayout.MinHeight((float)minHeight)))
			{
				GUI3DLocalization.Instance.SetShowDebugFields(!GUI3DLocalization.Instance.DebugFieldsVisible);
			}
			if (GUILayout.Button("Show Localization Debug Controls: " + GUI3DLocalizationDebug.DebugShowControls, GUILayout.MinHeight((float)minHeight)))
			{
				MonoBehaviorSingleton<GUI3DLocalizationDebug>.Instance.SetDebugShowControls(!GUI3DLocalizationDebug.DebugShowControls);
			}
			GUILayout.BeginHorizontal();
			// languageIndex is the position of the current language in the Languages array. When
			// the language is not in the array, IndexOf returns -1, and the stepper starts from
			// index 0.
			int languageIndex = Array.IndexOf<string>(GUI3DLocalization.Instance.Languages, GUI3DLocalization.Instance.GetCurrentLanguage());
			if (languageIndex < 0)
			{
				languageIndex = 0;
			}
			// Both arrows wrap around. With three languages and the current one at index 0, the
			// left arrow selects index 2; at index 2, the right arrow selects index 0. The choice
			// is saved in GameSettings first and then applied to the localization instance.
			if (GUILayout.Button("<--", GUILayout.MinHeight(75f)))
			{
				languageIndex--;
				if (languageIndex < 0)
				{
					languageIndex = GUI3DLocalization.Instance.Languages.Length - 1;
				}
				GameSettings.Instance.language = GUI3DLocalization.Instance.Languages[languageIndex];
				GameSettings.Instance.SaveSettings();
				GUI3DLocalization.Instance.SetCurrentLanguage(GameSettings.Instance.language);
			}
			// The label is drawn with black text, and contentColor goes back to white right after,
			// so later controls keep white text.
			GUI.contentColor = Color.black;
			GUILayout.Label("Language: " + GUI3DLocalization.Instance.GetCurrentLanguage(), GUILayout.MinHeight(75f));
			GUI.contentColor = Color.white;
			if (GUILayout.Button("-->", GUILayout.MinHeight(75f)))
			{
				languageIndex++;
				if (languageIndex >= GUI3DLocalization.Instance.Languages.Length)
				{
					languageIndex = 0;
				}
				GameSettings.Instance.language = GUI3DLocalization.Instance.Languages[languageIndex];
				GameSettings.Instance.SaveSettings();
				GUI3DLocalization.Instance.SetCurrentLanguage(GameSettings.Instance.language);
			}
			GUILayout.EndHorizontal();
			GUILayout.EndArea();
			break;
		// The battle editor draws inside the whole panel rect. When its OnGUI returns false, the
		// screen goes back to the main menu.
		case CheatsScreen.Mode.BattleEditor:
			if (!this.battleEditor.OnGUI(rect))
			{
				this.SwitchTo(CheatsScreen.Mode.Main);
			}
			break;
		// Test match: a play button, then the player and enemy hero lists in two half-width areas
		// that start at y 200 inside the panel.
		case CheatsScreen.Mode.TestMatch:
			GUILayout.Label("Test Match");
			if (GUILayout.Button("Cancel", GUILayout.MinHeight(75f)))
			{
				this.SwitchTo(CheatsScreen.Mode.Main);
			}
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("Play Test Match", GUILayout.MinHeight(75f)))
			{
				this.PlayTestMatch();
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Space(20f);
			GUILayout.EndHorizontal();
			// Each half is rect.width / 2 - 20 wide. The enemy half starts at rect.width / 2 + 10,
			// so the left half ends 30 units before it.
			GUILayout.BeginArea(new Rect(0f, 200f, rect.width / 2f - 20f, rect.height - 120f));
			this.EditHeroes(this.testMatchPlayerHeroes, "Player");
			GUILayout.EndArea();
			GUILayout.BeginArea(new Rect(rect.width / 2f + 10f, 200f, rect.width / 2f - 20f, rect.height - 120f));
			this.EditHeroes(this.testMatchEnemyHeroes, "Enemy");
			GUILayout.EndArea();
			break;
		// Boosts. First comes a row for each boost active now, with buttons that move its
		// expiration time. Below that is a scrolling list of every boost in the master list, each
		// with an activate button.
		case CheatsScreen.Mode.EditBoosts:
			GUILayout.Label("Edit Boosts");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainPlayer);
			}
			if (GUILayout.Button("Clear all active boosts", GUILayout.MinHeight(75f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("boostDeactivateAll", string.Empty, string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			{
				// The server time is read once for this block, so IsActive and the
				// remaining-duration labels use the same instant for every row.
				int serverTimeNow = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
				for (int j = 0; j < GameData.Instance.PlayerData.ActiveBoosts.ActiveBoosts.Count; j++)
				{
					ActiveBoostData activeBoostData = GameData.Instance.PlayerData.ActiveBoosts.ActiveBoosts[j];
					// Expired boosts get no row, and neither do boosts whose BoostEntry is null.
					if (activeBoostData.IsActive(serverTimeNow))
					{
						BoostEntry boostEntry = activeBoostData.BoostEntry;
						if (boostEntry != null)
						{
							GUILayout.BeginHorizontal();
							if (GUILayout.Button("< 1 h", GUILayout.MinHeight(50f)))
							{
								// The third argument is a signed shift in seconds. Sending -3600
								// or -60 brings the expiry one hour or one minute closer, and 60
								// or 3600 moves it later.
								MonoBehaviorSingleton<GameServer>.Instance.Cheat("boostEditExpirationTime", activeBoostData.BoostId, (-3600).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
							}
							if (GUILayout.Button("< 1 m", GUILayout.MinHeight(50f)))
							{
								MonoBehaviorSingleton<GameServer>.Instance.Cheat("boostEditExpirationTime", activeBoostData.BoostId, (-60).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
							}
							GUILayout.Label(boostEntry.BoostType.ToString() + " Remaining duration : " + DateUtil.FormatTimeToHMS(activeBoostData.ExpirationTime - serverTimeNow));
							if (GUILayout.Button(" 1 m >", GUILayout.MinHeight(50f)))
							{
								MonoBehaviorSingleton<GameServer>.Instance.Cheat("boostEditExpirationTime", activeBoostData.BoostId, 60.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
							}
							if (GUILayout.Button("1 h >", GUILayout.MinHeight(50f)))
							{
								MonoBehaviorSingleton<GameServer>.Instance.Cheat("boostEditExpirationTime", activeBoostData.BoostId, 3600.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
							}
							GUILayout.EndHorizontal();
						}
					}
				}
			}
			this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
			for (int boostIndex = 0; boostIndex < MasterList<BoostMasterList, BoostEntry>.Instance.Entries.Count; boostIndex++)
			{
				GUILayout.BeginHorizontal();
				BoostEntry boost = MasterList<BoostMasterList, BoostEntry>.Instance.Entries[boostIndex];
				// activeCount counts how many active boosts carry this boost id; the lambda reads
				// the server time again for each element. A count above zero is added to the
				// button text on a second line, for example (2 active).
				int activeCount = GameData.Instance.PlayerData.ActiveBoosts.ActiveBoosts.FindAll((ActiveBoostData x) => x.IsActive(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) && x.BoostId == boost.Id).Count;
				GUILayout.Label(boost.Id, GUILayout.Height(50f), GUILayout.Width(400f));
				if (GUILayout.Button("ACTIVATE" + ((activeCount != 0) ? ("\n(" + activeCount + " active)") : string.Empty), GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("boostActivate", boost.Id, string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				GUILayout.Space(20f);
				GUILayout.EndHorizontal();
			}
			GUILayout.EndScrollView();
			break;
		// Currency page. Each row shows a value and sends add, remove or set commands with fixed
		// amounts. In labels such as 100.000 the dot separates thousands, and the amount actually
		// sent is a plain integer such as 100000.
		case CheatsScreen.Mode.EditXpLevelGoldGemsHonorPointsEnergy:
			GUILayout.Label("Edit Xp / Level / Gold / Gems / Honor Points / Energy");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainPlayer);
			}
			GUILayout.BeginHorizontal();
			GUILayout.BeginHorizontal();
			// This row can only add XP, in steps of 10 or 100. It has no remove button.
			GUILayout.Label("XP: " + GameData.Instance.PlayerData.XP + " / " + GameData.Instance.PlayerData.NextLevelXP, GUILayout.Height(50f));
			if (GUILayout.Button("+10", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("addPlayerXp", 10.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("+100", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("addPlayerXp", 100.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			// The level buttons send an absolute target level through playerSetLevel. The -10
			// button floors at 0 with Mathf.Max, and the +10 button caps at the master list's max
			// level; the -1 and +1 buttons send Level - 1 or Level + 1 without those bounds. At
			// level 4, -10 sends 0 and -1 sends 3.
			if (GUILayout.Button("-10", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("playerSetLevel", Mathf.Max(GameData.Instance.PlayerData.Level - 10, 0).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("-1", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("playerSetLevel", (GameData.Instance.PlayerData.Level - 1).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.Label("Level: " + GameData.Instance.PlayerData.Level, GUILayout.Height(50f));
			if (GUILayout.Button("+1", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("playerSetLevel", (GameData.Instance.PlayerData.Level + 1).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("+10", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("playerSetLevel", Mathf.Min(GameData.Instance.PlayerData.Level + 10, MasterList<PlayerLevelMasterList, PlayerLevelEntry>.Instance.GetMaxLevel()).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.EndHorizontal();
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			// Gold uses separate add and remove commands, each with a positive amount, instead of
			// one signed amount.
			if (GUILayout.Button("-100.000", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("removeGold", 100000.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("-1.000", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("removeGold", 1000.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.Label("Gold: " + GameData.Instance.PlayerData.Gold, GUILayout.Height(50f));
			if (GUILayout.Button("+1.000", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("addGold", 1000.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("+100.000", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("addGold", 100000.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("-10.000", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("removePvpCurrency", 10000.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("-100", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("removePvpCurrency", 100.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.Label("PVP Currency: " + GameData.Instance.PlayerData.PvpCurrency, GUILayout.Height(50f));
			if (GUILayout.Button("+100", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("addPvpCurrency", 100.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("+10.000", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("addPvpCurrency", 10000.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("-10.000", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("removeGems", 10000.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("-100", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("removeGems", 100.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.Label("Gems: " + GameData.Instance.PlayerData.Gems, GUILayout.Height(50f));
			if (GUILayout.Button("+100", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("addGems", 100.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("+10.000", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("addGems", 10000.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			// The decrement fires only while the current energy is above zero, so this row never
			// sends a negative value. The increment is not checked against the maximum shown in
			// the label.
			if (GUILayout.Button("<<", GUILayout.MinHeight(50f)) && GameData.Instance.PlayerData.GetSinglePlayerEnergy(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) > 0)
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setSinglePlayerEnergy", (GameData.Instance.PlayerData.GetSinglePlayerEnergy(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) - 1).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			// Energy is read for the current server time, so the label shows the value at the
			// moment of drawing.
			GUILayout.Label(string.Concat(new object[]
			{
				"Single Player Energy ",
				GameData.Instance.PlayerData.GetSinglePlayerEnergy(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()),
				" / ",
				GameData.Instance.PlayerData.GetMaxEnergy()
			}), GUILayout.Height(50f), GUILayout.Width(400f));
			if (GUILayout.Button(">>", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setSinglePlayerEnergy", (GameData.Instance.PlayerData.GetSinglePlayerEnergy(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) + 1).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("<<", GUILayout.MinHeight(50f)) && GameData.Instance.PlayerData.GetMultiplayerEnergy(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) > 0)
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setMultiplayerEnergy", (GameData.Instance.PlayerData.GetMultiplayerEnergy(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) - 1).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.Label(string.Concat(new object[]
			{
				"Multiplayer Energy ",
				GameData.Instance.PlayerData.GetMultiplayerEnergy(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()),
				" / ",
				GameData.Instance.PlayerData.GetMaxMultiplayerEnergy()
			}), GUILayout.Height(50f), GUILayout.Width(400f));
			if (GUILayout.Button(">>", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setMultiplayerEnergy", (GameData.Instance.PlayerData.GetMultiplayerEnergy(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) + 1).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			// This row, unlike the two above, has no zero check on the decrement. Its label
			// compares against the fixed GameConstants.GuildMaxEnergy.
			if (GUILayout.Button("<<", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildEnergy", (GameData.Instance.PlayerData.GetGuildEnergy(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) - 1).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.Label(string.Concat(new object[]
			{
				"Guild Energy ",
				GameData.Instance.PlayerData.GetGuildEnergy(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()),
				" / ",
				GameConstants.GuildMaxEnergy
			}), GUILayout.Height(50f), GUILayout.Width(400f));
			if (GUILayout.Button(">>", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildEnergy", (GameData.Instance.PlayerData.GetGuildEnergy(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) + 1).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			// Honor points use add and remove commands with positive amounts of 1, 10 or 100.
			if (GUILayout.Button("-100", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("removeHonorPoints", 100.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("-10", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("removeHonorPoints", 10.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("-1", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("removeHonorPoints", 1.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.Label("Honor Points: " + GameData.Instance.PlayerData.HonorPoints, GUILayout.Height(50f));
			if (GUILayout.Button("+1", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("addHonorPoints", 1.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("+10", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("addHonorPoints", 10.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("+100", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("addHonorPoints", 100.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			// Transmutation points are written as an absolute value, the current value plus or
			// minus 100 or 1. No floor is applied, so from 50 the -100 button sends -50.
			if (GUILayout.Button("-100", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setTransmutationPoints", (GameData.Instance.PlayerData.TransmutationPoints - 100).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("-1", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setTransmutationPoints", (GameData.Instance.PlayerData.TransmutationPoints - 1).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.Label("Transmutation Points: " + GameData.Instance.PlayerData.TransmutationPoints, GUILayout.Height(50f));
			if (GUILayout.Button("+1", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setTransmutationPoints", (GameData.Instance.PlayerData.TransmutationPoints + 1).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("+100", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setTransmutationPoints", (GameData.Instance.PlayerData.TransmutationPoints + 100).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.EndHorizontal();
			break;
		// The guild editor needs GuildData. Without it the page shows only a notice below the
		// Return button.
		case CheatsScreen.Mode.EditGuild:
			GUILayout.Label("Edit Guild");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainGuild);
			}
			if (GameData.Instance.PlayerData.GuildData == null)
			{
				GUILayout.Label("Player isn't in any guild!!");
			}
			else
			{
				GUILayout.BeginHorizontal();
				if (GUILayout.Button("-10.000", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("removeGuildCurrency", 10000.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				if (GUILayout.Button("-1.000", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("removeGuildCurrency", 1000.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				if (GUILayout.Button("-10", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("removeGuildCurrency", 10.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				GUILayout.Label("Guild Currency: " + GameData.Instance.PlayerData.GuildData.Currency, GUILayout.Height(50f));
				if (GUILayout.Button("+10", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("addGuildCurrency", 10.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				if (GUILayout.Button("+1.000", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("addGuildCurrency", 1000.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				if (GUILayout.Button("+10.000", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("addGuildCurrency", 10000.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				GUILayout.EndHorizontal();
				// The member list gets its own area starting at y 300 of the panel, below the
				// currency row. It scrolls with the shared scrollPosition.
				GUILayout.BeginArea(new Rect(0f, 300f, rect.width - 20f, rect.height - 320f));
				GUILayout.Label("Guild Players");
				this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
				for (int memberIndex = 0; memberIndex < GameData.Instance.PlayerData.GuildData.Members.Count; memberIndex++)
				{
					GuildMemberData guildMemberData = GameData.Instance.PlayerData.GuildData.Members[memberIndex];
					GUILayout.BeginHorizontal();
					GUILayout.Label(guildMemberData.Name + " HP: " + guildMemberData.PowerRating, GUILayout.Height(50f));
					// Every member except the player gets a REMOVE button that sends that member's
					// player id. The player's own row shows a button labelled as not removable,
					// and clicking it does nothing.
					if (guildMemberData.PlayerId != GameData.Instance.PlayerData.PlayerId)
					{
						if (GUILayout.Button("REMOVE", GUILayout.MinHeight(50f)))
						{
							MonoBehaviorSingleton<GameServer>.Instance.Cheat("removeGuildPlayer", guildMemberData.PlayerId, string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
						}
					}
					else
					{
						GUILayout.Button("PLAYER\n(can't remove)", GUILayout.MinHeight(50f));
					}
					GUILayout.EndHorizontal();
				}
				// Add Fake Player is offered only while the member count is below the guild's
				// maximum at the current time. It sends the guild id.
				if (GameData.Instance.PlayerData.GuildData.Members.Count < GameData.Instance.PlayerData.GuildData.GetMaxMembers(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()) && GUILayout.Button("Add Fake Player", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("addGuildFakePlayer", GameData.Instance.PlayerData.GuildData.Id, string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				GUILayout.EndScrollView();
				GUILayout.EndArea();
			}
			break;
		case CheatsScreen.Mode.EditGuildUpgrades:
		{
			GUILayout.Label("Edit Guild Upgrades");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainGuild);
			}
			if (GameData.Instance.PlayerData.GuildData == null)
			{
				GUILayout.Label("Player isn't in any guild!!");
			}
			else
			{
				GUILayout.BeginHorizontal();
				// The timer controls need an upgrade in progress: a non-empty last upgrade id, a
				// master list entry for that id and level, and a finish time above zero. Without
				// all three, the row says that no upgrade is in progress.
				if (!string.IsNullOrEmpty(GameData.Instance.PlayerData.GuildData.LastUpgradeId) && MasterList<GuildUpgradeMasterList, GuildUpgradeEntry>.Instance.GetEntryByUpgradeIdAndLevel(GameData.Instance.PlayerData.GuildData.LastUpgradeId, GameData.Instance.PlayerData.GuildData.LastUpgradeLevel) != null && GameData.Instance.PlayerData.GuildData.LastUpgradeFinishTime > 0)
				{
					if (GUILayout.Button("-6 hours", GUILayout.MinHeight(50f)))
					{
						// Each button sends an absolute finish time, equal to the current one
						// shifted by 21600, 3600, 1800 or 60 seconds. For example, with a finish
						// time of 100000, the -1 hour button sends 96400.
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildLastUpgradeFinishTime", (GameData.Instance.PlayerData.GuildData.LastUpgradeFinishTime - 21600).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					if (GUILayout.Button("-1 hour", GUILayout.MinHeight(50f)))
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildLastUpgradeFinishTime", (GameData.Instance.PlayerData.GuildData.LastUpgradeFinishTime - 3600).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					if (GUILayout.Button("-30 minutes", GUILayout.MinHeight(50f)))
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildLastUpgradeFinishTime", (GameData.Instance.PlayerData.GuildData.LastUpgradeFinishTime - 1800).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					if (GUILayout.Button("-1 minute", GUILayout.MinHeight(50f)))
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildLastUpgradeFinishTime", (GameData.Instance.PlayerData.GuildData.LastUpgradeFinishTime - 60).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					GuildUpgradeEntry upgradeEntry = MasterList<GuildUpgradeMasterList, GuildUpgradeEntry>.Instance.GetEntryByUpgradeIdAndLevel(GameData.Instance.PlayerData.GuildData.LastUpgradeId, GameData.Instance.PlayerData.GuildData.LastUpgradeLevel);
					// The label shows the entry's UpgradeLevel plus one, and the time left as the
					// finish time minus now.
					GUILayout.Label(string.Concat(new string[]
					{
						"Upgrading ",
						upgradeEntry.Name,
						" #",
						(upgradeEntry.UpgradeLevel + 1).ToString(),
						"\nRemaining Time: ",
						DateUtil.FormatTimeToSmallDHMS(GameData.Instance.PlayerData.GuildData.LastUpgradeFinishTime - MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow())
					}), GUILayout.Height(50f));
					if (GUILayout.Button("+1 minute", GUILayout.MinHeight(50f)))
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildLastUpgradeFinishTime", (GameData.Instance.PlayerData.GuildData.LastUpgradeFinishTime + 60).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					if (GUILayout.Button("+30 minutes", GUILayout.MinHeight(50f)))
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildLastUpgradeFinishTime", (GameData.Instance.PlayerData.GuildData.LastUpgradeFinishTime + 1800).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					if (GUILayout.Button("+1 hour", GUILayout.MinHeight(50f)))
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildLastUpgradeFinishTime", (GameData.Instance.PlayerData.GuildData.LastUpgradeFinishTime + 3600).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					if (GUILayout.Button("+6 hours", GUILayout.MinHeight(50f)))
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildLastUpgradeFinishTime", (GameData.Instance.PlayerData.GuildData.LastUpgradeFinishTime + 21600).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
				}
				else
				{
					GUILayout.Label("No upgrade in progress");
				}
				GUILayout.EndHorizontal();
				this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
				// One row is drawn per upgrade id in the master list. levelCount is the number of
				// level entries for that id, and boughtUpgradeLevel is the guild's current level
				// for it.
				foreach (KeyValuePair<string, List<GuildUpgradeEntry>> upgradePair in MasterList<GuildUpgradeMasterList, GuildUpgradeEntry>.Instance.EntriesByUpgradeId)
				{
					string upgradeId = upgradePair.Key;
					int boughtUpgradeLevel = GameData.Instance.PlayerData.GuildData.GetBoughtUpgradeLevel(upgradeId);
					int levelCount = upgradePair.Value.Count;
					GUILayout.BeginHorizontal();
					GUILayout.Label("Upgrade " + upgradePair.Key);
					// The decrement is allowed while the bought level is 0 or more, so from 0 it
					// sends -1. The increment stops one below levelCount, so with 5 levels the
					// highest level sent is 4.
					if (GUILayout.Button("<<", GUILayout.MinHeight(50f)) && boughtUpgradeLevel >= 0)
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildUpgradeBoughtLevel", upgradeId, (boughtUpgradeLevel - 1).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					GUILayout.Label("Level:" + boughtUpgradeLevel, GUILayout.Height(50f), GUILayout.Width(50f));
					if (GUILayout.Button(">>", GUILayout.MinHeight(50f)) && boughtUpgradeLevel + 1 < levelCount)
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildUpgradeBoughtLevel", upgradeId, (boughtUpgradeLevel + 1).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					GUILayout.Space(20f);
					GUILayout.EndHorizontal();
				}
				GUILayout.EndScrollView();
			}
			break;
		}
		case CheatsScreen.Mode.EditGuildWar:
			GUILayout.Label(string.Concat(new string[]
			{
				"Edit Guild War (",
				(GameData.Instance.PlayerData.GuildData != null && GameData.Instance.PlayerData.GuildData.ActiveWarData != null) ? GameData.Instance.PlayerData.GuildData.ActiveWarData.Id : "NO ACTIVE WAR",
				")"
			}));
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainGuild);
			}
			// In this else-if chain, clicking Delete War skips the editing controls for that pass.
			// On every other pass the Delete War button is drawn but not clicked, and the final
			// else draws the state and time controls below it.
			if (GameData.Instance.PlayerData.GuildData == null)
			{
				GUILayout.Label("Player isn't in any guild!!");
			}
			else if (GameData.Instance.PlayerData.GuildData.ActiveWarData == null)
			{
				GUILayout.Label("Player isn't in any guild war!!");
			}
			else if (GUILayout.Button("Delete War", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("deleteGuildWar", string.Empty, string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			else
			{
				GUILayout.BeginHorizontal();
				GUILayout.Label("State:");
				// The button for the current war state is green and the others black. The state
				// buttons send 0, 1 or 2 for Preparation, War and End, together with the unchanged
				// state end time.
				GUI.backgroundColor = ((GameData.Instance.PlayerData.GuildData.ActiveWarData.State != GuildWarState.Preparation) ? Color.black : Color.green);
				if (GUILayout.Button("Preparation", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildWarStateAndTime", 0.ToString(), GameData.Instance.PlayerData.GuildData.ActiveWarData.StateEndTime.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				GUI.backgroundColor = ((GameData.Instance.PlayerData.GuildData.ActiveWarData.State != GuildWarState.War) ? Color.black : Color.green);
				if (GUILayout.Button("War", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildWarStateAndTime", 1.ToString(), GameData.Instance.PlayerData.GuildData.ActiveWarData.StateEndTime.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				GUI.backgroundColor = ((GameData.Instance.PlayerData.GuildData.ActiveWarData.State != GuildWarState.End) ? Color.black : Color.green);
				if (GUILayout.Button("End", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildWarStateAndTime", 2.ToString(), GameData.Instance.PlayerData.GuildData.ActiveWarData.StateEndTime.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				GUILayout.EndHorizontal();
				// The colour goes back to black so that the time buttons below are not painted
				// green.
				GUI.backgroundColor = Color.black;
				GUILayout.BeginHorizontal();
				// The time buttons keep the current state, cast to its int value, and send the
				// state end time shifted by 6 h, 1 h, 30 min or 1 min in seconds.
				if (GUILayout.Button("-6 hours", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildWarStateAndTime", ((int)GameData.Instance.PlayerData.GuildData.ActiveWarData.State).ToString(), (GameData.Instance.PlayerData.GuildData.ActiveWarData.StateEndTime - 21600).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				if (GUILayout.Button("-1 hour", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildWarStateAndTime", ((int)GameData.Instance.PlayerData.GuildData.ActiveWarData.State).ToString(), (GameData.Instance.PlayerData.GuildData.ActiveWarData.StateEndTime - 3600).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				if (GUILayout.Button("-30 minutes", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildWarStateAndTime", ((int)GameData.Instance.PlayerData.GuildData.ActiveWarData.State).ToString(), (GameData.Instance.PlayerData.GuildData.ActiveWarData.StateEndTime - 1800).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				if (GUILayout.Button("-1 minute", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildWarStateAndTime", ((int)GameData.Instance.PlayerData.GuildData.ActiveWarData.State).ToString(), (GameData.Instance.PlayerData.GuildData.ActiveWarData.StateEndTime - 60).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				GUILayout.Label("Remaining State Time: " + DateUtil.FormatTimeToSmallDHMS(GameData.Instance.PlayerData.GuildData.ActiveWarData.StateEndTime - MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow()), GUILayout.Height(50f));
				if (GUILayout.Button("+1 minute", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildWarStateAndTime", ((int)GameData.Instance.PlayerData.GuildData.ActiveWarData.State).ToString(), (GameData.Instance.PlayerData.GuildData.ActiveWarData.StateEndTime + 60).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				if (GUILayout.Button("+30 minutes", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildWarStateAndTime", ((int)GameData.Instance.PlayerData.GuildData.ActiveWarData.State).ToString(), (GameData.Instance.PlayerData.GuildData.ActiveWarData.StateEndTime + 1800).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				if (GUILayout.Button("+1 hour", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildWarStateAndTime", ((int)GameData.Instance.PlayerData.GuildData.ActiveWarData.State).ToString(), (GameData.Instance.PlayerData.GuildData.ActiveWarData.StateEndTime + 3600).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				if (GUILayout.Button("+6 hours", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setGuildWarStateAndTime", ((int)GameData.Instance.PlayerData.GuildData.ActiveWarData.State).ToString(), (GameData.Instance.PlayerData.GuildData.ActiveWarData.StateEndTime + 21600).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				GUILayout.EndHorizontal();
				// The two member lists sit side by side starting at y 300. The player's own guild
				// uses the shared scrollPosition and the opponent uses
				// opponentMembersScrollPosition, so each list scrolls on its own.
				// EditGuildWarMembers returns the updated offset, which is stored back into the
				// matching field.
				GUILayout.BeginArea(new Rect(0f, 300f, rect.width / 2f - 20f, rect.height - 280f));
				this.scrollPosition = this.EditGuildWarMembers(GameData.Instance.PlayerData.GuildData.ActiveWarData.CurrentGuildMembers, GameData.Instance.PlayerData.GuildData.ActiveWarData.CurrentGuildId, this.scrollPosition);
				GUILayout.EndArea();
				GUILayout.BeginArea(new Rect(rect.width / 2f + 10f, 300f, rect.width / 2f - 20f, rect.height - 280f));
				this.opponentMembersScrollPosition = this.EditGuildWarMembers(GameData.Instance.PlayerData.GuildData.ActiveWarData.OpponentGuildMembers, GameData.Instance.PlayerData.GuildData.ActiveWarData.OpponentGuildId, this.opponentMembersScrollPosition);
				GUILayout.EndArea();
			}
			break;
		case CheatsScreen.Mode.EditJoinGuildCooldownTime:
			GUILayout.Label("Edit Join Guild Cooldown Time");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainGuild);
			}
			GUILayout.BeginHorizontal();
			// These buttons shift LastJoinGuildTime by a fixed number of seconds and send the
			// result as an absolute time. The middle label shows the remaining cooldown at the
			// current server time, so the effect can be seen.
			if (GUILayout.Button("-6 hours", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setLastJoinGuildTime", (GameData.Instance.PlayerData.LastJoinGuildTime - 21600).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("-1 hour", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setLastJoinGuildTime", (GameData.Instance.PlayerData.LastJoinGuildTime - 3600).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("-30 minutes", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setLastJoinGuildTime", (GameData.Instance.PlayerData.LastJoinGuildTime - 1800).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("-1 minute", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setLastJoinGuildTime", (GameData.Instance.PlayerData.LastJoinGuildTime - 60).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.Label("Join Guild Remaining Cooldown Time: " + DateUtil.FormatTimeToSmallDHMS(GameData.Instance.PlayerData.GetJoinGuildRemainingCooldownTime(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow())), GUILayout.Height(50f));
			if (GUILayout.Button("+1 minute", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setLastJoinGuildTime", (GameData.Instance.PlayerData.LastJoinGuildTime + 60).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("+30 minutes", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setLastJoinGuildTime", (GameData.Instance.PlayerData.LastJoinGuildTime + 1800).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("+1 hour", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setLastJoinGuildTime", (GameData.Instance.PlayerData.LastJoinGuildTime + 3600).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("+6 hours", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setLastJoinGuildTime", (GameData.Instance.PlayerData.LastJoinGuildTime + 21600).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.EndHorizontal();
			break;
		case CheatsScreen.Mode.EditStats:
			GUILayout.Label("Edit Stats");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainPlayer);
			}
			// All stat rows share one scroll view. Rows that hold two or three stats are grouped
			// horizontally with 20-unit gaps between them.
			this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
			GUILayout.BeginHorizontal();
			// Each EditStat call receives a display label, a stat key passed as it stands, the
			// current value from PlayerData.Stats, and two numbers. Match and item counts pass 1
			// and 10, and the gold totals pass 100 and 10000.
			this.EditStat("Single player matches played", "sp", GameData.Instance.PlayerData.Stats.sp, 1, 10);
			GUILayout.Space(20f);
			this.EditStat("Single player matches won", "ws", GameData.Instance.PlayerData.Stats.ws, 1, 10);
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			this.EditStat("Single player matches played in normal", "sno", GameData.Instance.PlayerData.Stats.sno, 1, 10);
			GUILayout.Space(20f);
			this.EditStat("Single player matches played in hard", "sh", GameData.Instance.PlayerData.Stats.sh, 1, 10);
			GUILayout.Space(20f);
			this.EditStat("Single player matches played in nightmare", "sni", GameData.Instance.PlayerData.Stats.sni, 1, 10);
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			this.EditStat("Multiplayer matches played", "mp", GameData.Instance.PlayerData.Stats.mp, 1, 10);
			GUILayout.Space(20f);
			this.EditStat("Multiplayer matches won", "wm", GameData.Instance.PlayerData.Stats.wm, 1, 10);
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			this.EditStat("Quest matches played", "qm", GameData.Instance.PlayerData.Stats.qm, 1, 10);
			GUILayout.Space(20f);
			this.EditStat("Quest matches won", "wq", GameData.Instance.PlayerData.Stats.wq, 1, 10);
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			this.EditStat("Dungeon matches played", "dm", GameData.Instance.PlayerData.Stats.dm, 1, 10);
			GUILayout.Space(20f);
			this.EditStat("Dungeon matches won", "wd", GameData.Instance.PlayerData.Stats.wd, 1, 10);
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			this.EditStat("Total gold collected from mines", "gm", GameData.Instance.PlayerData.Stats.gm, 100, 10000);
			GUILayout.Space(20f);
			this.EditStat("Total gold won from battles", "gb", GameData.Instance.PlayerData.Stats.gb, 100, 10000);
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			this.EditStat("Total heroes sacrificed", "hs", GameData.Instance.PlayerData.Stats.hs, 1, 10);
			GUILayout.Space(20f);
			this.EditStat("Total heroes summoned", "hh", GameData.Instance.PlayerData.Stats.hh, 1, 10);
			GUILayout.EndHorizontal();
			this.EditStat("Total heroes powerups", "hp", GameData.Instance.PlayerData.Stats.hp, 1, 10);
			this.EditStat("Total used potions", "up", GameData.Instance.PlayerData.Stats.up, 1, 10);
			GUILayout.BeginHorizontal();
			this.EditStat("Total gold spent", "gs", GameData.Instance.PlayerData.Stats.gs, 100, 10000);
			GUILayout.Space(20f);
			this.EditStat("Total gems consumed", "cg", GameData.Instance.PlayerData.Stats.cg, 1, 10);
			GUILayout.EndHorizontal();
			this.EditStat("Total runes received", "rr", GameData.Instance.PlayerData.Stats.rr, 1, 10);
			GUILayout.BeginHorizontal();
			this.EditStat("Used SP energy", "es", GameData.Instance.PlayerData.Stats.es, 1, 10);
			GUILayout.Space(20f);
			this.EditStat("Used MP energy", "em", GameData.Instance.PlayerData.Stats.em, 1, 10);
			GUILayout.EndHorizontal();
			GUILayout.EndScrollView();
			break;
		// Each button sets every mine to one fill percentage with a single setMinesFull command.
		case CheatsScreen.Mode.EditMines:
		{
			GUILayout.Label("Edit Mines");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainPlayer);
			}
			if (GUILayout.Button("All Mines to 0%", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setMinesFull", 0.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("All Mines to 20%", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setMinesFull", 20.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("All Mines to 40%", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setMinesFull", 40.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("All Mines to 60%", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setMinesFull", 60.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("All Mines to 80%", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setMinesFull", 80.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("All Mines to 98%", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setMinesFull", 98.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GUILayout.Button("All Mines to 100%", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setMinesFull", 100.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			break;
		}
		case CheatsScreen.Mode.EditResources:
		{
			GUILayout.Label("Edit Resources");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainPlayer);
			}
			GUILayout.BeginHorizontal();
			// The bulk buttons walk every resource in the master list and send only the difference
			// needed to reach the target. Resources already at the target are skipped.
			if (GUILayout.Button("All to 0", GUILayout.MinHeight(50f)))
			{
				foreach (ResourceEntry resourceEntry in MasterList<ResourceMasterList, ResourceEntry>.Instance.Entries)
				{
					// All to 0 removes exactly the current amount of each resource whose amount is
					// above zero.
					int resourcesAmount = GameData.Instance.PlayerData.Inventory.GetResourcesAmount(resourceEntry.Id);
					if (resourcesAmount > 0)
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("removeResources", resourceEntry.Id, resourcesAmount.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
				}
			}
			// Target 1: an amount of 0 gets addResources 1, an amount of 5 gets removeResources 4,
			// and an amount of 1 sends nothing.
			if (GUILayout.Button("All to 1", GUILayout.MinHeight(50f)))
			{
				foreach (ResourceEntry resourceEntry in MasterList<ResourceMasterList, ResourceEntry>.Instance.Entries)
				{
					int resourcesAmount = GameData.Instance.PlayerData.Inventory.GetResourcesAmount(resourceEntry.Id);
					if (resourcesAmount < 1)
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("addResources", resourceEntry.Id, 1.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					else if (resourcesAmount > 1)
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("removeResources", resourceEntry.Id, (resourcesAmount - 1).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
				}
			}
			// Target 100000: an amount of 30000 gets 70000 added, and an amount of 250000 gets
			// 150000 removed.
			if (GUILayout.Button("All to 100.000", GUILayout.MinHeight(50f)))
			{
				foreach (ResourceEntry resourceEntry in MasterList<ResourceMasterList, ResourceEntry>.Instance.Entries)
				{
					int resourcesAmount = GameData.Instance.PlayerData.Inventory.GetResourcesAmount(resourceEntry.Id);
					if (resourcesAmount < 100000)
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("addResources", resourceEntry.Id, (100000 - resourcesAmount).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					else if (resourcesAmount > 100000)
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("removeResources", resourceEntry.Id, (resourcesAmount - 100000).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
				}
			}
			GUILayout.EndHorizontal();
			// Each resource row steps by 1 or 1000 in either direction and shows the current
			// inventory amount.
			this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
			for (int resourceIndex = 0; resourceIndex < MasterList<ResourceMasterList, ResourceEntry>.Instance.Entries.Count; resourceIndex++)
			{
				GUILayout.BeginHorizontal();
				ResourceEntry entry = MasterList<ResourceMasterList, ResourceEntry>.Instance.Entries[resourceIndex];
				if (GUILayout.Button("-1.000", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("removeResources", entry.Id, 1000.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				if (GUILayout.Button("-1", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("removeResources", entry.Id, 1.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				GUILayout.Label(entry.Id + " : " + GameData.Instance.PlayerData.Inventory.GetResourcesAmount(entry.Id), GUILayout.Height(50f));
				if (GUILayout.Button("+1", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("addResources", entry.Id, 1.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				if (GUILayout.Button("+1.000", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("addResources", entry.Id, 1000.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				GUILayout.Space(20f);
				GUILayout.EndHorizontal();
			}
			GUILayout.EndScrollView();
			break;
		}
		case CheatsScreen.Mode.EditSquad:
			GUILayout.Label("Edit Squad");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainPlayer);
			}
			this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
			{
				SquadData squadData = GameData.Instance.PlayerData.SquadData;
				GUILayout.BeginHorizontal();
				// The capacity level changes only when the master list has an entry for the new
				// level, so these buttons cannot move it outside the defined levels.
				if (GUILayout.Button("<<", GUILayout.MinHeight(50f)))
				{
					int lowerLevel = squadData.CapacityLevel - 1;
					if (MasterList<SquadCapacityLevelMasterList, SquadCapacityLevelEntry>.Instance.GetEntryByLevel(lowerLevel) != null)
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("setSquadCapacityLevel", lowerLevel.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
				}
				GUILayout.Label(string.Concat(new object[]
				{
					"Squad capacity level : ",
					squadData.CapacityLevel,
					" - Capacity: ",
					squadData.Heroes.Count,
					"/",
					squadData.BarracksCapacity
				}));
				if (GUILayout.Button(">>", GUILayout.MinHeight(50f)))
				{
					int higherLevel = squadData.CapacityLevel + 1;
					if (MasterList<SquadCapacityLevelMasterList, SquadCapacityLevelEntry>.Instance.GetEntryByLevel(higherLevel) != null)
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("setSquadCapacityLevel", higherLevel.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
				}
				GUILayout.EndHorizontal();
				// Heroes are read from GameData on every pass, so changes from earlier clicks show
				// up on a later pass.
				for (int heroIndex = 0; heroIndex < GameData.Instance.PlayerData.SquadData.Heroes.Count; heroIndex++)
				{
					// Even rows are drawn with the TextField style and a 0.75-alpha background,
					// which stripes the list. Odd rows use no style.
					GUI.backgroundColor = ((heroIndex % 2 != 0) ? Color.white : new Color(1f, 1f, 1f, 0.75f));
					GUILayout.BeginHorizontal((heroIndex % 2 != 0) ? string.Empty : "TextField");
					HeroData heroData = GameData.Instance.PlayerData.SquadData.Heroes[heroIndex];
					AvatarEntry parameters = heroData.Parameters;
					if (GUILayout.Button("<<", GUILayout.MinHeight(50f)))
					{
						// The outer arrows jump to another base type. heroTypes lists the base
						// avatar ids, heroIdsByType maps each one to its avatar ids, and the hero
						// becomes the first avatar of the previous or next type, wrapping around.
						// With types A, B and C and a hero of type A, the left arrow picks the
						// first avatar of C.
						int prevTypeIndex = this.heroTypes.IndexOf(parameters.BaseAvatarId);
						prevTypeIndex--;
						if (prevTypeIndex < 0)
						{
							prevTypeIndex = this.heroTypes.Count - 1;
						}
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetAvatarId", heroData.Id.ToString(), this.heroIdsByType[this.heroTypes[prevTypeIndex]][0], string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					if (GUILayout.Button("<", GUILayout.MinHeight(50f)))
					{
						// The inner arrows move within the hero's own base type list and wrap at
						// both ends. With three ids and the hero at index 0, the left arrow picks
						// index 2.
						int prevAvatarIndex = this.heroIdsByType[parameters.BaseAvatarId].IndexOf(parameters.Id);
						prevAvatarIndex--;
						if (prevAvatarIndex < 0)
						{
							prevAvatarIndex = this.heroIdsByType[parameters.BaseAvatarId].Count - 1;
						}
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetAvatarId", heroData.Id.ToString(), this.heroIdsByType[parameters.BaseAvatarId][prevAvatarIndex], string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					// The XP label uses the level parameters for the hero's quality and level.
					// When no such entry exists, it shows INVALID LEVEL in place of the next-level
					// XP.
					if (MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetEntryByQualityAndLevel(heroData.Quality, heroData.Level) != null)
					{
						GUILayout.Label(string.Concat(new object[]
						{
							heroData.AvatarId,
							"\n XP: ",
							heroData.Xp,
							"/",
							MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetEntryByQualityAndLevel(heroData.Quality, heroData.Level).NextLevelXp
						}), GUILayout.Height(50f), GUILayout.Width(100f));
					}
					else
					{
						GUILayout.Label(heroData.AvatarId + "\n XP: " + heroData.Xp + "/ INVALID LEVEL", GUILayout.Height(50f), GUILayout.Width(100f));
					}
					if (GUILayout.Button(">", GUILayout.MinHeight(50f)))
					{
						int nextAvatarIndex = this.heroIdsByType[parameters.BaseAvatarId].IndexOf(parameters.Id);
						nextAvatarIndex++;
						if (nextAvatarIndex >= this.heroIdsByType[parameters.BaseAvatarId].Count)
						{
							nextAvatarIndex = 0;
						}
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetAvatarId", heroData.Id.ToString(), this.heroIdsByType[parameters.BaseAvatarId][nextAvatarIndex], string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					if (GUILayout.Button(">>", GUILayout.MinHeight(50f)))
					{
						int nextTypeIndex = this.heroTypes.IndexOf(parameters.BaseAvatarId);
						nextTypeIndex++;
						if (nextTypeIndex >= this.heroTypes.Count)
						{
							nextTypeIndex = 0;
						}
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetAvatarId", heroData.Id.ToString(), this.heroIdsByType[this.heroTypes[nextTypeIndex]][0], string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					GUILayout.Space(10f);
					// Every level change here is followed by a heroSetXp 0 command, so XP starts
					// at zero at the new level.
					if (GUILayout.Button("min", GUILayout.MinHeight(50f)))
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetLevel", heroData.Id.ToString(), 0.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetXp", heroData.Id.ToString(), 0.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					// Stored levels start at 0 and the label adds one, so a stored 0 shows as
					// Level 1. The down arrow needs a level above 0. The up arrow allows Level + 1
					// up to GetMaxLevel for the hero's quality, which is also the value the max
					// button sends.
					if (GUILayout.Button("<<", GUILayout.MinHeight(50f)) && heroData.Level > 0)
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetLevel", heroData.Id.ToString(), (heroData.Level - 1).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetXp", heroData.Id.ToString(), 0.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					GUILayout.Label("Level\n" + (heroData.Level + 1), GUILayout.Height(50f), GUILayout.Width(50f));
					if (GUILayout.Button(">>", GUILayout.MinHeight(50f)) && heroData.Level + 1 <= MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(heroData.Quality))
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetLevel", heroData.Id.ToString(), (heroData.Level + 1).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetXp", heroData.Id.ToString(), 0.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					if (GUILayout.Button("max", GUILayout.MinHeight(50f)))
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetLevel", heroData.Id.ToString(), MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(heroData.Quality).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetXp", heroData.Id.ToString(), 0.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					GUILayout.Space(10f);
					if (GUILayout.Button("<<", GUILayout.MinHeight(50f)) && heroData.Quality > HeroQuality.Quality1)
					{
						// The check after lowering quality compares against heroData.Quality, which the
						// cheat command has already lowered in the local data when it was made.
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetQuality", heroData.Id.ToString(), ((int)(heroData.Quality - 1)).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
						// If the hero's level is above the cap for the new quality, both level and
						// XP are reset to 0; the level is not clamped to the cap.
						if (heroData.Level > MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(heroData.Quality))
						{
							MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetLevel", heroData.Id.ToString(), 0.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
							MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetXp", heroData.Id.ToString(), 0.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
						}
					}
					GUILayout.Label("Quality\n" + heroData.Quality, GUILayout.Height(50f), GUILayout.Width(50f));
					// Raising quality requires HasNextQuality. The level is left unchanged.
					if (GUILayout.Button(">>", GUILayout.MinHeight(50f)) && heroData.HasNextQuality)
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetQuality", heroData.Id.ToString(), ((int)(heroData.Quality + 1)).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					GUILayout.Space(10f);
					if (GUILayout.Button("0\nXP", GUILayout.MinHeight(50f)))
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetXp", heroData.Id.ToString(), 0.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					// Half XP sends NextLevelXp / 2, and Max XP sends NextLevelXp - 1, one point
					// short of the next level. With NextLevelXp 1000 these are 500 and 999.
					if (GUILayout.Button("Half\nXP", GUILayout.MinHeight(50f)))
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetXp", heroData.Id.ToString(), (MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetEntryByQualityAndLevel(heroData.Quality, heroData.Level).NextLevelXp / 2).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					if (GUILayout.Button("Max\nXP", GUILayout.MinHeight(50f)))
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetXp", heroData.Id.ToString(), (MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetEntryByQualityAndLevel(heroData.Quality, heroData.Level).NextLevelXp - 1).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					GUILayout.Space(10f);
					// Remove is refused while only one hero remains, so these buttons never leave
					// the squad empty.
					if (GUILayout.Button("Remove", GUILayout.MinHeight(50f)) && GameData.Instance.PlayerData.SquadData.Heroes.Count > 1)
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroRemove", heroData.Id.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					// Shiny is toggled on the local HeroData through SetShiny, not through a
					// server cheat.
					if (GUILayout.Button("Shiny?\n" + heroData.Shiny, GUILayout.MinHeight(50f)))
					{
						heroData.SetShiny(!heroData.Shiny);
					}
					// A hero without an AwakenId gets a red Awake button that does nothing when
					// clicked. GUI.color goes back to white right after it.
					if (!string.IsNullOrEmpty(heroData.Parameters.AwakenId))
					{
						if (GUILayout.Button("Awake", GUILayout.MinHeight(50f)))
						{
							MonoBehaviorSingleton<GameServer>.Instance.Cheat("awakeHero", heroData.Id.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
						}
					}
					else
					{
						GUI.color = Color.red;
						GUILayout.Button("Awake", GUILayout.MinHeight(50f));
						GUI.color = Color.white;
					}
					// Runes and Skills store this hero in selectedHero before switching, because
					// those two modes read it for their headers and lists.
					if (GUILayout.Button("Runes", GUILayout.MinHeight(50f)))
					{
						this.selectedHero = heroData;
						this.SwitchTo(CheatsScreen.Mode.EquipRunes);
					}
					if (GUILayout.Button("Skills", GUILayout.MinHeight(50f)))
					{
						this.selectedHero = heroData;
						this.SwitchTo(CheatsScreen.Mode.EditSkills);
					}
					GUILayout.Space(20f);
					GUILayout.EndHorizontal();
				}
				GUI.color = Color.white;
				// Add Hero is shown only while CanAddHero allows it. It copies the avatar id of
				// the last hero in the squad, or uses the first avatar of the first type when the
				// squad is empty.
				if (GameData.Instance.PlayerData.SquadData.CanAddHero() && GUILayout.Button("Add Hero", GUILayout.MinHeight(50f)))
				{
					if (GameData.Instance.PlayerData.SquadData.Heroes.Count > 0)
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroAdd", GameData.Instance.PlayerData.SquadData.Heroes[GameData.Instance.PlayerData.SquadData.Heroes.Count - 1].AvatarId, 0.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					else
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroAdd", this.heroIdsByType[this.heroTypes[0]][0], 0.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
				}
				if (GUILayout.Button("Add until max", GUILayout.MinHeight(50f)))
				{
					// This loop ends only when CanAddHero returns false, so it relies on each
					// heroAdd call updating, within this same click, the squad data that
					// CanAddHero reads.
					while (GameData.Instance.PlayerData.SquadData.CanAddHero())
					{
						if (GameData.Instance.PlayerData.SquadData.Heroes.Count > 0)
						{
							MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroAdd", GameData.Instance.PlayerData.SquadData.Heroes[GameData.Instance.PlayerData.SquadData.Heroes.Count - 1].AvatarId, 0.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
						}
						else
						{
							MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroAdd", this.heroIdsByType[this.heroTypes[0]][0], 0.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
						}
					}
				}
				if (GUILayout.Button("Set heroes at max level", GUILayout.MinHeight(50f)))
				{
					// Sets every hero to the max level for its own quality and resets its XP to 0.
					foreach (HeroData squadHero in GameData.Instance.PlayerData.SquadData.Heroes)
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetLevel", squadHero.Id.ToString(), MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(squadHero.Quality).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetXp", squadHero.Id.ToString(), 0.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
				}
				GUILayout.EndScrollView();
			}
			break;
		case CheatsScreen.Mode.EditTrainingSquad:
			GUILayout.Label("Edit Training Squad");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainPlayer);
			}
			this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
			for (int trainingIndex = 0; trainingIndex < GameData.Instance.PlayerData.SquadData.TrainingHeroes.Count; trainingIndex++)
			{
				GUILayout.BeginHorizontal();
				TrainingHeroData trainingHeroData = GameData.Instance.PlayerData.SquadData.TrainingHeroes[trainingIndex];
				// Each training entry is resolved to its hero through the training slot. The label
				// uses that hero's level parameters for the XP target.
				HeroData trainingHeroBySlot = GameData.Instance.PlayerData.SquadData.GetTrainingHeroBySlot(trainingHeroData.TrainingSlot);
				GUILayout.Label(string.Concat(new object[]
				{
					"Class: ",
					trainingHeroBySlot.AvatarId,
					"\n XP: ",
					trainingHeroBySlot.Xp,
					"/",
					MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetEntryByQualityAndLevel(trainingHeroBySlot.Quality, trainingHeroBySlot.Level).NextLevelXp
				}), GUILayout.Height(50f), GUILayout.Width(100f));
				GUILayout.Space(10f);
				GUILayout.Label("Level\n" + (trainingHeroBySlot.Level + 1), GUILayout.Height(50f), GUILayout.Width(100f));
				GUILayout.Space(10f);
				GUILayout.Label("Slot\n" + trainingHeroData.TrainingSlot, GUILayout.Height(50f), GUILayout.Width(100f));
				GUILayout.Space(10f);
				// The arrows send a signed time shift for the slot: the two left arrows send 3600
				// and 100, and the two right arrows send -100 and -3600. The label between them
				// shows the end time relative to now.
				if (GUILayout.Button("<<", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("trainingHeroForwardTime", trainingHeroData.TrainingSlot.ToString(), 3600.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				if (GUILayout.Button("<", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("trainingHeroForwardTime", trainingHeroData.TrainingSlot.ToString(), 100.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				// The label shows the distance between now and EndTime as an absolute value, with
				// a leading minus once now is past EndTime. An end time 100 seconds ago and one
				// 100 seconds ahead both format 100 seconds, and only the first gets the minus.
				int timeDifference = Mathf.Abs(MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow() - trainingHeroData.EndTime);
				bool isOverdue = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow() > trainingHeroData.EndTime;
				GUILayout.Label(string.Concat(new object[]
				{
					"Endtime\n",
					(!isOverdue) ? string.Empty : "-",
					DateUtil.FormatTimeToSmallDHMS(timeDifference)
				}), GUILayout.Height(50f), GUILayout.Width(100f));
				if (GUILayout.Button(">", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("trainingHeroForwardTime", trainingHeroData.TrainingSlot.ToString(), (-100).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				if (GUILayout.Button(">>", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("trainingHeroForwardTime", trainingHeroData.TrainingSlot.ToString(), (-3600).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				if (GUILayout.Button("Remove", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("trainingHeroRemove", trainingHeroBySlot.Id.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				GUILayout.Space(20f);
				GUILayout.EndHorizontal();
			}
			GUILayout.EndScrollView();
			break;
		// TestTutorial receives a tutorial id and a part number: 0 for the start, 1 for the battle
		// part and 2 for summoning, as the button labels describe.
		case CheatsScreen.Mode.TestTutorial:
			GUILayout.Label("Test Tutorial");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.Main);
			}
			if (GUILayout.Button("Test Part 1 (Start)", GUILayout.MinHeight(50f)))
			{
				this.TestTutorial("TutorialStart", 0);
			}
			if (GUILayout.Button("Test Part 1b (Lollipop Battle)", GUILayout.MinHeight(50f)))
			{
				this.TestTutorial("TutorialStart", 1);
			}
			if (GUILayout.Button("Test Part 2 (Summoning)", GUILayout.MinHeight(50f)))
			{
				this.TestTutorial("TutorialStart", 2);
			}
			break;
		case CheatsScreen.Mode.EditFinishedTutorials:
			GUILayout.Label("Edit Finished Tutorials");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainPlayer);
			}
			this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
			for (int tutorialIndex = 0; tutorialIndex < MasterList<TutorialStepMasterList, TutorialStepEntry>.Instance.Entries.Count; tutorialIndex++)
			{
				TutorialStepEntry tutorialStepEntry = MasterList<TutorialStepMasterList, TutorialStepEntry>.Instance.Entries[tutorialIndex];
				// Only master list entries whose Step is 0 or less get a row. Entries with a
				// higher step are skipped.
				if (tutorialStepEntry.Step <= 0)
				{
					GUILayout.BeginHorizontal();
					GUILayout.Label(string.Concat(new object[]
					{
						"Tutorial ",
						tutorialStepEntry.TutorialId,
						" Finished: ",
						GameData.Instance.PlayerData.IsTutorialFinished(tutorialStepEntry.TutorialId)
					}), GUILayout.Height(50f), GUILayout.Width(400f));
					// The button that matches the current state is green and the other black. Each
					// button sends its command only when the tutorial is not already in that
					// state.
					if (GameData.Instance.PlayerData.IsTutorialFinished(tutorialStepEntry.TutorialId))
					{
						GUI.backgroundColor = Color.green;
					}
					else
					{
						GUI.backgroundColor = Color.black;
					}
					if (GUILayout.Button("FINISHED", GUILayout.MinHeight(50f)) && !GameData.Instance.PlayerData.IsTutorialFinished(tutorialStepEntry.TutorialId))
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("setTutorialFinished", tutorialStepEntry.TutorialId, string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					if (!GameData.Instance.PlayerData.IsTutorialFinished(tutorialStepEntry.TutorialId))
					{
						GUI.backgroundColor = Color.green;
					}
					else
					{
						GUI.backgroundColor = Color.black;
					}
					if (GUILayout.Button("NOT FINISHED", GUILayout.MinHeight(50f)) && GameData.Instance.PlayerData.IsTutorialFinished(tutorialStepEntry.TutorialId))
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("setTutorialNotFinished", tutorialStepEntry.TutorialId, string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					// The colour goes back to black after each row.
					GUI.backgroundColor = Color.black;
					GUILayout.Space(20f);
					GUILayout.EndHorizontal();
				}
			}
			GUILayout.EndScrollView();
			break;
		case CheatsScreen.Mode.CrashGame:
		{
			GUILayout.Label("Crash Game");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.Main);
			}
			if (GUILayout.Button("Throw NullReferenceException", GUILayout.MinHeight(50f)))
			{
				// Throws straight out of OnGUI, so the exception leaves this method while the
				// layout groups opened above are still open.
				throw new NullReferenceException();
			}
			if (GUILayout.Button("Divide by zero", GUILayout.MinHeight(50f)))
			{
				// The divisor reaches 0 only when the code runs, because C# does not accept an
				// integer division by a constant zero. The division then throws
				// DivideByZeroException, so the log line after it never runs.
				int divisor = 1;
				divisor--;
				int result = 3 / divisor;
				Debug.Log(result);
			}
			break;
		}
		case CheatsScreen.Mode.EditCampaignProgress:
			GUILayout.Label("Edit Campaign Progress");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainPlayer);
			}
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("All to not won", GUILayout.MinHeight(50f)))
			{
				// All to not won sets the won count of every single-player entry to 0, and All to
				// won sets it to 1. Both include entries that the list below hides.
				foreach (SinglePlayerEntry singlePlayer in MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.Entries)
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setSinglePlayerWonCount", singlePlayer.Id, 0.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
			}
			if (GUILayout.Button("All to won", GUILayout.MinHeight(50f)))
			{
				foreach (SinglePlayerEntry singlePlayer in MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.Entries)
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setSinglePlayerWonCount", singlePlayer.Id, 1.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
			}
			GUILayout.EndHorizontal();
			this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
			for (int singlePlayerIndex = 0; singlePlayerIndex < MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.Entries.Count; singlePlayerIndex++)
			{
				SinglePlayerEntry singlePlayerEntry = MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.Entries[singlePlayerIndex];
				// Entries whose campaign is TutorialOnly are left out of the list. Each entry's
				// CampaignId is looked up in the campaign master list.
				if (!MasterList<CampaignMasterList, CampaignEntry>.Instance.GetEntryById(singlePlayerEntry.CampaignId).TutorialOnly)
				{
					bool won = GameData.Instance.PlayerData.SinglePlayerProgress.GetWon(singlePlayerEntry.Id);
					GUILayout.BeginHorizontal();
					// The arrows send only when they would change the state: the left arrow needs
					// the entry to be won, and the right arrow needs it not won.
					if (GUILayout.Button("<<", GUILayout.MinHeight(50f)) && won)
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("setSinglePlayerWonCount", singlePlayerEntry.Id, 0.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					GUILayout.Label(string.Concat(new object[]
					{
						"Single Player ",
						singlePlayerEntry.Id,
						" - Won: ",
						won
					}), GUILayout.Height(50f), GUILayout.Width(400f));
					if (GUILayout.Button(">>", GUILayout.MinHeight(50f)) && !won)
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("setSinglePlayerWonCount", singlePlayerEntry.Id, 1.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					GUILayout.Space(20f);
					GUILayout.EndHorizontal();
				}
			}
			GUILayout.EndScrollView();
			break;
		case CheatsScreen.Mode.EditQuestProgress:
		{
			GUILayout.Label("Edit Quest Progress");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainPlayer);
			}
			// The server time is read once and used both for the active check and for every
			// command in this row.
			int questTimeNow = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
			if (GameData.Instance.ActiveQuest != null && GameData.Instance.ActiveQuest.IsActive(questTimeNow))
			{
				// wonCount is the active quest's won count at the difficulty stored in the
				// player's quest progress.
				int wonCount = GameData.Instance.PlayerData.QuestProgress.GetWonCount(GameData.Instance.ActiveQuest.Id, GameData.Instance.PlayerData.QuestProgress.GetDifficulty(GameData.Instance.ActiveQuest.Id));
				GUILayout.BeginHorizontal();
				// The decreasing steps are floored at 0 with Mathf.Max, so from 7 the -10 button
				// sends 0. The increasing steps add without comparing against GetMaxWonCount,
				// which appears only in the label.
				if (GUILayout.Button("-100", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setActiveQuestWonCount", Mathf.Max(wonCount - 100, 0).ToString(), string.Empty, string.Empty, questTimeNow, null);
				}
				if (GUILayout.Button("-10", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setActiveQuestWonCount", Mathf.Max(wonCount - 10, 0).ToString(), string.Empty, string.Empty, questTimeNow, null);
				}
				if (GUILayout.Button("-1", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setActiveQuestWonCount", Mathf.Max(wonCount - 1, 0).ToString(), string.Empty, string.Empty, questTimeNow, null);
				}
				GUILayout.Label(string.Concat(new object[]
				{
					"Quest ",
					GameData.Instance.ActiveQuest.Template.Name,
					"(",
					GameData.Instance.ActiveQuest.Id,
					") - Won Count: ",
					wonCount,
					" of ",
					GameData.Instance.ActiveQuest.Template.GetMaxWonCount()
				}), GUILayout.Height(50f), GUILayout.Width(400f));
				if (GUILayout.Button("+1", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setActiveQuestWonCount", (wonCount + 1).ToString(), string.Empty, string.Empty, questTimeNow, null);
				}
				if (GUILayout.Button("+10", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setActiveQuestWonCount", (wonCount + 10).ToString(), string.Empty, string.Empty, questTimeNow, null);
				}
				if (GUILayout.Button("+100", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setActiveQuestWonCount", (wonCount + 100).ToString(), string.Empty, string.Empty, questTimeNow, null);
				}
				GUILayout.EndHorizontal();
			}
			else
			{
				GUILayout.Label("!! No Active Quest !!");
			}
			break;
		}
		case CheatsScreen.Mode.EditMissionProgress:
			GUILayout.Label("Edit Mission Progress");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainPlayer);
			}
			GUILayout.BeginHorizontal();
			// The bulk buttons set the progress of every mission to -2, 0 or -1, matching the
			// Clear ALL, All to UNLOCKED and All to CLAIMED labels.
			if (GUILayout.Button("Clear ALL", GUILayout.MinHeight(50f)))
			{
				foreach (MissionEntry mission in MasterList<MissionMasterList, MissionEntry>.Instance.Entries)
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setMissionProgress", mission.Id, (-2).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
			}
			if (GUILayout.Button("All to UNLOCKED", GUILayout.MinHeight(50f)))
			{
				foreach (MissionEntry mission in MasterList<MissionMasterList, MissionEntry>.Instance.Entries)
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setMissionProgress", mission.Id, 0.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
			}
			if (GUILayout.Button("All to CLAIMED", GUILayout.MinHeight(50f)))
			{
				foreach (MissionEntry mission in MasterList<MissionMasterList, MissionEntry>.Instance.Entries)
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setMissionProgress", mission.Id, (-1).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
			}
			GUILayout.EndHorizontal();
			this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
			foreach (MissionEntry mission in MasterList<MissionMasterList, MissionEntry>.Instance.Entries)
			{
				// startingValue is the mission's stored value. The left arrow steps down only
				// while it is above 0, so stepping never reaches the negative values the bulk
				// buttons set; the right arrow always adds one.
				int startingValue = GameData.Instance.PlayerData.MissionsProgress.GetStartingValue(mission.Id);
				GUILayout.BeginHorizontal();
				if (GUILayout.Button("<<", GUILayout.MinHeight(50f)) && startingValue > 0)
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setMissionProgress", mission.Id, (startingValue - 1).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				GUILayout.Label(string.Concat(new object[]
				{
					"Mission ",
					mission.Id,
					" - Starting Value: ",
					startingValue
				}), GUILayout.Height(50f), GUILayout.Width(400f));
				if (GUILayout.Button(">>", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("setMissionProgress", mission.Id, (startingValue + 1).ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				GUILayout.Space(20f);
				GUILayout.EndHorizontal();
			}
			GUILayout.EndScrollView();
			break;
		case CheatsScreen.Mode.EditFriends:
			GUILayout.Label("Edit Friends");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.Main);
			}
			if (GUILayout.Button("Reset friends help", GUILayout.MinHeight((float)minHeight)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("clearFriendsHelp", string.Empty, string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			break;
		case CheatsScreen.Mode.EditDailyRewards:
			GUILayout.Label("Edit daily rewards");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainPlayer);
			}
			GUILayout.BeginHorizontal();
			GUILayout.Label("Change Time:", GUILayout.Width(50f));
			// The arrows move the daily reward time back or forward by
			// GameServerConstants.SecondsInDay. The label shows lastRewardTime converted to a
			// DateTime.
			if (GUILayout.Button("<<", GUILayout.MinHeight(50f), GUILayout.Width(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("dailyRewardChangeTime", (-GameServerConstants.SecondsInDay).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.Label("LastRewardDate" + DateUtil.ConvertToDateTime(GameData.Instance.PlayerData.DailyRewardData.lastRewardTime), GUILayout.Height(50f), GUILayout.Width(100f));
			if (GUILayout.Button(">>", GUILayout.MinHeight(50f), GUILayout.Width(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("dailyRewardChangeTime", GameServerConstants.SecondsInDay.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.EndHorizontal();
			break;
		case CheatsScreen.Mode.EditSummonScrolls:
			GUILayout.Label("Edit Summon Scrolls");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainPlayer);
			}
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("<<", GUILayout.MinHeight(50f)))
			{
				// Both arrows send the negation of the current flag, so either one toggles it. The
				// bool is sent as its ToString text, True or False.
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setFirstGemScrollUsed", (!GameData.Instance.PlayerData.firstTimeGemScrollUsed).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.Label("First time Gem Scroll used: " + GameData.Instance.PlayerData.firstTimeGemScrollUsed);
			if (GUILayout.Button(">>", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("setFirstGemScrollUsed", (!GameData.Instance.PlayerData.firstTimeGemScrollUsed).ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
			for (int scrollIndex = 0; scrollIndex < MasterList<SummonScrollsMasterList, SummonScrollsEntry>.Instance.Entries.Count; scrollIndex++)
			{
				SummonScrollsEntry summonScrollsEntry = MasterList<SummonScrollsMasterList, SummonScrollsEntry>.Instance.Entries[scrollIndex];
				// Only scroll types marked NeedScroll are listed.
				if (summonScrollsEntry.NeedScroll)
				{
					GUILayout.BeginHorizontal();
					if (GUILayout.Button("-1", GUILayout.MinHeight(50f)))
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("removeScrolls", summonScrollsEntry.Id, 1.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					GUILayout.Label(summonScrollsEntry.Id + " : " + GameData.Instance.PlayerData.Inventory.GetScrollsAmount(summonScrollsEntry.Id), GUILayout.Height(50f));
					if (GUILayout.Button("+1", GUILayout.MinHeight(50f)))
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("addScrolls", summonScrollsEntry.Id, 1.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					// Use performs a real summon through SummonHero, not a cheat, once
					// CanSummonHero confirms that the player can summon. Otherwise only a warning
					// is logged.
					if (GUILayout.Button("Use", GUILayout.MinHeight(50f)))
					{
						if (GameData.Instance.PlayerData.CanSummonHero(summonScrollsEntry.Id))
						{
							MonoBehaviorSingleton<GameServer>.Instance.SummonHero(summonScrollsEntry.Id, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
						}
						else
						{
							Debug.LogWarning("can't summon hero");
						}
					}
					GUILayout.Space(20f);
					GUILayout.EndHorizontal();
				}
			}
			GUILayout.EndHorizontal();
			GUILayout.EndScrollView();
			break;
		case CheatsScreen.Mode.EditLuckyStones:
			GUILayout.Label("Edit Lucky Stones");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainPlayer);
			}
			GUILayout.BeginHorizontal();
			this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
			for (int stoneIndex = 0; stoneIndex < MasterList<LuckyStonesMasterList, LuckyStoneEntry>.Instance.Entries.Count; stoneIndex++)
			{
				LuckyStoneEntry luckyStoneEntry = MasterList<LuckyStonesMasterList, LuckyStoneEntry>.Instance.Entries[stoneIndex];
				GUILayout.BeginHorizontal();
				if (GUILayout.Button("-1", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("removeLuckyStones", luckyStoneEntry.Id, 1.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				GUILayout.Label(luckyStoneEntry.Id + " : " + GameData.Instance.PlayerData.Inventory.GetLuckyStonesAmount(luckyStoneEntry.Id), GUILayout.Height(50f));
				if (GUILayout.Button("+1", GUILayout.MinHeight(50f)))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("addLuckyStones", luckyStoneEntry.Id, 1.ToString(), string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				GUILayout.Space(20f);
				GUILayout.EndHorizontal();
			}
			GUILayout.EndHorizontal();
			GUILayout.EndScrollView();
			break;
		case CheatsScreen.Mode.EditRunes:
		{
			GUILayout.Label("Edit Runes");
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.MainPlayer);
			}
			GUILayout.BeginHorizontal();
			// The single and batch adds always use the first main stat entry and the first rune
			// set in their master lists, with the awakened argument False.
			if (GameData.Instance.PlayerData.SquadData.CanAddRune() && GUILayout.Button("Add 1 Rune", GUILayout.MinHeight(50f)))
			{
				MonoBehaviorSingleton<GameServer>.Instance.Cheat("runeAdd", MasterList<RuneMainStatsMasterList, RuneMainStatEntry>.Instance.Entries[0].Id, MasterList<RuneSetMasterList, RuneSetEntry>.Instance.Entries[0].Id, false.ToString(), MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
			}
			if (GameData.Instance.PlayerData.SquadData.CanAddRune() && GUILayout.Button("Add 10 Runes", GUILayout.MinHeight(50f)))
			{
				// Add 10 Runes stops early once CanAddRune returns false, so a nearly full
				// inventory gets only as many runes as it has room for.
				for (int added = 0; added < 10; added++)
				{
					if (!GameData.Instance.PlayerData.SquadData.CanAddRune())
					{
						break;
					}
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("runeAdd", MasterList<RuneMainStatsMasterList, RuneMainStatEntry>.Instance.Entries[0].Id, MasterList<RuneSetMasterList, RuneSetEntry>.Instance.Entries[0].Id, false.ToString(), MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
			}
			if (GUILayout.Button("Add until max", GUILayout.MinHeight(50f)))
			{
				// As with the hero loop above, this loop ends only when CanAddRune becomes false
				// after some runeAdd call.
				while (GameData.Instance.PlayerData.SquadData.CanAddRune())
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("runeAdd", MasterList<RuneMainStatsMasterList, RuneMainStatEntry>.Instance.Entries[0].Id, MasterList<RuneSetMasterList, RuneSetEntry>.Instance.Entries[0].Id, false.ToString(), MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
			}
			if (GameData.Instance.PlayerData.SquadData.CanAddRune() && GUILayout.Button("Add 1 Rune of Each Type", GUILayout.MinHeight(50f)))
			{
				// Main stats are deduplicated by slot and stat id, and the first entry of each
				// pair is kept.
				List<RuneMainStatEntry> uniqueMainStats = new List<RuneMainStatEntry>();
				foreach (RuneMainStatEntry mainStat in MasterList<RuneMainStatsMasterList, RuneMainStatEntry>.Instance.Entries)
				{
					if (uniqueMainStats.Find((RuneMainStatEntry x) => x.Slot == mainStat.Slot && x.StatId == mainStat.StatId) == null)
					{
						uniqueMainStats.Add(mainStat);
					}
				}
				// Two passes run, the first with awakened true and the second with false. Each
				// pass adds one rune for every rune set and unique main stat while room remains,
				// so 3 sets and 4 unique stats ask for up to 24 runes.
				for (int pass = 0; pass < 2; pass++)
				{
					bool awakened = pass == 0;
					foreach (RuneSetEntry runeSet in MasterList<RuneSetMasterList, RuneSetEntry>.Instance.Entries)
					{
						foreach (RuneMainStatEntry runeMainStatEntry in uniqueMainStats)
						{
							if (GameData.Instance.PlayerData.SquadData.CanAddRune())
							{
								MonoBehaviorSingleton<GameServer>.Instance.Cheat("runeAdd", runeMainStatEntry.Id, runeSet.Id, awakened.ToString(), MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
							}
						}
					}
				}
			}
			if (GUILayout.Button("Remove All Runes", GUILayout.MinHeight(50f)))
			{
				// The loop walks a copy of the rune list, so it is not disturbed if runeRemove
				// changes the original list during the loop.
				foreach (RuneData runeData in new List<RuneData>(GameData.Instance.PlayerData.SquadData.Runes))
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("runeRemove", runeData.Id.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
			}
			GUILayout.EndHorizontal();
			this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
			// When Runes is null no rows are drawn, but the scroll view still opens and closes.
			if (GameData.Instance.PlayerData.SquadData.Runes != null)
			{
				GUILayout.BeginHorizontal();
				GUILayout.Label(string.Concat(new object[]
				{
					"Amount: ",
					GameData.Instance.PlayerData.SquadData.Runes.Count,
					" / ",
					GameConstants.MaxRunes
				}));
				GUILayout.EndHorizontal();
				for (int runeIndex = 0; runeIndex < GameData.Instance.PlayerData.SquadData.Runes.Count; runeIndex++)
				{
					GUI.backgroundColor = ((runeIndex % 2 != 0) ? Color.white : new Color(1f, 1f, 1f, 0.75f));
					GUILayout.BeginHorizontal((runeIndex % 2 != 0) ? string.Empty : "TextField");
					RuneData rune = GameData.Instance.PlayerData.SquadData.Runes[runeIndex];
					// runeMainAttribute is the master entry for this rune's main stat. Several
					// controls below read its StatId and Id.
					RuneMainStatEntry runeMainAttribute = MasterList<RuneMainStatsMasterList, RuneMainStatEntry>.Instance.GetEntryById(rune.MainStat.entryId);
					GUILayout.Label("RuneId\n" + rune.Id, GUILayout.Height(50f), GUILayout.Width(50f));
					GUILayout.Space(10f);
					// A Value modifier shows as stat + value, and any other modifier type gets a
					// trailing percent sign. The value is computed for the rune's current level.
					if (rune.MainStat.ModifierType == RuneStatModifierType.Value)
					{
						GUILayout.Label(string.Concat(new object[]
						{
							string.Empty,
							rune.MainStat.StatId,
							" + ",
							rune.MainStat.GetValue(rune.level)
						}), GUILayout.Height(50f), GUILayout.Width(100f));
					}
					else
					{
						GUILayout.Label(string.Concat(new object[]
						{
							string.Empty,
							rune.MainStat.StatId,
							" + ",
							rune.MainStat.GetValue(rune.level),
							"%"
						}), GUILayout.Height(50f), GUILayout.Width(100f));
					}
					GUILayout.Space(10f);
					if (GUILayout.Button("<<", GUILayout.MinHeight(50f), GUILayout.Width(50f)))
					{
						// The set arrows find the rune's set in the master list and step through
						// it with wraparound. If the set is not found, FindIndex gives -1, so the
						// left arrow wraps to the last set and the right arrow moves to the first.
						int prevSetIndex = MasterList<RuneSetMasterList, RuneSetEntry>.Instance.Entries.FindIndex((RuneSetEntry obj) => obj.Id == rune.runeSet);
						prevSetIndex--;
						if (prevSetIndex < 0)
						{
							prevSetIndex = MasterList<RuneSetMasterList, RuneSetEntry>.Instance.Entries.Count - 1;
						}
						RuneSetEntry prevSet = MasterList<RuneSetMasterList, RuneSetEntry>.Instance.Entries[prevSetIndex];
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("runeEditSet", rune.Id.ToString(), prevSet.Id, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					GUILayout.Label("Set\n" + rune.runeSet, GUILayout.Height(50f), GUILayout.Width(50f));
					if (GUILayout.Button(">>", GUILayout.MinHeight(50f), GUILayout.Width(50f)))
					{
						int nextSetIndex = MasterList<RuneSetMasterList, RuneSetEntry>.Instance.Entries.FindIndex((RuneSetEntry obj) => obj.Id == rune.runeSet);
						nextSetIndex++;
						if (nextSetIndex >= MasterList<RuneSetMasterList, RuneSetEntry>.Instance.Entries.Count)
						{
							nextSetIndex = 0;
						}
						RuneSetEntry nextSet = MasterList<RuneSetMasterList, RuneSetEntry>.Instance.Entries[nextSetIndex];
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("runeEditSet", rune.Id.ToString(), nextSet.Id, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					if (GUILayout.Button("<<", GUILayout.MinHeight(50f), GUILayout.Width(50f)))
					{
						// The slot arrows clamp between 0 and RunesSlotsCount - 1 and send nothing
						// at either end. A move takes the first stat id listed for the new slot in
						// runeMainStatsPerSlot and sends the main stat entry for that slot, the
						// rune's quality and that stat id. A missing or empty list for the slot is
						// logged as an error.
						int prevSlot = Mathf.Clamp(rune.slot - 1, 0, GameConstants.RunesSlotsCount - 1);
						if (prevSlot != rune.slot)
						{
							if (!this.runeMainStatsPerSlot.ContainsKey(prevSlot) || this.runeMainStatsPerSlot[prevSlot].Count <= 0)
							{
								Debug.LogError("invalid slot/statid in runeMainStatsPerSlot");
							}
							string prevSlotStatId = this.runeMainStatsPerSlot[prevSlot][0];
							RuneMainStatEntry prevSlotEntry = MasterList<RuneMainStatsMasterList, RuneMainStatEntry>.Instance.GetEntryByParameters(prevSlot, rune.quality, prevSlotStatId);
							MonoBehaviorSingleton<GameServer>.Instance.Cheat("runeEditMainStat", rune.Id.ToString(), prevSlotEntry.Id, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
						}
					}
					GUILayout.Label("Slot\n" + rune.slot, GUILayout.Height(50f), GUILayout.Width(50f));
					if (GUILayout.Button(">>", GUILayout.MinHeight(50f), GUILayout.Width(50f)))
					{
						int nextSlot = Mathf.Clamp(rune.slot + 1, 0, GameConstants.RunesSlotsCount - 1);
						if (nextSlot != rune.slot)
						{
							if (!this.runeMainStatsPerSlot.ContainsKey(nextSlot) || this.runeMainStatsPerSlot[nextSlot].Count <= 0)
							{
								Debug.LogError("invalid slot/statid in runeMainStatsPerSlot");
							}
							string nextSlotStatId = this.runeMainStatsPerSlot[nextSlot][0];
							RuneMainStatEntry nextSlotEntry = MasterList<RuneMainStatsMasterList, RuneMainStatEntry>.Instance.GetEntryByParameters(nextSlot, rune.quality, nextSlotStatId);
							MonoBehaviorSingleton<GameServer>.Instance.Cheat("runeEditMainStat", rune.Id.ToString(), nextSlotEntry.Id, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
						}
					}
					GUILayout.Space(10f);
					if (GUILayout.Button("<<", GUILayout.MinHeight(50f), GUILayout.Width(50f)))
					{
						// The quality arrows clamp between 0 and RunesMaxQuality - 1. They keep
						// the current slot and stat id and switch to the entry for the new
						// quality.
						int lowerQuality = Mathf.Clamp(rune.quality - 1, 0, GameConstants.RunesMaxQuality - 1);
						if (lowerQuality != rune.quality)
						{
							RuneMainStatEntry lowerQualityEntry = MasterList<RuneMainStatsMasterList, RuneMainStatEntry>.Instance.GetEntryByParameters(rune.slot, lowerQuality, runeMainAttribute.StatId);
							MonoBehaviorSingleton<GameServer>.Instance.Cheat("runeEditMainStat", rune.Id.ToString(), lowerQualityEntry.Id, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
						}
					}
					GUILayout.Label("Quality\n" + rune.quality, GUILayout.Height(50f), GUILayout.Width(50f));
					if (GUILayout.Button(">>", GUILayout.MinHeight(50f), GUILayout.Width(50f)))
					{
						int higherQuality = Mathf.Clamp(rune.quality + 1, 0, GameConstants.RunesMaxQuality - 1);
						if (higherQuality != rune.quality)
						{
							RuneMainStatEntry higherQualityEntry = MasterList<RuneMainStatsMasterList, RuneMainStatEntry>.Instance.GetEntryByParameters(rune.slot, higherQuality, runeMainAttribute.StatId);
							MonoBehaviorSingleton<GameServer>.Instance.Cheat("runeEditMainStat", rune.Id.ToString(), higherQualityEntry.Id, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
						}
					}
					GUILayout.Space(10f);
					// The left level arrow sends runeReset, not a single step down. The right
					// arrow adds one level unless the rune is already at max level.
					if (GUILayout.Button("<<", GUILayout.MinHeight(50f), GUILayout.Width(50f)))
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("runeReset", rune.Id.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					GUILayout.Label("Level\n" + rune.level, GUILayout.Height(50f), GUILayout.Width(50f));
					if (GUILayout.Button(">>", GUILayout.MinHeight(50f), GUILayout.Width(50f)))
					{
						if (!rune.IsMaxLevel)
						{
							MonoBehaviorSingleton<GameServer>.Instance.Cheat("runeAddLevel", rune.Id.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
						}
					}
					GUILayout.Space(10f);
					// The main stat arrows step through the stat ids allowed for the rune's slot,
					// wrapping at both ends, and keep the slot and quality. With stats a, b and c
					// and the rune on a, the left arrow picks c and the right arrow picks b.
					if (GUILayout.Button("<<", GUILayout.MinHeight(50f), GUILayout.Width(50f)) && this.runeMainStatsPerSlot[rune.slot].Count > 0)
					{
						int prevStatIndex = this.runeMainStatsPerSlot[rune.slot].FindIndex((string obj) => obj == runeMainAttribute.StatId);
						prevStatIndex--;
						if (prevStatIndex < 0)
						{
							prevStatIndex = this.runeMainStatsPerSlot[rune.slot].Count - 1;
						}
						RuneMainStatEntry prevStatEntry = MasterList<RuneMainStatsMasterList, RuneMainStatEntry>.Instance.GetEntryByParameters(rune.slot, rune.quality, this.runeMainStatsPerSlot[rune.slot][prevStatIndex]);
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("runeEditMainStat", rune.Id.ToString(), prevStatEntry.Id, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					GUILayout.Label("Main Stat:\n" + runeMainAttribute.StatId, GUILayout.Height(50f), GUILayout.Width(100f));
					if (GUILayout.Button(">>", GUILayout.MinHeight(50f), GUILayout.Width(50f)) && this.runeMainStatsPerSlot[rune.slot].Count > 0)
					{
						int nextStatIndex = this.runeMainStatsPerSlot[rune.slot].FindIndex((string obj) => obj == runeMainAttribute.StatId);
						nextStatIndex++;
						if (nextStatIndex >= this.runeMainStatsPerSlot[rune.slot].Count)
						{
							nextStatIndex = 0;
						}
						RuneMainStatEntry nextStatEntry = MasterList<RuneMainStatsMasterList, RuneMainStatEntry>.Instance.GetEntryByParameters(rune.slot, rune.quality, this.runeMainStatsPerSlot[rune.slot][nextStatIndex]);
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("runeEditMainStat", rune.Id.ToString(), nextStatEntry.Id, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					GUILayout.Space(10f);
					GUILayout.Label("StatEntry\n" + runeMainAttribute.Id, GUILayout.Height(50f), GUILayout.Width(100f));
					GUILayout.Space(10f);
					if (GUILayout.Button("Remove", GUILayout.MinHeight(50f), GUILayout.Width(75f)))
					{
						MonoBehaviorSingleton<GameServer>.Instance.Cheat("runeRemove", rune.Id.ToString(), string.Empty, string.Empty, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
					}
					GUILayout.Space(20f);
					GUILayout.EndHorizontal();
				}
			}
			GUI.color = Color.white;
			GUILayout.EndScrollView();
			break;
		}
		// This page needs selectedHero, which the Runes button sets before switching here. It
		// shows the hero header, a Return button to the squad editor and an empty scroll view.
		case CheatsScreen.Mode.EquipRunes:
			GUILayout.Label(string.Concat(new object[]
			{
				"Equip Runes to hero",
				this.selectedHero.Id,
				" ",
				this.selectedHero.AvatarId,
				" ",
				this.selectedHero.Name
			}));
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditSquad);
			}
			this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
			GUILayout.EndScrollView();
			break;
		// Lists every skill in the selected hero's avatar parameters with level controls. The
		// Skills button sets selectedHero before switching here.
		case CheatsScreen.Mode.EditSkills:
			GUILayout.Label(string.Concat(new object[]
			{
				"Edit Skill from hero",
				this.selectedHero.Id,
				" ",
				this.selectedHero.AvatarId,
				" ",
				this.selectedHero.Name
			}));
			if (GUILayout.Button("Return", GUILayout.MinHeight(100f)))
			{
				this.SwitchTo(CheatsScreen.Mode.EditSquad);
			}
			this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition);
			GUILayout.Label("Skills", GUILayout.MinHeight(50f));
			for (int skillIndex = 0; skillIndex < this.selectedHero.Parameters.AllSkills.Count; skillIndex++)
			{
				SkillEntry skillEntry = this.selectedHero.Parameters.AllSkills[skillIndex];
				GUI.backgroundColor = ((skillIndex % 2 != 0) ? Color.white : new Color(1f, 1f, 1f, 0.75f));
				GUILayout.BeginHorizontal((skillIndex % 2 != 0) ? string.Empty : "TextField");
				int skillLevel = this.selectedHero.GetSkillLevel(skillEntry.Id);
				// Skill levels are stored from 0 and shown plus one. The left arrow needs a level
				// above 0, and the right arrow needs level + 1 below MaxLevel, so with MaxLevel 5
				// the stored level runs from 0 to 4 and shows as 1 to 5.
				if (GUILayout.Button("<<", GUILayout.MinHeight(50f)) && skillLevel > 0)
				{
					// Here the third string argument carries the new level, after the hero id and
					// the skill id.
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetSkillLevel", this.selectedHero.Id.ToString(), skillEntry.Id, (skillLevel - 1).ToString(), MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				GUILayout.Label(skillEntry.Id + " Level: " + (skillLevel + 1), GUILayout.Height(50f), GUILayout.Width(400f));
				if (GUILayout.Button(">>", GUILayout.MinHeight(50f)) && skillLevel + 1 < skillEntry.MaxLevel)
				{
					MonoBehaviorSingleton<GameServer>.Instance.Cheat("heroSetSkillLevel", this.selectedHero.Id.ToString(), skillEntry.Id, (skillLevel + 1).ToString(), MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), null);
				}
				GUILayout.EndHorizontal();
			}
			GUILayout.EndScrollView();
			break;
		}
		// These close the vertical group and the area opened before the switch, whichever mode was
		// drawn.
		GUILayout.EndVertical();
		GUILayout.EndArea();
	}
}
