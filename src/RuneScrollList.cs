/// <summary>
/// Scroll list binding RuneData to RuneInventoryGUI rows, used by the inventory and sell tabs.
/// </summary>
public class RuneScrollList : GUI3DScrollListData<RuneInventoryGUI, RuneData>
{
}
