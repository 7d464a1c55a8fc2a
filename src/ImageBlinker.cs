using UnityEngine;
using UnityEngine.UI;

/// <summary>Makes an image blink (fade out and in) until stopped, to draw the eye to it.</summary>
public class ImageBlinker : MonoBehaviour
{
	public Image image;
	public float period = 1f;

	private bool blinking;
	private float time;

	public bool IsBlinking
	{
		get { return blinking; }
	}

	public void StartBlinking()
	{
		blinking = true;
		time = 0f;
	}

	public void StopBlinking()
	{
		blinking = false;
		SetAlpha(1f);
	}

	private void Update()
	{
		if (!blinking)
		{
			return;
		}
		time += Time.unscaledDeltaTime;
		SetAlpha(Mathf.Abs(Mathf.Cos(time * Mathf.PI / period)));
	}

	private void SetAlpha(float alpha)
	{
		if (image)
		{
			Color color = image.color;
			color.a = alpha;
			image.color = color;
		}
	}
}
