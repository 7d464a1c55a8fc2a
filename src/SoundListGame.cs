/*
 * Registers the game's sound ids with their names and properties in the base SoundList, and turns
 * strings or JSON hashtable fields into sound ids, falling back to a default.
 */
using System.Collections;
using UnityEngine;

public class SoundListGame : SoundList
{
	protected override void InitSoundList()
	{
		// The boolean is true for the tracks MusicManagerGame uses as loops (home, tutorial,
		// battle) and for the two loop effects, and false for the one-shot GUI sounds and the main
		// and comic themes.
		AddSoundProp((int) SndIdGame.SND_POP_UP_IN, "Click", 1, false, SndType.SND_GUI);
        AddSoundProp((int) SndIdGame.SND_BATTLE_WON, "BattleWon", 1, false, SndType.SND_GUI);
        AddSoundProp((int) SndIdGame.SND_BATTLE_LOST, "BattleLost", 1, false, SndType.SND_GUI);

        AddSoundProp((int) SndIdGame.SND_REWARD_1, "Reward1", 1, false, SndType.SND_GUI);
        AddSoundProp((int) SndIdGame.SND_REWARD_2, "Reward2", 1, false, SndType.SND_GUI);
        AddSoundProp((int) SndIdGame.SND_SPECIAL_REWARD, "SpecialReward", 1, false, SndType.SND_GUI);
        AddSoundProp((int) SndIdGame.SND_CHEST_OPEN, "Chest_Open", 1, false, SndType.SND_GUI);

        AddSoundProp((int) SndIdGame.SND_PLAYER_LEVEL_UP, "PlayerLevelUp", 1, false, SndType.SND_GUI);
        AddSoundProp((int) SndIdGame.SND_EQUIP_GEAR, "EquipGear", 1, false, SndType.SND_GUI);

        AddSoundProp((int) SndIdGame.SND_CLAIM_MISSION, "ClaimMission", 1, false, SndType.SND_GUI);

        AddSoundProp((int) SndIdGame.SND_STAR_1, "Star_1", 1, false, SndType.SND_GUI);
        AddSoundProp((int) SndIdGame.SND_STAR_2, "Star_2", 1, false, SndType.SND_GUI);

		AddSoundProp((int) SndIdGame.SND_MUSIC_MAIN_THEME, "MainTheme", 1, false, SndType.SND_MUSIC, 75);
		AddSoundProp((int) SndIdGame.SND_MUSIC_HOME_THEME, "HomeTheme", 1, true, SndType.SND_MUSIC, 75);
		AddSoundProp((int) SndIdGame.SND_MUSIC_TUTORIAL_THEME, "TutorialTheme", 1, true, SndType.SND_MUSIC, 75);
		AddSoundProp((int) SndIdGame.SND_MUSIC_BATTLE_THEME, "BattleTheme", 1, true, SndType.SND_MUSIC, 75);
		AddSoundProp((int) SndIdGame.SND_MUSIC_COMIC_THEME, "ComicTheme", 1, false, SndType.SND_MUSIC, 75);

        AddSoundProp((int) SndIdGame.SND_XP_GAIN_LOOP, "XpGainLoop", 1, true, SndType.SND_FX);

        AddSoundProp((int) SndIdGame.SND_GEAR_LOOP, "Gear_Loop", 1, true, SndType.SND_FX);
        AddSoundProp((int) SndIdGame.SND_GEAR_UPGRADE_SUCCESS, "GearUpgrade_Success", 1, false, SndType.SND_FX);
        AddSoundProp((int) SndIdGame.SND_GEAR_UPGRADE_FAIL, "GearUpgrade_Fail", 1, false, SndType.SND_FX);
	}
    
    public static SndIdGame ParseSndIdGame(string field, System.Collections.Hashtable ht, SndIdGame defaultValue = SndIdGame.SND_NONE)
    {
        // A missing field reads as an empty string, which returns defaultValue.
        return ParseSndIdGame(MiniJSONUtils.GetString(ht, field, string.Empty), defaultValue);
    }
    
    public static SndIdGame ParseSndIdGame(string id, SndIdGame defaultValue = SndIdGame.SND_NONE)
    {
        // Null or empty ids return the default without logging.
        if (string.IsNullOrEmpty(id))
        {
            return defaultValue;
        }

        try
        {
            // Matching ignores case, so "snd_pop_up_in" parses to SND_POP_UP_IN; Enum.Parse also
            // accepts numeric strings, even for values the enum does not define.
            return (SndIdGame)System.Enum.Parse(typeof(SndIdGame), id, true);
        }
        catch (System.Exception)
        {
           // Unknown names are logged as errors and give the default instead of throwing.
           Debug.LogError("Invalid sound id: " + id);
           return defaultValue;
        }
    }
}
