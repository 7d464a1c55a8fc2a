// Stands in for Prime31's GoogleIABManager (the billing plugin's result events); GoogleIAB raises them at once.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
		public static event Action<string> consumePurchaseFailedEvent;

		/// <summary>
		/// For tests only: forgets every handler, as a new start of the app does (the game subscribes
		/// once per start and never unsubscribes).
		/// </summary>
		public static void RemoveAllHandlers()
		{
			billingSupportedEvent = null;
			billingNotSupportedEvent = null;
			queryInventorySucceededEvent = null;
			purchaseSucceededEvent = null;
			purchaseFailedEvent = null;
			consumePurchaseSucceededEvent = null;
			consumePurchaseFailedEvent = null;
		}

		internal static void RaiseBillingSupported()
		{
			Raise(billingSupportedEvent, h => ((Action)h)());
		}

		internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			Raise(queryInventorySucceededEvent, h => ((Action<List<GooglePurchase>, List<GoogleSkuInfo>>)h)(purchases, skus));
		}

		internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
		{
			Raise(purchaseSucceededEvent, h => ((Action<GooglePurchase>)h)(purchase));
		}

		internal static void RaisePurchaseFailed(string message, int response)
		{
			Raise(purchaseFailedEvent, h => ((Action<string, int>)h)(message, response));
		}

		internal static void RaiseConsumePurchaseSucceeded(GooglePurchase purchase)
		{
			Raise(consumePurchaseSucceededEvent, h => ((Action<GooglePurchase>)h)(purchase));
		}

		internal static void RaiseConsumePurchaseFailed(string message)
		{
			Raise(consumePurchaseFailedEvent, h => ((Action<string>)h)(message));
		}

		/// <summary>
		/// Each handler is called on its own and a throwing one is logged, as the engine does with the
		/// plugin's native callbacks, so one failing handler does not stop the others.
		/// </summary>
		private static void Raise(Delegate evt, Action<Delegate> call)
		{
			if (evt == null)
			{
				return;
			}
			foreach (Delegate handler in evt.GetInvocationList())
			{
				try
				{
					call(handler);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.LogException(e);
				}
			}
		}
	}
}
