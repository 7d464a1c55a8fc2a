/*
 * Battle data against a placeholder opponent. The constructor builds a squad named "Dummy" with
 * player id "dummy", and all three enemy properties read from that squad. This class does not read
 * the enemyHeroesWaves lists.
 */
using System.Collections.Generic;

public class DummyBattleData : BattleData
{
    public List<List<HeroData>> enemyHeroesWaves = new List<List<HeroData>>();
    private SquadData dummySquadData;

    public DummyBattleData()
    {
        this.dummySquadData = new SquadData();
        this.dummySquadData.Name = "Dummy";
        this.dummySquadData.PlayerId = "dummy";
    }

    public override string EnemyName
    {
        get { return dummySquadData.Name; }
    }
    public override string EnemyPlayerId
    {
        get { return dummySquadData.PlayerId; }
    }
    public override SquadData EnemySquadData
    {
        get { return dummySquadData; }
    }
}
