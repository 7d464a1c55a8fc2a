/*
 * Plays the star-up sequence for a hero. Init shows one star per quality step, staggered in time,
 * and Update plays a sound as each star's delay runs out, using a separate sound for the last
 * star. Star containers are taken in child order from starsParent, which needs at least quality +
 * 1 children.
 */
using System.Collections.Generic;
using UnityEngine;

public class StarUpHero : MonoBehaviour
{
    public Transform lastStarShine;
    public GUI3DText heroNameTxt;

    public Transform starsParent;
    private List<StarContainerHeroStarUp> stars = new List<StarContainerHeroStarUp>();

    private float totalDuration;

    public float delayBetweenStars = .3f;
    public float lastStarDelay = .5f;
    public float lastStarScale = 1.2f;

    private List<float> delays = new List<float>();

    public void Init(HeroData hero)
    {
        heroNameTxt.SetTags(hero.Name);
        gameObject.SetActive(true);
        for (int i = 0; i < starsParent.childCount; i++)
        {
            stars.Add(starsParent.GetChild(i).GetComponent<StarContainerHeroStarUp>());
        }
        HeroGUIStarType type = HeroGUIStarType.Normal;
        if (hero.Parameters.IsAwaken)
        {
            type = HeroGUIStarType.Awakened;
        }
        // Quality 0 shows one star, and quality 2 shows three.
        int qulity = (int) hero.Quality + 1;
        float itemDelay = .0f;
        // With quality 2, delayBetweenStars 0.3 and lastStarDelay 0.5, the first two stars appear
        // at 0.3 and 0.6. The last star's shine is set to 1.3 (1.1 + 0.2) and the star itself to
        // 1.4. The sound queue holds 0.3, 0.3, 0.5, and totalDuration is 1.1.
        for (int i = 0; i < qulity; i++)
        {
            if (i == qulity - 1)
            {
                itemDelay += lastStarDelay;
                delays.Add(lastStarDelay);
                totalDuration += lastStarDelay;          
                stars[i].SetLastStarData(itemDelay, lastStarScale);
            }
            else
            {
                delays.Add(delayBetweenStars);
                totalDuration += delayBetweenStars;
            }
            
            itemDelay += delayBetweenStars;
            stars[i].SetTransitionData(itemDelay, type);
        }
    }

    void Update()
    {       
        if (delays.Count > 0)
        {
            // Only the head of the queue counts down, so the entries are gaps between successive
            // sounds. In the example above, the sounds play at 0.3, 0.6 and 1.1 seconds.
            delays[0] -= Time.unscaledDeltaTime;
            if (delays[0] <= .0f)
            {
                delays.RemoveAt(0);
                if (delays.Count == 0)
                {
                    MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGame.SND_POWERUP_LASTSTAR);
                    // Disables this component after the last sound, so Update stops running.
                    enabled = false;
                }
                else
                {
                    MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGame.SND_POWERUP_NORMALSTAR);
                }
            }
        }
    }

    /// <summary>
    /// While sounds are still pending, returns totalDuration plus lastStarDelay, which is 1.6 in
    /// the quality-2 example. Once the queue is empty, it returns a fixed 3 seconds.
    /// </summary>
    public float GetDuration()
    {
        if (delays.Count > 0)
        {
            return totalDuration + lastStarDelay;
        }
        return 3.0f;
    }
}
