/*
 * Draws one skill stat as a bar scaled between the stat at level 0 and at the last level, plus a
 * second bar previewing the next level. Show or Refresh sets the bar from the hero's current
 * level. HeroSelected computes the next-level target and starts the preview fill, and
 * SkillUpgraded then makes the main bar grow to that same target. Update moves both bars toward
 * their targets in unscaled time, and the two update flags stop Refresh from snapping a bar that
 * is still filling.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SkillUpgradeBar : MonoBehaviour
{
   	public GUI3DText statNameText;
	public GUI3DText stat;
	public GUI3DProgressBar progressBar;
	public GUI3DProgressBar nextLevelProgressBar;
	public GUI3DText nextLevelStat;
	public GUI3DGenericTransition nextLevelStatTransition;

	private HeroData hero;
	private SkillEntry skill;
	private string statId;

	/// <summary>
	/// Fill rate in progress units per second; progress runs 0 to 100, so an empty-to-full fill
	/// takes about 1.7 seconds.
	/// </summary>
	private float fillBarSpeed = 60f;
	private bool updateLevelBar;
	private bool updateNextLevelBar;
	private float levelProgressAmount;
	private float nextLevelProgressAmount;

	public struct Values
	{
		public int minValue;
		public int maxValue;
		public int value;
	}
	private Values values;

	private void OnEnable()
	{
		nextLevelProgressBar.progress = 0;
		updateNextLevelBar = false;
		updateLevelBar = false;
	}

	public void Show(HeroData hero, SkillEntry skill, string statId)
	{
		// Switching to a different skill cancels any fill still running, so an old target doesn't
		// carry over to the new stat.
		if (this.skill != null && this.skill != skill)
		{
			updateLevelBar = false;
			updateNextLevelBar = false;
		}
		this.hero = hero;
		this.skill = skill;
		this.statId = statId;

		Refresh();
	}

	public void Refresh()
	{
		statNameText.SetTags(new GUI3DLocalizationTextProxy("SkillStats", statId));

		values = new Values();
		values.minValue = skill.GetStatForLevel(statId, 0);
		// Stats are made relative to level 0: with 10 at level 0, 25 now and 50 at the last level,
		// value is 15, max is 40 and the bar shows 37.5.
		values.value = skill.GetStatForLevel(statId, hero.GetSkillLevel(skill.Id)) - values.minValue;
		values.maxValue = skill.GetStatForLevel(statId, skill.MaxLevel - 1) - values.minValue;

		// Should never happen (no skill with a 0 max stat level), just to not break the game if it happens
		if (values.maxValue == 0) values.maxValue = 1;

		// While the upgrade fill runs, the bar is left to Update instead of being snapped to the
		// current value.
		if (!updateLevelBar)
		{
			progressBar.progress = ((float)values.value / (float)values.maxValue) * 100;
			nextLevelProgressBar.progress = 0;
			nextLevelStat.SetTags(String.Empty);
			nextLevelStat.gameObject.SetActive(false);
		}

		string statString = String.Empty;
		if (values.value > 0)
		{
			statString = values.value + "%";
		}		
		stat.SetTags(statString);

		gameObject.SetActive(true);
	}

	public void HeroSelected()
	{
		nextLevelStat.gameObject.SetActive(true);
		nextLevelStatTransition.Reset();
		nextLevelStatTransition.StopTransition();
		nextLevelStatTransition.gameObject.GetComponent<UITextColorTransition>().Stop();

		if (hero.GetSkillLevel(skill.Id) < skill.MaxLevel)
		{
			int nextLevelStatValue = skill.GetStatForLevel(statId, hero.GetSkillLevel(skill.Id) + 1) - values.minValue;
			nextLevelProgressAmount = ((float)nextLevelStatValue / (float)values.maxValue) * 100;
			if ((nextLevelStatValue - values.value) != 0)
			{
				nextLevelStat.SetTags("+ " + (nextLevelStatValue - values.value) + "%");
			}
			else
			{
				nextLevelStat.SetTags(String.Empty);
			}
		}

		updateNextLevelBar = true;
		// The preview bar starts from the main bar's progress so it grows out of the current
		// value; if it is already further along it is kept there.
		if (nextLevelProgressBar.progress > progressBar.progress) return;
		nextLevelProgressBar.progress = progressBar.progress;
	}

	public void SkillUpgraded()
	{
		updateLevelBar = true;
		levelProgressAmount = nextLevelProgressAmount;
		nextLevelStatTransition.StartIntroTransition();
		nextLevelStatTransition.gameObject.GetComponent<UITextColorTransition>().Init();
	}

	private void Update()
	{
		if (updateLevelBar)
		{
			progressBar.progress += Time.unscaledDeltaTime * fillBarSpeed;
			if (progressBar.progress >= levelProgressAmount)
			{
				updateLevelBar = false;
				progressBar.progress = levelProgressAmount;
			}
		}

		if (updateNextLevelBar)
		{
			nextLevelProgressBar.progress += Time.unscaledDeltaTime * fillBarSpeed;
			if (nextLevelProgressBar.progress >= nextLevelProgressAmount)
			{
				updateNextLevelBar = false;
				nextLevelProgressBar.progress = nextLevelProgressAmount;
			}
		}
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
