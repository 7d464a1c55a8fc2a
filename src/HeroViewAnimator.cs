using UnityEngine;

[RequireComponent(typeof(Animator))]
public class HeroViewAnimator : MonoBehaviour
{
	protected Avatar avatar;
	protected HeroView heroView;
	protected Animator avatarController;
	
	/// <summary>
	/// Set here but never changed in this class; subclasses may use it.
	/// </summary>
	protected int comboStep = 0;
	
	protected float walkSpeed = 0;
	
	// Used to slerp the head back to the original rotation
	protected float lookAtWeight = 0;
	protected Vector3 lookAtPosition = Vector3.zero;
	
	protected float targetLookAtWeight = 0;
	protected Vector3 targetLookAtPosition = Vector3.zero;
	
	public bool headIK = true;
	
	//Indica si el héroe debe estar en estado de muerte
	//dead = es que el HP es 0, puede estar luchando muerto y luego revivir
	protected bool dead = false;
	
	public void Init(Avatar avatar, HeroView heroView, Animator avatarController)
	{
		this.avatar = avatar;
		this.heroView = heroView;
		this.avatarController = avatarController;
		
		targetLookAtWeight = 0;
		
		OnInit();
	}
	
	protected virtual void OnInit()
	{
	}
	
	/// <summary>
	/// Sets no avatar and skips OnInit, so subclass logic that needs the avatar must allow for the
	/// preview case.
	/// </summary>
	public void InitPreview(HeroView heroView, Animator avatarController)
	{
		this.heroView = heroView;
		this.avatarController = avatarController;	
	}
	
	//Animation events
	
	protected virtual void OnLeftFootContact()
	{
	}
	
	protected virtual void OnRightFootContact()
	{
	}
	
	/// <summary>
	/// Called by name from animation events, so renaming this breaks the clips that reference it.
	/// </summary>
	public void OnLeftFoot()
	{
		OnLeftFootContact();
	}
	
	public void OnRightFoot()
	{
		OnRightFootContact();
	}
	
	public void OnPlaySound(string soundID)
	{
	}
}
