/*
 * Coordinates in-app purchases between the game, the platform store handler and the game server.
 * InitializePurchasing picks a handler by platform and caches the products it reports; BuyIAP maps
 * a shop entry to a store product, asks the handler to buy it, sends the resulting token to the
 * server with BuyShop, and only after the server accepts it consumes the purchase, tracks it and
 * calls the caller back with prizes. The purchasing fields mark one purchase in progress and are
 * cleared together by DispatchPurchaseCallback. Pending store purchases go through a similar
 * server round trip in ProcessPendingPurchases.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class IAPManager : MonoBehaviorSingleton<IAPManager>
{
    private ShopEntry purchasingShopEntry;
    private IAPProduct purchasingProduct;
    private IAPPurchaseResultDelegate purchaseCompleteCallback;
    /// <summary>
    /// Set when the store reports success and used once the server confirms, to consume that store
    /// purchase.
    /// </summary>
    private object purchaseConsumeIdentifier;

    /// <summary>
    /// Non-null while a pending-purchase request to the server is outstanding.
    /// </summary>
    private IAPProcessPendingPurchasesResultDelegate processPendingPurchasesCompleteCallback;

    private bool initialized;
    private bool initializing;
    
    private List<IAPProduct> products = new List<IAPProduct>();
    
    private IAPHandler handler;

    public void InitializePurchasing(string[] iapIds)
    {
        // A failed init clears both flags, so a later call starts over with a fresh handler.
        if(IsInitialized() == true || initializing == true)
        {
            return;
        }

        initializing = true;
        
        // The editor always gets the simulated store, even when the build target is Android or
        // iPhone.
        if(Application.isEditor)
        {
            handler = new IAPHandlerDummy();
        }
        else if(Application.platform == RuntimePlatform.Android)
        {
            handler = new IAPHandlerAndroid(GetGooglePublicKey());
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            handler = new IAPHandlerIos();
        }
        else
        {
            handler = new IAPHandlerDummy();
        }
        
        handler.Init(OnInitComplete, iapIds);
    }
    
    protected void OnInitComplete(bool res, List<IAPProduct> products)
    {
        initializing = false;
        initialized = res;

        // A null product list, as sent when billing is not supported, keeps the products from any
        // earlier init.
        if(products != null)
        {
            this.products.Clear();
            this.products.AddRange(products);
        }
    }
    
    public bool IsInitialized()
    {
        return initialized;
    }
    
    public IAPProduct GetIAPProduct(string id)
    {
        if(IsInitialized() == false)
        {
            return null;
        }
        
        return this.products.Find(x => x.id == id);
    }
    
    public IAPProduct GetIAPProduct(ShopEntry shopEntry)
    {
        if(IsInitialized() == false)
        {
            return null;
        }
        
        // The market id for the current platform is the store product id: a shop entry mapped to
        // market id "gems_small" returns the cached product whose id is "gems_small", or null if
        // the store did not list it.
        ShopMarketEntry marketEntry = ShopMarketMasterList.Instance.GetEntryByPlatformIdAndShopId(GameData.Instance.PlatformId, shopEntry.Id);
        if(marketEntry == null)
        {
            return null;
        }
        
        return GetIAPProduct(marketEntry.MarketId);
    }
    
    public void BuyIAP(ShopEntry shopEntry, IAPPurchaseResultDelegate purchaseCompleteCallback)
    {
        // A non-null purchasingShopEntry means a purchase is still in progress; every rejection
        // below reports failure with null prizes and leaves the purchase state untouched.
        if(purchasingShopEntry != null)
        {
            Debug.LogError("There is a purchase already in progress: " + purchasingShopEntry.Id);
            if(purchaseCompleteCallback != null)
            {
                purchaseCompleteCallback(false, shopEntry, null);
            }
            return;
        }
        
        if(IsInitialized() == false)
        {
            Debug.LogError("IAPManager isn't initialized");
            if(purchaseCompleteCallback != null)
            {
                purchaseCompleteCallback(false, shopEntry, null);
            }
            return;
        }
        
        if(shopEntry.IsIAP == false)
        {
            Debug.LogError("Shop entry " + shopEntry.Id + " isn't an InApp");
            if(purchaseCompleteCallback != null)
            {
                purchaseCompleteCallback(false, shopEntry, null);
            }
            return;
        }
        
        ShopMarketEntry marketEntry = ShopMarketMasterList.Instance.GetEntryByPlatformIdAndShopId(GameData.Instance.PlatformId, shopEntry.Id);
        if(marketEntry == null)
        {
            Debug.LogError("Shop entry " + shopEntry.Id + " doesn't have a market entry for platform " + GameData.Instance.PlatformId);
            if(purchaseCompleteCallback != null)
            {
                purchaseCompleteCallback(false, shopEntry, null);
            }
            return;
        }
        
        IAPProduct product = GetIAPProduct(marketEntry.MarketId);
        if(product == null)
        {
            Debug.LogError("Shop entry " + shopEntry.Id + " doesn't exist in the market / isn't available for purchase");
            if(purchaseCompleteCallback != null)
            {
                purchaseCompleteCallback(false, shopEntry, null);
            }
            return;
        }
        
        // State is stored before calling the handler because the simulated store completes inside
        // Purchase, and OnPurchaseComplete reads purchasingShopEntry.
        purchasingShopEntry = shopEntry;
        purchasingProduct = product;
        this.purchaseCompleteCallback = purchaseCompleteCallback;
        purchaseConsumeIdentifier = null;

        try
        {
            // If the probucts were retrieved (asynchronously) then we can initiate the purchase
            Debug.Log (string.Format("Purchasing product asychronously: '{0}'", product.id)) ;

            handler.Purchase(product, OnPurchaseComplete);
        }
        catch (Exception ex)
        {
            Debug.LogError ("BuyProductID: FAIL. Exception during purchase. " + ex);
            // Clears the purchase state so a later BuyIAP is not rejected as already in progress.
            DispatchPurchaseCallback(false, null);
        }
    }
    
    public bool HasPendingPurchases()
    {
        if(IsInitialized() == false)
        {
            Debug.LogError("IAPManager isn't initialized");
            return false;
        }
        
        return handler.HasPendingPurchases();
    }
    
    public void ProcessPendingPurchases(IAPProcessPendingPurchasesResultDelegate processPendingPurchasesCompleteCallback)
    {
        if(this.processPendingPurchasesCompleteCallback != null)
        {
            Debug.LogError("Already processing pending purchases");
            if(processPendingPurchasesCompleteCallback != null)
            {
                processPendingPurchasesCompleteCallback(false, null);
            }
            return;
        }
        
        // With nothing pending, the callback gets false and the in-progress marker is never set.
        if(HasPendingPurchases() == true)
        {
            this.processPendingPurchasesCompleteCallback = processPendingPurchasesCompleteCallback;
            
            String pendingData = handler.GetPendingPurchasesData();
            GameServer.Instance.ProcessPendingPurchases(GameServer.Instance.GetServerTimeNow(), pendingData, OnProcessPendingPurchasesComplete);
        }
        else
        {
            if(processPendingPurchasesCompleteCallback != null)
            {
                processPendingPurchasesCompleteCallback(false, null);
            }
        }
    }
    
    private void OnProcessPendingPurchasesComplete(bool res, ProcessPendingPurchasesResponse response)
    {
        
        IAPProcessPendingPurchasesResultDelegate cb = processPendingPurchasesCompleteCallback;
        processPendingPurchasesCompleteCallback = null;

        // Store purchases are consumed only when the server reports success, so a failed request
        // leaves them pending for the next call.
        if(res == true)
        {
            handler.ConsumePendingPurchases();
        }

        if(cb != null)
        {
            if(response != null)
            {
                cb(res, response.processedPrizes);
            }
            else
            {
                cb(res, null);
            }
        }
    }
    
    private void DispatchPurchaseCallback(bool ok, List<PrizeResult> prizes)
    {
        
        // State is copied and cleared before the callback runs, so the callback may start another
        // purchase.
        IAPPurchaseResultDelegate cb = purchaseCompleteCallback;
        ShopEntry shopEntry = purchasingShopEntry;
        purchaseCompleteCallback = null;
        purchasingShopEntry = null;
        purchasingProduct = null;
        purchaseConsumeIdentifier = null;

        if(cb != null)
        {
            cb(ok, shopEntry, prizes);
        }
    }
    
    private void OnPurchaseComplete(bool res, IAPProduct product, string token, object consumeIdentifier)
    {
        if (res)
        {
            this.purchaseConsumeIdentifier = consumeIdentifier;
            // The server receives the store token and decides the prizes; nothing is consumed yet.
            GameServer.Instance.BuyShop(purchasingShopEntry, GameServer.Instance.GetServerTimeNow(), token, OnBuyShopComplete);
        }
        else
        {
            DispatchPurchaseCallback(false, null);
        }
    }
    
    private void OnBuyShopComplete(bool res, List<PrizeResult> prizes)
    {
        if (res)
        {
            // Consuming and tracking happen only after the server accepts the token, and before
            // DispatchPurchaseCallback clears purchasingProduct, which the tracking call needs.
            handler.ConsumePurchase(purchaseConsumeIdentifier);
			
			Analytics.Instance.TrackInAppPurchase(purchasingProduct);
        }
        
        DispatchPurchaseCallback(res, prizes);
    }
    
    private string GetGooglePublicKey()
    {
        string ret = string.Empty;
        
        // Production builds get one key, Dev, QA and Loc share another, and any other build type
        // gets string.Empty.
        switch (BlackLordInfo.Instance.GetBuildTypeSelector())
        {
            case BlackLordInfo.BuildTypeSelector.Production:
                ret = "YOUR_GOOGLE_PLAY_PUBLIC_KEY_PRODUCTION";
                 break;
                 
            case BlackLordInfo.BuildTypeSelector.Dev:
            case BlackLordInfo.BuildTypeSelector.QA:
            case BlackLordInfo.BuildTypeSelector.Loc:
                ret = "YOUR_GOOGLE_PLAY_PUBLIC_KEY_DEVELOPMENT";
                 break;
                 
            default:
                ret = string.Empty;
                 break;
        }
        
        return ret;
    }
}
