// Stands in for the Facebook SDK's FB (app-event analytics): Init calls its callback at once; events are kept and sent nowhere.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isGameShown);

	public static class FB
	{
		private static int appActivations;
		private static readonly List<Dictionary<string, object>> loggedPurchases = new List<Dictionary<string, object>>();

		public static bool IsInitialized { get; private set; }

		/// <summary>
		/// onHideUnity and authResponse are ignored here, while the real SDK calls onHideUnity when
		/// its own UI covers the game.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
			{
				onInitComplete();
			}
		}

		public static void ActivateApp()
		{
			appActivations++;
		}

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
			Dictionary<string, object> purchase = parameters != null ? new Dictionary<string, object>(parameters) : new Dictionary<string, object>();
			purchase["amount"] = logPurchase;
			purchase["currency"] = currency;
			loggedPurchases.Add(purchase);
		}
	}
}
