// Stands in for Prime31's GoogleIAB (Google Play in-app billing calls); it takes no payment, so every purchase fails unless a test allows the next one.
using System.Collections.Generic;

namespace Prime31
{
	public static class GoogleIAB
	{
		/// <summary>Google's "user cancelled" response, sent with every refused purchase.</summary>
		private const int RESPONSE_USER_CANCELED = 1;

		private static bool succeedNextPurchase;
		private static readonly List<GooglePurchase> ownedPurchases = new List<GooglePurchase>();
		private static int orderCount;

		/// <summary>
		/// For tests only: the next purchaseProduct succeeds (once); every other purchase is refused.
		/// </summary>
		public static void SucceedNextPurchase()
		{
			succeedNextPurchase = true;
		}

		public static void enableLogging(bool shouldEnable)
		{
		}

		public static void setAutoVerifySignatures(bool shouldVerify)
		{
		}

		/// <summary>Billing is reported as supported, so the store can be queried and a purchase tried.</summary>
		public static void init(string publicKey)
		{
			GoogleIABManager.RaiseBillingSupported();
		}

		/// <summary>
		/// Answers with the purchases not consumed yet and one sku per asked id; the stand-in knows no
		/// prices, so the price is empty and zero.
		/// </summary>
		public static void queryInventory(string[] skus)
		{
			List<GoogleSkuInfo> skuInfos = new List<GoogleSkuInfo>();
			if (skus != null)
			{
				foreach (string sku in skus)
				{
					skuInfos.Add(new GoogleSkuInfo(sku));
				}
			}
			GoogleIABManager.RaiseQueryInventorySucceeded(new List<GooglePurchase>(ownedPurchases), skuInfos);
		}

		public static void purchaseProduct(string sku)
		{
			if (!succeedNextPurchase)
			{
				GoogleIABManager.RaisePurchaseFailed("Purchase refused: no payment can be made here", RESPONSE_USER_CANCELED);
				return;
			}

			succeedNextPurchase = false;
			orderCount++;
			GooglePurchase purchase = new GooglePurchase(sku, "order." + orderCount, "token." + orderCount);
			ownedPurchases.Add(purchase);
			GoogleIABManager.RaisePurchaseSucceeded(purchase);
		}

		public static void consumeProduct(string sku)
		{
			GooglePurchase purchase = ownedPurchases.Find(x => x.productId == sku);
			if (purchase == null)
			{
				GoogleIABManager.RaiseConsumePurchaseFailed("Item not owned: " + sku);
				return;
			}

			ownedPurchases.Remove(purchase);
			GoogleIABManager.RaiseConsumePurchaseSucceeded(purchase);
		}

		public static void consumeProducts(string[] skus)
		{
			foreach (string sku in skus)
			{
				consumeProduct(sku);
			}
		}
	}
}
