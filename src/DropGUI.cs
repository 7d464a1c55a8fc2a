/*
 * Shows a dropped battle prize that is collected either by a click or automatically after 3
 * seconds. Once collected, it shrinks over 0.25 seconds and is then returned to its pool or
 * destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropGUI : MonoBehaviour 
{
	public GUI3DText typeText;
	public GUI3DText amountText;
	public Button collectButton;
	public Image icon;

	private bool collected;
	private float autoCollectTimer;
	private float collectedTime;

	public void Awake()
	{
		collectButton.onClick.AddListener(OnClicked);
	}

	public void Show(BattleKilledEnemyPrizeData drop)
	{
		typeText.SetTags(drop.PrizeType);
		amountText.SetTags(drop.Amount);
		icon.sprite = MonoBehaviorSingleton<ServerPrizeIconFactory>.Instance.GetIcon((ServerPrizeType)drop.PrizeType);

		collected = false;
		// Show resets the collect state, so a pooled instance can be used again.
		autoCollectTimer = 3.0f;
		collectedTime = 0;
	}

	private void OnClicked()
	{
		collected = true;
	}

	public void Update()
	{
		if (collected)
		{
			collectedTime += Time.deltaTime;

			// The lerp factor is collectedTime/0.25 and starts from the current scale. At 0.125s
			// it is 0.5, and from 0.25s on it reaches 1.
			transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * 0.01f, collectedTime / 0.25f);

			if (collectedTime >= 0.25f)
			{
				// The object goes back to its pool when it has a PoolGameObject. Otherwise it is
				// destroyed.
				PoolGameObject poolGameObject = GetComponent<PoolGameObject>();
				if (poolGameObject)
				{
					poolGameObject.Return();
				}
				else
				{
					Destroy(gameObject);
				}
			}
		}
		else
		{
			autoCollectTimer -= Time.deltaTime;
			if (autoCollectTimer <= 0)
			{
				collected = true;
			}
		}
	}
}
