/*
 * Icon factory for character skill icons that also picks a skill background sprite by faction
 * name.
 */
using UnityEngine;

public class SkillIconFactory : IconFactory<SkillIconFactory>
{
	[System.Serializable]
	public class SkillBackground
	{
		public string factionName;
		public Sprite sprite;
	}

	public SkillBackground[] skillBackgrounds;

	/// <summary>
	/// Linear search that returns the first entry whose faction name matches exactly; no match
	/// returns null.
	/// </summary>
	public Sprite GetBackgroundForSkillByFaction(string faction)
	{
		for(int i=0; i < skillBackgrounds.Length; ++i)
		{
			if(skillBackgrounds[i].factionName == faction)
			{
				return skillBackgrounds[i].sprite;
			}
		}

		return null;
	}

	protected override string AssetDirectory { get { return "Assets/Art/UI/Icons/Skills/CharacterSkills/"; } }
}
