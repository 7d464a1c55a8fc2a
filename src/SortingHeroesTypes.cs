/// <summary>
/// Order of the heroes list; saved as the HeroesSortingType pref, 1 (Quality) by default.
/// </summary>
public enum SortingHeroesTypes
{
	None = 0,
	Quality = 1,
	PowerRating = 2,
	Faction = 3,
	Default = 4
}
