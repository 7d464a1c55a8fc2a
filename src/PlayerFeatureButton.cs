/// <summary>
/// Tutorial button that is interactable only once the player has unlocked its feature.
/// </summary>
public class PlayerFeatureButton : TutorialButton
{
    public PlayerFeature feature;

    protected override bool ShouldBeInteractable()
    {
        return GameData.Instance.PlayerData.IsFeatureUnlocked(this.feature);
    }
}
