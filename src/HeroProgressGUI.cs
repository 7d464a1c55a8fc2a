/*
 * Shows a hero's level, XP bar and name, and can animate a gain of experience over animationLength
 * seconds. AnimateExperience stores the starting level, starting XP and gain, then starts a timer.
 * Each Update interpolates the amount gained so far, asks the avatar level master list what level
 * and in-level XP that amounts to, and redraws through UpdateByParameters. Reaching a new level
 * plays the portrait and blinker transitions, the level-up image and a sound. The timer field
 * doubles as the animation flag and is cleared once the timer finishes.
 */
using System;

using UnityEngine;

public class HeroProgressGUI : HeroGUI
{
	public LevelUpText levelUpImage;

	public GUI3DText xpGained;

	public GUI3DText heroNameText;

	public GUI3DText maxedText;

	public GUI3DProgressBar xpBar;

	private int sourceLevel;

	private int sourceExperience;

	private int targetDeltaExperience;

	private int currentDeltaExperience;

	/// <summary>
	/// Last level the animation reached, so the level-up effects fire only in frames where the
	/// level rises above it.
	/// </summary>
	private int previousSimulatedLevel;

	private CounterTimer timer;

	public GUI3DGenericTransition portraitTransition;

	public GUI3DGenericTransition blinkerFakeTransition;

	public GameObject xpBoostContainer;

	private float animationLength = 1f;

	public bool IsAnimatingExperience
	{
		get
		{
			return this.timer != null;
		}
	}

	protected override void OnInit()
	{
		base.OnInit();

		this.levelUpImage.SetOff();
		this.xpGained.gameObject.SetActive(false);

		this.timer = null;
		this.heroNameText.SetTags(this.HeroData.Parameters.NameLocalizable);

		CheckMaxed(this.HeroData.ParametersLevel, this.HeroData.Xp);

		if(this.xpBoostContainer)
		{
			int timestamp = MonoBehaviorSingleton<GameLogic>.Instance.BattleMode.BattleData.battleTime;
			this.xpBoostContainer.gameObject.SetActive(GameData.Instance.PlayerData.ActiveBoosts.GetAvailableXpBoost(timestamp) != null);
		}
	}

	public void AnimateExperience(int deltaExperience)
	{
		AnimateExperience(this.HeroData.Level, this.HeroData.Xp, deltaExperience);
	}

	public void AnimateExperience(int fromLevel, int fromExperience, int deltaExperience)
	{
		// A maxed hero gets no animation, and the fields keep their earlier values.
		if (this.HeroData.IsMaxed)
    	{
    		return;
    	}

		this.sourceLevel = fromLevel;
		this.sourceExperience = fromExperience;
		this.targetDeltaExperience = deltaExperience;
		this.currentDeltaExperience = 0;
		this.previousSimulatedLevel = sourceLevel;
		this.timer = new CounterTimer(this.animationLength);

		// The gain text appears only for a positive gain; otherwise the bar still animates but the
		// number stays hidden.
		if (deltaExperience > 0)
		{
			this.xpGained.gameObject.SetActive(true);
		}
	}

	public void Update()
	{
		if (this.timer)
		{
			float normalizedTime = this.timer.NormalizedTime;

			// Example: a gain of 300 at normalized time 0.5 gives 150 so far; the int cast
			// truncates any fraction.
			this.currentDeltaExperience = (int) Mathf.Lerp(0, this.targetDeltaExperience, normalizedTime);

			int tempNewLevel, tempXpToAdd;
			// Turns start level, start XP and the gain so far into the level reached and the XP
			// within that level, taking the hero's quality into account.
			MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.CapXpToAdd( this.HeroData.Quality, sourceLevel, sourceExperience, currentDeltaExperience, out tempNewLevel, out tempXpToAdd);
			if (previousSimulatedLevel < tempNewLevel)
			{
                this.portraitTransition.Reset();
                this.portraitTransition.StartIntroTransition();
                this.blinkerFakeTransition.Reset();
                this.blinkerFakeTransition.StartIntroTransition();

				this.levelUpImage.LevelUp();
				this.previousSimulatedLevel = tempNewLevel;
				MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGame.SND_PLAYER_LEVEL_UP);
			}

			this.xpGained.SetTags(currentDeltaExperience);
			UpdateByParameters(MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetEntryByQualityAndLevel(this.HeroData.Quality, tempNewLevel), tempXpToAdd);

			// The frame that sees Finished still redraws before the timer is cleared.
			if (this.timer.Finished)
			{
				this.timer = null;
			}
			else
			{
				this.timer.Update(Time.deltaTime);
			}
		}
	}

	protected override void UpdateByParameters(AvatarLevelParametersEntry parameters, int experience)
	{
		base.UpdateByParameters(parameters, experience);

		this.levelText.SetTags(parameters.Level + 1);
		// Progress is a percentage: 250 XP out of a 1000 XP level gives 25.
		this.xpBar.progress = ((float) experience) / ((float) parameters.NextLevelXp) * 100;
		CheckMaxed(parameters, experience);
	}

	/// <summary>
	/// For a maxed hero the bar is forced full and the maxed label shown, overriding the percentage
	/// set just before.
	/// </summary>
	private void CheckMaxed(AvatarLevelParametersEntry parameters, int experience)
	{
		if (MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.IsHeroMaxed(parameters.Quality, parameters.Level, experience))
		{
			this.xpBar.progress = 100;
			this.maxedText.gameObject.SetActive(true);
		}
		else
		{
			this.maxedText.gameObject.SetActive(false);
		}
	}
}
