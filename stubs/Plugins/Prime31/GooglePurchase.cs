// Stands in for Prime31's GooglePurchase (a Google Play purchase as the billing plugin reports it).
using System;

namespace Prime31
{
	public class GooglePurchase
	{
		public string productId;
		public string originalJson;
		public string signature;

		internal GooglePurchase(string productId, string orderId, string purchaseToken)
		{
			this.productId = productId;
			originalJson = "{\"orderId\":\"" + orderId + "\",\"productId\":\"" + productId + "\",\"purchaseToken\":\"" + purchaseToken + "\"}";
			signature = string.Empty;
		}

		public override string ToString()
		{
			return "purchase of " + productId + " " + originalJson;
		}
	}
}
