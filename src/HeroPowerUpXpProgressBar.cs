/*
 * Shows a hero's level text and XP bar, and animates a preview of gained XP over animationLength
 * seconds. Show sets the target delta. Update lerps an integer delta toward it with a
 * CounterTimer, asks the hero through CapXpToAdd what level and XP that delta reaches, and
 * redraws. currentDeltaExperience holds the value on screen, so a new target carries on from
 * there.
 */
using UnityEngine;

public class HeroPowerUpXpProgressBar : MonoBehaviour
{
    public GUI3DText heroLevelText;
    public GUI3DProgressBar heroXpProgressBar;

    public float animationLength = 1f;

    private int fromDeltaExperience;
    private int toDeltaExperience;
    private int currentDeltaExperience;

    private CounterTimer timer;

    private HeroData hero;
    private int deltaExperience;

    /// <summary>
    /// A new hero or forceReload restarts from the stored level; otherwise the animation resumes
    /// from the value shown now toward a new delta, or runs on toward the same one.
    /// </summary>
    public void Show(HeroData hero, int deltaExperience, bool forceReload = false)
    {
        if (forceReload || hero != this.hero)
        {
            // Clearing the timer stops any running animation before the bar is redrawn from the
            // stored level and XP.
            timer = null;
            this.hero = hero;
            UpdateLevelXp(hero.Level, hero.Xp);
            if (deltaExperience != 0)
            {
                AnimateExperience(0, deltaExperience);
            } else
            {
                currentDeltaExperience = 0;
            }
        }
        else if (deltaExperience != toDeltaExperience)
        {
            AnimateExperience(currentDeltaExperience, deltaExperience);
        }
    }

    private void AnimateExperience(int fromDeltaExperience, int toDeltaExperience)
    {
        this.fromDeltaExperience = fromDeltaExperience;
        this.toDeltaExperience = toDeltaExperience;
        currentDeltaExperience = fromDeltaExperience;
        timer = new CounterTimer(animationLength);
    }

    public void Update()
    {
        if (timer)
        {
            timer.Update(Time.deltaTime);
            float normalizedTime = timer.NormalizedTime;
            // For example, going from 0 to 300 at normalized time 0.5 gives 150. The int cast
            // truncates any fraction.
            currentDeltaExperience = (int)Mathf.Lerp(fromDeltaExperience, toDeltaExperience, normalizedTime);
            int level, xp;
            hero.CapXpToAdd(currentDeltaExperience, out level, out xp);
            UpdateLevelXp(level, xp);

            if (timer.Finished)
            {
                timer = null;
            }
        }
    }

    private void UpdateLevelXp(int level, int xp)
    {
        AvatarLevelParametersEntry levelParameters = MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetEntryByQualityAndLevel(hero.Quality, level);
        // Below the max level for the hero's quality, the bar is XP as a percentage of NextLevelXp
        // in integer maths, so 45 of 200 gives 22. At max level the bar is full.
        if (levelParameters.Level < MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(hero.Quality))
        {
            heroXpProgressBar.progress = xp * 100 / levelParameters.NextLevelXp;
        }
        else
        {
            heroXpProgressBar.progress = 100;
        }
        // Levels are stored from zero and shown plus one, for both the current and the max level.
        heroLevelText.SetTags(level + 1, MasterList<AvatarLevelParametersMasterList, AvatarLevelParametersEntry>.Instance.GetMaxLevel(hero.Quality) + 1);
    }
}
