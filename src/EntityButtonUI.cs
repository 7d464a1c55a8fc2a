/*
 * Draws the overlay for one battle entity: the level, health and action point bars, status effect
 * icons, a current-turn marker and targeting arrows, optionally kept above the entity's avatar on
 * screen. Health and action points are drawn from cached values that can be set or shifted by
 * deltas apart from the entity, so the bars can differ from the simulation until they are
 * resynced. Refresh(true) reloads health and the effect list from the entity, while Refresh(false)
 * keeps the cached ones. Effect icons are pooled objects matched to effects by reference. The
 * selection button and arrows are recomputed from whatever skill and acting entity a caller passes
 * in.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class EntityButtonUI : MonoBehaviour {

	public bool showSelectionHitbox;

	public GameObject container;

	public Button button;

	public GUI3DText levelText;

	public GameObject currentContainer;

	public Transform effectsContainer;

	public GameObject effectFeedbackPrefab;

	public GUI3DProgressBar healthBar;

	public GUI3DProgressBar actionPointsBar;

	public Image levelBackground;

	public GameObject goodTargetArrow;

	public GameObject averageTargetArrow;
	
	public GameObject badTargetArrow;

	public OscillatePosition arrowOscillatePosition;
	
	public Image hitboxImage;

	EntityView entityView;
	
	TurnBattleSimulation.Entity entity;

	System.Action<TurnBattleSimulation.Entity> entityClickedCallback;

	bool followAvatarView;


	/// <summary>
	/// The health drawn on the bar. It can differ from entity.Health until Refresh(true) or
	/// SetHealth runs.
	/// </summary>
	int lastShownHealthValue;

	int lastShownActionPointsValue;

	/// <summary>
	/// The pooled icons now shown, at most one per non-passive effect, matched by reference.
	/// </summary>
	List<EffectFeedbackUI> existingEffectFeedbacks = new List<EffectFeedbackUI>();

	/// <summary>
	/// The effects the overlay shows. Refresh(true) replaces them from entity.Effects; otherwise
	/// only AddEffect and RemoveEffect change them.
	/// </summary>
	List<TurnBattleSimulation.EntityEffect> lastShownEffects = new List<TurnBattleSimulation.EntityEffect>();

	/// <summary>
	/// When false, UpdateSelectionButton hides the button and all arrows whatever skill is passed.
	/// </summary>
	bool selectable = true;

	public void Awake() {
		// The button is optional, and every place that uses it checks for it first.
		if (button) {
			button.onClick.AddListener(OnClick);
		}
	}

	public TurnBattleSimulation.Entity Entity {
		get {
			return entity;
		}
	}

	public EntityView EntityView {
		get {
			return entityView;
		}
	}

	public virtual void Init(EntityView entityView, System.Action<TurnBattleSimulation.Entity> entityClickedCallback, bool followAvatarView) {
		this.entityView = entityView;
		this.entity = entityView.Entity;
		this.entityClickedCallback = entityClickedCallback;
		this.followAvatarView = followAvatarView;

		if (container) {
			// Boss entities hide this container.
			container.SetActive(entity.Type != TurnBattleSimulation.EntityType.Boss);
		}

		// Refresh reads entity and the cached values, so it must run after the fields above are
		// set. UpdatePosition then places the overlay if it follows the avatar.
		Refresh(true);
		UpdatePosition();

		if (levelBackground != null) {
			levelBackground.sprite = MonoBehaviorSingleton<FactionGUIFactory>.Instance.GetFactionGUIData(entityView.Entity.FactionEntry.Id).teamLevelBackground;
		}

		if (hitboxImage != null) {
			hitboxImage.gameObject.SetActive(showSelectionHitbox);
		}
	}

	public void SetHealth(int health) {
		lastShownHealthValue = health;
		RefreshHealth();
	}

	public void RefreshHealthDelta(int delta) {
		lastShownHealthValue += delta;
		// Capped at MaxHealth but with no lower limit. For example, 90 of 100 with +20 shows 100,
		// while a large negative delta can go below 0.
		if (lastShownHealthValue > entity.MaxHealth) {
			lastShownHealthValue = entity.MaxHealth;
		}
		RefreshHealth();
	}

	public void SetActionPoints(int actionPoints) {
		lastShownActionPointsValue = actionPoints;
		RefreshActionPoints();
	}
	
	public void RefreshActionPointsDelta(int delta) {
		lastShownActionPointsValue += delta;
		// Capped at the attribute's maxValue, like health, with no lower limit.
		if (lastShownActionPointsValue > entity.Simulation.AttributeDefinitions.ActionPointsAttribute.maxValue) {
			lastShownActionPointsValue = entity.Simulation.AttributeDefinitions.ActionPointsAttribute.maxValue;
		}
		RefreshActionPoints();
	}

	public void AddEffect(TurnBattleSimulation.EntityEffect effect) {
		// A duplicate add, or removing an absent effect, is ignored and does not redraw.
		if (!lastShownEffects.Contains(effect)) {
			lastShownEffects.Add(effect);
			RefreshEffects();
		}
	}

	public void RemoveEffect(TurnBattleSimulation.EntityEffect effect) {
		if (lastShownEffects.Contains(effect)) {
			lastShownEffects.Remove(effect);
			RefreshEffects();
		}
	}

	protected virtual void RefreshActionPoints() {
		// The result is an integer percent and is truncated: 3 of 7 action points gives 42.
		actionPointsBar.progress = (lastShownActionPointsValue * 100) / entity.Simulation.AttributeDefinitions.ActionPointsAttribute.maxValue;
	}

	protected virtual void RefreshHealth() {
        // For example, 45 of 120 health gives 4500 / 120 = 37.
        healthBar.progress = (lastShownHealthValue * 100) / entity.MaxHealth;
	}

	protected virtual void RefreshEffects() {
		// A dead entity gets no new icons, and the removal pass below returns every existing icon
		// to the pool.
		if (entity.Alive) {
			for (int i = 0; i < lastShownEffects.Count; i++) {
				TurnBattleSimulation.EntityEffect effect = lastShownEffects[i];
				if (effect.IsPassive) { //No display for passive effects
					continue;
				}

				// Only effects without an icon get one, so repeated calls do not duplicate icons.
				if (existingEffectFeedbacks.Find(x => x.Effect == effect) == null) {
					// Taken from the pool named after the prefab, then reset to the container's
					// origin with no rotation and unit scale.
					EffectFeedbackUI effectFeedbackUI = MonoBehaviorSingleton<PoolManager>.Instance.GetPool(effectFeedbackPrefab.name).Retrieve().GetComponent<EffectFeedbackUI>();
					effectFeedbackUI.transform.SetParent(effectsContainer.transform, false);
					effectFeedbackUI.transform.localPosition = Vector3.zero;
					effectFeedbackUI.transform.localRotation = Quaternion.identity;
					effectFeedbackUI.transform.localScale = Vector3.one;
					
					effectFeedbackUI.Init(entity, effect);
					existingEffectFeedbacks.Add(effectFeedbackUI);
				}
			}
		}

		// Runs backwards because it removes while walking. An icon goes back to the pool when the
		// entity is dead or its effect is no longer in lastShownEffects.
		for (int i = existingEffectFeedbacks.Count - 1; i >= 0; i--) {
			if (!entity.Alive || lastShownEffects.Find(x => x == existingEffectFeedbacks[i].Effect) == null) {
				existingEffectFeedbacks[i].GetComponent<PoolGameObject>().Return();
				existingEffectFeedbacks.RemoveAt(i);
			}
		}

		for (int i = 0; i < existingEffectFeedbacks.Count; i++) {
			existingEffectFeedbacks[i].Refresh();
		}

		// The target arrow's oscillation offset is raised by 25 whenever any effect icon is shown.
		if (existingEffectFeedbacks.Count > 0) {
			arrowOscillatePosition.offset.y = 25.0f;
		}
		else {
			arrowOscillatePosition.offset.y = 0;
		}
	}

	public virtual void Refresh(bool refreshAll) {
		if (levelText != null) {
			// The level is shown one higher than the stored value, so a stored 0 displays 1.
			levelText.SetTags(entity.Level+1);
		}

		if (refreshAll) {
			lastShownHealthValue = entity.Health;
		}
		RefreshHealth();

		// Unlike health, action points are reloaded from the entity on every Refresh.
		lastShownActionPointsValue = entity.ActionPoints;
		RefreshActionPoints();

		if (refreshAll) {
			lastShownEffects.Clear();
			lastShownEffects.AddRange(entity.Effects);
		}

		if (button) {
			button.interactable = entity.Alive;
		}

		if (currentContainer != null) {
			// The current-turn marker shows only for a player-team entity whose turn it is.
			currentContainer.gameObject.SetActive(entity.Team == TurnBattleSimulation.EntityTeam.Player && entity.Simulation.CurrentEntity == entity);
		}

		// Passing nulls hides the selection button until UpdateSelectionButton is called again
		// with a skill and an acting entity.
		UpdateSelectionButton(null, null);
		RefreshEffects();
	}

	public void UpdateSelectionButton(TurnBattleSimulation.EntitySkill selectedSkill, TurnBattleSimulation.Entity currentEntity) {
		if (!button) {
			return;
		}
		// no selection if it's set as unselectable
		if (!selectable) {
			button.gameObject.SetActive(false);
			goodTargetArrow.SetActive(false);
			averageTargetArrow.SetActive(false);
			badTargetArrow.SetActive(false);
			return;
		}

		GameObject buttonObject = button.gameObject;
		// The button is active only for a living entity that is a valid target of the skill for
		// the acting entity. Self needs the actor to be this entity, PlayerTeam needs the same
		// team, and OpponentTeam needs a different team.
		buttonObject.SetActive(entity.Alive && selectedSkill != null && currentEntity != null && 
							   ((selectedSkill.TargetTeam == TurnBattleSimulation.EntitySkillTargetTeam.Self && currentEntity == entity) ||
		                              (selectedSkill.TargetTeam == TurnBattleSimulation.EntitySkillTargetTeam.PlayerTeam && currentEntity.Team == entity.Team) ||
		                              (selectedSkill.TargetTeam == TurnBattleSimulation.EntitySkillTargetTeam.OpponentTeam && !(currentEntity.Team == entity.Team))));

		// The arrows are updated only while the button is visible; when it is hidden they keep
		// their earlier state.
		if (buttonObject.activeSelf) {
			if (entity.Type == TurnBattleSimulation.EntityType.Boss) {
				goodTargetArrow.SetActive(false);
				averageTargetArrow.SetActive(false);
				badTargetArrow.SetActive(false);
			}
			else if (selectedSkill.TargetTeam == TurnBattleSimulation.EntitySkillTargetTeam.PlayerTeam ||
				selectedSkill.TargetTeam == TurnBattleSimulation.EntitySkillTargetTeam.Self) {
				goodTargetArrow.SetActive(true);
				averageTargetArrow.SetActive(false);
				badTargetArrow.SetActive(false);
			}
			else {
				// The faction matchup picks one arrow: above 100 percent is good, exactly 100 is
				// average, and below 100 is bad. For example, 150 shows the good arrow.
				int damagePercent = TurnBattleSimulation.Entity.GetDamagePercentAgainstFaction (currentEntity.FactionEntry, entity.FactionEntry);
				goodTargetArrow.SetActive(damagePercent > 100);
				averageTargetArrow.SetActive(damagePercent == 100);
				badTargetArrow.SetActive(damagePercent < 100);
			}
		}
	}

	void UpdatePosition() {
		if (!followAvatarView) {
			return;
		}
		
		// Drops the followed transform's height to 0, then lifts it by 2 times the view's default
		// scale. A scale of 1.5 puts the point 3 units up. That point is then converted to
		// viewport coordinates.
		Vector3 screenPosition = Vector3.Scale(entityView.TransformToFollow.position, new Vector3(1,0,1)) + (Vector3.up * 2.0f * entityView.GetDefaultScale());
		Vector2 viewportPosition = MonoBehaviorSingleton<BattleCamera>.Instance.Cam.WorldToViewportPoint(screenPosition);
		// Both anchors are set to the viewport point and the anchored position to zero, so the
		// overlay sits on that point of its parent rect.
		GetComponent<RectTransform>().anchorMin = viewportPosition;
		GetComponent<RectTransform>().anchorMax = viewportPosition;	
		GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
	}

	public void Update() {
		// Repositions each frame so the overlay follows the avatar and camera; it returns at once
		// when following is off.
		UpdatePosition();
	}
	
	void OnClick() {
		if (entityClickedCallback != null) {
			entityClickedCallback.Invoke(entity);
		}
	}

	public virtual void OnScreenClear() {
	}

	/// <summary>
	/// This takes effect on the next UpdateSelectionButton call, not immediately.
	/// </summary>
	public void SetSelectable( bool value ) {
		selectable = value;
	}
}
