/// <summary>
/// Scroll list binding CampaignEntry data to WorldMapCampaignButton rows.
/// </summary>
public class WorldMapCampaignsList : GUI3DScrollListData<WorldMapCampaignButton, CampaignEntry>
{

}
