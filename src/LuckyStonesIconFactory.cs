/// <summary>
/// Icon factory whose asset directory is the lucky stones icons folder.
/// </summary>
public class LuckyStonesIconFactory : IconFactory<LuckyStonesIconFactory> 
{ 
	protected override string AssetDirectory
    {
        get
        {
            return "Assets/Art/UI/Icons/LuckyStones/";
        }
    }
}
