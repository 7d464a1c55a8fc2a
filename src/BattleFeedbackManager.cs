/*
 * Owns one selection-ring effect, made from a prefab at singleton initialization and left
 * inactive, and puts it on the view of the simulation's current entity during a battle.
 * ShowSelection hides the ring at once whenever the game is not in a battle, there is no
 * simulation or current entity, or that entity has no view. HideSelection either plays the
 * effect's outro or deactivates it at once.
 */
using UnityEngine;

public class BattleFeedbackManager : MonoBehaviorSingleton<BattleFeedbackManager>
{
	public GameObject characterSelectionPrefab;

	private CharacterSelectionEffect characterSelectionEffect;
	private EntityView currentSelectedView;
	private bool visible;

	protected override void Initialize ()
	{
		characterSelectionEffect = Instantiate(characterSelectionPrefab).GetComponent<CharacterSelectionEffect>();
		characterSelectionEffect.gameObject.SetActive(false);
	}

	public void HideSelection(bool playTransition = true)
	{
		if (playTransition)
		{
			characterSelectionEffect.Hide();
		}
		else
		{
			characterSelectionEffect.gameObject.SetActive(false);
		}
	}

	public void ShowSelection()
	{
		if ( (MonoBehaviorSingleton<GameLogic>.Instance.State == GameState.PlayingBattle) &&
			MonoBehaviorSingleton<SimulationView>.Instance.Simulation != null &&
			MonoBehaviorSingleton<SimulationView>.Instance.Simulation.CurrentEntity != null )
		{
			var ev = MonoBehaviorSingleton<SimulationView>.Instance.GetEntityView(MonoBehaviorSingleton<SimulationView>.Instance.Simulation.CurrentEntity);
			if (ev != null)
			{
				currentSelectedView = ev;
				// The ring is given the character's layer so that it is culled and rendered
				// together with the character.
				characterSelectionEffect.Show(currentSelectedView.transform, currentSelectedView.gameObject.layer);
			}
			else
			{
				this.HideSelection(false);
			}
		}
		else
		{
			this.HideSelection(false);
		}
	}
}
