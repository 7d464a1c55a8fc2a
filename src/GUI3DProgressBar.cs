using UnityEngine;
using UnityEngine.UI;

/// <summary>A bar filled to progress percent (0 to 100).</summary>
public class GUI3DProgressBar : MonoBehaviour
{
	public Image fillImage;

	private float value;

	public float progress
	{
		get { return value; }
		set
		{
			this.value = Mathf.Clamp(value, 0f, 100f);
			if (fillImage)
			{
				fillImage.fillAmount = this.value / 100f;
			}
		}
	}
}
