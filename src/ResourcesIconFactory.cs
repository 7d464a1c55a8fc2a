/// <summary>
/// Icon factory whose asset directory is the promote resources icons folder.
/// </summary>
public class ResourcesIconFactory : IconFactory<ResourcesIconFactory> 
{

	protected override string AssetDirectory
    {
        get
        {
            return "Assets/Art/UI/Icons/PromoteResources/";
        }
    }
}
