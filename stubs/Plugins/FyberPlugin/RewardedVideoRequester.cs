// Stands in for Fyber's RewardedVideoRequester; no rewarded video is ever available.
namespace FyberPlugin
{
	public class RewardedVideoRequester : Requester<RewardedVideoRequester>
	{
		private bool notifyUserOnCompletion = true;

		private RewardedVideoRequester()
		{
		}

		public static RewardedVideoRequester Create()
		{
			return new RewardedVideoRequester();
		}

		/// <summary>
		/// The flag is stored but never read, since no video plays.
		/// </summary>
		public RewardedVideoRequester NotifyUserOnCompletion(bool notifyUserOnCompletion)
		{
			this.notifyUserOnCompletion = notifyUserOnCompletion;
			return this;
		}

		public override void Request()
		{
			FyberCallback.RaiseAdNotAvailable(AdFormat.REWARDED_VIDEO);
		}
	}
}
