/*
 * Runs the campaign selection screen. On init it sets up the campaign, arena and dungeon buttons,
 * restores the remembered difficulty, and may open a campaign's level list, the arena or the
 * dungeons straight away, depending on the parameters. Changing difficulty updates the label, the
 * layout and the target background colour, then refreshes which campaign buttons are unlocked.
 * Each frame, while this screen is current and the level list is closed, Update turns mouse or
 * touch drags into a smoothed horizontal map position. It then clamps that position so the map
 * keeps covering the view and fades the background toward the difficulty colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class CampaignSelectorScreen : GUI3DScreenWithParameters<CampaignSelectorScreenParameters>
{
	public GUI3DText selectedDifficultyText;
	public GUI3DLayout difficultyLayout;
	public Button prevDifficultyButton;
	public Button nextDifficultyButton;
	public CampaignButton[] campaignButtons;
	public ArenaButton arenaButton;
	public DungeonButton dungeonButton;
	public Button teamButton;
	public Image mapBackground;
	/// <summary>
	/// Background tints for each difficulty; SetDifficulty picks one as the target and Update fades
	/// toward it.
	/// </summary>
	public Color mapBackgroundColorNormal = Color.white;
	public Color mapBackgroundColorHard = Color.yellow;
	public Color mapBackgroundColorNightmare = Color.red;
	public RectTransform mapContainer;
	public LevelSelector levelSelector;

	/// <summary>
	/// Static, so every instance shares the last chosen difficulty and it is kept between openings;
	/// OnGui3DInit resets it to Normal if it is no longer unlocked.
	/// </summary>
	static SinglePlayerDifficulty selectedDifficulty;

	/// <summary>
	/// Multipliers on the world-space drag distance for mouse and touch panning.
	/// </summary>
	private float panSensibility = 1.0f;
	private float panTouchSensibility = 1.0f;
	/// <summary>
	/// Smoothed map position: pan input moves its Target, and Update advances Value toward it and
	/// places the map container there.
	/// </summary>
	private SmoothVector3 targetPosition;
	private Vector3 prevPanPos;
	private bool panning = false;
	private float panningDisplacement = 0.0f;
	/// <summary>
	/// Finger tracked for the current touch drag; if a different finger becomes the first touch,
	/// the drag restarts.
	/// </summary>
	private int panTouchFingerId;
	private Vector3 originalMapPosition;
	/// <summary>
	/// Touch count from the last move, used to re-anchor the pan centre when fingers are added or
	/// lifted.
	/// </summary>
	private int prevTouches = 0;
	private Camera cam;

	private Color mapBackgroundTargetColor;
	private Vector3 mapBackgroundTargetColorVelocity;

	#region implemented abstract members of GUI3DScreen

	public static string GUI_NAME = "CampaignSelector";

	protected override void OnAwake ()
	{
		base.OnAwake ();

		teamButton.onClick.AddListener(OnTeamButtonClick);

		nextDifficultyButton.onClick.AddListener( OnNextDifficultyClick );
		prevDifficultyButton.onClick.AddListener( OnPrevDifficultyClick );
	}

	/// <summary>
	/// Order matters: buttons and difficulty are set first, then the map is placed, then the level
	/// list is hidden so the direct Update call can position the map before any automatic
	/// navigation.
	/// </summary>
	protected override void OnGui3DInit (CampaignSelectorScreenParameters parameters)
	{
		for(int i=0; i<this.campaignButtons.Length; ++i) {
			this.campaignButtons[i].Init( OnCampaignSelected );
		}

		this.arenaButton.Init();
		this.dungeonButton.Init();

		// Difficulties
		if(!MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.IsDifficultyUnlocked(CampaignSelectorScreen.selectedDifficulty)) {
			CampaignSelectorScreen.selectedDifficulty = SinglePlayerDifficulty.Normal;
		}
		this.SetDifficulty( CampaignSelectorScreen.selectedDifficulty );

		// Kept so Update can snap back to it when the view is wider than the map.
		this.originalMapPosition = this.mapContainer.position;

		// Update clamps this huge x down to bottomLeft.x + mapWidth/2, which lines the map's left
		// edge up with the view's left edge.
		this.targetPosition = new SmoothVector3( new Vector3(100000, this.mapContainer.position.y, 1) );

		this.cam = GUI3DManager.Instance.GetParentCanvasCamera(this.gameObject);

		// Hidden without a transition so IsVisible is false at once; otherwise the Update call
		// below would return early.
		this.levelSelector.Hide(false);
		this.Update();

		// Open area automatically
		if(parameters.targetArena) {
			// An arena target takes priority over single-player and dungeon targets, and each jump
			// happens only when its feature is unlocked.
			if(GameData.Instance.PlayerData.IsFeatureUnlocked(PlayerFeature.Pvp)) {
				GUI3DManager.Instance.ExecuteTransition("GoPvpArena", true);
			}
		} else if(parameters.targetSinglePlayer != null) {
			if(parameters.targetSinglePlayer.CampaignEntry != null) {
				switch(parameters.targetSinglePlayer.CampaignEntry.CampaignType) {
				case CampaignType.Normal:
					// The requested difficulty is applied first so the level list shows that
					// difficulty's battles; the list opens only if the campaign itself is
					// unlocked.
					if(MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.IsDifficultyUnlocked(parameters.targetSinglePlayerDifficulty)) {
						this.SetDifficulty( parameters.targetSinglePlayerDifficulty );

						if(parameters.targetSinglePlayer.CampaignEntry.Unlocked) {
							this.OnCampaignSelected( parameters.targetSinglePlayer.CampaignEntry );
						}
					}
					break;

				case CampaignType.SpecialDungeon:
					if(GameData.Instance.PlayerData.IsFeatureUnlocked(PlayerFeature.SpecialDungeon)) {
						GUI3DManager.Instance.ExecuteTransition("GoSpecialDungeons", true);

						if(parameters.targetSinglePlayer.CampaignEntry.Unlocked) {
						}
					}
					break;
				}
			}
		} else if(parameters.targetDungeon != null) {
			if(GameData.Instance.PlayerData.IsFeatureUnlocked(PlayerFeature.SpecialDungeon)) {
				GUI3DManager.Instance.ExecuteTransition("GoSpecialDungeons", true);
			}
		}
	}

	protected override void OnGui3DRefresh ()
	{
		// LevelSelector.Refresh reopens the list only if it was closed by picking a battle, so
		// returning here shows the same campaign again.
		if(GUI3DManager.Instance.TransitionManager.CurrentState == GUI_NAME) {
			this.levelSelector.Refresh();
		}
	}

	#endregion

	#region Opening popups
	/// <summary>
	/// Every difficulty change goes through here. A value outside the three cases keeps the
	/// previous layout and colour.
	/// </summary>
	private void SetDifficulty(SinglePlayerDifficulty difficulty) {
		CampaignSelectorScreen.selectedDifficulty = difficulty;
		this.selectedDifficultyText.SetTags( selectedDifficulty );

		switch(selectedDifficulty) {
		case SinglePlayerDifficulty.Normal:
			this.difficultyLayout.LoadFromLayout("normal");
			this.mapBackgroundTargetColor = this.mapBackgroundColorNormal;
			break;
		case SinglePlayerDifficulty.Hard:
			this.difficultyLayout.LoadFromLayout("hard");
			this.mapBackgroundTargetColor = this.mapBackgroundColorHard;
			break;
		case SinglePlayerDifficulty.Nightmare:
			this.difficultyLayout.LoadFromLayout("nightmare");
			this.mapBackgroundTargetColor = this.mapBackgroundColorNightmare;
			break;
		}

		this.RefreshCampaignButtons();
	}

	private void OnTeamButtonClick() {
		GameLogic.Instance.SwitchToState( GameState.Main, MainSubState.Team );
	}

	private void OnPrevDifficultyClick() {
		// Steps back and wraps from 0 to Nightmare; if the target is locked, a message is shown
		// and the difficulty stays unchanged.
		int currentDifficulty = (int)selectedDifficulty;
		SinglePlayerDifficulty prevDifficulty;
		if(currentDifficulty == 0) {
			prevDifficulty = SinglePlayerDifficulty.Nightmare;
		} else {
			prevDifficulty = (SinglePlayerDifficulty)(currentDifficulty - 1);
		}
		if(!MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.IsDifficultyUnlocked(prevDifficulty)) {
			GUI3DPopupManager.Instance.ShowPopup( "MessagePopup", new GUI3DLocalizationTextProxy("CampaignSelector", "DIFFICULTY_LOCKED_MESSAGE").ToString(), null );
		} else {
			this.SetDifficulty( prevDifficulty );
		}
	}

	private void OnNextDifficultyClick() {
		// Steps forward and wraps from 2 to Normal, with the same lock check as
		// OnPrevDifficultyClick.
		int currentDifficulty = (int)selectedDifficulty;
		SinglePlayerDifficulty nextDifficulty;
		if(currentDifficulty == 2) {
			nextDifficulty = SinglePlayerDifficulty.Normal;
		} else {
			nextDifficulty = (SinglePlayerDifficulty)(currentDifficulty + 1);
		}

		if(!MasterList<SinglePlayerMasterList, SinglePlayerEntry>.Instance.IsDifficultyUnlocked(nextDifficulty)) {
			GUI3DPopupManager.Instance.ShowPopup( "MessagePopup", new GUI3DLocalizationTextProxy("CampaignSelector", "DIFFICULTY_LOCKED_MESSAGE").ToString(), null );
		} else {
			this.SetDifficulty( nextDifficulty );
		}
	}

	public void RefreshCampaignButtons() {
		for(int i=0; i<this.campaignButtons.Length; ++i) {
			this.campaignButtons[i].UpdateUnlocked( selectedDifficulty );
		}
	}

	/// <summary>
	/// Callback given to every campaign button in OnGui3DInit; opens that campaign's level list at
	/// the current difficulty.
	/// </summary>
	public void OnCampaignSelected(CampaignEntry campaign) {
		this.levelSelector.Show( campaign, selectedDifficulty, true );
	}

	private void OnPvpButtonClick() {
		GUI3DManager.Instance.ExecuteTransition("GoPvpArena");
	}

	private void OnSpecialDungeonButton() {
		GUI3DManager.Instance.ExecuteTransition("GoSpecialDungeons");
	}

	#endregion

	#region Map control
	/// <summary>
	/// Also called from OnGui3DInit. While the level list is open, panning, the arrow visibility
	/// and the colour fade all pause.
	/// </summary>
	public void Update() {
		if(GUI3DManager.Instance.TransitionManager.CurrentState != GUI_NAME) {
			return;
		}

		if(this.levelSelector.IsVisible) {
			return;
		}

		// The arrows are hidden at either end, so these buttons cannot trigger the wraparound in
		// the click handlers.
		this.prevDifficultyButton.gameObject.SetActive(selectedDifficulty != SinglePlayerDifficulty.Normal);
		this.nextDifficultyButton.gameObject.SetActive(selectedDifficulty != SinglePlayerDifficulty.Nightmare);

		this.UpdatePan();

		// Uses unscaled frame time, so pausing game time does not stop the pan.
		this.targetPosition.Update(0.05f, Time.unscaledDeltaTime);

		this.mapContainer.position = new Vector3(this.targetPosition.Value.x, this.targetPosition.Value.y, 0);

		Rect mapRect = GUI3DRectUtils.GetWorldCornersRect(this.mapContainer);
		float mapWidth = mapRect.width;
		float mapHeight = mapRect.height;
		// World-space corners of the visible area, used as bounds for the map.
		Vector2 topRight = cam.ScreenToWorldPoint( new Vector2(Screen.width, Screen.height) );
		Vector2 bottomLeft = cam.ScreenToWorldPoint( Vector2.zero );

		// When the view is wider than the map there is no valid clamp range, so the map is pinned
		// to its original position. This return also skips the colour fade below.
		if(topRight.x-bottomLeft.x > mapWidth) {
			this.mapContainer.position = this.originalMapPosition;
			this.targetPosition.Target = this.originalMapPosition;
			this.targetPosition.Value = this.originalMapPosition;
			return;
		}

		Vector3 currentPos = this.mapContainer.position;
		// Keeps the map covering the view, treating the container position as the map centre.
		// Example: a view from x -5 to 5 and a map width of 30 give the range [-10, 10]; at 10 the
		// map spans -5 to 25, flush with the left edge.
		currentPos.x = Mathf.Clamp(currentPos.x, topRight.x - mapWidth/2, bottomLeft.x + mapWidth/2);
		currentPos.y = Mathf.Clamp(currentPos.y, topRight.y - mapHeight/2, bottomLeft.y + mapHeight/2);
		this.mapContainer.position = currentPos;

		// Target and Value are clamped too, so dragging past an edge does not build up travel that
		// would have to be undone before the map moves back.
		Vector3 targetPos = this.targetPosition.Target;
		targetPos.x = Mathf.Clamp(targetPos.x, topRight.x - mapWidth/2, bottomLeft.x + mapWidth/2);
		targetPos.y = Mathf.Clamp(targetPos.y, topRight.y - mapHeight/2, bottomLeft.y + mapHeight/2);
		this.targetPosition.Target = targetPos;

		Vector3 valuePos = this.targetPosition.Value;
		valuePos.x = Mathf.Clamp(valuePos.x, topRight.x - mapWidth/2, bottomLeft.x + mapWidth/2);
		valuePos.y = Mathf.Clamp(valuePos.y, topRight.y - mapHeight/2, bottomLeft.y + mapHeight/2);
		if(valuePos != this.targetPosition.Value) {
			this.targetPosition.Value = valuePos;
		}

		Vector3 prevColor = new Vector3(this.mapBackground.color.r, this.mapBackground.color.g, this.mapBackground.color.b);
		Vector3 targetColor = new Vector3(this.mapBackgroundTargetColor.r, this.mapBackgroundTargetColor.g, this.mapBackgroundTargetColor.b);
		// RGB is damped as a Vector3 with a 0.5 second smoothing time; alpha is forced to 1.
		Vector3 newColor = Vector3.SmoothDamp( prevColor, targetColor, ref mapBackgroundTargetColorVelocity, 0.5f, float.PositiveInfinity, Time.unscaledDeltaTime );
		this.mapBackground.color = new Color( newColor.x, newColor.y, newColor.z, 1.0f );
	}

	private void UpdatePan() {
		if (Application.isMobilePlatform) {
			this.PanTouch();
		}
		else {
			this.PanMouse();
		}
	}

	private void PanTouch() {
		if(Input.touches.Length > 0) {
			// Only the first touch starts and ends a drag; other fingers only shift the centre
			// used while moving.
			Touch touch = Input.touches[0];

			if(touch.phase == TouchPhase.Began || (touch.fingerId != this.panTouchFingerId)) {
				this.panning = true;
				this.panningDisplacement = 0;
				this.prevPanPos = touch.position;
				this.prevTouches = 1;
				this.panTouchFingerId = touch.fingerId;
			}

			else if(this.panning && touch.phase == TouchPhase.Moved) {
				Vector3 center = Vector3.zero;
				int touches = Input.touches.Length;
				for(int i=0; i<touches; ++i) {
					center += new Vector3( Input.touches[i].position.x, Input.touches[i].position.y, 0 );
				}
				// Centre of all current touches, so a multi-finger drag pans by their average.
				center /= touches;

				// Adding or lifting a finger makes the centre jump, so it is re-anchored here to
				// avoid a sudden pan.
				if(this.prevTouches != touches) {
					this.prevTouches = touches;
					this.prevPanPos = center;
				}

				Vector3 posFirst = this.cam.ScreenToWorldPoint( new Vector3(this.prevPanPos.x, this.prevPanPos.y, 0) );
				Vector3 posSecond = this.cam.ScreenToWorldPoint( new Vector3(center.x, center.y, 0) );

				// Only the horizontal part is applied. Previous minus current, subtracted, makes
				// the map follow the finger: moving from world x 1 to 3 gives -2 and adds 2 to the
				// target.
				Vector3 displacement = posFirst - posSecond;
				this.targetPosition.Target -= Vector3.right * displacement.x * this.panTouchSensibility;
				// Accumulated in screen pixels, not world units.
				this.panningDisplacement += (center - this.prevPanPos).magnitude;
				this.prevPanPos = center;
			}

			else if(touch.phase == TouchPhase.Ended && this.panning) {
				this.panning = false;
			}
		}
	}

	private void PanMouse() {
		// Button down starts a drag, a held button moves the target by the cursor's world-space
		// change, and button up ends it.
		if(Input.GetMouseButtonDown(0)) {
			this.panningDisplacement = 0;
			this.panning = true;
			this.prevPanPos = Input.mousePosition;
		}

		else if(this.panning && Input.GetMouseButton(0)) {
			Vector3 newMousePos = Input.mousePosition;

			Vector3 posFirst = this.cam.ScreenToWorldPoint( new Vector3(this.prevPanPos.x, this.prevPanPos.y) );
			Vector3 posSecond = this.cam.ScreenToWorldPoint( new Vector3(newMousePos.x, newMousePos.y) );

			Vector3 displacement = posFirst - posSecond;
			this.targetPosition.Target -= Vector3.right * displacement.x * this.panSensibility;
			this.panningDisplacement += (newMousePos - this.prevPanPos).magnitude;
			this.prevPanPos = newMousePos;
		}

		if(Input.GetMouseButtonUp(0) && this.panning) {
			this.panning = false;
		}
	}
	#endregion
}
