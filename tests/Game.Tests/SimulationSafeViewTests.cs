/*
 * Creates three RecordingViews with listener priorities 999, 0 and 10, one of which throws from
 * OnBattleStarted. It then runs an empty dummy battle through SimulationView and checks that the
 * views are called in ascending priority, 0, 10, 999, not in creation order. It also checks that
 * the exception is logged while the remaining view is still called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class SimulationSafeViewTests
{
	class RecordingView : SimulationSafeView
	{
		public List<string> calls;
		public bool fails;

		public void Init(List<string> calls, int priority, bool fails)
		{
			this.calls = calls;
			this.fails = fails;
			// Lower numbers are heard first in this test: "first" at 0, "failing" at 10, "last" at
			// 999.
			listenerPriority = priority;
		}

		protected override void OnBattleStarted()
		{
			calls.Add(name);
			if (fails)
				throw new InvalidOperationException("view " + name + " failed");
		}
	}

	static void AddView(List<string> calls, string name, int priority, bool fails)
	{
		GameObject go = new GameObject(name);
		go.AddComponent<RecordingView>().Init(calls, priority, fails);
	}

	[Fact]
	public void ViewsHearTheBattleStartInPriorityOrderPastOneThatThrows()
	{
		UnityPlayer.Reset();
		// The attribute master list is filled with an empty array before any battle is built.
		MasterList<AttributeMasterList, AttributeEntry>.Instance.InitFromJson(new ArrayList());
		List<string> calls = new List<string>();
		AddView(calls, "last", 999, false);
		AddView(calls, "first", 0, false);
		AddView(calls, "failing", 10, true);
		UnityPlayer.RunFrames(1);

		List<string> log = new List<string>();
		// Collects log lines from here on, so the failing view's exception message can be found.
		Application.logMessageReceived += (condition, stackTrace, type) => log.Add(condition);

		// A test battle with no heroes on either side: it starts and ends at once.
		GameBattleModeDummy battle = new GameBattleModeDummy();
		battle.Replay(new DummyBattleData());
		SimulationView.Instance.InitSimulation(battle, null);
		SimulationView.Instance.StartSimulation();
		// Gives the battle at most 30 frames; if fewer than three views were called, the order
		// assert fails.
		UnityPlayer.RunUntil(() => calls.Count == 3, 30);

		Assert.Equal(new[] { "first", "failing", "last" }, calls);
		Assert.Contains(log, line => line.Contains("view failing failed"));
	}
}
