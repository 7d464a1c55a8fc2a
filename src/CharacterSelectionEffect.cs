/*
 * Selection marker that follows a transform, spins steadily, and fades and scales in or out
 * through a small state machine. Show and Hide reset the transition timer and call Update once, so
 * the first transition frame takes effect at once. Update advances the timer by frame time, moving
 * Intro to Idle, or Outro to Hidden, where it deactivates the object. Nothing moves or animates
 * while the followed transform is missing.
 */
using UnityEngine;

public class CharacterSelectionEffect : MonoBehaviour
{
	public enum State
	{
		Hidden,
		Intro,
		Idle,
		Outro
	}
	private float rotateVelocity = 15f;
	private bool local;
	private Vector3 axis = Vector3.forward;
	private Transform trans;
	private Quaternion originalRotation;
	private float rotationTime;
	private Transform transformToFollow;
	private Vector3 originalScale;
	private Material material;
	private float transitionsDurations = 0.3f;
	private CounterTimer transitionTimer;
	private State currentState = State.Intro;

	public void Awake()
	{
		rotationTime = 0f;
		trans = transform;
		// local keeps its default false here, so the world rotation is captured as the base that
		// the spin multiplies.
		originalRotation = (local)?(trans.localRotation):(trans.rotation);
		originalScale = trans.localScale;
		material = GetComponent<Renderer>().material;
		material.renderQueue = 3040; //Transparent + 40
	}

	public void Show(Transform t, int layer)
	{
		transformToFollow = t;
		gameObject.SetActive(true);
		LayerUtils.SetLayerRecursiveExplicit(gameObject, layer);
		if (!transformToFollow)
		{
			Debug.LogError("CharacterSelection initialized with invalid transform!", this);
		}
		currentState = State.Intro;
		transitionTimer = new CounterTimer(transitionsDurations);
		Update();
	}

	public void Hide()
	{
		// The object is activated so that Update keeps running through the outro even if it was
		// inactive.
		gameObject.SetActive(true);
		currentState = State.Outro;
		transitionTimer = new CounterTimer(transitionsDurations);
		Update();
	}

	public void Update()
	{
		if (transformToFollow)
		{
			trans.position = transformToFollow.position;
			UpdateRotation();

			if (currentState == State.Intro)
			{
				if (transitionTimer != null)
				{
					// Alpha follows the eased value, and scale is 2 - value, so the marker shrinks
					// from twice its size toward its original size as it fades in.
					float normalizedValue = GUI3DTransitionUtils.EaseOutBack(transitionTimer.NormalizedTime, 1f, 0f, 1f, 1.70158f);
					SetTransparency(normalizedValue * 1f);
					SetScale(2f - normalizedValue);
					transitionTimer.Update(Time.deltaTime);
					if(transitionTimer.Finished)
					{
						transitionTimer = null;
						currentState = State.Idle;
					}	
				}
			}
			else if (currentState == State.Outro)
			{
				if (transitionTimer != null)
				{
					// The curve is inverted, so alpha falls toward 0 while scale grows back toward
					// 2x before the object is deactivated.
					float normalizedValue = 1f-GUI3DTransitionUtils.EaseOutBack(transitionTimer.NormalizedTime, 1f, 0f, 1f, 1.70158f);
					SetTransparency(normalizedValue);
					SetScale(2f - normalizedValue);
					transitionTimer.Update(Time.deltaTime);
					if (transitionTimer.Finished)
					{
						transitionTimer = null;
						currentState = State.Hidden;
						gameObject.SetActive(false);
					}
				}
			}
		}
	}

	private void UpdateRotation()
	{
		rotationTime += Time.deltaTime;
		// The angle grows with accumulated time: after 2 seconds at 15 degrees per second, the
		// marker has turned 30 degrees about the forward axis.
		var deltaRot = Quaternion.Euler(axis * rotationTime * rotateVelocity);
		if (local) trans.localRotation = originalRotation * deltaRot;
		else trans.rotation = originalRotation * deltaRot;
	}

	public void SetTransparency(float a)
	{
		// Only the alpha of the shared tint color property changes; RGB is read back and kept.
		var color = material.GetColor(MonoBehaviorSingleton<MaterialConstants>.Instance.TINT_COLOR);
		color.a = a;
		material.SetColor(MonoBehaviorSingleton<MaterialConstants>.Instance.TINT_COLOR, color);
	}

	public void SetScale(float scale)
	{
		trans.localScale = originalScale * scale;
	}
}
