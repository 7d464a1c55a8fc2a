/*
 * After a delay, fades in a text's alpha, and its outline and shadow alpha, from initAlpha to
 * finalAlpha in unscaled time. Init restarts the fade and Stop halts it; both first add one to
 * every alpha and rewind the timers.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITextColorTransition : MonoBehaviour
{
	public GUI3DText gui3dText;
	public Outline outline;
	public Shadow shadow;

	public float delay = 0.5f;
	public float durationTextColor = 0.5f;
	public float durationEffectsColor = 0.3f;
	public float initAlpha = 0;
	public float finalAlpha = 1;
	private float currentAlpha = 1;

	private bool animate = false;
	private float timerTextColor = 0;
	private float timerEffectsColor = 0;
	private float timerDelay = 0;

	/// <summary>
	/// Components not assigned in the Inspector are taken from the same GameObject.
	/// </summary>
	private void Awake()
	{
		if (gui3dText == null)
		{
			gui3dText = GetComponent<GUI3DText>();
		}

		if (outline == null)
		{
			outline = GetComponent<Outline>();
		}

		if (shadow == null)
		{
			shadow = GetComponent<Shadow>();
		}
	}

	public void Init()
	{
		ResetStats();
		animate = true;
	}

	private void Update()
	{
		if (!animate)
			return;

		//Waits if we set a delay
		timerDelay -= Time.unscaledDeltaTime;
		if (timerDelay > 0)
			return;

		//TextColor fadeIn
		currentAlpha = Mathf.Lerp(initAlpha, finalAlpha, timerTextColor);
		timerTextColor += Time.unscaledDeltaTime / durationTextColor;
		gui3dText.color = SetAlpha(gui3dText.color);

		//Effects fadeIn
		timerEffectsColor += Time.unscaledDeltaTime / durationEffectsColor;
		currentAlpha = Mathf.Lerp(initAlpha, finalAlpha, timerEffectsColor);
		shadow.effectColor = SetAlpha(shadow.effectColor);
		outline.effectColor = SetAlpha(outline.effectColor);

		// The run ends on the text timer alone.
		if (timerTextColor >= 1)
		{
			animate = false;
		}
	}

	private Color SetAlpha(Color col)
	{
		Color color = col;
		color.a = currentAlpha;
		return color;
	}

	public void Stop()
	{
		ResetStats();
		animate = false;
	}

	private void ResetStats()
	{
		gui3dText.color = gui3dText.color + Color.black;
		outline.effectColor = outline.effectColor + Color.black;
		shadow.effectColor = shadow.effectColor + Color.black;

		timerDelay = delay;
		timerTextColor = 0;
		timerEffectsColor = 0;
	}
}
