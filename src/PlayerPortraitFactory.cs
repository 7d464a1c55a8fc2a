/// <summary>
/// Icon factory whose asset directory is the player portraits folder.
/// </summary>
public class PlayerPortraitFactory : IconFactory<PlayerPortraitFactory> 
{
    protected override string AssetDirectory
    {
        get
        {
            return "Assets/Art/UI/Icons/PlayerPortraits/";
        }
    }
}
