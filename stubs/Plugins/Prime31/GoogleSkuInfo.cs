// Stands in for Prime31's GoogleSkuInfo (a Google Play product as the billing plugin reports it).
namespace Prime31
{
	public class GoogleSkuInfo
	{
		public string title;
		public string price;
		public string description;
		public string productId;
		public long priceAmountMicros;
		public string priceCurrencyCode;

		internal GoogleSkuInfo(string productId)
		{
			this.productId = productId;
			title = productId;
			description = string.Empty;
			price = string.Empty;
			priceCurrencyCode = string.Empty;
		}

		public override string ToString()
		{
			return "sku " + productId + " (" + title + ", price '" + price + "')";
		}
	}
}
