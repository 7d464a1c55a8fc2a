/*
 * Popup that shows the name and description of a non-hero prize. It looks up master-list entries
 * by prize type and fills the two text fields with localization proxies, raw text or amounts.
 * Closing plays the outro transition.
 */
using System;
using UnityEngine;

public class GenericPrizeDataScreen : GenericDataScreen
{
	public static string GUI_NAME = "PrizeGenericPopup";

	public GUI3DText prizeNameText;
	public GUI3DText prizeDescription;

	public PrizeGUI prizeGUI;
	private PrizeData prizeData;

	private GUI3DTransition transition;

	protected override void OnAwake()
	{
		base.OnAwake();

		transition = GetComponent<GUI3DTransition>();
	}

	protected override void Hide()
	{
		transition.StartOutroTransition();
	}

	public static void Show(GenericDataScreenParameters p)
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.ActivateGUI(GUI_NAME, p);
	}

	protected override void OnGui3DInit(GenericDataScreenParameters parameters)
	{
		base.OnGui3DInit(parameters);

		prizeData = parameters.prize;
		prizeGUI.Show(prizeData);

		// Each prize type fills in both texts. Gold, gems and energy put the amount into a
		// localized description.
		switch(prizeData.PrizeType)
		{
			case PrizeType.Boost:
			{
				BoostEntry boost = MasterList<BoostMasterList, BoostEntry>.Instance.GetEntryById(prizeData.PrizeId);
				// If no boost is found, both texts stay as they were.
				if (boost == null)
					break;
				prizeNameText.SetTags(new GUI3DLocalizationTextProxy("Prizes",boost.BoostType.ToString()+"_NAME", string.Empty));
				if (boost.BoostType == BoostType.ExperienceMultiplier)
				{
					prizeDescription.SetText("Prizes", "ExperienceMultiplier_DESCRIPTION");
					// Duration is divided by 3600, so 7200 is shown as 2.
					prizeDescription.SetTags(boost.Duration / 3600);
				}
				else
				{
					// Other boost types get a name but keep the old description, and an error is
					// logged.
					Debug.LogError("Description not implemented for boost type "+boost.BoostType);
				}

				break;
			}
			case PrizeType.Scroll:
			{
				SummonScrollsEntry scrollEntry = MasterList<SummonScrollsMasterList, SummonScrollsEntry>.Instance.GetEntryById(prizeData.PrizeId);
				// Keys are the upper-cased entry id plus a suffix. The entry's own text is passed
				// as the third argument.
				prizeDescription.SetTags(new GUI3DLocalizationTextProxy("Prizes",scrollEntry.Id.ToUpper()+"_DESCRIPTION",scrollEntry.Description));
				prizeNameText.SetTags(new GUI3DLocalizationTextProxy("Prizes", scrollEntry.Id.ToUpper()+"_NAME", scrollEntry.Name));
				break;
			}
			case PrizeType.LuckyStone:
			{
				LuckyStoneEntry luckyStonem = MasterList<LuckyStonesMasterList, LuckyStoneEntry>.Instance.GetEntryById(prizeData.PrizeId);
				// The lucky stone description comes from its own proxy, which is built from the
				// entry.
				prizeDescription.SetTags(new LuckyStoneDescriptionProxy(luckyStonem));
				prizeNameText.SetTags(new GUI3DLocalizationTextProxy("Prizes", luckyStonem.Id.ToUpper()+"_NAME", luckyStonem.Name));
				break;
			}

			case PrizeType.Resource:
			{
				ResourceEntry resource = MasterList<ResourceMasterList, ResourceEntry>.Instance.GetEntryById(prizeData.PrizeId);
				prizeDescription.SetTags(new GUI3DLocalizationTextProxy("Prizes",resource.Id.ToUpper()+"_DESCRIPTION",resource.Description));
				prizeNameText.SetTags(new GUI3DLocalizationTextProxy("Prizes",resource.Id.ToUpper()+"_NAME", resource.Name));
				break;
			}

			case PrizeType.Gold:
			{
				prizeDescription.SetText("Prizes","GOLD_PRIZE_DESCRIPTION");
				prizeDescription.SetTags(prizeData.Amount);
				prizeNameText.SetTags(new GUI3DLocalizationTextProxy("Prizes", "GOLD_PRIZE_NAME"));
				break;
			}
			case PrizeType.Gems:
			{
				prizeDescription.SetText("Prizes","GEMS_PRIZE_DESCRIPTION");
				prizeDescription.SetTags(prizeData.Amount);
				prizeNameText.SetTags(new GUI3DLocalizationTextProxy("Prizes", "GEMS_PRIZE_NAME"));
				break;
			}
			// Refill prizes have no amount, so the description is a fixed localized text.
			case PrizeType.RefillEnergy:
			{
				prizeDescription.SetTags(new GUI3DLocalizationTextProxy("Prizes","SP_ENERGY_REFILL_PRIZE_DESCRIPTION"));
				prizeNameText.SetTags(new GUI3DLocalizationTextProxy("Prizes","SP_ENERGY_PRIZE_NAME"));
				break;
			}
			case PrizeType.RefillMultiplayerEnergy:
			{
				prizeDescription.SetTags(new GUI3DLocalizationTextProxy("Prizes","MP_ENERGY_REFILL_PRIZE_DESCRIPTION"));
				prizeNameText.SetTags(new GUI3DLocalizationTextProxy("Prizes","MP_ENERGY_PRIZE_NAME"));
				break;
			}
			case PrizeType.Energy:
			{
				prizeDescription.SetText("Prizes","SP_ENERGY_PRIZE_DESCRIPTION");
				prizeDescription.SetTags(prizeData.Amount);
				prizeNameText.SetTags(new GUI3DLocalizationTextProxy("Prizes","SP_ENERGY_PRIZE_NAME"));
				break;
			}
			case PrizeType.MultiplayerEnergy:
			{
				prizeDescription.SetText("Prizes","MP_ENERGY_PRIZE_DESCRIPTION");
				prizeDescription.SetTags(prizeData.Amount);
				prizeNameText.SetTags(new GUI3DLocalizationTextProxy("Prizes","MP_ENERGY_PRIZE_NAME"));
				break;
			}
			// Types not handled above use the prize's own description, an empty name, and log an
			// error.
			default:
			{
				Debug.LogError("PrizeType "+prizeData.PrizeType+" not implemented in GenericPrizeDataScreen");
				prizeDescription.SetTags(prizeData.GetNiceDescription());
				prizeNameText.SetTags(string.Empty);
				break;
			}



		}
	}


}
