// Stands in for Fyber's VirtualCurrencyRequester; no currency was ever earned, so each request answers with an error.
namespace FyberPlugin
{
	public class VirtualCurrencyRequester : Requester<VirtualCurrencyRequester>
	{
		private bool notifyUserOnReward = true;

		private VirtualCurrencyRequester()
		{
		}

		public static VirtualCurrencyRequester Create()
		{
			return new VirtualCurrencyRequester();
		}

		public VirtualCurrencyRequester NotifyUserOnReward(bool notifyUserOnReward)
		{
			this.notifyUserOnReward = notifyUserOnReward;
			return this;
		}

		public override void Request()
		{
			FyberCallback.RaiseVirtualCurrencyError(new VirtualCurrencyErrorResponse("unavailable", "NO_ADS", "No ads are available here"));
		}
	}
}
