/// <summary>
/// Scroll list binding HeroData items to HeroGUI rows, with nothing added.
/// </summary>
public class CollectionHeroScrollList : GUI3DScrollListData<HeroGUI, HeroData>
{
}
