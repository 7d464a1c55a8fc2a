/*
 * Shows the details of one skill in a popup. Awake wires the optional close button, finds the
 * transition and puts it in the hidden state. Init plays the intro, fills in the name, the
 * description at the skill's level, the cooldown and the silence state, and loads a layout chosen
 * by slot and boss flag. Closing goes through the callback given to Init, and Hide either
 * deactivates at once or plays the outro.
 */
using UnityEngine;
using UnityEngine.UI;
using Datatables;


public class BattleSkillTooltip : MonoBehaviour {

	public GUI3DLayout layout;
	public Button button;
	public GUI3DText nameText;
	public GUI3DText descriptionText;
	public GUI3DText cooldownText;
	public GUI3DText noCooldownText;
	public GameObject silenceContainer;

	System.Action closeTooltipCallback;

	GUI3DTransition transition;

	public bool IsShowing {
		get {
			return gameObject.activeSelf;
		}
	}

	public void Awake() {
		if (button != null) {
			button.onClick.AddListener(OnCloseButtonClick);
		}
		transition = GetComponent<GUI3DTransition>();
		if (!transition) {
			Debug.LogError("Transition not found for tooltip", this);
		}
		transition.CurrentState = GUI3DTransition.States.Hide;
	}

	public void Init(TurnBattleSimulation.EntitySkill skill, int skillSlot, System.Action closeTooltipCallback, bool isBossSkill) {
		transition.StartIntroTransition();
		this.closeTooltipCallback = closeTooltipCallback;

		SkillEntry skillEntry = MasterList<SkillMasterList, SkillEntry>.Instance.GetEntryById(skill.Id);
		nameText.SetTags(skillEntry.NameLocalizable);
		descriptionText.SetTags(new SkillDescriptionProxy(skillEntry, skill.Level));

		// A zero cooldown switches to the separate no-cooldown text instead of showing 0.
		if ( skill.Cooldown != 0) {
			cooldownText.gameObject.SetActive(true);
			noCooldownText.gameObject.SetActive(false);
			cooldownText.SetTags(skill.Cooldown);
		}
		else {
			cooldownText.gameObject.SetActive(false);
			noCooldownText.gameObject.SetActive(true);
		}

		if (isBossSkill) {
			// The layout name is the prefix plus the slot number, so slot 2 of a boss loads
			// BossPositionSkill2.
			layout.LoadFromLayout("BossPositionSkill" + skillSlot);
		}
		else {
			layout.LoadFromLayout("TipPositionSkill" + skillSlot);
		}

		silenceContainer.SetActive(skill.Entity.IsSilenced && skill.Cooldown != 0);
	}

	/// <summary>
	/// With force set, the outro is skipped and the object is deactivated immediately.
	/// </summary>
	public void Hide(bool force = false) {
		if (force) {
			gameObject.SetActive(false);
		}
		else {
			transition.StartOutroTransition();
		}
	}

	public void OnCloseButtonClick() {
		closeTooltipCallback.Invoke();
	}
}
