/*
 * Shows one skill slot in battle as a button. Show binds a skill and two callbacks, resets the
 * selection frame, tooltip button and cooldown display, calls Refresh, and plays the intro
 * transition if there is one. Hide deactivates the object and clears all three bindings, so later
 * clicks do nothing. Refresh draws the background from the owning entity's faction, the icon from
 * the skill master list, and the cooldown and silence indicators. A button click reports this
 * button itself, while a tooltip click reports the bound skill.
 */
using UnityEngine;
using UnityEngine.UI;
using Datatables;

public class BattleSkillButton : MonoBehaviour {

	public Image background;
	
	public Image icon;

	public Button button;

	public GameObject selectedFrame;

	public Button tooltipButton;

	public GameObject cooldownContainer;

	public GUI3DText cooldownText;

	public Image silenceIcon;

	private TurnBattleSimulation.EntitySkill skill;

	private System.Action<BattleSkillButton> entityClickedCallback;

	private System.Action<TurnBattleSimulation.EntitySkill> tooltipClickedCallback;

	private GUI3DTransition transition;


	public void Awake() {
		button.onClick.AddListener(OnClick);
		tooltipButton.onClick.AddListener(OnTooltipButtonClick);
		// This can be null; Show checks it before starting the intro.
		transition = GetComponent<GUI3DTransition>();
	}

	public TurnBattleSimulation.EntitySkill Skill {
		get {
			return skill;
		}
	}

	public void Hide() {
		gameObject.SetActive(false);
		skill = null;
		entityClickedCallback = null;
		tooltipClickedCallback = null;
	}

	private void OnClick() {
		if (entityClickedCallback != null) {
			entityClickedCallback.Invoke(this);
		}
	}

	private void OnTooltipButtonClick() {
		if (tooltipClickedCallback != null) {
			tooltipClickedCallback.Invoke(skill);
		}
	}

	public void Show(TurnBattleSimulation.Entity entity, TurnBattleSimulation.EntitySkill skill, System.Action<BattleSkillButton> entityClickedCallback, System.Action<TurnBattleSimulation.EntitySkill> tooltipClickedCallback) {
		this.skill = skill;
		this.entityClickedCallback = entityClickedCallback;
		this.tooltipClickedCallback = tooltipClickedCallback;

		gameObject.SetActive(true);
		ShowSelectedFrame(false);
		// The tooltip button starts hidden on every Show; only ShowTooltipButton turns it back on.
		tooltipButton.gameObject.SetActive(false);

		cooldownContainer.gameObject.SetActive(false);
		Refresh();

		if (transition != null) {
			transition.StartIntroTransition();
		}
	}

	public void Refresh() {
		if (skill != null) {

			// Use the color associated with the skill's faction for the background color.
			background.sprite = MonoBehaviorSingleton<SkillIconFactory>.Instance.GetBackgroundForSkillByFaction(skill.Entity.FactionEntry.Id);
			icon.sprite = MonoBehaviorSingleton<SkillIconFactory>.Instance.GetIcon(MasterList<SkillMasterList, SkillEntry>.Instance.GetEntryById(skill.Id).Icon);

			// The silence icon appears only for skills of a silenced entity that have a nonzero
			// cooldown.
			silenceIcon.gameObject.SetActive(skill.Entity.IsSilenced && skill.Cooldown != 0);

			// A pending cooldown shows the container with the remaining count, so WaitingCooldown
			// 2 shows 2. Otherwise the count is hidden, and the container stays visible only under
			// the same condition as the silence icon.
			if (skill.WaitingCooldown > 0) {
				cooldownContainer.SetActive(true);
				cooldownText.gameObject.SetActive(true);
				cooldownText.SetTags(skill.WaitingCooldown);
			}
			else {
				cooldownText.gameObject.SetActive(false);
				cooldownContainer.SetActive(skill.Entity.IsSilenced && skill.Cooldown != 0);
			}
		}
		else {
			// With no skill bound, the button is only made interactable; nothing else is redrawn.
			button.interactable = true;
		}
	}

	public void ShowSelectedFrame(bool show) {
		selectedFrame.SetActive(show);
	}

	public void ShowTooltipButton(bool show) {
		tooltipButton.gameObject.SetActive(show);
	}
}
