// Stands in for Fyber's OfferWallRequester; no offer wall is ever available.
namespace FyberPlugin
{
	public class OfferWallRequester : Requester<OfferWallRequester>
	{
		private OfferWallRequester()
		{
		}

		public static OfferWallRequester Create()
		{
			return new OfferWallRequester();
		}

		public override void Request()
		{
			FyberCallback.RaiseAdNotAvailable(AdFormat.OFFER_WALL);
		}
	}
}
