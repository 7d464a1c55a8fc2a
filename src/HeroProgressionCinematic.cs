/*
 * Full-screen cinematic shown after a hero is powered up, ranked up or promoted. The static Show
 * methods pack the arguments into Parameters and activate the screen by name; OnGui3DInit copies
 * them into fields and Initialize starts the sub-sequence for the chosen type, taking its length
 * as skipDuration. Update then spawns the hero preview after heroDelay seconds and shows the tap
 * prompt once skipDuration has passed. After that, any key press hides the screen and calls the
 * callback.
 */
using UnityEngine;

public class HeroProgressionCinematic : GUI3DScreenWithParameters<HeroProgressionCinematic.Parameters>
{
	public class Parameters : GUI3DScreenParameters
	{
		public HeroData hero;
		public HeroProgressionCinematic.ProgressionType type;
		public System.Action callback;
		public HeroData[] heroesToSacrifice;
		public HeroData previousHero;
	}

	public enum ProgressionType
	{
		SACRIFICE,
		RANK_UP,
		PROMOTE,
	};
	
	public ParticleSystem sacrificeEffect;
	public Transform heroTransform;
    public StarUpHero starUpHero;
    public PowerUpSequence powerUpHero;
    public PromoteHero promoteHero;
    public GameObject tapAnywhereGO;
    public float heroDelay = 0.5f;
	
	private HeroData hero;
	private HeroProgressionCinematic.ProgressionType type;
	private System.Action callback;
	private bool waitingCinematic = false;
	private HeroView instancedHero;
	private float timer;
    private HeroData[] heroesToSacrifice;
    private HeroData previousHero;
    /// <summary>
    /// Starts at 3 seconds, and each of the three progression types replaces it with its own
    /// sub-sequence's duration in Initialize.
    /// </summary>
    private float skipDuration = 3;

	static string GUI_NAME = "HeroProgressionCinematic";

	/// <summary>
	/// This overload leaves heroesToSacrifice and previousHero null, and PowerUpSequence.Init reads
	/// previousHero, so it fits RANK_UP and PROMOTE; SACRIFICE uses the other overload.
	/// </summary>
	public static void Show(HeroData hero, HeroProgressionCinematic.ProgressionType type, System.Action callback)
	{
		var p = new HeroProgressionCinematic.Parameters();
		p.callback = callback;
		p.hero = hero;
		p.type = type;
		MonoBehaviorSingleton<GUI3DManager>.Instance.ActivateGUI(GUI_NAME, p);
	}
	
	public static void Show(HeroData hero, HeroProgressionCinematic.ProgressionType type, HeroData[] heroesToSacrifice, HeroData previousHero, System.Action callback)
    {
        var p = new HeroProgressionCinematic.Parameters();
        p.callback = callback;
        p.hero = hero;
        p.type = type;
        p.heroesToSacrifice = heroesToSacrifice;
		p.previousHero = previousHero;
        MonoBehaviorSingleton<GUI3DManager>.Instance.ActivateGUI(GUI_NAME, p);
    }

	public static void Hide()
	{
		MonoBehaviorSingleton<GUI3DManager>.Instance.DeactivateGUI(GUI_NAME);
	}
	
	protected override void OnGui3DInit(Parameters parameters)
	{
		hero = parameters.hero;
		type = parameters.type;
		callback = parameters.callback;
        heroesToSacrifice = parameters.heroesToSacrifice;
		previousHero = parameters.previousHero;
		
		Initialize();
	}
	
	void Initialize()
	{
		waitingCinematic = true;
		timer = 0;
		tapAnywhereGO.SetActive(false);
		// A preview left over from an earlier showing is destroyed, so Update spawns a new one for
		// the current hero.
		if(instancedHero)
		{
			Destroy(instancedHero.gameObject);
			instancedHero = null;
		}
        starUpHero.gameObject.SetActive(false);
        powerUpHero.gameObject.SetActive(false);
        promoteHero.gameObject.SetActive(false);

        switch(type)
        {
            case ProgressionType.SACRIFICE: 
			powerUpHero.Init(hero, heroesToSacrifice, previousHero);
				skipDuration = powerUpHero.GetDuration();
				sacrificeEffect.Play(true);
				break;
            case ProgressionType.RANK_UP: 
			starUpHero.Init(hero);
                skipDuration = starUpHero.GetDuration();
				sacrificeEffect.Play(true);
                break;
            case ProgressionType.PROMOTE: 
			promoteHero.Init(hero);
            skipDuration = promoteHero.GetDuration();
				sacrificeEffect.Play(true);
				break;
        }
    }
	
	public void Update()
	{
		if(waitingCinematic)
		{
			// The preview is created once, on the first frame after heroDelay seconds have passed;
			// it is then bound to heroTransform and moved to that transform's layer so the
			// cinematic camera renders it.
			if(timer > heroDelay && !instancedHero)
			{
				instancedHero = MonoBehaviorSingleton<HeroFactory>.Instance.GetHeroPreview(hero);
				instancedHero.ShowIdleAttitude();
				TransformUtils.Bind(instancedHero.transform, heroTransform);

				LayerUtils.SetLayerRecursiveExplicit(instancedHero.gameObject, heroTransform.gameObject.layer);
			}
			
			// The timer uses scaled Time.deltaTime, unlike the sub-sequences, which run on
			// unscaled time.
			timer += Time.deltaTime;
			if(timer > skipDuration)
			{
				waitingCinematic = false;
                tapAnywhereGO.SetActive(true);
			}
		}
	
		// Input is only read once the tap prompt is active, so no key press can end the cinematic
		// before skipDuration has passed.
		if(tapAnywhereGO.activeSelf)
		{
			if(Input.anyKeyDown)
                OnCinematicFinished();
		}
	}

    void OnCinematicFinished()
    {
        // The screen is hidden before the tutorial event and the callback run.
        Hide();

        if(type == ProgressionType.RANK_UP && MonoBehaviorSingleton<TutorialManager>.Instance.IsActive)
        {
            TutorialEventDispatcher.Dispatch(TutorialEventType.QualityUpgradeCinematicFinished, string.Empty);
        }

        if(callback != null)
            callback();
    }
}
