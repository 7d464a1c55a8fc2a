/// <summary>
/// Icon factory whose asset directory is the flag icons folder.
/// </summary>
public class FlagIconFactory : IconFactory<FlagIconFactory> 
{ 
	protected override string AssetDirectory
    {
        get
        {
            return "Assets/Art/UI/Icons/Flags/";
        }
    }
}
