/// <summary>
/// Tabs of the shop screen; the values index its shopTabs array.
/// </summary>
public enum ShopScreenTabIndex
{
	Featured = 0,
	Summons = 1,
	Gems = 2,
	Gold = 3,
	Energy = 4
}
