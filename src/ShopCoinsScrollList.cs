/// <summary>
/// Scroll list of ShopItem rows bound to ShopEntry data, with nothing added.
/// </summary>
public class ShopCoinsScrollList : GUI3DScrollListData<ShopItem, ShopEntry>
{

}
