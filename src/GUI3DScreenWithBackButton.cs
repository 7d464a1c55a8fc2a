/*
 * Wires a back button so a click runs OnBack and then asks the manager for the "Back" transition.
 */
using UnityEngine.UI;

public class GUI3DScreenWithBackButton : GUI3DScreen
{
	public Button backButton;

	protected override void OnAwake()
	{
		backButton.onClick.AddListener(BackButtonClick);
	}

	void BackButtonClick()
	{
		OnBack();
		MonoBehaviorSingleton<GUI3DManager>.Instance.ExecuteTransition("Back", null, false, null);
	}

	public virtual void OnBack()
	{

	}
}
