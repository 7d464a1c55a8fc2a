/*
 * Extends the entity button for a boss with a row of skill buttons. Init hides every button, then
 * fills them with the boss's non-passive skills in reverse list order. Next it loads a background
 * layout named after the filled count, capped at 4, and only then runs the base initialization.
 * Refresh also redraws each skill button, including hidden ones.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Datatables;

public class EntityBossButtonUI : EntityButtonUI {

	public Transform skillsContainer;

	public GUI3DLayout skillBackgroundLayout;

	public List<BattleSkillButton> skillButtons;

    public List<BattleSkillButton> SkillButtons {
        get {
            return skillButtons;
        }
    }

	public void Init(EntityView entityView, System.Action<TurnBattleSimulation.Entity> entityClickedCallback, bool followAvatarView, System.Action<BattleSkillButton> onButtonClicked) {
		for (int i = 0; i < skillButtons.Count; i++) {
			skillButtons[i].Hide();
		}

		int validSkillCount = 0;
		// Walks the skills from last to first, so the last active skill gets button 0. There must
		// be at least as many buttons as active skills.
		for (int i = entityView.Entity.Skills.Count - 1; i >= 0; i--) {
			TurnBattleSimulation.EntitySkill skill = entityView.Entity.Skills[i];
			if (skill.IsPassive) {
				continue;
			}
			skillButtons[validSkillCount].Show(entityView.Entity, skill, onButtonClicked, null);
			validSkillCount++;
		}

		// Six active skills load layout 4, two load layout 2, and none loads layout 0.
		int maxSkillBackgroundIndexToLoad = Mathf.Min(validSkillCount, 4);
		skillBackgroundLayout.LoadFromLayout(maxSkillBackgroundIndexToLoad.ToString());

		base.Init( entityView, entityClickedCallback, followAvatarView);
	}

	public override void Refresh(bool refreshAll) {
		base.Refresh(refreshAll);

		for (int i = 0; i < skillButtons.Count; i++) {
			skillButtons[i].Refresh();
		}
	}
}
