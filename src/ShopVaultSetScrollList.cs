/// <summary>
/// Scroll list that binds ShopVaultSetItem rows to VaultSetData entries.
/// </summary>
public class ShopVaultSetScrollList : GUI3DScrollListData<ShopVaultSetItem, VaultSetData>
{
    
}
