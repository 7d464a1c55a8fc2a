// Stands in for the Adjust SDK's AdjustEvent (one tracked event); it keeps what it is given.
namespace com.adjust.sdk
{
	public class AdjustEvent
	{
		private readonly string eventToken;
		private double revenue;
		private string currency;

		public AdjustEvent(string eventToken)
		{
			this.eventToken = eventToken;
		}

		public void setRevenue(double amount, string currency)
		{
			revenue = amount;
			this.currency = currency;
		}
	}
}
