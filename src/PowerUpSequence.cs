/*
 * Animates the XP bar after a hero absorbs others. Init sets the bar from the hero's state before
 * the power-up and the target from its state after, and works out a duration that the cinematic
 * reads through GetDuration. Update then fills the bar at a steady rate with unscaled time. Each
 * time the bar is full it wraps to zero as one level up, and it stops at the final fill or when
 * the max level is reached. A looping XP sound runs during the fill; it rises in pitch, restarts
 * on each level up and fades out when the fill stops or the object is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpSequence : MonoBehaviour
{
    private const float MIN_DURATION = 1f;
    private const float MAX_DURATION = 2.5f;

	public Image bar;
    public GUI3DText heroLevel;
    public GUI3DText gainXp;
    public GameObject maxLevelGO;
    public LevelUpText levelUpText;

    HeroData hero;
    bool increaseBar = false;
    int previousLevel;
    int previousXp;
    float initialFillAmount;
    float finalFillAmount;
    int difLevels = 1;
    float duration;
    /// <summary>
    /// This is null whenever no loop is playing; Update and OnDisable check it before touching the
    /// sound.
    /// </summary>
    SoundChannel soundXpGainLoop;

    public float GetDuration()
    {
        return duration;
    }

    public void Init(HeroData heroData, HeroData[] heroesToSacrifice, HeroData previousHero)
	{
        previousLevel = previousHero.Level;
        previousXp = previousHero.Xp;

        hero = heroData;

        int powerUpXp = previousHero.GetPowerupXp(heroesToSacrifice);
        gainXp.SetTags(powerUpXp);
        // Levels are stored one lower than they are shown, so a stored level 4 appears as 5.
        heroLevel.SetTags(previousLevel + 1, hero.MaxLevel + 1);
        
        AvatarLevelParametersMasterList parametersLevelMasterList = MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance;
		AvatarLevelParametersEntry previousParametersLevel = parametersLevelMasterList.GetEntryByQualityAndLevel(hero.Quality, previousLevel);
		// This is the fraction of the old level's XP already earned; for example 30 XP of 120
		// needed gives 3000 / 120 / 100 = 0.25.
		initialFillAmount = (previousXp * 100f) / previousParametersLevel.NextLevelXp;
        initialFillAmount /= 100;
        bar.fillAmount = initialFillAmount;

		// A NextLevelXp of 0 is taken as a full bar, which also avoids dividing by zero.
		if (hero.ParametersLevel.NextLevelXp == 0)
			finalFillAmount = 1;
		else
			finalFillAmount = (hero.Xp * 100f) / hero.ParametersLevel.NextLevelXp / 100;

        increaseBar = true;
        difLevels = hero.Level - previousLevel;

        duration = 1.5f / (float)hero.MaxLevel;
        // 1.5 seconds spread over the max level, once per level gained, plus one second; for
        // example MaxLevel 30 and 3 levels gained give 0.05 * 3 + 1 = 1.15 seconds.
        duration = duration * ((float)difLevels) + 1;

        maxLevelGO.SetActive(false);
        levelUpText.SetOff();
        gameObject.SetActive(true);

		if(difLevels <= 0)
			difLevels = 1;

		InitSoundFx();
	}

	private void Update()
	{
		if(!increaseBar)
			return;

		// While levels are still to be gained, the bar wraps at full; on the last level it stops
		// at finalFillAmount.
		if(previousLevel < hero.Level)
		{
			IncreaseBarXP();

			if (bar.fillAmount >= 1)
			{
				StopSoundFx();
				InitSoundFx();
				LevelUP();
			}

			// Reaching the max level ends the animation with a full bar and the max-level marker
			// shown.
			if (previousLevel == hero.MaxLevel)
			{
				maxLevelGO.SetActive(true);
				bar.fillAmount = 1;
				increaseBar = false;
				StopSoundFx();
			}
		}
		else
		{
			IncreaseBarXP();

			if (bar.fillAmount >= finalFillAmount)
			{
				bar.fillAmount = finalFillAmount;
				increaseBar = false;
				StopSoundFx();
			}
		}

		if(soundXpGainLoop != null)
			UpdateSoundXpGainLoop();
	}

	private void LevelUP()
	{
		previousLevel++;
		levelUpText.LevelUp();
		heroLevel.SetTag("0", previousLevel+1);
        bar.fillAmount = 0f;
        MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGame.SND_PLAYER_LEVEL_UP);
    }

	private void InitSoundFx()
	{
		soundXpGainLoop = MonoBehaviorSingleton<SoundManager>.Instance.PlayFx(SndIdGame.SND_XP_LOOP);
		soundXpGainLoop.Pitch = 0.5f;
	}

	private void StopSoundFx()
	{
		soundXpGainLoop.FadeOut(0.5f);
		soundXpGainLoop = null;
    }

	private void IncreaseBarXP()
	{
		// This fills difLevels bars over duration; with 3 levels in 1.15 seconds the bar fills at
		// about 2.6 per second.
		bar.fillAmount += ((difLevels) / duration) * Time.unscaledDeltaTime;
	}

	void UpdateSoundXpGainLoop()
	{
		// The pitch rises 2 per second from the 0.5 set in InitSoundFx and is capped at 2.
		soundXpGainLoop.Pitch = Mathf.Clamp(soundXpGainLoop.Pitch + Time.unscaledDeltaTime*2, 0, 2);
	}

	public void OnDisable()
	{
		if(soundXpGainLoop != null)
		{
			soundXpGainLoop.FadeOut(0.5f);
			soundXpGainLoop = null;
		}
	}
}
