/*
 * Shows a skill's button, name and description, built for the hero's current level of that skill.
 * Show activates the object and Hide deactivates it.
 */
using UnityEngine;

public class PromoteSkillGUI : MonoBehaviour
{
    public GUI3DText skillName;
    public GUI3DText skillDescription;
    public SkillButton skillButton;

    public void Show(SkillEntry skill, HeroData hero)
    {
        gameObject.SetActive(true);
        skillButton.Show(skill, hero, null, null);
        skillName.SetTags(skill.NameLocalizable);
        skillDescription.SetTags(new SkillDescriptionProxy(skill, hero.GetSkillLevel(skill.Id)));
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
