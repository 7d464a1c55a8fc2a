/// <summary>
/// Scroll list binding DungeonData items to WorldMapDungeonButton rows.
/// </summary>
public class WorldMapDungeonsList : GUI3DScrollListData<WorldMapDungeonButton, DungeonData>
{
}
