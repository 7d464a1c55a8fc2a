/*
 * Implements the purchase handler on Google Play billing through the Prime31 GoogleIAB plugin,
 * where each step completes through events on GoogleIABManager. OnInit subscribes to those events
 * and then calls GoogleIAB.init; billing support triggers an inventory query whose result becomes
 * the product list plus a list of owned purchases kept for restoring. Purchase results become a
 * JSON token passed to the base class with the product id as consume identifier, and pending
 * purchases are reported in the same token format and consumed by product id.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Prime31;

public class IAPHandlerAndroid : IAPHandler
{
    private string googlePublicKey;
    /// <summary>
    /// Raw SKU data from the last inventory query that returned at least one SKU; it is replaced,
    /// not merged.
    /// </summary>
    private List<GoogleSkuInfo> googleSkusInfo = new List<GoogleSkuInfo>();
    /// <summary>
    /// Owned purchases reported by inventory queries; they stay here until consumed through
    /// ConsumeRestoredPurchases or OnConsumePendingPurchases.
    /// </summary>
    private List<GooglePurchase> googlePurchasesToRestore = new List<GooglePurchase>();
    
    public IAPHandlerAndroid(string googlePublicKey)
        : base()
    {
        this.googlePublicKey = googlePublicKey;
    }
    
    protected override void OnInit(string[] productIds)
    {
		// Plugin logging is on for every build type except Production.
		GoogleIAB.enableLogging(BlackLordInfo.Instance.GetBuildTypeSelector() != BlackLordInfo.BuildTypeSelector.Production);
        // Billing support is only the first step; init completes once the inventory query below
        // succeeds.
        GoogleIABManager.billingSupportedEvent += () =>
        {
            Debug.Log("billing is supported");
            
            // grab all the available inventory
            GoogleIAB.queryInventory(productIds);
        };
		
        GoogleIABManager.billingNotSupportedEvent += ( s ) =>
        {
            Debug.Log("billing NOT supported. reason: " + s);
            
            OnInitComplete(false, null);
        };
        
        GoogleIABManager.queryInventorySucceededEvent += (purchases, skus) =>
        {
            List<IAPProduct> products = new List<IAPProduct>();

            if(skus != null && skus.Count > 0)
            {
                Debug.Log("Google IAB callback - skus:");
                int i = 1;
                foreach(var s in skus)
                {
                    Debug.Log(string.Format("Product {0}/{1} : {2}", i++, skus.Count, s.ToString()));
                    
                    IAPProduct p = new IAPProduct();
                    p.description = s.description;
                    p.id = s.productId;
                    p.localizedPrice = s.price;
                    // The store reports prices in micro-units, so 990000 micros becomes 0.99.
                    p.priceAmount = s.priceAmountMicros / 1e6;
                    p.priceCurrencyCode = s.priceCurrencyCode;
                    p.name = s.title;
                    p.nativeProduct = s;
                    
                    products.Add(p);
                }
                
                googleSkusInfo.Clear();
                googleSkusInfo.AddRange(skus);
            }
            else
            {
                Debug.Log("Google IAB callback - skus empty (no SKUs information)");
            }
			
            // Purchases are appended to the list rather than replacing it.
            if(purchases != null && purchases.Count > 0)
            {
                Debug.Log("Google IAB callback - inventory - restoring purchases: " + string.Join(", ", purchases.ConvertAll<string>(x => x.ToString()).ToArray()));
                
                googlePurchasesToRestore.AddRange(purchases);
            }
            else
            {
                Debug.Log("Google IAB callback - inventory empty (no purchases to restore)");
            }
            
            OnInitComplete(true, products);
        };
        
        GoogleIABManager.purchaseSucceededEvent += (purchase) =>
        {
           Debug.Log("Google IAB callback - purchased product: " + purchase);

            // The token is a JSON object holding the purchase's original JSON under "data" and its
            // signature under "signature", the same shape as the pending-purchase tokens built
            // below.
            Hashtable h = new Hashtable();

            MiniJSONUtils.SetString(h, "data", purchase.originalJson);
            MiniJSONUtils.SetString(h, "signature", purchase.signature);

            string token = MiniJSON.jsonEncode(h);
            
            // The product id from the base class's purchaseProduct becomes the consume identifier
            // that IAPManager later hands back to OnConsumePurchase.
            OnPurchaseComplete(true, token, purchaseProduct.id);
        };
        GoogleIABManager.purchaseFailedEvent += ( message, code ) =>
        {
            Debug.Log("Google IAB callback - purchase failed: " + message + " " + code);
            
            OnPurchaseComplete(false, string.Empty, null);
        };
        
        // Consume results are only logged; nothing is retried or reported to callers.
        GoogleIABManager.consumePurchaseSucceededEvent += ( purchase ) =>
        {
            Debug.Log("Google IAB callback - consume succeeded: " + purchase);
        };
        GoogleIABManager.consumePurchaseFailedEvent += ( message ) =>
        {
            Debug.Log("Google IAB callback - consume failed: " + message);
        };
		
		// disable purchase validation using the public key and instead rely on SGP validation only
		GoogleIAB.setAutoVerifySignatures(false);
		
		// Kick start the init
		GoogleIAB.init( googlePublicKey );
    }
    
    protected override void OnPurchase(IAPProduct product)
    {
        GoogleIAB.purchaseProduct(product.id);
    }
    
    protected override void OnConsumePurchase(object consumeIdentifier)
    {
        // Identifiers of any other type, including the null sent after a failed purchase, are
        // ignored.
        if(consumeIdentifier is string)
        {
            GoogleIAB.consumeProduct((string)consumeIdentifier);
        }
    }
    
    public void ConsumeRestoredPurchases()
    {
        if(googlePurchasesToRestore.Count > 0)
        {
            // Consumes by product id, then empties the list so the same purchases are not reported
            // as pending again.
            GoogleIAB.consumeProducts(googlePurchasesToRestore.ConvertAll<string>(x => x.productId).ToArray());
            googlePurchasesToRestore.Clear();
        }
    }
    
    protected override bool OnHasPendingPurchases()
    {
        return googlePurchasesToRestore.Count > 0;
    }

    protected override string[] OnGetPendingPurchasesTokens()
    {
        List<string> tokens = new List<string>();
        foreach(GooglePurchase purchase in googlePurchasesToRestore)
        {
            Hashtable h = new Hashtable();
            
            MiniJSONUtils.SetString(h, "data", purchase.originalJson);
            MiniJSONUtils.SetString(h, "signature", purchase.signature);
            
            tokens.Add(MiniJSON.jsonEncode(h));
        }
        return tokens.ToArray();
    }

    protected override void OnConsumePendingPurchases()
    {
        if(googlePurchasesToRestore.Count > 0)
        {
            GoogleIAB.consumeProducts(googlePurchasesToRestore.ConvertAll<string>(x => x.productId).ToArray());
            googlePurchasesToRestore.Clear();
        }
    }
}
