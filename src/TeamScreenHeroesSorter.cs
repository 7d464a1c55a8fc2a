/*
 * Slides a filter button panel in and out with a transition, flipping the arrow icon on each
 * toggle. Enabling resets the panel to hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class TeamScreenHeroesSorter : MonoBehaviour
{
	public Button showFiltersButton;
	public GUI3DGenericTransition buttonsContainerTransition;
	public Transform arrowIcon;

	private bool showingFilters = false;

	public void Awake()
	{
		showFiltersButton.onClick.AddListener(ShowFilters);
	}

	public void OnEnable()
	{
		buttonsContainerTransition.Reset();
		arrowIcon.localScale = Vector3.one;
		showingFilters = false;
	}

	private void ShowFilters()
	{
		// Clicks are ignored during the tutorial or while a transition runs, which keeps the flag
		// and the arrow in step with the panel.
		if (MonoBehaviorSingleton<TutorialManager>.Instance.IsActive) return;

		if (buttonsContainerTransition.IsTransitioning())
		{
			return;
		}

		if (showingFilters)
		{
			buttonsContainerTransition.StartOutroTransition();
		}
		else
		{
			buttonsContainerTransition.StartIntroTransition();
		}

		arrowIcon.localScale *= -1;
		showingFilters = !showingFilters;
	}

	public void OnDisable()
	{
		buttonsContainerTransition.Reset();
	}
}
