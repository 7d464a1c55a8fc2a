/// <summary>
/// Scroll list binding SinglePlayerEntry data to LevelSelectorScrollItem rows.
/// </summary>
public class LevelSelectorScrollList : GUI3DScrollListData<LevelSelectorScrollItem, SinglePlayerEntry>
{

}
