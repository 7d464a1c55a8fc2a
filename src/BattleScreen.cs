/*
 * Drives the battle HUD by reacting to simulation events from the SimulationSafeView base. It
 * builds a pooled button per non-boss entity, sorted under a player or enemy container, and reuses
 * one boss button. At each turn end it refreshes those buttons and fills the skill buttons for the
 * current entity. OnUpdate polls the simulation every frame: in autoplay it feeds AI input on a
 * timer, otherwise it shows skills and updates which targets can be selected, and it opens the
 * revive popup when asked. A fade overlay and the camera hold back input during phase transitions,
 * and static helpers find the active screen by GUI_NAME so simulation code can push health, action
 * point and effect changes to the matching button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TurnBattleSimulation;

public class BattleScreen : SimulationSafeView
{
	/// <summary>
	/// Key that GetBattleScreen passes to GUI3DManager to find the active instance of this screen.
	/// </summary>
	public const string GUI_NAME = "BattleScreen";

	public Button settingsButton;

	public GUI3DLayout skillPanelLayout;
	public GUI3DLayout tooltipLayout;

	public GameObject entityButtonPrefab;
	public GameObject dropPrefab;
	public GameObject entityDamageFeedbackPrefab;

	public Transform playerButtonsContainer;
	public Transform enemyButtonsContainer;

	public GameObject optionsButtonsContainer;
	public GridLayoutGroup skillButtonsLayout;
	public GUI3DTransition skillButtonsTransition;
	/// <summary>
	/// UpdateEntitiesAndSkills fills these from index 0 upward, one per non-passive skill of the
	/// current entity, so the array must be at least as long as the largest such count.
	/// </summary>
	public BattleSkillButton[] skillButtons;
	public Image fadeImage;

	public Transform dropContainer;
	public Transform entityDamageFeedbackContainer;

	public AutoPlayButton autoPlayButton;
	public GameObject pauseIcon;
	public GameObject playIcon;
	public Button speedButton;
	public GUI3DText speedText;

	public EntityBossButtonUI bossEntityButton;

	public BattleSkillTooltip skillTooltip;

	public BattleOrderPanel  battleOrderPanel;

	public GameObject wavesCountContainer;
	public GUI3DText wavesCountText;

	private GUI3D gui3d;

	/// <summary>
	/// When true, OnUpdate submits AI input for player turns, and OnEntityClicked and
	/// OnSkillClicked ignore clicks.
	/// </summary>
	private bool autoPlay;
	/// <summary>
	/// Counts down in unscaled seconds between autoplay inputs; it is reset to 0 on toggle and to
	/// 0.5 after each submitted input.
	/// </summary>
	private float autoplayTimer;

	/// <summary>
	/// Shared by autoplay AI decisions and by the extra-target pick in OnEntityClicked; it is
	/// reseeded on every screen init.
	/// </summary>
	private TurnBattleSimulation.Random playerRandomIA;

	/// <summary>
	/// Non-null while a revive popup is open, which stops OnUpdate from opening a second one on
	/// later frames.
	/// </summary>
	private GUI3DPopup revivePopup;

	/// <summary>
	/// Holds only non-boss buttons, all taken from entityButtonPool; the boss uses bossEntityButton
	/// and never enters this list.
	/// </summary>
	private List<EntityButtonUI> entityButtons = new List<EntityButtonUI>();

	/// <summary>
	/// Cycles through 1, 2 and 3 in OnSpeedButtonClick and is pushed to GameLogic by
	/// UpdateSpeedAndAutoplay.
	/// </summary>
	private float speed = 1;

	/// <summary>
	/// Drop records already shown this battle, matched by reference, so the same record is shown
	/// only once; ClearScreen empties it.
	/// </summary>
	private List<BattleKilledEnemyPrizeData> wonDrop = new List<BattleKilledEnemyPrizeData>();

	private Pool entityButtonPool;
	private Pool entityDamageFeedbackPool;

	/// <summary>
	/// Fade state: UpdateFadingImage lerps the alpha from fadeImageSourceAlpha to
	/// fadeImageTargetAlpha as fadeImageTime grows toward fadeImageDuration.
	/// </summary>
	private bool fadingImage;
	private float fadeImageTime;
	private float fadeImageDuration;
	private float fadeImageSourceAlpha;
	private float fadeImageTargetAlpha;

	/// <summary>
	/// When not empty, OnSkillClicked accepts only the skill with this id; AllowAllSkills sets it
	/// back to empty.
	/// </summary>
	private string forcedSkill;

	/// <summary>
	/// Set false when a phase transition starts and true when it ends; OnUpdate turns GUI events
	/// back on only once this is true and the camera and fade are idle.
	/// </summary>
	private bool hasFinishedPhaseTransition;

    public GUI3DGenericTransition bossBarHideTransition;

	/// <summary>
	/// Both are cleared on every UpdateEntitiesAndSkills, so a selection never carries over into
	/// the next turn.
	/// </summary>
	private EntitySkill selectedSkill;
	private BattleSkillButton selectedSkillButton;

	public bool IsFadingImage { get { return this.fadingImage; } }

	public void Awake()
	{
		this.gui3d = this.GetComponent<GUI3D>();
		// Init sets up a new battle view and Refresh resumes the simulation.
		this.gui3d.InitEvent += this.OnGui3DInit;
		this.gui3d.RefreshEvent += this.OnGui3DRefresh;

		this.speedButton.onClick.AddListener(this.OnSpeedButtonClick);
		this.settingsButton.onClick.AddListener(this.OnSettingsClick);

		// Pools are looked up by prefab name, so PoolManager must hold pools registered under
		// those exact names.
		this.entityButtonPool = PoolManager.Instance.GetPool(this.entityButtonPrefab.name);
		this.entityDamageFeedbackPool = PoolManager.Instance.GetPool(this.entityDamageFeedbackPrefab.name);

		// estamos en prioridad mas alta que los tooltips
		this.listenerPriority = 999;
	}

	void OnGui3DInit(GUI3D g, GUI3DScreenParameters parameters)
	{
		// Seeded from the clock, so autoplay choices differ between runs; the cast keeps the low
		// 32 bits of the tick count in C#'s default unchecked context.
		this.playerRandomIA = new TurnBattleSimulation.Random((int)System.DateTime.Now.Ticks);
		UpdateSpeedAndAutoplay();

		// The options buttons (autoplay, speed) are hidden while a tutorial runs.
		optionsButtonsContainer.SetActive(!TutorialManager.Instance.IsActive);

		// Drops any skill or target restriction left over from a tutorial step.
		AllowAllSkills();
		AllowAllTargets();

		skillTooltip.Hide(true);
		BattleFeedbackManager.Instance.HideSelection(false);

		autoPlayButton.Init(this);

		UpdateWavesCount();
	}

	void OnGui3DRefresh(GUI3D g)
	{
		// Pairs with the PauseSimulation call in OnSettingsClick.
		GameLogic.Instance.ResumeSimulation();
	}
	#region Simulation Event Handlers

	protected override void OnTurnStarted(List<SimulationStep> steps)
	{
	}

	protected override void OnTurnStepEnded(SimulationStep step)
	{
	}

	/// <summary>
	/// Rebuilds the turn order only when there is a current entity, then refreshes every button and
	/// the skill bar for whoever acts next.
	/// </summary>
	protected override void OnTurnEnded()
	{
		if (SimulationView.Instance.Simulation.CurrentEntity != null)
		{
			UpdateBattleOrder();
		}

		UpdateEntitiesAndSkills(true);

		BattleFeedbackManager.Instance.ShowSelection();

		if (TutorialManager.Instance.IsActive)
		{
			TutorialEventDispatcher.Dispatch(TutorialEventType.TurnEnded, string.Empty);
		}
	}

	/// <summary>
	/// Clears the previous battle, then fades to fully opaque at once. With duration 0,
	/// UpdateFadingImage sets alpha 1, ends the fade and leaves the image active.
	/// </summary>
	protected override void OnBattleStarted()
	{
		ClearScreen();

		this.fadingImage = false;
		this.fadeImage.gameObject.SetActive(false);
		StartFadeOut(0);
	}

	protected override void OnBattleEnded(EntityTeam winner, int turn)
	{
		// HACK: el ClearScreen se hace también cuando termina la batalla
		// para asegurarnos que no queda nada de la batalla
		// anterior cuando se vaya el screen manu
		ClearScreen();
	}

	/// <summary>
	/// Returns every pooled object this screen placed and hides the boss button and all skill
	/// buttons, leaving the screen empty for the next battle.
	/// </summary>
	public void ClearScreen()
	{
		this.bossEntityButton.gameObject.SetActive(false);
		for (var i = 0; i < this.entityButtons.Count; i++)
		{
			// Each button gets OnScreenClear before it goes back to the pool.
			this.entityButtons[i].OnScreenClear();
			this.entityButtons[i].GetComponent<PoolGameObject>().Return();
		}
		this.entityButtons.Clear();
		this.bossEntityButton.OnScreenClear();

		for (var i = 0; i < this.skillButtons.Length; i++)
		{
			this.skillButtons[i].Hide();
		}

		// Children are walked from last to first so indices stay valid if returning one detaches
		// it from the container.
		for (var i = this.dropContainer.transform.childCount - 1; i >= 0; i--)
		{
			this.dropContainer.transform.GetChild(i).GetComponent<PoolGameObject>().Return();
		}

		for (var i = this.entityDamageFeedbackContainer.transform.childCount - 1; i >= 0; i--)
		{
			this.entityDamageFeedbackContainer.transform.GetChild(i).GetComponent<PoolGameObject>().Return();
		}

		this.wonDrop.Clear();

		this.battleOrderPanel.Clear();
	}

	/// <summary>
	/// Non-boss entities get a pooled button under their team's container. A boss reuses the single
	/// boss button and, unless autoBossBattle is set, switches autoplay off. PvP defense entities
	/// get no button at all.
	/// </summary>
	protected override void OnEntityAdded(EntityView entityView, int turn)
	{
        // Ignore PvP entities
        if (entityView.Entity.Type == EntityType.PvpDefenses)
        {
            return;
        }

		// crear un boton visible
		if (entityView.Entity.Type != EntityType.Boss)
		{
			EntityButtonUI entityButton = this.entityButtonPool.Retrieve().GetComponent<EntityButtonUI>();

			if (entityView.Entity.Team == EntityTeam.Player)
			{
				entityButton.transform.SetParent(this.playerButtonsContainer);
			}
			else
			{
				entityButton.transform.SetParent(this.enemyButtonsContainer);
			}

			// A pooled object can keep the position and scale from its last use, so both are reset
			// after reparenting.
			entityButton.transform.localPosition = Vector3.zero;
			entityButton.transform.localScale = Vector3.one;

			this.entityButtons.Add(entityButton);
			entityButton.Init(entityView, this.OnEntityClicked, true);
		}
		else if (entityView.Entity.Type == EntityType.Boss)
		{
            // Resets the boss bar hide transition so a bar hidden by an earlier boss kill can show
            // again.
            this.bossBarHideTransition.Reset();

			this.bossEntityButton.gameObject.SetActive(true);
			this.bossEntityButton.Init(entityView, this.OnEntityClicked, false, OnBossSkillButtonClicked);

			// if this is not auto boss battle and auto battle is active then disable it
			if (!GameSettings.Instance.autoBossBattle && autoPlay)
			{
				autoPlay = false;
				UpdateSpeedAndAutoplay();
			}
		}

		// sort entity buttons
		if (entityView.Entity.Team == EntityTeam.Player)
		{
			SortEntityButtons(this.playerButtonsContainer);
		}
		else
		{
			SortEntityButtons(this.enemyButtonsContainer);
		}
	}

	/// <summary>
	/// For enemies it starts hiding the boss bar when the avatar entry is a boss, and shows the
	/// drop the battle data lists for this entity id. Then it returns the entity's button to the
	/// pool.
	/// </summary>
	protected override void OnEntityKilled(EntityView entityView, List<EntityAction> actions, int turn)
	{
		if (entityView.Entity.Team == EntityTeam.Enemy)
		{
			if (MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById(entityView.Entity.AvatarId).IsBoss)
            {
				this.bossBarHideTransition.Reset();
				this.bossBarHideTransition.StartIntroTransition();
            }

			// show drop if this entity has drop
            var drop = GameLogic.Instance.BattleMode.BattleData.dropByKilledEnemy.Find((x) => x.EnemyHeroId == entityView.Entity.Id);
			// The Contains check stops the same drop record from being shown twice.
			if (drop != null && !this.wonDrop.Contains(drop))
			{
				this.wonDrop.Add(drop);
				ShowDrop(entityView, drop);
			}
		}
		
		// A boss has no entry in entityButtons, so for a boss this loop finds nothing.
		for (var i = 0; i < this.entityButtons.Count; i++)
		{
			if (this.entityButtons[i].Entity == entityView.Entity)
			{
				this.entityButtons[i].GetComponent<PoolGameObject>().Return();
				this.entityButtons.RemoveAt(i);
				// Each entity has at most one button, so the search stops at the first match.
				break;
			}
		}
	}

	/// <summary>
	/// Orders buttons by squared distance to the camera, farthest first, then moves each to the
	/// last sibling in that order, so the nearest entity's button ends up last and Unity UI draws
	/// it on top. Example: squared distances 4, 9 and 1 give the order 9, 4, 1. Inactive children
	/// are included.
	/// </summary>
	private void SortEntityButtons(Transform parentContainer)
	{
		List<EntityButtonUI> entities = new List<EntityButtonUI>(parentContainer.GetComponentsInChildren<EntityButtonUI>(true));

		// sort entity by distance to camera
		Vector3 camPosition = BattleCamera.Instance.transform.position;
		entities.Sort(
				(EntityButtonUI a, EntityButtonUI b) =>
				{
					float d1 = Vector3.SqrMagnitude(a.EntityView.transform.position - camPosition);
					float d2 = Vector3.SqrMagnitude(b.EntityView.transform.position - camPosition);
					if (d1 < d2)
					{
						return 1;
					}
					else if (d2 < d1)
					{
						return -1;
					}
					return 0;
				}
			);

		for (int i = 0; i < entities.Count; i++)
		{
			entities[i].transform.SetAsLastSibling();
		}
	}

	/// <summary>
	/// Fades the overlay from opaque to clear and resets the camera over the same duration. The
	/// immediate UpdateFadingImage applies the starting alpha in the same frame.
	/// </summary>
	private void StartFadeIn(float duration)
	{
		this.fadingImage = true;
		this.fadeImageTime = 0;
		this.fadeImageDuration = duration;
		this.fadeImageSourceAlpha = 1;
		this.fadeImageTargetAlpha = 0;
		this.fadeImage.gameObject.SetActive(true);
		UpdateFadingImage();

		BattleCamera.Instance.ResetToDefault(true, duration);
	}

	/// <summary>
	/// Fades the overlay from clear to opaque while narrowing the camera's field of view to a third
	/// of its current value, so 60 degrees becomes 19.8.
	/// </summary>
	private void StartFadeOut(float duration)
	{
		this.fadingImage = true;
		this.fadeImageTime = 0;
		this.fadeImageDuration = duration;
		this.fadeImageSourceAlpha = 0;
		this.fadeImageTargetAlpha = 1;
		this.fadeImage.gameObject.SetActive(true);
		UpdateFadingImage();
		BattleCamera.Instance.SmoothFovTo(BattleCamera.Instance.Cam.fieldOfView * 0.33f, duration);
	}

	private void ShowDrop(EntityView entityView, BattleKilledEnemyPrizeData drop)
	{
	}

	/// <summary>
	/// Places the popup 0.75 units above the followed transform. The viewport point, in 0 to 1
	/// screen fractions, is used as both anchors with zero offset, which pins the popup to that
	/// fraction of the container.
	/// </summary>
	private void ShowEntityDamageFeedback(EntityView entityView, int damage, bool critical, EntityEffect sourceEffect, float delay = 0)
	{
		EntityDamageFeedback entityDamageFeedback = this.entityDamageFeedbackPool.Retrieve().GetComponent<EntityDamageFeedback>();

		entityDamageFeedback.Show(entityView, damage, critical, sourceEffect, delay);

		var damagePos = entityView.TransformToFollow.position + Vector3.up * 0.75f;
		var viewportPos = (Vector2)BattleCamera.Instance.Cam.WorldToViewportPoint(damagePos);

		entityDamageFeedback.transform.SetParent(entityDamageFeedbackContainer);
		entityDamageFeedback.transform.localScale = Vector3.one;
		entityDamageFeedback.transform.localRotation = Quaternion.identity;
		entityDamageFeedback.transform.localPosition = Vector3.zero;
		entityDamageFeedback.GetComponent<RectTransform>().anchorMin = viewportPos;
		entityDamageFeedback.GetComponent<RectTransform>().anchorMax = viewportPos;
		entityDamageFeedback.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
	}

	/// <summary>
	/// Same placement as ShowEntityDamageFeedback, but shows the applied effect instead of a damage
	/// number.
	/// </summary>
	private void ShowEntityEffectFeedback(EntityView entityView, EntityEffect effect, float delay = 0)
	{
		EntityDamageFeedback entityDamageFeedback = this.entityDamageFeedbackPool.Retrieve().GetComponent<EntityDamageFeedback>();

		entityDamageFeedback.ShowApply(effect, delay);

		var damagePos = entityView.TransformToFollow.position + Vector3.up * 0.75f;
		var viewportPos = (Vector2)BattleCamera.Instance.Cam.WorldToViewportPoint(damagePos);

		entityDamageFeedback.transform.SetParent(entityDamageFeedbackContainer);
		entityDamageFeedback.transform.localScale = Vector3.one;
		entityDamageFeedback.transform.localRotation = Quaternion.identity;
		entityDamageFeedback.transform.localPosition = Vector3.zero;
		entityDamageFeedback.GetComponent<RectTransform>().anchorMin = viewportPos;
		entityDamageFeedback.GetComponent<RectTransform>().anchorMax = viewportPos;
		entityDamageFeedback.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
	}

	/// <summary>
	/// Removes the entity's button just as a kill does, with no drop or boss bar handling.
	/// </summary>
	protected override void OnEntityRemoved(EntityView entityView, int turn)
	{
		for (var i = 0; i < this.entityButtons.Count; i++)
		{
			if (this.entityButtons[i].Entity == entityView.Entity)
			{
				this.entityButtons[i].GetComponent<PoolGameObject>().Return();
				this.entityButtons.RemoveAt(i);
				break;
			}
		}
	}
	#endregion
	#region Game Loop
	/// <summary>
	/// True while the overlay fades or the camera still plays an animated sequence; input and
	/// simulation steps wait on both.
	/// </summary>
	bool ShouldWaitCamera()
	{
		return this.fadingImage || !BattleCamera.Instance.IsPlayingAnimatedCamerasDone; 
	}

	protected override void OnUpdate()
	{
		var simulation = SimulationView.Instance.Simulation;

		// Covers the case where OnPhaseTransitionEnded had to leave events off because the camera
		// was still animating.
		if(this.hasFinishedPhaseTransition && !gui3d.CheckEvents && !ShouldWaitCamera())
		{
			gui3d.SetCheckEvents(true);
		}


		// The simulation is driven only when it runs, no steps are being played back and neither
		// camera nor fade is busy.
		if (simulation != null && !simulation.Ended && !SimulationView.Instance.ProcessingSteps && !ShouldWaitCamera())
		{
			if (simulation.NeedsEntityPlayerInput)
			{
				if (this.autoPlay && simulation.CurrentEntity.Team == EntityTeam.Player)
				{
					// autoplay somehow
					this.skillButtonsTransition.StartOutroTransition();
					// Trace: after a toggle the timer is 0, so one frame subtracts delta time and
					// drives it negative, and the next frame submits input and sets 0.5. Later
					// inputs come about half a second apart.
					if (this.autoplayTimer >= 0)
					{
						this.autoplayTimer -= Time.unscaledDeltaTime;
					}
					else
					{
						SimulationView.Instance.AcceptEntityPlayerInput(EntityIA.GetIAInput(simulation.CurrentEntity, this.playerRandomIA));
						this.autoplayTimer = 0.5f;
					}
				}
				else
				{

					this.skillButtonsTransition.StartIntroTransition();

					// update selectables state
					if (this.bossEntityButton.Entity != null && this.bossEntityButton.gameObject.activeSelf)
					{
						this.bossEntityButton.UpdateSelectionButton(this.selectedSkill, simulation.CurrentEntity);
					}

					for (var i = 0; i < this.entityButtons.Count; i++)
					{
						this.entityButtons[i].UpdateSelectionButton(this.selectedSkill, simulation.CurrentEntity);
					}
				}
			}
			else if (SimulationView.Instance.Simulation.IsWaitingRevive)
			{
				if (GameLogic.Instance.BattleMode.CanRevive) 
				{
					this.optionsButtonsContainer.SetActive(false);

					// The popup reference is kept until the popup closes, so one revive popup
					// shows per defeat.
					if (this.revivePopup == null)
					{
						this.revivePopup = GUI3DPopupManager.Instance.ShowPopup("RevivePopup", OnRevivePopupClosed);
					}
				}
				else
				{
					// When revival isn't possible the refusal is sent straight away, so no popup
					// appears.
					SimulationView.Instance.AcceptPlayerDontReviveInput();
				}
			}
		}

		// The fade advances with scaled delta time, unlike the autoplay timer, which uses unscaled
		// time.
		if (this.fadingImage)
		{
			this.fadeImageTime += Time.deltaTime;
			UpdateFadingImage();
		}
	}

	/// <summary>
	/// Mathf.Lerp clamps its factor to 0..1. With duration 0.5 and time 0.25, a fade from 0 to 1
	/// gives alpha 0.5. A zero duration jumps to the target and avoids dividing by zero. When the
	/// fade finishes, the image is hidden for a clear target and kept active for an opaque one.
	/// </summary>
	void UpdateFadingImage()
	{
		var color = this.fadeImage.color;
		if (this.fadeImageDuration > 0)
		{
			color.a = Mathf.Lerp(this.fadeImageSourceAlpha, this.fadeImageTargetAlpha, this.fadeImageTime / this.fadeImageDuration);
		}
		else
		{
			color.a = this.fadeImageTargetAlpha;
		}

		this.fadeImage.color = color;

		if (this.fadeImageTime >= this.fadeImageDuration)
		{
			this.fadingImage = false;
			if (this.fadeImageTargetAlpha == 0)
			{
				this.fadeImage.gameObject.SetActive(false);
			}
			else
			{
				this.fadeImage.gameObject.SetActive(true);
			}
		}
	}

	protected override void OnEntityRevived(EntityView entityView, int turn)
	{
		// A revived entity goes through the same path as a newly added one, so it gets a fresh
		// button and its container is sorted again.
		OnEntityAdded(entityView, -1);
	}
	
	void OnRevivePopupClosed(GUI3DPopup popup, PopupResult result)
	{
		// Cleared first so a later defeat can open a new popup. On a server error it returns
		// without sending any revive decision.
		this.revivePopup = null;
		if (GameServer.Instance.Error)
        {
            return;
        }

		if (result == PopupResult.Yes)
		{
			var reviveType = popup.GetComponent<RevivePopup>().ReviveType;
			if (reviveType == BattleUserEventReviveType.ReviveNormal)
			{
				// Gems are deducted only for a normal revive; other revive types are sent with no
				// cost taken here.
				GameData.Instance.PlayerData.RemoveGems(GameConstants.ReviveCostGems);
			}

			SimulationView.Instance.AcceptPlayerReviveInput(reviveType);

			// Refreshes buttons and skills so the revived team and its options return.
			UpdateEntitiesAndSkills(true);

			this.optionsButtonsContainer.SetActive(true);
		}
		else
		{
			SimulationView.Instance.AcceptPlayerDontReviveInput();
		}
	}

	#endregion
	#region UI

	/// <summary>
	/// Clears the selection, refreshes every button and hides all skill buttons. When input is
	/// needed it shows non-passive skills in reverse order. Example: skills [A passive, B, C] put C
	/// on button 0 and B on button 1, load layout "SkillsBgLayout2", and auto-select button 1,
	/// which is B, the entity's first non-passive skill.
	/// </summary>
	private void UpdateEntitiesAndSkills(bool refreshAll)
	{
		// clear selected skill
		this.selectedSkill = null;
		this.selectedSkillButton = null;

		// hide skill tooltip
		this.skillTooltip.Hide(true);

		var simulation = SimulationView.Instance.Simulation;

		// update all entity buttons
		for (int i = 0; i < this.entityButtons.Count; i++)
		{
			this.entityButtons[i].Refresh(refreshAll);
		}

		if (this.bossEntityButton.Entity != null && this.bossEntityButton.gameObject.activeSelf)
		{
			this.bossEntityButton.Refresh(refreshAll);
		}

		// update all skill buttons
		for (int i = 0; i < this.skillButtons.Length; i++)
		{
			this.skillButtons[i].Hide();
		}

		if (simulation.NeedsEntityPlayerInput)
		{
			int skillIndex = 0;
			for (int i = simulation.CurrentEntity.Skills.Count - 1; i >= 0; i--)
			{
				EntitySkill skill = simulation.CurrentEntity.Skills[i];
				if(skill.IsPassive)
				{
					continue;
				}

				this.skillButtons[skillIndex].Show(simulation.CurrentEntity, skill, OnSkillClicked, OnTooltipButtonClicked);
				skillIndex++;
			}

			// Unity's object truth check, so the layout load is skipped when no layout is
			// assigned.
			if (this.skillPanelLayout)
			{
				this.skillPanelLayout.LoadFromLayout("SkillsBgLayout" + skillIndex);
			}

            if (skillIndex > 0)
            {
                // The auto-select can still be refused by OnSkillClicked, for example in autoplay
                // or under a forced skill, or it can open the tooltip instead when the skill can't
                // be used.
                OnSkillClicked(this.skillButtons[skillIndex - 1]);
            }
		}
	}

	private void UpdateBattleOrder()
	{
		var simulation = SimulationView.Instance.Simulation;

		this.battleOrderPanel.UpdateOrder(simulation);
	}

	/// <summary>
	/// A click becomes input only when not paused or playing steps, not in autoplay, input is
	/// awaited and a usable skill is selected. A valid target is then passed, with the player
	/// random generator, to EntityIA.GetMultipleRandomTargets to build the final target list.
	/// </summary>
	private void OnEntityClicked(Entity entity)
	{
		if (SimulationView.Instance.Paused || SimulationView.Instance.ProcessingSteps)
		{
			return;
		}

		if (this.autoPlay)
		{
			// do not allow selection in autoplay mode
			return;
		}

		if (!SimulationView.Instance.Simulation.NeedsEntityPlayerInput)
		{
			// tryed to select a entity at the wrong time
			return;
		}

		if (this.selectedSkill == null || !this.selectedSkill.CanBeUsed)
		{
			// tryed to select a entity but does not have a skill selected
			return;
		}

		if (this.selectedSkill.IsValidTarget(entity))
		{
			var targets = EntityIA.GetMultipleRandomTargets(SimulationView.Instance.Simulation.CurrentEntity, this.selectedSkill, this.playerRandomIA, entity);
			SimulationView.Instance.AcceptEntityPlayerInput(EntityInput.UseSkill(SimulationView.Instance.Simulation.CurrentEntity, this.selectedSkill, targets.ToArray()));
		}
	}

	/// <summary>
	/// An unusable skill opens its tooltip instead of being selected. Otherwise the previous button
	/// loses its frame and tooltip button, any open tooltip closes, and the new button shows both.
	/// </summary>
	private void OnSkillClicked(BattleSkillButton skillButton)
	{
		if (SimulationView.Instance.Paused)
		{
			return;
		}

		if (this.autoPlay)
		{
			// do not allow selection in autoplay mode
			return;
		}
        
		if (!string.IsNullOrEmpty(forcedSkill) && skillButton.Skill.Id != forcedSkill)
		{
			// we are forcing a certain skill with the tuto 
			return;
		}
		
		// The tooltip explains why the skill can't be used, and the current selection is kept.
		if (!skillButton.Skill.CanBeUsed)
		{
			OnTooltipButtonClicked(skillButton.Skill);
			return;
		}

		this.selectedSkill = skillButton.Skill;

		// deselect the previous one
		if (this.selectedSkillButton != null)
		{
			this.selectedSkillButton.ShowSelectedFrame(false);
			this.selectedSkillButton.ShowTooltipButton(false);
		}

		if (this.skillTooltip.IsShowing)
		{
			this.skillTooltip.Hide(false);
		}

		this.selectedSkillButton = skillButton;
		this.selectedSkillButton.ShowSelectedFrame(true);
		this.selectedSkillButton.ShowTooltipButton(true);


		if (this.selectedSkill == null)
		{
			SimulationView.Instance.AcceptEntityPlayerInput(EntityInput.SkipTurn(SimulationView.Instance.Simulation.CurrentEntity));
		}
	}

	/// <summary>
	/// Finds the clicked skill's button position by reference, falling back to 0 when none matches,
	/// and opens the tooltip for it while hiding the tooltip button of the selected skill.
	/// </summary>
	private void OnTooltipButtonClicked(EntitySkill skill)
	{
		if (this.selectedSkillButton != null)
		{
			this.selectedSkillButton.ShowTooltipButton(false);
		}

		int skillIndex = 0;
		for (int i = 0; i < this.skillButtons.Length; i++)
		{
			if (this.skillButtons[i].Skill == skill)
			{
				skillIndex = i;
				break;
			}
		}

		this.skillTooltip.Init(skill, skillIndex, this.OnCloseTooltipButtonClicked, false);
	}

	/// <summary>
	/// Same lookup as OnTooltipButtonClicked, but over the boss button's skill buttons and with the
	/// tooltip's last flag set to true.
	/// </summary>
	private void OnBossSkillButtonClicked(BattleSkillButton skillButton)
	{
		if (this.selectedSkillButton != null)
		{
			this.selectedSkillButton.ShowTooltipButton(false);
		}

		int skillIndex = 0;
		for (int i = 0; i < this.bossEntityButton.SkillButtons.Count; i++)
		{
			if (this.bossEntityButton.SkillButtons[i].Skill == skillButton.Skill)
			{
				skillIndex = i;
				break;
			}
		}
		this.skillTooltip.Init(skillButton.Skill, skillIndex, this.OnCloseTooltipButtonClicked, true);
	}

    private void OnCloseTooltipButtonClicked()
    {
		// Hiding the tooltip brings back the tooltip button on the selected skill, if any.
		this.skillTooltip.Hide(false);

        if(this.selectedSkillButton != null)
        {	
            this.selectedSkillButton.ShowTooltipButton(true);
        }
    }

    /// <summary>
    /// Shows the play icon when autoplay is off and the pause icon when it is on, and pushes the
    /// current speed to both the label and GameLogic.
    /// </summary>
    private void UpdateSpeedAndAutoplay()
    {
		this.speedText.SetTags(this.speed);

		GameLogic.Instance.SetSpeed(this.speed);

		this.playIcon.SetActive(!this.autoPlay);
		this.pauseIcon.SetActive(this.autoPlay);
    }
    
	private void OnSettingsClick()
    {
		// The simulation is paused before the screen transition; OnGui3DRefresh resumes it.
		GameLogic.Instance.PauseSimulation();
		GUI3DManager.Instance.ExecuteTransition("gobattlesettings", null, false, null);
    }

	public void ToggleAutoPlay()
	{
		this.autoPlay = !this.autoPlay;
		// Resetting the timer makes the first autoplay input come about two frames after the
		// toggle.
		this.autoplayTimer = 0;
		UpdateSpeedAndAutoplay();
	}

	/// <summary>
	/// Cycles 1 to 2 to 3 and back to 1; any other value also falls back to 1.
	/// </summary>
	private void OnSpeedButtonClick()
	{
		if (this.speed == 1)
		{
			this.speed = 2;
		}
		else if(this.speed == 2)
		{
			this.speed = 3;
		}
		else
		{
			this.speed = 1;
		}

		UpdateSpeedAndAutoplay();
	}

	/// <summary>
	/// The first phase, at turn 0, goes dark at once, and later phases fade out over half a second.
	/// GUI events stay off and the wave counter stays hidden until the transition ends.
	/// </summary>
	protected override void OnPhaseTransitionStarted(SimulationPhaseConfiguration phase, int turn)
	{
        if(turn == 0)
        {
            StartFadeOut(0);
        }
        else 
        {
            StartFadeOut(0.5f);
        }
		
		this.gui3d.SetCheckEvents(false);
		this.hasFinishedPhaseTransition = false;

		this.wavesCountContainer.SetActive(false);
	}

	protected override void OnPhaseTransitionEnded(SimulationPhaseConfiguration phase, int turn)
	{
        // The fade-in makes ShouldWaitCamera true for half a second, which holds back simulation
        // input.
        StartFadeIn(0.5f);

		BattleCamera.Instance.OnPhaseTransitionEnded(phase);

		// don't allow ui input while processing phase transition and while doing camera movements
		if (BattleCamera.Instance.IsPlayingAnimatedCamerasDone)
		{
			this.gui3d.SetCheckEvents(true);
		}
		else
		{ 
			this.gui3d.SetCheckEvents(false);
		}
		
		UpdateWavesCount();

		this.hasFinishedPhaseTransition = true;
	}

	/// <summary>
	/// The wave counter shows only with more than one phase and when the current phase has no boss.
	/// The index is shown 1-based, so phase index 1 of 3 reads as 2 of 3.
	/// </summary>
	private void UpdateWavesCount()
	{
		var phase = SimulationView.Instance.Simulation != null ? SimulationView.Instance.Simulation.CurrentPhase : null;
		if (phase != null && SimulationView.Instance.Simulation.PhasesCount > 1 && !phase.HasBoss)
		{
			this.wavesCountContainer.SetActive(true);
			this.wavesCountText.SetTags(SimulationView.Instance.Simulation.CurrentPhaseIndex + 1, SimulationView.Instance.Simulation.PhasesCount);
		}
		else
		{
			this.wavesCountContainer.SetActive(false);
		}
	}
	#endregion
	#region Static Methods

	/// <summary>
	/// Returns null when the screen isn't active, so every static helper can run outside a battle.
	/// </summary>
	private static BattleScreen GetBattleScreen()
	{
		GUI3D gui = GUI3DManager.Instance.GetActiveGUI(GUI_NAME);
		if (!gui)
		{
			return null;
		}

		return gui.GetComponent<BattleScreen>();
	}

	/// <summary>
	/// The boss button is returned only when it holds this very entity; otherwise a linear search
	/// of entityButtons is made, giving null when nothing matches.
	/// </summary>
	private static EntityButtonUI GetEntityButton(EntityView entityView)
	{
		BattleScreen ui = GetBattleScreen();
		if (!ui)
		{
			return null;
		}

		if (entityView.Entity.Type == EntityType.Boss && ui.bossEntityButton.Entity == entityView.Entity)
		{
			return ui.bossEntityButton;
		}

		return ui.entityButtons.Find(x => x.Entity == entityView.Entity);
	}

	public static void RemoveEntityEffect(EntityView entityView, EntityEffect effect)
	{
		EntityButtonUI button = GetEntityButton(entityView);
		if (button)
		{
			button.RemoveEffect(effect);
		}
	}

	/// <summary>
	/// Sums health and action point deltas over all actions and updates the button. Each popup is
	/// delayed 0.35 s after the previous one, so a health change of -30 plus two added effects
	/// gives popups at 0, 0.35 and 0.70 s. Popups need the screen; button updates do not.
	/// </summary>
	public static void RefreshEntityActions(EntityView entityView, List<EntityAction> actions, EntityEffect sourceEffect = null)
	{
		EntityButtonUI button = GetEntityButton(entityView);

		float delay = 0;
		float increment = 0.35f;

		if (button)
		{
			BattleScreen ui = GetBattleScreen();

			int healthDelta = EntityAction.GetDeltaSum(actions, "health");
			int actionPointsDelta = EntityAction.GetDeltaSum(actions, "actionPoints");

			// call refresh delta after the effects have been added and removed

			bool isCritical = EntityAction.GetIsFlagSet(actions, EntityActionFlags.Critical);
			if (healthDelta != 0)
			{
				if (ui)
				{
					ui.ShowEntityDamageFeedback(entityView, healthDelta, isCritical, sourceEffect, delay);
					delay += increment;
				}

				button.RefreshHealthDelta(healthDelta);
			}

			if (actionPointsDelta != 0)
			{
				button.RefreshActionPointsDelta(actionPointsDelta);
			}

			foreach (var action in actions)
			{
				// A mismatched target is only logged, and its effects are still applied to this
				// entity's button.
				if (action.Target != entityView.Entity)
				{
					Debug.LogError("BattleScreen.RefreshEntityActions() received an action whose target doesn't match the given entity, expected: " + entityView.Entity + " but has " + action.Target, entityView);
				}

				foreach (var effect in action.EffectsToAdd)
				{
					button.AddEffect(effect);
					if (ui)
					{
						ui.ShowEntityEffectFeedback(entityView, effect, delay);
						delay += increment;
					}
				}

				foreach (var effect in action.EffectsToRemove)
				{
					button.RemoveEffect(effect);
				}
			}
		}
	}

	/// <summary>
	/// Sets the button to the step's starting action points and health, doing nothing when the
	/// entity has no button.
	/// </summary>
	public static void RefreshEntityStartingValues(EntityView entityView, SimulationStepEntity step)
	{
		EntityButtonUI button = GetEntityButton(entityView);
		if (button)
		{
			button.SetActionPoints(step.startingActionPoints);
			button.SetHealth(step.startingHealth);
		}
	}

	/// <summary>
	/// Hides the selection marker, slides the skill bar out and closes the tooltip once the acting
	/// entity starts its skill.
	/// </summary>
	public static void OnCurrentEntityStartedUsingSkill()
	{
		BattleFeedbackManager.Instance.HideSelection(true);

		BattleScreen ui = GetBattleScreen();

		ui.skillButtonsTransition.StartOutroTransition();
		ui.skillTooltip.Hide(false);
	}

	public static bool IsFading()
	{
		BattleScreen ui = GetBattleScreen();
		// False when the screen isn't active.
		return ui && ui.IsFadingImage;
	}

	/// <summary>
	/// Only buttons whose entity has the given avatar id stay selectable; AllowAllTargets undoes
	/// this.
	/// </summary>
	public void ForceTarget(string avatarId)
	{
		for (var i = 0; i < this.entityButtons.Count; ++i)
		{
			this.entityButtons[i].SetSelectable(this.entityButtons[i].Entity.AvatarId == avatarId);
			this.entityButtons[i].Refresh(false);
		}
	}

	public void AllowAllTargets()
	{
		for (var i = 0; i < this.entityButtons.Count; ++i)
		{
			this.entityButtons[i].SetSelectable(true);
			this.entityButtons[i].Refresh(false);
		}
	}

	/// <summary>
	/// True when a shown skill button holds a usable skill with this id; buttons with no skill are
	/// skipped.
	/// </summary>
	public bool CanForceSkill(string skillId)
	{
		for (int i = 0; i < skillButtons.Length; ++i)
		{
			if(skillButtons[i].Skill != null && skillButtons[i].Skill.Id == skillId && skillButtons[i].Skill.CanBeUsed)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Stores the id only when a matching usable skill button exists; otherwise it logs and keeps
	/// the previous forced skill.
	/// </summary>
	public void ForceSkill(string skillId)
	{
		BattleSkillButton forcedButton = null;
		for (int i = 0; i < this.skillButtons.Length; ++i)
		{
			if (this.skillButtons[i] != null && this.skillButtons[i].Skill.Id == skillId && 
			    this.skillButtons[i].Skill.CanBeUsed)
			{
				forcedButton = this.skillButtons[i];
				break;
			}
		}

		if (forcedButton == null)
		{
			Debug.LogError("Invalid skill id to force skill: " + skillId);
			return;
		}

		this.forcedSkill = skillId;
	}

	public void AllowAllSkills()
	{
		// An empty value turns off the forced-skill check in OnSkillClicked, which tests it with
		// IsNullOrEmpty.
		this.forcedSkill = string.Empty;
	}
	#endregion
}
