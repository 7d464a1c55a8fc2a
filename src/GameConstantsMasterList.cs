/*
 * Copies each entry of this master list into GameConstants under its id when OnInit runs.
 */
using UnityEngine;

public class GameConstantsMasterList : MasterList<GameConstantsMasterList, ConstantEntry> {

	public GameConstantsMasterList() : base("gameConstants"){
	}

	protected override void OnInit () {
		foreach (var entry in this.Entries) {
			// Entries are applied in list order, so a repeated id gets SetValue called again.
			GameConstants.SetValue(entry.Id, entry.Value);
		}
	}
}
