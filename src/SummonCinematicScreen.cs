using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This screen allows animating the summon chest.
/// </summary>
public class SummonCinematicScreen : GUI3DScreenWithParameters<SummonCinematicScreen.Parameters> {

    private static string GUI_NAME = "SummonCinematicScreen";
    public Transform summonTransform;

    public static void Show(System.Action callback, HeroData hero) {
        var parameters = new SummonCinematicScreen.Parameters();
        parameters.callback = callback;
        parameters.hero = hero;
        MonoBehaviorSingleton<GUI3DManager>.Instance.ActivateGUI(GUI_NAME, parameters);
    }

    /// <summary>
    /// Closes the screen, so the animations are stopped.
    /// </summary>
    public static void Hide() {
        MonoBehaviorSingleton<GUI3DManager>.Instance.DeactivateGUI(GUI_NAME);
    }

    /// <summary>
    /// Timer to count the time remaining for the animation to play.
    /// </summary>
    private CounterTimer timer;

    /// <summary>
    /// Timer to count the time remaining for the animation to play summon effect, all for the
    /// enter to the summon effect.
    /// </summary>
    private CounterTimer summonHeroTimer;

    /// <summary>
    /// How many seconds it will take to instantiate the new hero.
    /// </summary>
    public float timeToSummon = 1.4f;

    /// <summary>
    /// How long it will last the animation.
    /// </summary>
    public float animationLength = 3.0f;

    /// <summary>
    /// The callback method after the animation has finished. (if not null)
    /// </summary>
    private System.Action callback;

    /// <summary>
    /// The new hero that is summoned.
    /// </summary>
    private HeroData hero;

    private HeroView summonedHero;

    public float reward1SoundDelay = 0.25f;		//this is the time (in seconds) since the beginning of the animation
    public float reward2SoundDelay = 0.75f;	//this is the time (in seconds) since the beginning of the animation

    private bool reward1SoundPlayed;
    private bool reward2SoundPlayed;

    protected override void OnGui3DInit(SummonCinematicScreen.Parameters parameters) {
        callback = parameters.callback;
        hero = parameters.hero;
        if (summonedHero) {
            Destroy(summonedHero.gameObject);
        }
        timer = new CounterTimer(animationLength);
        summonHeroTimer = new CounterTimer(timeToSummon);
        reward1SoundPlayed = false;
        reward2SoundPlayed = false;
    }

    /// <summary>
    /// Animate the reward.
    /// </summary>
    public void Update() {
        // The hero preview is created once, when the summon timer ends, under the summon transform
        // at one and a half times size.
        if (summonHeroTimer && summonHeroTimer.Finished) {
            var hv = summonedHero = MonoBehaviorSingleton<HeroFactory>.Instance.GetHeroPreview(hero);
            hv.transform.SetParent(summonTransform, false);
            hv.transform.localPosition = Vector3.zero;
            hv.transform.localRotation = Quaternion.identity;
            hv.transform.localScale = Vector3.one * 1.5f;
            hv.ShowIdleAttitude();
            // The preview takes the layer of the summon transform so the camera drawing this
            // screen renders it.
            LayerUtils.SetLayerRecursiveExplicit(hv.gameObject, summonTransform.gameObject.layer);

            summonHeroTimer = null;
        }

        if (summonHeroTimer) {
            summonHeroTimer.Update(Time.unscaledDeltaTime);
        }


        if (timer) {
            //Allow to short-circut the reward in the middle if the player touchs the screen.
            if (timer.Finished || ((Input.anyKeyDown) && (timer.CurrentTime > 0.5f) && !MonoBehaviorSingleton<TutorialManager>.Instance.IsActive)) {
                if (callback != null) {
                    callback();
                }
                timer = null;
            }
        }

        if (timer && !reward1SoundPlayed && timer.CurrentTime > reward1SoundDelay) {
            reward1SoundPlayed = true;
            MonoBehaviorSingleton<SoundManager>.Instance.PlayGui<SndIdGame>(SndIdGame.SND_REWARD1);
        }

        if (timer && !reward2SoundPlayed && timer.CurrentTime > reward2SoundDelay) {
            reward2SoundPlayed = true;
            MonoBehaviorSingleton<SoundManager>.Instance.PlayGui<SndIdGame>(SndIdGame.SND_REWARD2);
        }

        if (timer) {
            timer.Update(Time.unscaledDeltaTime);
        }
    }

    public class Parameters : GUI3DScreenParameters {
        public System.Action callback;
        public HeroData hero;
    }
}
