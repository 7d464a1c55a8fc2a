// Stands in for Fyber's VirtualCurrencyResponse (currency earned from ads); never sent here.
namespace FyberPlugin
{
	public class VirtualCurrencyResponse
	{
		private VirtualCurrencyResponse()
		{
		}

		public double DeltaOfCoins { get; private set; }
		public string LatestTransactionId { get; private set; }
		public string CurrencyId { get; private set; }
		public string CurrencyName { get; private set; }
	}
}
