/*
 * Loads battle constants as plain constant entries; its initialization adds no indexing.
 */
using TurnBattleSimulation;

public class BattleConstantsMasterList: MasterList<BattleConstantsMasterList, ConstantEntry>
{
	

	public BattleConstantsMasterList() : base("battleConstants")
	{
	}

	protected override void OnInit ()
	{
	}



}
