using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A configurable tween: the intro scales the object from StartScaleIn to EndScaleIn and fades
/// its graphic in, each after its own delay; the outro does the reverse. Timed in unscaled time.
/// </summary>
public class GUI3DGenericTransition : GUI3DTransition
{
	public float DelayScalingIn;
	public float DurationScalingIn = 0.25f;
	public Vector3 StartScaleIn = Vector3.zero;
	public Vector3 EndScaleIn = Vector3.one;

	public float DelayColorIn;
	public float DurationColorIn = 0.25f;

	public float DurationOut = 0.2f;

	private float time;
	private Graphic graphic;

	protected override void Awake()
	{
		base.Awake();
		graphic = GetComponent<Graphic>();
	}

	protected override void OnStartTransition()
	{
		time = 0f;
		bool outro = IsIntroState(CurrentState);
		// The intro lasts until the later of its two tracks ends: with a scale delay of 0.1 plus
		// 0.25 and a color delay of 0 plus 0.25, that is 0.35.
		float length = outro ? DurationOut : Mathf.Max(DelayScalingIn + DurationScalingIn, DelayColorIn + DurationColorIn);
		if (length <= 0f)
		{
			// Nothing to animate: the plain transition ends at once.
			base.OnStartTransition();
			return;
		}
		CurrentState = outro ? States.Outro : States.Enter;
		if (!outro)
		{
			// The intro starts from StartScaleIn and alpha 0, so no frame shows the end state
			// first.
			Apply(0f);
		}
	}

	protected override void OnUpdate()
	{
		time += Time.unscaledDeltaTime;
		if (CurrentState == States.Outro)
		{
			// The outro ignores the delays and takes scale and alpha together from 1 to 0: at 0.1
			// into a DurationOut of 0.2, t is 0.5.
			float t = Mathf.Clamp01(1f - time / DurationOut);
			Apply(t);
			if (t <= 0f)
			{
				StopTransition();
			}
		}
		else
		{
			// Enter becomes Intro on the first update.
			CurrentState = States.Intro;
			float scale = Progress(time, DelayScalingIn, DurationScalingIn);
			float color = Progress(time, DelayColorIn, DurationColorIn);
			ApplyScale(scale);
			ApplyAlpha(color);
			// The intro stops only once both the scale and color tracks are complete.
			if (scale >= 1f && color >= 1f)
			{
				StopTransition();
			}
		}
	}

	internal override void Halt(States state)
	{
		base.Halt(state);
		Apply(state == States.Hide ? 0f : 1f);
	}

	protected override void OnStopTransition()
	{
		base.OnStopTransition();
		Apply(CurrentState == States.Hide ? 0f : 1f);
	}

	private static float Progress(float time, float delay, float duration)
	{
		if (time < delay)
		{
			return 0f;
		}
		// A zero duration jumps straight to 1 once its delay has passed.
		return duration <= 0f ? 1f : Mathf.Clamp01((time - delay) / duration);
	}

	private void Apply(float t)
	{
		ApplyScale(t);
		ApplyAlpha(t);
	}

	private void ApplyScale(float t)
	{
		transform.localScale = Vector3.Lerp(StartScaleIn, EndScaleIn, t);
	}

	private void ApplyAlpha(float t)
	{
		// Without a Graphic, only the scale animates.
		if (graphic)
		{
			Color c = graphic.color;
			c.a = t;
			graphic.color = c;
		}
	}
}
