/// <summary>
/// Kind of a prize sent by the server (wire key PrizeType). The numbers are PrizeType's: the two
/// are cast into each other.
/// </summary>
public enum ServerPrizeType
{
	None = 0,
	Gold = 1,
	Gems = 2,
	Boost = 4,
	Resource = 5,
	Hero = 6,
	Energy = 7,
	MultiplayerEnergy = 8,
	Scroll = 9,
	PvpCurrency = 10,
	Rune = 11,
	LuckyStone = 12,
	RefillEnergy = 13,
	RefillMultiplayerEnergy = 14,
	XP = 15
}
