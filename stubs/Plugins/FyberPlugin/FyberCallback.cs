// Stands in for Fyber's FyberCallback (the SDK's result events); the requesters raise them at once.
using System;

namespace FyberPlugin
{
	public static class FyberCallback
	{
		/// <summary>
		/// Only three events have raisers here, so the other five never fire, unlike the real SDK.
		/// </summary>
		public static event Action<string> NativeError;
		public static event Action<Ad> AdAvailable;
		public static event Action<AdFormat> AdNotAvailable;
		public static event Action<RequestError> RequestFail;
		public static event Action<Ad> AdStarted;
		public static event Action<AdResult> AdFinished;
		public static event Action<VirtualCurrencyResponse> VirtualCurrencySuccess;
		public static event Action<VirtualCurrencyErrorResponse> VirtualCurrencyError;

		internal static void RaiseAdNotAvailable(AdFormat format)
		{
			if (AdNotAvailable != null)
			{
				AdNotAvailable(format);
			}
		}

		internal static void RaiseAdFinished(AdResult result)
		{
			if (AdFinished != null)
			{
				AdFinished(result);
			}
		}

		internal static void RaiseVirtualCurrencyError(VirtualCurrencyErrorResponse response)
		{
			if (VirtualCurrencyError != null)
			{
				VirtualCurrencyError(response);
			}
		}
	}
}
