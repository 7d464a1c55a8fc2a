/// <summary>
/// Ids of the game's registered sounds (SoundListGame). Two pairs of reward names and the xp loop
/// are spelled two ways by the callers; each spelling has the same value.
/// </summary>
public enum SndIdGame
{
	SND_NONE = -1,

	SND_POP_UP_IN = 0,
	SND_BATTLE_WON = 1,
	SND_BATTLE_LOST = 2,

	SND_REWARD_1 = 3,
	SND_REWARD_2 = 4,
	SND_REWARD1 = SND_REWARD_1,
	SND_REWARD2 = SND_REWARD_2,
	SND_SPECIAL_REWARD = 5,
	SND_CHEST_OPEN = 6,
	SND_CHEST_DROP = 7,

	SND_PLAYER_LEVEL_UP = 8,
	SND_EQUIP_GEAR = 9,
	SND_CLAIM_MISSION = 10,
	SND_STAR_1 = 11,
	SND_STAR_2 = 12,

	SND_MUSIC_MAIN_THEME = 13,
	SND_MUSIC_HOME_THEME = 14,
	SND_MUSIC_TUTORIAL_THEME = 15,
	SND_MUSIC_BATTLE_THEME = 16,
	SND_MUSIC_COMIC_THEME = 17,

	SND_XP_GAIN_LOOP = 18,
	SND_XP_LOOP = SND_XP_GAIN_LOOP,

	SND_PURCHASE = 19,
	SND_POWERUP_NORMALSTAR = 20,
	SND_POWERUP_BLUSTAR = 21,
	SND_POWERUP_LASTSTAR = 22,

	// GearUpgradeCinematic plays these three by number.
	SND_GEAR_UPGRADE_SUCCESS = 25,
	SND_GEAR_UPGRADE_FAIL = 26,
	SND_GEAR_LOOP = 27
}
