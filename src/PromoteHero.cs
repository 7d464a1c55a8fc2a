/*
 * Promotion cinematic that makes one star appear per quality step, waits, and then fills the
 * awaken star images one by one until a particle effect plays. Init shows one star per quality
 * step, each appearing later than the one before, and adds up the total length that
 * HeroProgressionCinematic uses as its skip time. Update is a small state machine, Appear then
 * Wait then Color then None, that runs on unscaled time and consumes delaysToAppear and
 * awakenStars from the front as each step finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PromoteHero : MonoBehaviour
{
    public List<Image> awakenStars;
    public GUI3DText heroNameTxt;

    public Transform starsParent;
    List<GUI3DGenericTransition> stars = new List<GUI3DGenericTransition>();

	List<float> delaysToAppear = new List<float>();
	public float delayBetweenStars = 0.3f;
	public float delayBetweenStates = 0.5f;
	public float colorSpeed = 1;

    float totalDuration;

	enum StarsState
	{
		Appear,
		Wait,
		Color,
		None
	};

    StarsState state;
	float particleSystemDuration = 1;
	public GameObject starsPS;
	
	public void Init(HeroData hero)
	{
		state = StarsState.Appear;
        heroNameTxt.SetTags(hero.Name);

		gameObject.SetActive(true);

		// Every child of starsParent is expected to carry a GUI3DGenericTransition; the first
		// quality + 1 of them are used below.
		for (int i = 0; i < starsParent.childCount; i++)
		{
			stars.Add(starsParent.GetChild(i).GetComponent<GUI3DGenericTransition>());
		}

		// The star count is the quality index plus one; for example quality 2 shows 3 stars.
		int qhero = (int)hero.Quality+1;

		var delay = 0.0f;
		for(int i = 0; i < qhero; i++)
		{
			delaysToAppear.Add(delayBetweenStars);
			totalDuration += delayBetweenStars;
			delay += delayBetweenStars;

			// Each star's delay grows by delayBetweenStars, so with 0.3 the stars come in at 0.3,
			// 0.6 and 0.9 seconds.
			stars[i].DelayScalingIn = delay;
            stars[i].DelayColorIn = delay;
			stars[i].gameObject.SetActive(true);
		}

		totalDuration += delayBetweenStates;

		// Estimates the colour phase: each awaken star fills in 1/colorSpeed seconds.
		totalDuration += awakenStars.Count / colorSpeed;
		// The particle phase is counted as a fixed one second; for example 3 stars at 0.3, a 0.5
		// wait, 4 awaken stars at speed 1 and this second give 0.9 + 0.5 + 4 + 1 = 6.4 seconds.
		totalDuration += particleSystemDuration;
	}
	
	private void Update()
    {
        switch (state)
        {
            case StarsState.Appear:
                ShowStars();
                break;
			case StarsState.Wait:
				Wait();
				break;
			case StarsState.Color:
				SwitchColor();
				break;
        }
    }

	void ShowStars()
	{
		if(delaysToAppear.Count <= 0)
			return;

		// Each entry counts down in turn, so the sound cues follow the same gaps as the delays
		// given to the stars in Init.
		delaysToAppear[0] -= Time.unscaledDeltaTime;
		if(delaysToAppear[0] <= 0)
		{
			delaysToAppear.RemoveAt(0);
			MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGame.SND_POWERUP_NORMALSTAR);

			if(delaysToAppear.Count == 0)
			{
				state = StarsState.Wait;
			}
		}
	}

	void Wait()
	{
		delayBetweenStates -= Time.unscaledDeltaTime;
		if(delayBetweenStates <= 0)
		{
			MonoBehaviorSingleton<SoundManager>.Instance.PlayGui(SndIdGame.SND_POWERUP_BLUSTAR);
			state = StarsState.Color;
		}
	}

	void SwitchColor()
	{
		if(awakenStars.Count <= 0)
			return;

		// Only the front star fills; once it is full it is removed and the next one starts.
		awakenStars[0].fillAmount += colorSpeed * Time.unscaledDeltaTime;
		
		if(awakenStars[0].fillAmount >= 1)
		{
			awakenStars.RemoveAt(0);

			if(awakenStars.Count == 0)
			{
				starsPS.SetActive(true);
				state = StarsState.None;
			}
		}
	}

    public float GetDuration()
    {
        return totalDuration;
    }
}
