using UnityEngine;
using UnityEngine.UI;
using TurnBattleSimulation;

/// <summary>
/// Floating battle number over an entity: a health change (with a plus sign for healing, marked
/// when critical) or the name of an effect just applied, with the effect's icon. It appears after
/// its delay, stays for a while on game time and then goes back to its pool.
/// </summary>
public class EntityDamageFeedback : MonoBehaviour
{
	private const float SHOW_DURATION = 1.5f;

	public GameObject content;
	public GUI3DText valueText;
	public GameObject criticalMark;
	public Image effectIcon;

	private float delay;
	private float time;
	private bool active;

	/// <summary>
	/// damage is the health change: negative for damage, positive for healing.
	/// </summary>
	public void Show(EntityView entityView, int damage, bool critical, EntityEffect sourceEffect, float delay)
	{
		valueText.SetTags(damage > 0 ? "+" + damage : damage.ToString());
		criticalMark.SetActive(critical);
		ShowEffectIcon(sourceEffect);
		Begin(delay);
	}

	public void ShowApply(EntityEffect effect, float delay)
	{
		valueText.SetTags(MonoBehaviorSingleton<StatusEffectManager>.Instance.GetEffectLocalizationProxy(effect.Id));
		criticalMark.SetActive(false);
		ShowEffectIcon(effect);
		Begin(delay);
	}

	public void Update()
	{
		if (!active)
		{
			return;
		}

		time += Time.deltaTime;
		if (time >= delay)
		{
			content.SetActive(true);
		}

		if (time >= delay + SHOW_DURATION)
		{
			active = false;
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

	private void ShowEffectIcon(EntityEffect effect)
	{
		effectIcon.gameObject.SetActive(effect != null);
		if (effect != null)
		{
			effectIcon.sprite = MonoBehaviorSingleton<StatusEffectManager>.Instance.GetEffectIcon(effect.Id);
		}
	}

	private void Begin(float delay)
	{
		this.delay = delay;
		time = 0f;
		active = true;
		content.SetActive(delay <= 0f);
	}
}
