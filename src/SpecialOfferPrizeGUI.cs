/*
 * Fills one prize slot with an icon, an amount and a name from server prize data, setting each
 * part only when its UI reference is assigned. Icons come from the prize icon factory, with two
 * exceptions: a fixed sprite for the rare scroll, and an avatar portrait for hero prizes whose
 * avatar has no prize-specific icon. Names come from per-type localization keys in the Prizes
 * table.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialOfferPrizeGUI : MonoBehaviour
{
	public Image icon;
	public GUI3DText amount;
	public GUI3DText nameText;
	public Sprite rareScrollPrizeIcon;

	public void Show(ServerPrizeData prizeData)
	{
		if (icon != null)
		{
			if (prizeData.PrizeType == ServerPrizeType.Scroll && prizeData.PrizeId == "rare-scroll")
			{
				icon.sprite = rareScrollPrizeIcon;
			}
			else if (prizeData.PrizeType == ServerPrizeType.Hero)
			{
				var serverHeroEntry = prizeData.GetServerHeroPrizeEntry();
				// The avatar portrait is used only when the hero entry exists, has an avatar id,
				// and the icon factory has no specific icon for it. A missing entry, an empty id
				// or an existing specific icon all fall back to the factory icon.
				bool hasSpecificPrizeIcon = serverHeroEntry != null && !string.IsNullOrEmpty(serverHeroEntry.AvatarId) && MonoBehaviorSingleton<ServerPrizeIconFactory>.Instance.HasSpecificPrizeIcon(serverHeroEntry.AvatarId);
				if (serverHeroEntry != null && !string.IsNullOrEmpty(serverHeroEntry.AvatarId) && !hasSpecificPrizeIcon)
				{
					icon.sprite = MonoBehaviorSingleton<PortraitFactory>.Instance.GetPortraitSpriteForAvatar(serverHeroEntry.AvatarId);
				}
				else
				{
					icon.sprite = MonoBehaviorSingleton<ServerPrizeIconFactory>.Instance.GetIcon(prizeData);
				}
			}
			else
			{
				icon.sprite = MonoBehaviorSingleton<ServerPrizeIconFactory>.Instance.GetIcon(prizeData);
			}
		}
		
		if (amount != null)
		{
			amount.SetTags(prizeData.PrizeAmount);
		}

		if (nameText != null)
		{
			SetName(prizeData);
		}
	}

	public void SetName(ServerPrizeData prize)
	{
		// Prize types without a case here leave the name text unchanged.
		switch (prize.PrizeType)
		{
			case ServerPrizeType.Gold:
				nameText.SetTags(new GUI3DLocalizationTextProxy("Prizes", "GOLD_PRIZE_NAME"));
				break;
			case ServerPrizeType.Gems:
				nameText.SetTags(new GUI3DLocalizationTextProxy("Prizes", "GEMS_PRIZE_NAME"));
				break;
			case ServerPrizeType.XP:
				nameText.SetTags(new GUI3DLocalizationTextProxy("Prizes", "XP_PRIZE_NAME"));
				break;
			case ServerPrizeType.Boost:
				nameText.SetTags(new GUI3DLocalizationTextProxy("Prizes", "BOOST_PRIZE_NAME"));
				break;
			case ServerPrizeType.Resource:
				nameText.SetTags(new GUI3DLocalizationTextProxy("Prizes", "RESOURCES_PRIZE_NAME"));
				break;
			case ServerPrizeType.Hero:
				{
					var serverHeroEntry = prize.GetServerHeroPrizeEntry();
					// A hero prize with an avatar uses that avatar's own localized name; otherwise
					// it uses the generic hero prize name.
					if (serverHeroEntry != null && !string.IsNullOrEmpty(serverHeroEntry.AvatarId))
					{
						nameText.SetTags(MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById(serverHeroEntry.AvatarId).NameLocalizable);
					}
					else
					{
						nameText.SetTags(new GUI3DLocalizationTextProxy("Prizes", "HERO_PRIZE_NAME"));
					}
					break;
				}
			case ServerPrizeType.Energy:
				nameText.SetTags(new GUI3DLocalizationTextProxy("Prizes", "SP_ENERGY_PRIZE_NAME"));
				break;
			case ServerPrizeType.MultiplayerEnergy:
				nameText.SetTags(new GUI3DLocalizationTextProxy("Prizes", "MP_ENERGY_PRIZE_NAME"));
				break;
			case ServerPrizeType.Scroll:
				{
					SummonScrollsEntry summonScrollEntry = MasterList<SummonScrollsMasterList, SummonScrollsEntry>.Instance.GetEntryById(prize.PrizeId);
					// The key is the scroll entry id in upper case followed by _NAME, with the
					// entry's Name passed as the proxy's third argument.
					nameText.SetTags(new GUI3DLocalizationTextProxy("Prizes", summonScrollEntry.Id.ToUpper() + "_NAME", summonScrollEntry.Name));
				}
				break;
			case ServerPrizeType.PvpCurrency:
				nameText.SetTags(new GUI3DLocalizationTextProxy("Prizes", "PVP_CURRENCY_PRIZE_NAME"));
				break;
			case ServerPrizeType.Rune:
				nameText.SetTags(new GUI3DLocalizationTextProxy("Prizes", "RUNE_PRIZE_NAME"));
				break;
			case ServerPrizeType.LuckyStone:
				{
					LuckyStoneEntry entry = MasterList<LuckyStonesMasterList, LuckyStoneEntry>.Instance.GetEntryById(prize.PrizeId);
					nameText.SetTags(new GUI3DLocalizationTextProxy("Prizes", entry.Id.ToUpper() + "_NAME", entry.Name));
				}
				break;
			// Refill prizes reuse the same name keys as the single-player and multiplayer energy
			// prizes.
			case ServerPrizeType.RefillEnergy:
				nameText.SetTags(new GUI3DLocalizationTextProxy("Prizes", "SP_ENERGY_PRIZE_NAME"));
				break;
			case ServerPrizeType.RefillMultiplayerEnergy:
				nameText.SetTags(new GUI3DLocalizationTextProxy("Prizes", "MP_ENERGY_PRIZE_NAME"));
				break;
		}
	}
}
