/*
 * Drives four purchase flows through one singleton: summoning a hero from a scroll, buying a shop
 * entry with currency or as an in-app purchase, rolling a vault and buying a pack offer. Each
 * public entry point first rejects the call through its callback while a server request is
 * outstanding. Otherwise it stores the target, callback and options, validates availability and
 * price, may show a confirmation popup, then marks itself busy and calls GameServer or IAPManager.
 * The response handler clears the busy flag, hides the waiting popup, may show prizes, and ends in
 * the matching Dispatch method, which clears the stored fields and then invokes the caller's
 * callback. The busy flag and the options field are shared by all four flows, so only one server
 * request runs at a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PurchaseManager : MonoBehaviorSingleton<PurchaseManager> {
    /// <summary>
    /// Set just before each GameServer or IAPManager request and cleared at the start of each
    /// response handler; IsBusy exposes it, so it is false while a confirmation popup is open.
    /// </summary>
    bool waitingServer;
    /// <summary>
    /// Waiting popup currently shown, or null when none is tracked; HideWaitingServer resets it.
    /// </summary>
    GUI3DPopup waitingServerPopup;
    
	/// <summary>
	/// Each flow keeps its target and callback in a pair of fields from the public call until its
	/// Dispatch method clears them.
	/// </summary>
	private ShopEntry buyingShopEntry;
	private System.Action<bool, ShopEntry, List<PrizeResult>> onBuyShopEntryComplete;
	
	private SummonScrollsEntry summoningScrollEntry;
	private System.Action<bool, SummonScrollsEntry, PrizeResult> onSummonHeroComplete;

    private VaultData rollingVaultData;
    private System.Action<bool, VaultData, VaultPrizeResult> onRollVaultComplete;

    private PackOfferData buyingPackOfferData;
    private System.Action<bool, PackOfferData, List<PrizeResult>> onBuyPackOfferDataComplete;

    /// <summary>
    /// Flags from the most recent public call; one field serves every flow and is read again by the
    /// response handlers after the server replies.
    /// </summary>
    private PurchaseOptions options;

    /// <summary>
    /// True from the start of the summon cinematic until its completion delegate opens the hero
    /// data screen, or until Update sees a GameServer error.
    /// </summary>
    private bool summonCinematicInProgress;
    
    private ShowPrizesManager showPrizesManager;
    
    #region Properties
    
    public bool IsBusy{
        get{ return waitingServer; }
    }
    
    public bool IsSummonCinematicInProgress{
        get{ return summonCinematicInProgress; }
    }

    #endregion
    
    #region MonoBehaviorSingleton implementation
    
    protected override void Initialize()
    {
        base.Initialize ();
        // The ShowPrizesManager singleton is looked up once here and reused by the shop, vault and
        // pack prize displays.
        if( showPrizesManager == null ){
            showPrizesManager = MonoBehaviorSingleton<ShowPrizesManager>.Instance;
        }
    }
    
    #endregion
    
    #region Events of dependent objects
    
    private void ShowWaitingServer(){
        // Does nothing unless the current options include ShowWaitingServer, and never opens a
        // second popup while one is tracked.
        if( (options & PurchaseOptions.ShowWaitingServer) == PurchaseOptions.ShowWaitingServer ){
            if( !waitingServerPopup ){
                waitingServerPopup = GUI3DPopupManager.Instance.ShowPopup( "WaitingServer" );
            }
        }
    }
    
    private void HideWaitingServer(){
        // Closing with Cancel and dropping the reference lets the next ShowWaitingServer open a
        // fresh popup.
        if( waitingServerPopup ){
            waitingServerPopup.Close( PopupResult.Cancel );
            waitingServerPopup = null;
        }
    }
    
    #endregion
    
    #region Summon Hero
    
    /// <summary>
    /// Begins hero purchase process.
    /// </summary>
	public void SummonHero( SummonScrollsEntry scrollEntry, 
                            System.Action<bool, SummonScrollsEntry, PrizeResult> onSummonHeroComplete, 
                            PurchaseOptions options )
    {        
		// A busy manager reports failure straight to the given callback and leaves the stored
		// fields alone, so the request in flight keeps its own callback.
		if( IsBusy ){
			if (onSummonHeroComplete != null )
				onSummonHeroComplete( false, scrollEntry, default(PrizeResult) );
			return;
		}
		
		//Store buy data
		this.summoningScrollEntry = scrollEntry;
		this.onSummonHeroComplete = onSummonHeroComplete;
        this.options = options;
        
        //Move through validation sequence
        if( !GameData.Instance.PlayerData.SquadData.CanAddHero() ){
            // Checks run in order (squad space, then price, then CanSummonHero), and the first one
            // that fails ends the flow with a failed dispatch. When the squad is full but its
            // capacity can still grow, TeamIsFullPopup appears only under ShowBuyMissingResources;
            // a maxed squad gets the message popup regardless of options.
            if( GameData.Instance.PlayerData.SquadData.CanLevelUpCapacity ){
                if( (options & PurchaseOptions.ShowBuyMissingResources) == PurchaseOptions.ShowBuyMissingResources ){
                    GUI3DPopupManager.Instance.ShowPopup("TeamIsFullPopup", OnTeamIsFullPopupClose);
                }
            }else{
                GUI3DPopupManager.Instance.ShowPopup("MessagePopup", new GUI3DLocalizationTextProxy("Shop", "MAX HEROES REACHED").ToString() );
            }
            // Failure is dispatched at once; the team-full popup's handler only opens
            // BuyExpansionPopup and does not resume the summon.
            DispatchSummonHeroComplete(false, default(PrizeResult));
        }else if( !GameData.Instance.PlayerData.ValidatePrice(scrollEntry.price) ){
            if( (options & PurchaseOptions.ShowBuyMissingResources) == PurchaseOptions.ShowBuyMissingResources) {
                // The gem popup is chosen whenever the price has any gem cost, so 50 gems plus
                // 1000 gold opens it; any price without gems opens the gold popup.
                if (scrollEntry.price.Gems > 0)
                    GetCurrencyPopup.ShowForGems();
                else
                    GetCurrencyPopup.ShowForGold();
            }
            DispatchSummonHeroComplete(false, default(PrizeResult));
        }else if( GameData.Instance.PlayerData.CanSummonHero(scrollEntry.Id) ){
			// Busy is set before the request, so overlapping calls are rejected until
			// OnSummonHeroResponse runs.
			waitingServer = true;
            ShowWaitingServer();
            // The request carries the current server time from GetServerTimeNow.
            MonoBehaviorSingleton<GameServer>.Instance.SummonHero( scrollEntry.Id, MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow(), OnSummonHeroResponse);
		}else{
            // Reached when the squad and price checks pass but CanSummonHero returns false for
            // this scroll id.
            DispatchSummonHeroComplete(false, default(PrizeResult));
        }
	}
	
	private void OnSummonHeroResponse(bool res, PrizeResult prizeResult){
		// Busy is cleared and the waiting popup closed before any cinematic or callback runs, so a
		// callback may start another purchase.
		waitingServer = false;
        HideWaitingServer();
		
		// The cinematic path needs success, at least one hero and ShowPrizesAfterPurcahse, and it
		// shows only heroes[0]. The caller's callback fires only when the hero data screen opened
		// after the cinematic is closed, so with this option the dispatch can come long after the
		// server reply.
		if( res && prizeResult.heroes.Count > 0){
            if( (options & PurchaseOptions.ShowPrizesAfterPurcahse) == PurchaseOptions.ShowPrizesAfterPurcahse ){
                summonCinematicInProgress = true;
                SummonCinematicScreen.Show( delegate{
                    GenericDataScreenParameters parameters = new GenericDataScreenParameters();
                    parameters.mode = GenericDataScreenMode.Default;
                    parameters.hero = prizeResult.heroes[0];
                    parameters.onCloseCallback = delegate {
                        SummonCinematicScreen.Hide();
                        DispatchSummonHeroComplete(res, prizeResult);                    
                    };
                    GenericHeroDataScreen.Show(parameters);
                    // The flag drops as soon as the data screen is shown, before that screen
                    // closes and the dispatch happens.
                    summonCinematicInProgress = false;
                }, prizeResult.heroes[0] );
            }else{
                DispatchSummonHeroComplete(res, prizeResult);    
            }
        }else{
           	// Failures and results with no heroes are passed through unchanged.
           	DispatchSummonHeroComplete(res, prizeResult);
        }            
	}
	
    private void OnTeamIsFullPopupClose( GUI3DPopup popup, PopupResult result ){
        // Only Yes opens BuyExpansionPopup; the summon was already reported as failed.
        if( result == PopupResult.Yes ){
            GUI3DManager.Instance.ActivateGUI("BuyExpansionPopup", null);            
        }
    }

    private void DispatchSummonHeroComplete(bool res, PrizeResult prize){
		if( this.onSummonHeroComplete != null ){
            // The callback and entry are copied and the fields cleared before the call, so a
            // callback that starts a new summon keeps the data it has just stored.
            System.Action<bool, SummonScrollsEntry, PrizeResult> onSummonHeroCompleteBkp = onSummonHeroComplete;
            SummonScrollsEntry buyingScrollBkp = summoningScrollEntry;
			onSummonHeroComplete = null;
			summoningScrollEntry = null;
            onSummonHeroCompleteBkp( res, buyingScrollBkp, prize );
		}else{
			// State is cleared even when no callback was given.
			onSummonHeroComplete = null;
			summoningScrollEntry = null;			
		}
	}
    
    #endregion
    
    #region Buy Shop Entry
    
    public void BuyShopEntry( ShopEntry entry,
		                      System.Action<bool, ShopEntry, List<PrizeResult>> onBuyShopEntryComplete, 
                              PurchaseOptions options )
    {
		// Same busy rejection as SummonHero, with a null prize list.
		if( IsBusy ){
			if( onBuyShopEntryComplete != null )
				onBuyShopEntryComplete(false, entry, null);
			return;
		}
		
		this.buyingShopEntry = entry;
		this.onBuyShopEntryComplete = onBuyShopEntryComplete;
        this.options = options;
        
        // A false result from the entry's ValidateCanBePurchased fails at once, with no popup.
        if( !entry.ValidateCanBePurchased() ){
            DispatchBuyShopEntryComplete(false, null);
            return;
        }

        // One server timestamp serves the cost checks and the direct BuyShop calls below; the
        // confirmation path takes a fresh one when Yes is chosen.
        int timestamp = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
        if(!entry.IsIAP)
        {
            // Gem and gold costs are both read for this timestamp and validated together as one
            // PriceData.
            int costGems = entry.GetCostGems(timestamp, true);
            int costGold = entry.GetCostGold(timestamp, true);

            //In case has no enough currency to do this purchase
            if (!GameData.Instance.PlayerData.ValidatePrice(new PriceData(costGold, costGems)))
            {
                if ((options & PurchaseOptions.ShowBuyMissingResources) == PurchaseOptions.ShowBuyMissingResources)
                {
                    // As in SummonHero, any gem cost selects the gem popup.
                    if (costGems > 0)
                        GetCurrencyPopup.ShowForGems();
                    else
                        GetCurrencyPopup.ShowForGold();
                }
                DispatchBuyShopEntryComplete(false, null);
                return;
            }
            //Store buy data
            this.buyingShopEntry = entry;
            this.onBuyShopEntryComplete = onBuyShopEntryComplete;
            this.options = options;

            //Normal shop entry
            if ((options & PurchaseOptions.ShowConfirmation) == PurchaseOptions.ShowConfirmation)
            {
                // The server call waits for the confirmation popup; closing it with anything but
                // Ok reports failure to the stored callback.
                ShopItemInfoPopup.ShowShopPopup(entry, OnConfirmShopEntryPurchaseClosed);
            }
            else
            {
                // Without ShowConfirmation the purchase goes straight to GameServer.BuyShop.
                waitingServer = true;
                ShowWaitingServer();
                MonoBehaviorSingleton<GameServer>.Instance.BuyShop(buyingShopEntry, timestamp, string.Empty, OnShopEntryBought);
            }
        }
        else
        {
            //In case trying to buy IAP but not has IAP service available
            if (!MonoBehaviorSingleton<IAPManager>.Instance.IsInitialized()){
                // The callback is invoked directly here, with no waiting popup and no busy flag
                // set.
                Debug.LogWarning("IAP Manager not initialized, can't purchase In Apps");
                if( onBuyShopEntryComplete != null )
                    onBuyShopEntryComplete( false, entry, null );
                return;
            }
            //Store buy data
            this.buyingShopEntry = entry;
            this.onBuyShopEntryComplete = onBuyShopEntryComplete;
            this.options = options;
            //When running on editor
            if (Application.isEditor)
            {
                // In the editor an in-app entry is sent to GameServer.BuyShop like a currency
                // purchase, so OnShopEntryBought handles the reply and may show prizes.
                waitingServer = true;
                ShowWaitingServer();
                MonoBehaviorSingleton<GameServer>.Instance.BuyShop(entry, timestamp, string.Empty, OnShopEntryBought);
            }
            else
            {
                waitingServer = true;
                ShowWaitingServer();
                // On devices the purchase goes through IAPManager, whose completion handler
                // dispatches without showing prizes.
                MonoBehaviorSingleton<IAPManager>.Instance.BuyIAP(entry, OnIAPPurchaseComplete);
            }
            // Runs right after the request starts, in the editor and on device, before any result
            // is known.
            MonoBehaviorSingleton<AppRaterManager>.Instance.SetInAppPurchaseBought();
        }
    }
    
    private void OnConfirmShopEntryPurchaseClosed(GUI3DPopup popup, PopupResult result){
        if( result == PopupResult.Yes ){
            // A fresh server timestamp is taken when the player confirms, so the request can carry
            // a later time than the price check in BuyShopEntry.
            int timestamp = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
            waitingServer = true;
            ShowWaitingServer();
            MonoBehaviorSingleton<GameServer>.Instance.BuyShop(buyingShopEntry, timestamp, string.Empty, OnShopEntryBought);
        }else{
            DispatchBuyShopEntryComplete(false, null);
        }
    }
    
    private void OnIAPPurchaseComplete( bool res, ShopEntry shopEntry, List<PrizeResult> prizes ) {
        // In-app results skip the prize display and go straight to dispatch.
        waitingServer = false;
        HideWaitingServer();
        DispatchBuyShopEntryComplete(res, prizes);
    }

    private void OnShopEntryBought(bool res, List<PrizeResult> prizes) {
		waitingServer = false;
        HideWaitingServer();

        // Prizes are shown only for a successful, non-empty result under ShowPrizesAfterPurcahse.
        // Each PrizeResult is reduced to its prizeData, and the dispatch waits until
        // ShowPrizesManager invokes the closing delegate.
        if( res && prizes != null && prizes.Count > 0){
            if( (options & PurchaseOptions.ShowPrizesAfterPurcahse) == PurchaseOptions.ShowPrizesAfterPurcahse ){
                 showPrizesManager.ShowPrizes( prizes.ConvertAll<PrizeData>( (x) => x.prizeData ), delegate{
                    DispatchBuyShopEntryComplete(res, prizes);
                 } );
            }else{
               DispatchBuyShopEntryComplete(res, prizes); 
            }
        }else{
            DispatchBuyShopEntryComplete(res, prizes);
        }
    }
    
    private void DispatchBuyShopEntryComplete(bool res, List<PrizeResult> prizes){
		// Same copy, clear and invoke order as DispatchSummonHeroComplete, so the callback may
		// start another shop purchase.
		if( this.onBuyShopEntryComplete != null ){
            System.Action<bool, ShopEntry, List<PrizeResult>> onBuyShopEntryCompleteBkp = onBuyShopEntryComplete;
            ShopEntry buyingShopEntryBkp = buyingShopEntry;
			onBuyShopEntryComplete = null;
			buyingShopEntry = null;
            onBuyShopEntryCompleteBkp(res, buyingShopEntryBkp, prizes);
		}else{
			onBuyShopEntryComplete = null;
			buyingShopEntry = null;
		}        
    }
    
    #endregion
    
    #region Roll Vault

    /// <summary>
    /// Begins vault purchase process.
    /// </summary>
    public void RollVault(VaultData vault,
                            System.Action<bool, VaultData, VaultPrizeResult> onRollVaultComplete,
                            PurchaseOptions options )
    {
        // Rejected while busy, with a null vault prize.
        if( IsBusy ){
            if (onRollVaultComplete != null )
                onRollVaultComplete( false, vault, null );
            return;
        }
        
        //Store buy data
        this.rollingVaultData = vault;
        this.onRollVaultComplete = onRollVaultComplete;
        this.options = options;

        int timestamp = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
        
        //Move through validation sequence
        if (!vault.CanBeUsed(timestamp))
        {
            // A vault that CanBeUsed rejects at this server time fails without any popup.
            DispatchRollVaultComplete(false, null);
        }
        else
        {
            // The roll price comes from RollCostGems and RollCostGold and is validated as one
            // PriceData.
            int costGems = vault.RollCostGems;
            int costGold = vault.RollCostGold;
            if( !GameData.Instance.PlayerData.ValidatePrice(new PriceData(costGold, costGems )) ){
                if( (options & PurchaseOptions.ShowBuyMissingResources) == PurchaseOptions.ShowBuyMissingResources ) {
                    if (costGems > 0)
                        GetCurrencyPopup.ShowForGems();
                    else
                        GetCurrencyPopup.ShowForGold();
                }
                DispatchRollVaultComplete(false, null);
            }else{
                //Show confirmation and make purchase when confirm button is clicked.
                if( (options & PurchaseOptions.ShowConfirmation ) == PurchaseOptions.ShowConfirmation){
                    // With ShowConfirmation the roll waits for ShopVaultInfoPopup;
                    // OnConfirmVaultRollClosed sends it on Yes and fails it otherwise.
                    ShopVaultInfoPopup.ShowShopPopupVault( vault, OnConfirmVaultRollClosed );
                }else{
                    waitingServer = true;
                    ShowWaitingServer();
                    // The direct roll passes false as the second argument, the same value the
                    // confirmed roll uses.
                    MonoBehaviorSingleton<GameServer>.Instance.RollVault(vault, false, timestamp, OnRollVaultComplete);
                }
            }
        }
    }
    
    private void OnConfirmVaultRollClosed( GUI3DPopup popup, PopupResult result ){
        if( result == PopupResult.Yes ){
            // Rolls the vault stored by RollVault, using the server time at the moment of
            // confirmation.
            int timestamp = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
            waitingServer = true;
            ShowWaitingServer();
            MonoBehaviorSingleton<GameServer>.Instance.RollVault(rollingVaultData, false, timestamp, OnRollVaultComplete);            
        }else{
            DispatchRollVaultComplete(false, null);
        }
    }
    
    private void OnRollVaultComplete(bool res, VaultPrizeResult prize){
        waitingServer = false;
        HideWaitingServer();
        
        // Prize display needs success, a non-null prize and a non-empty rollPrizesPerSet. That
        // array is copied into a list for ShowPrizesManager, and the dispatch waits for its
        // closing delegate.
        if( res && prize != null && prize.rollPrizesPerSet.Length > 0){
            if( (options & PurchaseOptions.ShowPrizesAfterPurcahse) == PurchaseOptions.ShowPrizesAfterPurcahse ){
                showPrizesManager.ShowPrizes( new List<PrizeData>( prize.rollPrizesPerSet ), delegate {
                    DispatchRollVaultComplete(res, prize);                    
                 });
            }else{
                DispatchRollVaultComplete(res, prize);    
            }
        }else{
            DispatchRollVaultComplete(res, prize);
        }            
    }
    
    private void DispatchRollVaultComplete(bool res, VaultPrizeResult prize){
        // Copy, clear, then invoke, so a callback can roll another vault right away.
        if( this.onRollVaultComplete != null ){
            
            System.Action<bool, VaultData, VaultPrizeResult> onRollVaultCompleteBkp = onRollVaultComplete;
            VaultData buyingVaultBkp = rollingVaultData;
            onRollVaultComplete = null;
            rollingVaultData = null;
            onRollVaultCompleteBkp( res, buyingVaultBkp, prize );
        }else{
            onRollVaultComplete = null;
            rollingVaultData = null;
        }
    }
    
    #endregion
    
    #region Buy Pack Offer

    /// <summary>
    /// Begins pack offer purchase process.
    /// </summary>
    public void BuyPackOffer(PackOfferData packOffer,
                            System.Action<bool, PackOfferData, List<PrizeResult>> onBuyPackOfferDataComplete,
                            PurchaseOptions options )
    {
        // Rejected while busy, with a null prize list.
        if( IsBusy ){
            if (onBuyPackOfferDataComplete != null )
                onBuyPackOfferDataComplete( false, packOffer, null );
            return;
        }
        
        //Store buy data
        this.buyingPackOfferData = packOffer;
        this.onBuyPackOfferDataComplete = onBuyPackOfferDataComplete;
        this.options = options;

        
        int timestamp = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
        
        //Move through validation sequence
        if (!packOffer.CanBeUsed(timestamp))
        {
            // Availability is judged by the offer's CanBeUsed at the current server time.
            DispatchBuyPackOfferDataComplete(false, null);
        }
        else 
        {
            // The price comes from OfferCostGems and OfferCostGold; on failure, any gem cost
            // selects the gem popup.
            int costGems = packOffer.OfferCostGems;
            int costGold = packOffer.OfferCostGold;
            if (!GameData.Instance.PlayerData.ValidatePrice(new PriceData(costGold, costGems)))
            {
                if ((options & PurchaseOptions.ShowBuyMissingResources) == PurchaseOptions.ShowBuyMissingResources)
                {
                    if (costGems > 0)
                        GetCurrencyPopup.ShowForGems();
                    else
                        GetCurrencyPopup.ShowForGold();
                }
                DispatchBuyPackOfferDataComplete(false, null);
            }
            else
            {
                //Show confirmation and make purchase when confirm button is clicked.
                if ((options & PurchaseOptions.ShowConfirmation) == PurchaseOptions.ShowConfirmation)
                {
                    // With ShowConfirmation the purchase waits for ShopPackOfferInfoPopup and
                    // continues in OnConfirmBuyPackOfferPurchaseClosed.
                    ShopPackOfferInfoPopup.Show(packOffer, OnConfirmBuyPackOfferPurchaseClosed);
                }
                else
                {
                    waitingServer = true;
                    ShowWaitingServer();
                    // Sends the stored offer, which at this point is the same object as packOffer.
                    MonoBehaviorSingleton<GameServer>.Instance.BuyPackOffer(buyingPackOfferData, timestamp, OnPackOfferBought);
                }
            }
        }
    }
    
    private void OnConfirmBuyPackOfferPurchaseClosed( GUI3DPopup popup, PopupResult result ){
        if( result == PopupResult.Yes ){
            // A new server timestamp is taken when the player confirms.
            int timestamp = MonoBehaviorSingleton<GameServer>.Instance.GetServerTimeNow();
            waitingServer = true;
            ShowWaitingServer();
            MonoBehaviorSingleton<GameServer>.Instance.BuyPackOffer(buyingPackOfferData, timestamp, OnPackOfferBought);
        }else{
            DispatchBuyPackOfferDataComplete(false, null);
        }
    }
    
    private void OnPackOfferBought(bool res, List<PrizeResult> prizes){
        waitingServer = false;
        HideWaitingServer();
        
        // Same prize rule as the shop flow: success, a non-null and non-empty list, and
        // ShowPrizesAfterPurcahse; otherwise the result passes straight to dispatch.
        if( res && prizes != null && prizes.Count > 0){
            if( (options & PurchaseOptions.ShowPrizesAfterPurcahse) == PurchaseOptions.ShowPrizesAfterPurcahse ){
                 showPrizesManager.ShowPrizes( prizes.ConvertAll<PrizeData>( (x) => x.prizeData ), delegate{
                    DispatchBuyPackOfferDataComplete(res, prizes);
                 } );
            }else{
               DispatchBuyPackOfferDataComplete(res, prizes); 
            }
        }else{
            DispatchBuyPackOfferDataComplete(res, prizes);
        }            
    }
    
    private void DispatchBuyPackOfferDataComplete(bool res, List<PrizeResult> prizes){
        // The fields are cleared before the callback runs, as in the other dispatch methods.
        if( this.onBuyPackOfferDataComplete != null ){
            
            System.Action<bool, PackOfferData, List<PrizeResult>> onBuyPackOfferDataCompleteBkp = onBuyPackOfferDataComplete;
            PackOfferData buyingPackOfferBkp = buyingPackOfferData;
            onBuyPackOfferDataComplete = null;
            buyingPackOfferData = null;
            onBuyPackOfferDataCompleteBkp( res, buyingPackOfferBkp, prizes );
        }else{
            onBuyPackOfferDataComplete = null;
            buyingPackOfferData = null;
        }
    }
  
    #endregion


	#region Update
    
    public void Update () {
        // On each Update call, a GameServer error seen while the cinematic flag is set clears the
        // flag, whether or not the cinematic's own completion delegate has run.
        if( summonCinematicInProgress && MonoBehaviorSingleton<GameServer>.Instance.Error ){
            summonCinematicInProgress = false;
        }
	}
    
    #endregion

}
