using UnityEngine;

/// <summary>
/// Carries the prize to describe; PrizePopup casts its parameters to this type, so other parameter
/// types would fail the cast.
/// </summary>
public class PrizePopupParameters : GUI3DPopupParameters {
    public PrizeData prize;
    public PrizePopupParameters(PrizeData prize) {
        this.prize = prize;    
    }
}

/// <summary>
/// Popup to show when you already earned the prize, 
/// such as daily login bonuses and other rewards or 
/// to show a reward that is going to be earned in a certain way
/// </summary>
public class PrizePopup : GUI3DPopup {
    public GUI3DText description;

	protected override void OnPopupInit (GUI3DPopupParameters parameters) {
        PrizePopupParameters prizePopupParameters = (PrizePopupParameters)parameters;
        description.SetTags(prizePopupParameters.prize.GetNiceDescription());
    }

    public static void ShowPrizePopup(PrizeData prize) {
        // The second argument is null, so only the prize description is shown.
        GUI3DPopupManager.Instance.ShowPopup("PrizePopup", null, new PrizePopupParameters(prize));
    }
}
