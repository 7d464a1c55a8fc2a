// Unity's player for the game, headless: builds the first scene and runs the frame loop.
// Usage: Host [frames (default 600)] [server root (default http://localhost:8889)]
using System;
using UnityEngine;

namespace GameHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int frames = args.Length > 0 ? int.Parse(args[0]) : 600;
			string server = (args.Length > 1 ? args[1] : "http://localhost:8889").TrimEnd('/');

			FirstScene.Build(server + "/account", server + "/bundles/");

			string shown = null;
			bool reachedMain = false;
			for (int frame = 1; frame <= frames && !UnityPlayer.QuitRequested; frame++)
			{
				UnityPlayer.RunFrame();
				string state = StateName();
				if (state != shown)
				{
					Console.WriteLine("GameLogic state: " + state + " (frame " + frame + ")");
					shown = state;
				}
				reachedMain |= GameLogic.Instance.State == GameState.Main;
			}
			return reachedMain ? 0 : 1;
		}

		// "Main/Team", "Splash", …
		public static string StateName()
		{
			GameLogic logic = GameLogic.Instance;
			return logic.State == GameState.Main ? logic.State + "/" + logic.MainSubState : logic.State.ToString();
		}
	}
}
