/*
 * Badge that shows a count, hides at zero unless showZero is set, and redraws only when the count
 * changes.
 */
using UnityEngine;

public class NotificationIconGUI : MonoBehaviour
{
	public GUI3DText countText;

	public bool showZero = false;
	
	/// <summary>
	/// Starts at a value that ordinary counts differ from, so the first Show applies.
	/// </summary>
	private int lastCount = -31415;

	public void Show(int count)
	{
		if (count != lastCount)
		{
			lastCount = count;
			if (count > 0 || showZero)
			{
				this.gameObject.SetActive(true);

				// Counts up to 8 show the number; 9 and above show a plus sign.
				if (count < 9)
				{
					this.countText.SetTags(count);
				}
				else
				{
					this.countText.SetTags("+");
				}
			}
			else
			{
				this.gameObject.SetActive(false);
			}
		}
	}
}
