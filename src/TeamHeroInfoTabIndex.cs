/// <summary>
/// Tabs of the hero info screen; the values index its tabs array (None is no tab).
/// </summary>
public enum TeamHeroInfoTabIndex
{
	None = -1,
	PowerUp = 0,
	Promote = 1,
	Skill = 2,
	Gear = 3
}
