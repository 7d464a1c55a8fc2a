/// <summary>
/// Holds either a single player entry or a dungeon stage. Each constructor sets one field and
/// leaves the other null, and readers check singlePlayerEntry first.
/// </summary>
public class SpecialDungeonStageData
{
    public SinglePlayerEntry singlePlayerEntry;
    public DungeonStageData dungeonStageData;

    public SpecialDungeonStageData(SinglePlayerEntry singlePlayerEntry)
    {
        this.singlePlayerEntry = singlePlayerEntry;
    }

    public SpecialDungeonStageData(DungeonStageData dungeonStageData)
    {
        this.dungeonStageData = dungeonStageData;
    }
}
