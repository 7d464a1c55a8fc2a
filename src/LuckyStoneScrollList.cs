/// <summary>
/// Scroll list binding LuckyStoneEntry data to LuckyStoneScrollItem rows, used by the powerup
/// screen's stone picker.
/// </summary>
public class LuckyStoneScrollList : GUI3DScrollListData<LuckyStoneScrollItem, LuckyStoneEntry>
{
}
