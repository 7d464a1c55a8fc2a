/*
 * Shows one status effect of an entity as an icon and a remaining-duration label. Init stores the
 * entity and effect, takes the icon from StatusEffectManager, and uses defaultSprite when that
 * returns null. Refresh rewrites the duration, and leaves it blank for passive effects.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectFeedbackUI : MonoBehaviour {
	
	public Text durationText;

	public Image icon;

	public Sprite defaultSprite;

	private TurnBattleSimulation.Entity entity;

	private TurnBattleSimulation.EntityEffect effect;

	public TurnBattleSimulation.EntityEffect Effect {
		get {
			return effect;
		}
	}

	public TurnBattleSimulation.Entity Entity {
		get {
			return entity;
		}
	}

	public void Init(TurnBattleSimulation.Entity entity, TurnBattleSimulation.EntityEffect effect, bool showIcon = true) {
		this.entity = entity;
		this.effect = effect;
		// When showIcon is false, the icon object is hidden and its sprite is left as it was.
		icon.gameObject.SetActive( showIcon );
		if ( showIcon ){
			Sprite iconSprite = MonoBehaviorSingleton<StatusEffectManager>.Instance.GetEffectIcon(effect.Id);
			if (iconSprite != null) {
				icon.sprite = iconSprite;
			} else {
				icon.sprite = defaultSprite;
			}
		}
		
		Refresh();
	}
	
	public void Refresh() {
		if (!effect.IsPassive) {
			durationText.text = effect.RemainingDuration.ToString();
		}
		else {
			durationText.text = string.Empty;
		}
	}
}
