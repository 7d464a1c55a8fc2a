/// <summary>
/// Scroll list of ShopItem rows bound to ShopEntry data, with nothing added.
/// </summary>
public class ShopEnergyScrollList : GUI3DScrollListData<ShopItem, ShopEntry>
{

}
