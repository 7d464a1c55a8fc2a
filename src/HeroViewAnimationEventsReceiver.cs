/*
 * Receives animation events by method name and forwards the known sound ids to the HeroView given
 * in Initialize.
 */
using UnityEngine;

public class HeroViewAnimationEventsReceiver : MonoBehaviour
{
    protected HeroView hero;

    public void Initialize(HeroView hero)
    {
        this.hero = hero;
    }

    // Used to test animation keyframes
    public void Dummy(string id)
    {
    }

    public void PlaySound(string sound)
    {
        // Events fired before Initialize, or after the hero is destroyed, are dropped.
        if (!hero)
        {
            return;
        }

        // Unknown ids fall through with no effect.
        switch (sound)
        {
            case "deathSound":
                hero.PlayDeathSound();
                break;
            case "skillSound":
                hero.PlaySkillSound();
                break;
        }
    }
}
