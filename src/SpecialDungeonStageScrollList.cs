/// <summary>
/// Scroll list that binds SpecialDungeonStageItem rows to SpecialDungeonStageData.
/// </summary>
public class SpecialDungeonStageScrollList : GUI3DScrollListData<SpecialDungeonStageItem, SpecialDungeonStageData>
{

}
