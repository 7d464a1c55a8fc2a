/*
 * Drives the 3D GUI layer through a scene built inside the test: a GUI3DManager, the global
 * InGameTransitions object, and prefabs whose root carries the controller under test. Each test
 * resets the player first, and most then build a manager. The tests act through transitions,
 * popups and simulated button taps, then check which GUIs are active and what callbacks received.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection("Engine")]
public class Gui3DTests
{
	// A GUI prefab as the host builds it: the root with its controller, blank placeholders in its fields.
	private static GameObject Gui<T>(string name) where T : Component
	{
		return UnityPlayer.BuildPrefab(name, null, root => root.AddComponent<T>());
	}

	// The manager of the first scene with the game's global transitions, knowing the given GUIs.
	private static GUI3DManager NewManager(params GameObject[] prefabs)
	{
		GUI3DManager manager = null;
		// Both objects are created inside Build. The prefab list is filled after that but before
		// the first RunFrame, so it is in place when that frame runs.
		UnityPlayer.Build(() =>
		{
			manager = new GameObject("GUI3DManager").AddComponent<GUI3DManager>();
			new GameObject("InGameTransitions").AddComponent<InGameTransitions>();
		});
		manager.gui3DPrefabs.AddRange(prefabs);
		UnityPlayer.RunFrame();
		return manager;
	}

	private static void Tap(UnityEngine.UI.Button button)
	{
		// A left-button pointer click with no event system, passed straight to the button's click
		// handler.
		button.OnPointerClick(new PointerEventData(null) { button = PointerEventData.InputButton.Left });
	}

	[Fact]
	public void ATransitionShowsTheScreenWithItsParametersAndBackReturns()
	{
		UnityPlayer.Reset();
		GUI3DManager manager = NewManager(Gui<GUI3D>("EmptyGUI"), Gui<RewardScreen>("RewardScreen"));
		manager.TransitionManager.AddTransition("EmptyGUI", "RewardScreen", "GoReward", true, true, true, false, true);
		bool rewarded = false;

		// EmptyGUI is shown first, so the GoReward transition added from EmptyGUI applies. The
		// lower-case goreward is still expected to match it.
		manager.ExecuteTransition("GoEmptyGUI", true);
		manager.ExecuteTransition("goreward", new RewardScreen.RewardScreenParameters { complex = true, callback = () => rewarded = true });

		Assert.Equal("RewardScreen", manager.TransitionManager.CurrentState);
		Assert.Null(manager.GetActiveGUI("EmptyGUI"));
		RewardScreen reward = manager.GetActiveGUI("RewardScreen").GetComponent<RewardScreen>();
		Assert.True(reward.complexEffect.activeSelf);
		Assert.False(reward.simpleEffect.activeSelf);
		// The reward callback fires during the screen's own frames, so frames are run until it is
		// set, up to a limit of 300.
		Assert.True(UnityPlayer.RunUntil(() => rewarded, 300));

		manager.ExecuteTransition("Back");

		Assert.Equal("EmptyGUI", manager.TransitionManager.CurrentState);
		Assert.Equal("RewardScreen", manager.TransitionManager.LastState);
		Assert.NotNull(manager.GetActiveGUI("EmptyGUI"));
		// Back returns to the previous state and deactivates the reward screen's object.
		Assert.False(reward.gameObject.activeSelf);
	}

	[Fact]
	public void APopupShowsItsTextAndItsOkButtonClosesItWithYes()
	{
		UnityPlayer.Reset();
		GUI3DManager manager = NewManager(Gui<GUI3DPopup>("ConfirmationPopup"));
		List<PopupResult> results = new List<PopupResult>();

		GUI3DPopup popup = GUI3DPopupManager.Instance.ShowPopup("ConfirmationPopup", "Quit the game?", null, null, (p, result) =>
		{
			Assert.Null(GUI3DPopupManager.Instance.CurrentPopup);
			results.Add(result);
		});

		Assert.Same(popup, GUI3DPopupManager.Instance.CurrentPopup);
		Assert.Equal("Quit the game?", popup.Body.text);
		Tap(popup.OkButton);

		Assert.Equal(new[] { PopupResult.Yes }, results);
		Assert.False(manager.IsActive("ConfirmationPopup"));
		Assert.False(popup.gameObject.activeSelf);
	}

	[Fact]
	public void PopupsClosedAtOnceLeaveTheStackTopFirst()
	{
		UnityPlayer.Reset();
		NewManager(Gui<GUI3DPopup>("MessagePopup"), Gui<GUI3DPopup>("WaitingServer"));
		List<string> closed = new List<string>();
		GUI3DPopupManager.Instance.ShowPopup("MessagePopup", "Not enough energy", null, null, (p, r) => closed.Add(p.name + " " + r));
		GUI3DPopupManager.Instance.ShowPopup("WaitingServer", (p, r) => closed.Add(p.name + " " + r));

		// As GameLogic closes what is open on a server error.
		int damper = 10;
		while (GUI3DPopupManager.Instance.CurrentPopup && damper-- > 0)
		{
			GUI3DPopupManager.Instance.CurrentPopup.Close(PopupResult.Cancel, true);
		}

		// WaitingServer, shown last, is expected to close first.
		Assert.Equal(new[] { "WaitingServer Cancel", "MessagePopup Cancel" }, closed);
	}

	[Fact]
	public void ATextFillsItsNamedAndNumberedTagsFromLocalization()
	{
		UnityPlayer.Reset();
		GUI3DText text = new GameObject("Text").AddComponent<GUI3DText>();

		text.SetText("PowerUpConfirmationPopup", "DESCRIPTION_POWERUP");
		// The text shows Rex, the proxy's last argument, in place of the NO_SUCH_HERO_NAME entry.
		text.SetTag("heroName", new GUI3DLocalizationTextProxy("Avatars", "NO_SUCH_HERO_NAME", "Rex"));
		text.SetTag("xpAmount", 120);
		text.SetTag("heroLevel", 7);
		Assert.Equal("Rex gets 120 XP and reaches level 7.", text.text);

		text.SetText("Prizes", "ExperienceMultiplier_DESCRIPTION");
		// SetTags fills the numbered tags in order.
		text.SetTags(2);
		Assert.Equal("Double experience for 2 hours.", text.text);

		GUI3DText counter = new GameObject("Counter").AddComponent<GUI3DText>();
		// With no text set, the two numbered values are expected to read 3/10.
		counter.SetTags(3, 10);
		Assert.Equal("3/10", counter.text);
	}

	[Fact]
	public void AScrollListMakesOneRowPerItemAndReportsClicks()
	{
		UnityPlayer.Reset();
		NewManager(Gui<ViewSpritesPopup>("ViewSpritesPopup"));
		List<Sprite> sprites = new List<Sprite> { new Sprite { name = "a" }, new Sprite { name = "b" }, new Sprite { name = "c" } };

		ViewSpritesPopup.Show(sprites, null);
		ViewSpritesScrollList list = ((ViewSpritesPopup)GUI3DPopupManager.Instance.CurrentPopup).scrollList;
		Assert.Equal(sprites, list.Items.ConvertAll(x => x.img.sprite));

		Sprite clicked = null;
		// Init with two of the sprites replaces the three rows built by Show, leaving two rows and
		// two ViewSpriteItem children. The click callback receives the row's data item.
		list.Init(sprites.GetRange(1, 2), x => clicked = x);
		Tap(list.GetItemFromDataItem(sprites[2]).button);

		Assert.Same(sprites[2], clicked);
		Assert.Equal(2, list.GetItemsCount());
		Assert.Equal(2, list.GetComponentsInChildren<ViewSpriteItem>().Length);
	}
}
