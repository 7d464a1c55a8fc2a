/*
 * Simulates a store for the editor and unsupported platforms: each requested id becomes a product
 * priced 1 USD, shown as "$ 1", and each purchase succeeds with an empty token and consume
 * identifier. Both results arrive synchronously, inside the Init or Purchase call that asked for
 * them, and there are never pending purchases.
 */
using System.Collections.Generic;

public class IAPHandlerDummy : IAPHandler
{
    public IAPHandlerDummy() : base()
    {
    }
    
    protected override void OnInit(string[] productIds)
    {
        List<IAPProduct> products = new List<IAPProduct>();
        
        foreach(string id in productIds)
        {
            IAPProduct p = new IAPProduct();
            p.id = id;
            p.name = id;
            p.description = id;
            p.priceAmount = 1;
            p.priceCurrencyCode = "USD";
            p.localizedPrice = "$ " + p.priceAmount;
            
            products.Add(p);
        }
        
        OnInitComplete(true, products);
    }
    
    protected override void OnPurchase(IAPProduct product)
    {
        OnPurchaseComplete(true, string.Empty, string.Empty);
    }
    
    protected override void OnConsumePurchase(object consumeIdentifier)
    {
    }

    protected override bool OnHasPendingPurchases()
    {
        return false;
    }

    protected override string[] OnGetPendingPurchasesTokens()
    {
        return new string[0];
    }

    protected override void OnConsumePendingPurchases()
    {
    }
}
