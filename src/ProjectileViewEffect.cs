/*
 * Runs a projectile visual through fading-in, loop, fading-out and ended states, calling virtual
 * hooks that subclasses override. Initialize stores both durations and calls OnInitialize.
 * StartFadeIn and StartFadeOut each create a fresh timer and enter their state. Update calls the
 * matching per-frame hook and moves on once the timer's NormalizedTime reaches 1. The state starts
 * as FadingIn, but nothing runs there until StartFadeIn creates a timer.
 */
using UnityEngine;

public class ProjectileViewEffect : MonoBehaviour
{
    protected CounterTimer timer;

    private EffectState state = EffectState.FadingIn;
    private float fadeInDuration;
    private float fadeOutDuration;

    private enum EffectState
    {
        FadingIn,
        Loop,
        FadingOut,
        Ended
    }

    public void Initialize(float fadeInDuration, float fadeOutDuration)
    {
        this.fadeInDuration = fadeInDuration;
        this.fadeOutDuration = fadeOutDuration;
        OnInitialize();
    }
    protected virtual void OnInitialize() {}
    protected virtual void OnUpdateFadeIn() {}    
    protected virtual void OnUpdateFadeOut() {}
    protected virtual void OnUpdateLoop() {}

    public void Update()
    {
        switch (state)
        {
            case EffectState.FadingIn:
                if (timer != null)
                {
                    OnUpdateFadeIn();
                    if (timer.NormalizedTime >= 1)
                    {
                        StopFadeIn();
                    }
                }
                break;

            case EffectState.Loop:
                OnUpdateLoop();
                break;

            case EffectState.FadingOut:
                if (timer != null)
                {
                    OnUpdateFadeOut();
                    if (timer.NormalizedTime >= 1)
                    {
                        StopFadeOut();
                    }
                }
                break;
        }

        if (timer != null)
        {
            // The timer advances after the hook, so each hook sees progress as of the end of the
            // previous frame.
            timer.Update(Time.deltaTime);
        }
    }

    public void StartFadeIn()
    {
        state = EffectState.FadingIn;        
        timer = new CounterTimer(fadeInDuration);
        OnFadeInStarted();
    }


    public void StartFadeOut()
    {
        state = EffectState.FadingOut;
        timer = new CounterTimer(fadeOutDuration);
        OnFadeOutStarted();
    }

    protected void StopFadeIn()
    {
        state = EffectState.Loop;
        // Clearing the timer means Loop runs only its hook and no timer is advanced.
        timer = null;
        OnFadeInStopped();
    }

    protected void StopFadeOut()
    {
        state = EffectState.Ended;
        timer = null;
        OnFadeOutStopped();
    }

    protected virtual void OnFadeInStarted() {}
    protected virtual void OnFadeInStopped() {}
    protected virtual void OnFadeOutStarted() {}
    protected virtual void OnFadeOutStopped() {}
}
