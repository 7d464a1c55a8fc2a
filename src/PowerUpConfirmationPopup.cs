/*
 * Confirmation popup for powering up or starring up a hero. Show packs the target and source
 * heroes into parameters and opens the popup by GUI_NAME. OnPopupInit then fills the texts: a
 * star-up message when the hero is maxed, otherwise the XP the sources give and the current level.
 * In both cases it adds the gold cost from the player data.
 */
using UnityEngine;
public class PowerUpConfirmationPopupParameters : GUI3DPopupParameters
{
    public HeroData heroToPowerup;
    public HeroData[] sourceHeroes;
}


public class PowerUpConfirmationPopup : GUI3DPopup
{
    public GUI3DText descriptionText;
    public GUI3DText goldText;
    public GUI3DText buttonText;

	public static new string GUI_NAME = "PowerUpConfirmationPopup";

    protected override void OnPopupInit(GUI3DPopupParameters parameters)
    {
        // The cast relies on the parameters being the type that Show builds.
        PowerUpConfirmationPopupParameters powerUpParameters = (PowerUpConfirmationPopupParameters)parameters;
        descriptionText.SetTag("heroName", powerUpParameters.heroToPowerup.Parameters.NameLocalizable);
        if (powerUpParameters.heroToPowerup.IsMaxed)
        {
            buttonText.SetTags(new GUI3DLocalizationTextProxy("PowerUpConfirmationPopup", "BUTTON_STARUP"));
            descriptionText.SetText("PowerUpConfirmationPopup", "DESCRIPTION_STARUP");
            // Quality is shifted by two for the star count shown, so quality 2 shows 4.
            descriptionText.SetTag("newStarAmount", (int)powerUpParameters.heroToPowerup.Quality + 2);
        } else
        {
            int xp = powerUpParameters.heroToPowerup.GetPowerupXp(powerUpParameters.sourceHeroes);
            buttonText.SetTags(new GUI3DLocalizationTextProxy("PowerUpConfirmationPopup", "BUTTON_POWERUP"));
            descriptionText.SetText("PowerUpConfirmationPopup", "DESCRIPTION_POWERUP");
            descriptionText.SetTag("xpAmount", xp);
            // The stored level is zero-based, so it is shown plus one.
            descriptionText.SetTag("heroLevel", powerUpParameters.heroToPowerup.Level + 1);
        }

        // The cost depends only on the source heroes, not on whether this is a power-up or a
        // star-up.
        PriceData priceData = GameData.Instance.PlayerData.GetHeroPowerupCost(powerUpParameters.sourceHeroes);
        goldText.SetTags(priceData.Gold);
    }

    public static void Show(HeroData heroToPowerup, HeroData[] sourceHeroes, 
		OnPopupCloseHandler onPopupCloseHandler)
    {
        PowerUpConfirmationPopupParameters parameters = new PowerUpConfirmationPopupParameters();
        parameters.heroToPowerup = heroToPowerup;
        parameters.sourceHeroes = sourceHeroes;

        GUI3DPopupManager.Instance.ShowPopup(GUI_NAME, onPopupCloseHandler, parameters);
    }
}
