/// <summary>
/// Scroll list of ShopFeaturedItem rows bound to ShopFeaturedData.
/// </summary>
public class ShopFeaturedScrollList : GUI3DScrollListData<ShopFeaturedItem, ShopFeaturedData>
{

}
