using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This screen allows animating the used reward.
/// </summary>
public class RewardScreen : GUI3DScreenWithParameters<RewardScreen.RewardScreenParameters> {

    /// <summary>
    /// The simple reward effect (i.e the chest opening and reward raising )
    /// </summary>
    public GameObject simpleEffect;

    /// <summary>
    /// The complex reward effect (i.e the chest opening and reward raising. Including following stars )
    /// </summary>
    public GameObject complexEffect;

    /// <summary>
    /// Must match the name the GUI manager registers this screen under, as Show and Hide go through
    /// it.
    /// </summary>
    private static string GUI_NAME = "RewardScreen";

    /// <summary>
    /// Shows the reward screen with/without call back.
    /// </summary>
    /// <param name="callback">if set, this will be called once the screen has finished</param>
    /// <param name="complex">True to show the complex effect, false to show the simple effect.</param>
    public static void Show(System.Action callback, bool complex = false) {
        RewardScreenParameters parameters = new RewardScreenParameters();
        parameters.callback = callback;
        parameters.complex = complex;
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
    /// The callback method after the animation has finished. (if not null)
    /// </summary>
    private System.Action callback;

    /// <summary>
    /// How long it will last the animation.
    /// </summary>
    public float animationLength = 3.0f;

    public float reward1SoundDelay = 0.25f;		//this is the time (in seconds) since the beginning of the animation
    public float reward2SoundDelay = 0.75f;	//this is the time (in seconds) since the beginning of the animation

    private bool reward1SoundPlayed;
    private bool reward2SoundPlayed;

    protected override void OnGui3DInit(RewardScreenParameters parameters) {
        callback = parameters.callback;
        timer = new CounterTimer(animationLength);
        simpleEffect.SetActive(!parameters.complex);
        complexEffect.SetActive(parameters.complex);
        reward1SoundPlayed = false;
        reward2SoundPlayed = false;
    }

    /// <summary>
    /// Animate the reward.
    /// </summary>
    public void Update() {
        if (timer) {
            //Allow to short-circut the reward in the middle if the player touchs the screen.
            if (timer.Finished || ((Input.anyKeyDown)&&(timer.CurrentTime>0.5f))) {
                if (callback != null) {
                    callback();
                }
                // Clearing the timer runs the callback once and stops the sound checks below.
                timer = null;
            }
        }

        // Each sound plays once, on the first frame past its delay, and not at all if the screen
        // is skipped before then.
        if (timer && !reward1SoundPlayed && timer.CurrentTime > reward1SoundDelay){ 
			reward1SoundPlayed= true;
            MonoBehaviorSingleton<SoundManager>.Instance.PlayGui<SndIdGame>(SndIdGame.SND_CHEST_DROP);
		}

        if (timer && !reward2SoundPlayed && timer.CurrentTime > reward2SoundDelay){ 
			reward2SoundPlayed= true;
            MonoBehaviorSingleton<SoundManager>.Instance.PlayGui<SndIdGame>(SndIdGame.SND_CHEST_OPEN);
		}

        if (timer) {
            // Unscaled time keeps the animation running even when the game time scale is changed.
            timer.Update(Time.unscaledDeltaTime);
        }
    }

    public class RewardScreenParameters : GUI3DScreenParameters {
        public bool complex;
        public System.Action callback;
    }
}
