/*
 * Holds the market's current prize list and the server time at which that list expires.
 * HasToRefresh reports when a new list is needed, RefreshPrizes installs one, and the lookups find
 * prizes by string id.
 */
using System.Collections;
using System.Collections.Generic;

public class MarketFeatureData 
{
	public List <MarketPrizeData> marketPrizes = new List<MarketPrizeData>(); 
	/// <summary>
	/// -1 marks a market that has never been filled.
	/// </summary>
	public int expirationTime = -1;
	
	public bool HasToRefresh(int serverTime)
	{
		// Expiry is inclusive: with expirationTime 5000, a serverTime of 5000 already needs a
		// refresh.
		if(expirationTime == -1 || serverTime >= expirationTime)
			return true;
		
		return false;
	}
	
	public void RefreshPrizes(List <MarketPrizeData> marketPrizes, int expirationTime)
	{
		this.expirationTime = expirationTime;
		// Stores the caller's list itself rather than a copy.
		this.marketPrizes = marketPrizes;
	}
	
	/// <summary>
	/// Takes a Hashtable directly. A missing ExpirationTime gives -1, so the result reports that it
	/// needs a refresh.
	/// </summary>
	public static MarketFeatureData FromJson(Hashtable ht)
	{
		return new MarketFeatureData{
			expirationTime = MiniJSONUtils.GetInt32(ht, "ExpirationTime", -1),
			marketPrizes = MarketPrizeData.FromJsonArray(MiniJSONUtils.GetArrayList(ht, "Prizes", new ArrayList())),
		};
	}
	
	public bool HasPrize(string prizeId)
	{
		for(int i = 0; i < marketPrizes.Count; ++i)
		{
			if(marketPrizes[i].Id == prizeId)
				return true;
		}
		
		return false;
	}
	
	public void RemovePrize(string prizeId)
	{
		for(int i = 0; i < marketPrizes.Count; ++i)
		{
			if(marketPrizes[i].Id == prizeId)
			{
				// Only the first prize with this id is removed.
				marketPrizes.RemoveAt(i);
				break;
			}
		}
	}
	
	public MarketPrizeData GetPrize(string prizeId)
	{
		for(int i = 0; i < marketPrizes.Count; ++i)
		{
			if(marketPrizes[i].Id == prizeId)
			{
				return marketPrizes[i];
			}
		}
		
		return null;
	}
}
