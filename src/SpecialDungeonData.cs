/// <summary>
/// Holds either a campaign entry or a dungeon: each constructor sets one field and leaves the other
/// null.
/// </summary>
public class SpecialDungeonData
{
	public CampaignEntry campaignEntry;
	public DungeonData dungeonData;

    public SpecialDungeonData(CampaignEntry campaignEntry)
    {
        this.campaignEntry = campaignEntry;
    }

    public SpecialDungeonData(DungeonData dungeonData)
    {
        this.dungeonData = dungeonData;
    }
}
