/*
 * Defines the store-independent purchase flow that platform subclasses plug into: each public
 * method stores the caller's callback and delegates to an abstract On* method, and the subclass
 * reports back through OnInitComplete or OnPurchaseComplete, possibly later from store events.
 * Only one init callback and one purchase callback are held at a time, so a second Purchase before
 * the first completes replaces the stored callback and product.
 */
using System.Collections;
using System.Collections.Generic;

public abstract class IAPHandler
{
    private IAPHandlerInitResult initCallback;
    private bool initialized;

    private IAPHandlerPurchaseResult purchaseCallback;
    /// <summary>
    /// Protected so a subclass can read the product being bought while the store finishes the
    /// purchase.
    /// </summary>
    protected IAPProduct purchaseProduct;
    
    protected abstract void OnInit(string[] productIds);
    protected abstract void OnPurchase(IAPProduct product);
    protected abstract void OnConsumePurchase(object consumeIdentifier);
    protected abstract bool OnHasPendingPurchases();
    protected abstract string[] OnGetPendingPurchasesTokens();
    protected abstract void OnConsumePendingPurchases();
    
    protected IAPHandler()
    {
    }
    
    public bool IsInitialized
    {
        get
        {
            return initialized;
        }
    }
    
    public void Init(IAPHandlerInitResult initCallback, string[] productIds)
    {
        this.initCallback = initCallback;
        OnInit(productIds);
    }

    /// <summary>
    /// The callback is cleared before it is invoked, so each Init gets at most one result even if
    /// the subclass reports twice; initialized records the store's result.
    /// </summary>
    protected void OnInitComplete(bool res, List<IAPProduct> products)
    {
        initialized = res;

        IAPHandlerInitResult cb = initCallback;
        initCallback = null;
        
        if(cb != null)
            cb(res, products);
    }
    
    public void Purchase(IAPProduct product, IAPHandlerPurchaseResult purchaseCallback)
    {
        this.purchaseCallback = purchaseCallback;
        this.purchaseProduct = product;
        
        OnPurchase(product);
    }
    
    protected void OnPurchaseComplete(bool res, string token, object consumeIdentifier)
    {
        IAPHandlerPurchaseResult cb = purchaseCallback;
        IAPProduct product = purchaseProduct;
        purchaseCallback = null;
        purchaseProduct = null;
        
        if(cb != null)
            cb(res, product, token, consumeIdentifier);
    }
    
    public void ConsumePurchase(object consumeIdentifier)
    {
        OnConsumePurchase(consumeIdentifier);
    }
    
    public bool HasPendingPurchases()
    {
        return OnHasPendingPurchases();
    }

    /// <summary>
    /// Wraps each pending token as a string in a JSON array; a null token array is encoded as an
    /// empty list.
    /// </summary>
    public string GetPendingPurchasesData()
    {
        string[] tokens = OnGetPendingPurchasesTokens();
        
        ArrayList pending = new ArrayList();
        if(tokens != null)
        {
            for(int i = 0; i < tokens.Length; i++)
            {
                pending.Add(tokens[i]);
            }
        }
        
        return MiniJSON.jsonEncode(pending);
    }
    
    public void ConsumePendingPurchases()
    {
        OnConsumePendingPurchases();
    }
}
