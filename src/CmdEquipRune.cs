using UnityEngine;

public class CmdEquipRune : GameServerCommand {
	public CmdEquipRune(HeroData hero, RuneData rune) : base("equip_rune") {
		Parameters.Add("heroId", hero.Id);
		Parameters.Add("runeId", rune.Id);
		// Switch rune from hero if already equipped
		EquippedRuneData equippedRune = hero.GetEquippedRuneAtSlot(rune.slot);
		hero.EquipRune(rune);
		// Remove hero rune from player squad data
		if(equippedRune != null) {
			GameData.Instance.PlayerData.SquadData.RemoveRune(equippedRune.runeId);
		}
	}
}
