// Stands in for Fyber's AdResult (how a shown ad ended).
namespace FyberPlugin
{
	public class AdResult
	{
		internal AdResult(AdStatus status, string message, AdFormat adFormat)
		{
			Status = status;
			Message = message;
			AdFormat = adFormat;
		}

		public AdStatus Status { get; private set; }
		public string Message { get; private set; }
		public AdFormat AdFormat { get; private set; }
	}
}
