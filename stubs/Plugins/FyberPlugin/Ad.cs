// Stands in for Fyber's Ad and its enums (an ad ready to show); no ad is ever available here.
namespace FyberPlugin
{
	public enum AdFormat
	{
		OFFER_WALL,
		REWARDED_VIDEO
	}

	public enum AdStatus
	{
		OK
	}

	public class Ad
	{
		private Ad()
		{
		}

		public AdFormat AdFormat { get; private set; }

		/// <summary>Never reached, as no Ad is made; it reports the ad closed before it finished.</summary>
		public void Start()
		{
			FyberCallback.RaiseAdFinished(new AdResult(AdStatus.OK, "closed before the end", AdFormat));
		}
	}
}
