/*
 * Keeps a pooled UI overlay over one hero model in a 3D team view, showing its level, power
 * rating, stars, name, faction background and upgrade hints. Init must run before Update and
 * LateUpdate, which use the heroView and heroViewCamera that Init stores. Each frame, Update
 * compares cached level, quality, awaken state and power rating with the hero's current values and
 * redraws only what changed. It also runs a random-interval dialog bubble and, for generic views,
 * checks once a second for the downloaded model. LateUpdate projects the hero's world position
 * into the parent rect so the button follows the model horizontally.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TeamHeroButton : MonoBehaviour, PoolGameObjectListener {

	public TutorialButton button;
	public Action<HeroView> clickCallback;

	public CanvasGroup heroInfoCanvasGroup;

	public GUI3DText levelText;
	public GUI3DText powerRatingText;
	public GUI3DText nameText;
	public GUIStarsGroup starsGroup;
	public GUI3DLayout layout;
	public Image factionBackground;
	public Image shinyImage;

	public GUI3DTransition dialogBubble;
	public GUI3DText dialogText;

	public GameObject downloadingContainer;

	public GameObject starUpIcon;
	public GameObject skillUpIcon;
	public GameObject gearUpIcon;

	private Camera heroViewCamera;
	private HeroView heroView;
	private RectTransform rectTransform;
	/// <summary>
	/// These -1 values hold only until Init, which overwrites them with the hero's real values so
	/// the first Update compares against actual data.
	/// </summary>
	private int lastLevel = -1;
	private long lastPowerRating = -1;
	private HeroQuality lastHeroQuality;
	private bool isPromoted;
	private CounterTimer dialogTimer;
	private bool hasDialog;

	private bool hasToDownload;
	private CounterTimer checkDownloadTimer;

	/// <summary>
	/// Returns null until Init has supplied a view.
	/// </summary>
	public HeroData Hero {
		get {
			if (heroView != null){
				return heroView.Hero;
			} else {
				return null;
			}
		}
	}

	/// <summary>
	/// Registering as a pool listener lets OnReturn clear the stars when the object goes back to
	/// the pool; the bubble closes on its own click only if it carries a Button.
	/// </summary>
	public void Awake() {
		rectTransform = GetComponent<RectTransform>();

		PoolGameObject poolGameObject = GetComponent<PoolGameObject>();
		if (poolGameObject) poolGameObject.AddListener(this);

		button.onClick.AddListener(OnButtonClick);

		UnityEngine.UI.Button dialogButton = dialogBubble.GetComponent<UnityEngine.UI.Button>();
		if (dialogButton != null){
			dialogButton.onClick.AddListener(CloseDialogBubble);
		}

		downloadingContainer.gameObject.SetActive(false);
	}

	public void Init(HeroView heroView, Camera heroViewCamera, Action<HeroView> clickCallback) {
		this.heroView = heroView;
		this.heroViewCamera = heroViewCamera;
		this.clickCallback = clickCallback;

		// Anchoring to the left edge across the full parent height means the anchoredPosition.x
		// set in UpdatePosition is measured from the left, and the zero sizeDelta.y makes the
		// button fill the parent's height.
		this.rectTransform.localScale = Vector3.one;
		this.rectTransform.anchorMin = new Vector2(0f, 0f);
		this.rectTransform.anchorMax = new Vector2(0f, 1f);

		UpdatePosition();

		this.lastLevel = heroView.Hero.Level;
		// The stored level is shown plus one, so a stored 0 displays as 1; Update uses the same
		// offset.
		this.levelText.SetTags(heroView.Hero.Level + 1);

		this.nameText.SetTags(heroView.Hero.Parameters.NameLocalizable);

		this.lastPowerRating = heroView.Hero.GetPowerRating(GameData.Instance.PlayerData.SquadData);
		this.powerRatingText.SetTags(this.lastPowerRating);

		this.lastHeroQuality = heroView.Hero.Quality;
		this.starsGroup.Init(heroView.Hero);

		this.isPromoted = heroView.Hero.Parameters.IsAwaken;
		if (this.isPromoted) {
			this.layout.LoadFromLayout("Promoted");
		} else {
			this.layout.LoadFromLayout("Normal");
		}

		this.factionBackground.sprite = MonoBehaviorSingleton<FactionGUIFactory>.Instance.GetFactionGUIData(heroView.Hero.FactionEntry.Id).teamLevelBackground;
		this.shinyImage.gameObject.SetActive(heroView.Hero.Shiny);

		this.dialogBubble.gameObject.SetActive(false);
		this.dialogTimer = null;

		this.hasDialog = MonoBehaviorSingleton<HeroDialogManager>.Instance.HasDialoge(heroView.Hero.Parameters.BaseAvatarId);

		UpdateNotificationIcons();

		// Example: avatar id 12, quality 3 and level 4 give "team-button-12-q3-l4". This is set
		// only here, so later level-ups do not change it.
		button.EventData = "team-button-" + heroView.Hero.AvatarId + "-q" + (int) heroView.Hero.Quality + "-l" + heroView.Hero.Level;

		// A generic view starts polling for the real model, with a one-second wait between checks.
		hasToDownload = heroView.IsGenericView;
		this.downloadingContainer.gameObject.SetActive(hasToDownload);
		if (hasToDownload){
			this.checkDownloadTimer = new CounterTimer(1f);
		} else {
			this.checkDownloadTimer = null;
		}
	}

	private void UpdateNotificationIcons() {
		HeroData hero = heroView.Hero;
		PlayerData playerData = GameData.Instance.PlayerData;

		this.starUpIcon.gameObject.SetActive(playerData.CanAwakeHero(hero));

		// Only the first other squad hero that qualifies as fodder is used; skills are counted
		// against that hero alone, and with none the skill icon hides.
		HeroData heroToUsePowerUp = playerData.SquadData.Heroes.Find(x => x != hero && playerData.CanUseHeroToPowerupHeroSkill(hero, x));
		int skillUps = 0;
		if (heroToUsePowerUp != null){
			foreach (SkillEntry skillEntry in hero.Parameters.AllSkills){
				if (playerData.CanPowerupHeroSkill(hero, heroToUsePowerUp, skillEntry)){
					skillUps++;
				}
			}
		}
		this.skillUpIcon.gameObject.SetActive(skillUps > 0);

		int gearUps = 0;
		// Runes whose ids do not resolve in the squad are skipped rather than counted.
		if (hero.EquippedRunes != null){
			foreach (EquippedRuneData equippedRune in hero.EquippedRunes){
				RuneData rune = playerData.SquadData.GetRuneById(equippedRune.runeId);
				if (rune != null && playerData.CanPowerupRune(rune)){
					gearUps += 1;
				}
			}
		}
		this.gearUpIcon.gameObject.SetActive(gearUps > 0);
	}

	public void SetInfoAlpha(float alpha) {
		heroInfoCanvasGroup.alpha = alpha;
	}

	private void OnButtonClick() {
		if (this.clickCallback != null){
			clickCallback(heroView);
		}
	}

	public void Update() {
		if (this.lastLevel != this.heroView.Hero.Level) {
			this.lastLevel = this.heroView.Hero.Level;
			this.levelText.SetTags(this.heroView.Hero.Level + 1);
		}

		if (this.lastHeroQuality != this.heroView.Hero.Quality) {
			this.lastHeroQuality = this.heroView.Hero.Quality;
			this.starsGroup.Init(this.heroView.Hero);
		}

		if (this.isPromoted != this.heroView.Hero.Parameters.IsAwaken) {
			this.isPromoted = this.heroView.Hero.Parameters.IsAwaken;
			if (this.isPromoted) {
				this.layout.LoadFromLayout("Promoted");
			} else {
				this.layout.LoadFromLayout("Normal");
			}
		}

		// Recomputed every frame because the rating takes squad data as input, so it can change
		// without the hero changing.
		long newPowerRating = this.heroView.Hero.GetPowerRating(GameData.Instance.PlayerData.SquadData);
		if (this.lastPowerRating != newPowerRating) {
			this.lastPowerRating = newPowerRating;
			this.powerRatingText.SetTags(newPowerRating);
		}

		if (hasDialog){
			UpdateDialogBubble();
		}

		if (hasToDownload){
			// Unscaled time keeps the check running even when the time scale is zero.
			this.checkDownloadTimer.Update(Time.unscaledDeltaTime);
			if (this.checkDownloadTimer.Finished){
				if (MonoBehaviorSingleton<AssetBundlesManager>.Instance.IsHeroDownloaded(this.heroView.Hero.Parameters.Model)){
					TeamScreen teamScreen = MonoBehaviorSingleton<GUI3DManager>.Instance.GetActiveGUI("Team").GetComponent<TeamScreen>();
					if (teamScreen != null){
						teamScreen.RefreshHeroView(this.heroView.Hero);
					} else {
						Debug.LogError("Team screen is null");
					}
					// Polling stops after a successful download even if the team screen was not
					// found, so the refresh is attempted only once.
					hasToDownload = false;
					this.checkDownloadTimer = null;
				} else {
					// Not yet downloaded, so another one-second wait starts.
					this.checkDownloadTimer.Reset();
				}
			}
		}
	}

	public void UpdateDialogBubble() {
		// A null timer means a new wait must begin, lasting a random time between the manager's
		// min and max frequency. When it finishes, the timer is cleared so the next frame starts a
		// fresh wait. The bubble stays up until it is clicked.
		if (dialogTimer == null){
			dialogTimer = new CounterTimer(UnityEngine.Random.Range(MonoBehaviorSingleton<HeroDialogManager>.Instance.minFrequency, MonoBehaviorSingleton<HeroDialogManager>.Instance.maxFrequency));
		} else if (dialogTimer != null){
			if (dialogTimer.Finished){
				dialogTimer = null;
				this.dialogBubble.gameObject.SetActive(true);
				this.dialogBubble.StartIntroTransition();
				string newDialog = MonoBehaviorSingleton<HeroDialogManager>.Instance.GetRandomDialog(heroView.Hero.Parameters.BaseAvatarId);
				if (newDialog != null){
					dialogText.SetTags(newDialog);
				}
			} else {
				// On the hero info screen the elapsed time is multiplied, so with a multiplier of
				// 2 the wait runs out twice as fast.
				float modifier = Time.deltaTime;
				if (MonoBehaviorSingleton<GUI3DManager>.Instance.TransitionManager.CurrentState == TeamHeroInfoScreen.GUI_NAME){
					modifier *= MonoBehaviorSingleton<HeroDialogManager>.Instance.teamHeroInfoFrequencyMultiplier;
				}
				dialogTimer.Update(modifier);
			}
		}
	}

	private void CloseDialogBubble(){
		dialogBubble.StartOutroTransition();
	}

	public void LateUpdate() {
		this.UpdatePosition();
	}

	private void UpdatePosition() {
		Camera GUI3DCamera = MonoBehaviorSingleton<GUI3DManager>.Instance.GetParentCanvasCamera(gameObject);
		Vector3 heroWorldPosition = this.heroView.transform.position;
		Vector2 heroScreenPosition = this.heroViewCamera.WorldToScreenPoint(heroWorldPosition);
		Vector2 heroGUIPosition;
		// If the screen point cannot be mapped into the parent rect, the button is hidden rather
		// than left at a stale position.
		if (RectTransformUtility.ScreenPointToLocalPointInRectangle(this.transform.parent.GetComponent<RectTransform>(), heroScreenPosition, GUI3DCamera, out heroGUIPosition)) {
			this.button.gameObject.SetActive(true);
			this.rectTransform.anchoredPosition = new Vector2(heroGUIPosition.x, 0);
			this.rectTransform.sizeDelta = new Vector2(this.rectTransform.sizeDelta.x, 0);
		} else {
			this.button.gameObject.SetActive(false);
		}
	}

	public void OnRetrieve(PoolGameObject go) {
	}

	/// <summary>
	/// Init rebuilds the stars when the object is reused.
	/// </summary>
	public void OnReturn(PoolGameObject go) {
		this.starsGroup.ClearStars();
	}
}
