/// <summary>
/// Scroll list that binds SpecialDungeonItem rows to SpecialDungeonData.
/// </summary>
public class SpecialDungeonScrollList : GUI3DScrollListData<SpecialDungeonItem, SpecialDungeonData>
{

}
