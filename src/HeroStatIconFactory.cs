/// <summary>
/// Icon factory whose asset directory is the hero stat icons folder.
/// </summary>
public class HeroStatIconFactory : IconFactory<HeroStatIconFactory> 
{ 
	protected override string AssetDirectory
    {
        get
        {
            return "Assets/Art/UI/Icons/HeroStats/";
        }
    }
}
