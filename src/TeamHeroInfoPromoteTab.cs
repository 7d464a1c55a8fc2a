/*
 * Hero info tab for awakening a hero, called promotion here. Refresh chooses the state from the
 * hero's parameters. An awakened hero with a non-awakened entry and no AwakenId shows the promoted
 * layout and the skill it gained. Any other hero without an AwakenId shows promotion as disabled.
 * A hero with an AwakenId shows promoted stats, the next stars, the skill the awakened form adds
 * and the resources required. The promote button checks CanAwakeHero, sends AwakeHero to
 * GameServer and plays the cinematic, then refreshes the Team screen's view and this tab.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamHeroInfoPromoteTab : TeamHeroInfoTab
{
    public HeroStatGUI[] stats;
    public PromoteResourceGUI[] promoteResources;
    public PromoteSkillGUI disabledPromoteSkill;
    public PromoteSkillGUI enabledPromoteSkill;
    public Button promoteButton;
    public GUIStarsGroup currentStars;
    public GUIStarsGroup promotionStars;
    public GUI3DLayout layout;
    public GUI3DText personalityText;

    public GUI3DText zodNameText;

    protected override void OnInit()
    {
        promoteButton.onClick.AddListener(OnPromoteButtonClicked);
    }

    protected override void OnHide()
    {
        base.OnHide();
        currentStars.ClearStars();
        promotionStars.ClearStars();
    }

    protected override void OnShow()
    {
        Refresh();
    }

    private void Refresh()
    {
        currentStars.Init(hero);

        // An empty AwakenId means this hero can't be promoted any further.
        if (string.IsNullOrEmpty(hero.Parameters.AwakenId))
        {
            ShowStats(false);
            if (hero.Parameters.IsAwaken == true && hero.Parameters.NonAwakenAvatarEntry != null)
            {
				if (hero.Parameters.SacrificeType != SacrificeType.None)
				{
					layout.LoadFromLayout("zodHeadsPromoted");
				} else
				{
					layout.LoadFromLayout("promoted");
				}
                // For an awakened hero, the comparison is against its non-awakened entry, so the
                // skill shown is the one it gained.
                CheckPromoteSkill(hero.Parameters.NonAwakenAvatarEntry, hero.Parameters, disabledPromoteSkill);
            }
            else
            {
                layout.LoadFromLayout("promoteDisabled");
                disabledPromoteSkill.Hide();
            }
        }
        else
        {
            ShowStats(true);
            if (hero.Parameters.SacrificeType != SacrificeType.None)
            {
                layout.LoadFromLayout("zodHeads");
            }
            else
            {
                layout.LoadFromLayout("promoteEnabled");
            }
            // Previews quality plus one stars in the Awakened style.
            promotionStars.Init((int)hero.Quality + 1, HeroGUIStarType.Awakened);
            CheckPromoteSkill(hero.Parameters, hero.Parameters.AwakenAvatarEntry, enabledPromoteSkill);
            var awakeResources = hero.Parameters.ResourcesToAwaken.Values;
            // Resource widgets are filled in order and any spare widgets are hidden. Resources
            // beyond the number of widgets are not shown.
            for (int i = 0; i < promoteResources.Length; i++)
            {
                if (awakeResources.Count > i)
                {
                    ResourceEntry resource = MasterList<ResourceMasterList, ResourceEntry>.Instance.GetEntryById(awakeResources[i].Key);
                    promoteResources[i].Show(resource, awakeResources[i].Value);
                } else
                {
                    promoteResources[i].Hide();
                }
            }
            
        }
		if (hero.Parameters.SacrificeType != SacrificeType.None)
		{
			zodNameText.SetTags(hero.Parameters.NameLocalizable);
		}
        personalityText.SetTags(new GUI3DLocalizationTextProxy("Personality", hero.PersonalityParameters.Name));

    }

    /// <summary>
    /// Counts the skills of promotedEntry that baseEntry lacks. If there are any, it shows the last
    /// one found and logs an error when there is more than one. If there are none, it hides the
    /// skill panel.
    /// </summary>
    private void CheckPromoteSkill(AvatarEntry baseEntry, AvatarEntry promotedEntry, PromoteSkillGUI skillGUI)
    {
        int newSkills = 0;
        var skills = promotedEntry.AllSkills;
        SkillEntry newSkill = null;
        for (int i = 0; i < skills.Count; i++)
        {
            if (!baseEntry.HasSkill(skills[i].Id))
            {
                newSkills++;
                newSkill = skills[i];
            }
        }
        if (newSkills > 0)
        {
            if (newSkills > 1)
            {
                Debug.LogError("Awakened hero has more than 1 new skill, only showing one");
            }
            skillGUI.Show(newSkill, hero);
        } else
        {
            skillGUI.Hide();
        }
    }

    private void ShowStats(bool promoted)
    {
        for (int i = 0; i < stats.Length; i++)
        {
            stats[i].Show(hero, hero.Squad, 0, 0, promoted);
        }
    }

    private void OnPromoteCinematicFinished()
    {
        // The Team screen's hero view is refreshed so it matches the awakened hero before this tab
        // redraws.
        TeamScreen teamScreen = MonoBehaviorSingleton<GUI3DManager>.Instance.GetActiveGUI("Team").GetComponent<TeamScreen>();
        if (teamScreen != null)
        {
            teamScreen.RefreshHeroView(hero);
        } else
        {
            Debug.LogError("Team screen is null");
        }
        Refresh();
        infoScreen.UpdateNotificationIcons();
    }

    private void OnPromoteButtonClicked()
    {
        // When the resources are short, a message popup opens and nothing is sent to the server.
        if (GameData.Instance.PlayerData.CanAwakeHero(hero))
        {
            MonoBehaviorSingleton<GameServer>.Instance.AwakeHero(hero);
            HeroProgressionCinematic.Show(hero, HeroProgressionCinematic.ProgressionType.PROMOTE, OnPromoteCinematicFinished);
        } else
        {
            GUI3DPopupManager.Instance.ShowPopup("MessagePopup", "Not enough resources");
        }
        
    }
}
