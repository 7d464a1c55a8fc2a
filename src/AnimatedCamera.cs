/*
 * Plays a one-shot camera animation on demand. Awake leaves the object inactive with its camera
 * off. Play activates it and starts the default clip with a timer set to the clip's length. Update
 * calls Stop when that timer finishes, when any key is pressed, or once the clip is no longer
 * playing.
 */
using UnityEngine;

[RequireComponent(typeof(Animation))]
[RequireComponent(typeof(Camera))]
public class AnimatedCamera : MonoBehaviour
{
    public bool disableCamera;

    public bool showInGameCharacters = true;

    protected Camera cam;
    private Animation anim;
    private CounterTimer timer;

    public void Awake()
    {
        cam = GetComponent<Camera>();
        anim = GetComponent<Animation>();
        anim.playAutomatically = false;
        cam.enabled = false;
        this.gameObject.SetActive(false);
        if(!anim.clip)
        {
            Debug.LogError("Animated camera has no default clip!");
        }
    }

    public virtual bool IsDone
    {
        get
        {
            return !anim.isPlaying;
        }
    }

    public void Play()
    {
        this.gameObject.SetActive(true);
        // With disableCamera set, the animation still runs but nothing renders through this
        // camera.
        cam.enabled = !disableCamera;
        timer =new CounterTimer(anim.clip.length);
        anim.Play();
    }

    public void Stop()
    {
        timer = null;
        anim.Stop();
        cam.enabled = false;
        this.gameObject.SetActive(false);
    }

    public void Update()
    {
        if(timer && timer.Finished)
        {
            Stop();
        }

        if(anim.isPlaying && Input.anyKeyDown)
        {
            Stop();
        }

        if (!anim.isPlaying)
            Stop();

        // The timer is ticked after the stop checks, so a timer nulled by Stop in this frame is
        // skipped.
        if(timer)
        {
            timer.Update(Time.deltaTime);
        }
    }
}
