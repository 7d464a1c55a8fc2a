/*
 * Shows a buff marker that keeps spinning, grows in, reveals its mesh and looping particles, then
 * shrinks away and hands itself back to its pool. StartBuff and EndBuff each restart the timer and
 * play startEndFX. Update scales the object by the timer's progress, rising while starting and
 * falling while ending, turns on the mesh and ps once the start phase completes, and calls
 * ReturnToPool once the end phase completes. OnRetrieve must have supplied the pool before that
 * point.
 */
using UnityEngine;

/// <summary>
/// Different elements that can be added to the avatar
/// </summary>
public class AvatarBuffElement : MonoBehaviour, PoolableObject<AvatarBuffElement>
{    
    public Renderer meshRenderer;
    public ParticleSystem ps;
    public ParticleSystem startEndFX;
    public AttributeModifierClassification type;
    
    [HideInInspector]
    public Transform trans;

    private ExtendablePool<AvatarBuffElement> pool;
    private CounterTimer timer;
    private bool ending;
    private float guiTime = 0;
    private bool psPlaying = false;

    public void Awake()
    {
        this.trans = this.transform;

        meshRenderer.enabled = false;
    }

	public void StartBuff(bool positive) {		
		// Each phase lasts half of startEndFX's duration, so a 2 s effect gives a 1 s phase; with
		// no startEndFX the phase lasts 0.
		timer = new CounterTimer(startEndFX ? startEndFX.duration / 2 : 0);
		ending = false;

		if (ps) {
			ps.Stop ();
      psPlaying = false;
			ps.Clear (); // Clear since it could be ending			
		}

		if (startEndFX) {
			startEndFX.Play ();
		}
	}

	public void EndBuff() {
		ending = true;
    timer = new CounterTimer(startEndFX ? startEndFX.duration / 2 : 0);
    
    if (meshRenderer) meshRenderer.enabled = false;
		if (ps) {
			ps.Stop ();
      psPlaying = false;
      ps.Clear ();
    }
		if (startEndFX) {
			startEndFX.Play ();
		}		
	}
    
	/// <summary>
	/// Returns self to pool to be reused
	/// </summary>
	public void ReturnToPool()
	{
		pool.Return(this);
	}

	/// <summary>
	/// When retrieving from pool
	/// </summary>
	/// <param name="pool"></param>
	public void OnRetrieve(ExtendablePool<AvatarBuffElement> pool)
	{
		this.pool = pool;		
	}

	/// <summary>
	/// When returning to pool
	/// </summary>
	public void OnReturn()
	{
	}

    public void Update()
    {
		this.guiTime += Time.unscaledDeltaTime;
		float s = 1;
		if (timer) {
			s = ending ? 1 - timer.NormalizedTime : timer.NormalizedTime;
			if (!psPlaying && timer.NormalizedTime >= 1 && !ending) {
				meshRenderer.enabled = true;
				ps.Play ();
        psPlaying = true;
			}
			if (timer.NormalizedTime >= 1 && ending) {
				ReturnToPool ();
			}
			timer.Update (Time.unscaledDeltaTime);
		}
		// The 0.01 margin keeps the scale above zero even at the start and end of a phase.
		this.trans.localScale = Vector3.one * (s+0.01f);
		this.trans.localRotation = Quaternion.Euler(Vector3.up * guiTime * 60);
    }
}
