/*
 * Maps server prize data to UI sprites. A hero prize whose avatar id appears in
 * specificHeroesPrizeIcons gets that entry's sprite, and every other prize falls back to one icon
 * per prize type. The id lookup table is built from the inspector array in Initialize, so avatar
 * lookups return nothing until that has run.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpecificHeroesPrizeIcon
{
	public string avatarId;
	public Sprite sprite;
}

public class ServerPrizeIconFactory : MonoBehaviorSingleton<ServerPrizeIconFactory>
{
	public Sprite IconGold;
	public Sprite IconGems;
	public Sprite IconXP;
	public Sprite IconBoost;
	public Sprite IconResource;
	public Sprite IconHero;
	public Sprite IconEnergy;
	public Sprite IconMultiplayerEnergy;
	public Sprite IconScroll;
	public Sprite IconPvpCurrency;
	public Sprite IconRune;
	public Sprite IconLuckyStone;

	public SpecificHeroesPrizeIcon[] specificHeroesPrizeIcons;
	Dictionary<string, SpecificHeroesPrizeIcon> specificHeroesPrizesIconMap = new Dictionary<string, SpecificHeroesPrizeIcon>();

	protected override void Initialize()
	{
		for(int i=0; i < specificHeroesPrizeIcons.Length; ++i)
		{
			// A later entry with the same avatar id overwrites an earlier one instead of throwing.
			specificHeroesPrizesIconMap[specificHeroesPrizeIcons[i].avatarId] = specificHeroesPrizeIcons[i];
		}
	}

	public Sprite GetIcon(ServerPrizeData serverPrize)
	{
		switch(serverPrize.PrizeType)
		{
		case ServerPrizeType.Hero:
			// check for specific avatars
			var serverHeroPrizeEntry = serverPrize.GetServerHeroPrizeEntry();
			// A hero prize without an entry, or whose avatar has no specific icon, breaks out to
			// the generic hero icon.
			if(serverHeroPrizeEntry != null)
			{
				string avatarId = serverHeroPrizeEntry.AvatarId;
				if(HasSpecificPrizeIcon(avatarId))
				{
					return GetSpecificHeroPrizeIcon(avatarId);
				}
			}
			break;
		}

		return GetIcon(serverPrize.PrizeType);
	}

	/// <summary>
	/// Refill prizes reuse the matching energy icons. Unknown types give null, so callers must cope
	/// with a missing sprite.
	/// </summary>
	public Sprite GetIcon(ServerPrizeType prizeType)
	{
		switch(prizeType)
		{
		case ServerPrizeType.Gold :
			return IconGold;

		case ServerPrizeType.Gems :
			return IconGems;

		case ServerPrizeType.XP :
			return IconXP;

		case ServerPrizeType.Boost:
			return IconBoost;

		case ServerPrizeType.Resource:
			return IconResource;

		case ServerPrizeType.Hero:
			return IconHero;

		case ServerPrizeType.Energy:
			return IconEnergy;

		case ServerPrizeType.MultiplayerEnergy:
			return IconMultiplayerEnergy;

		case ServerPrizeType.Scroll:
			return IconScroll;

		case ServerPrizeType.PvpCurrency:
			return IconPvpCurrency;

		case ServerPrizeType.Rune:
			return IconRune;

		case ServerPrizeType.LuckyStone:
			return IconLuckyStone;

		case ServerPrizeType.RefillEnergy:
			return IconEnergy;

		case ServerPrizeType.RefillMultiplayerEnergy:
			return IconMultiplayerEnergy;

		default:
			return null;
		}
	}

	public bool HasSpecificPrizeIcon(string avatarId)
	{
		// Null or empty ids return false before the lookup, because a dictionary throws on a null
		// key.
		if(string.IsNullOrEmpty(avatarId))
		{
			return false;
		}
		return specificHeroesPrizesIconMap.ContainsKey(avatarId);
	}

	public Sprite GetSpecificHeroPrizeIcon(string avatarId)
	{
		// Returns null for an unknown id. GetIcon calls this only after HasSpecificPrizeIcon has
		// confirmed the id.
		if(!specificHeroesPrizesIconMap.ContainsKey(avatarId))
		{
			return null;
		}

		return specificHeroesPrizesIconMap[avatarId].sprite;
	}
}
