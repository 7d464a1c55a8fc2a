/*
 * Condition that is true only when no GUI transition runs or waits, the splash screen is hidden
 * unless the first tutorial step is active, battle camera animations are done, and no battle fade
 * runs.
 */
using System.Xml.Serialization;

[XmlTypeAttribute("WaitCameraIdle")]
public class TutorialConditionCameraIdle : TutorialCondition
{
	public TutorialConditionCameraIdle() {}
	
	public override bool Evaluate()
	{
		return !GUI3DManager.Instance.TransitionManager.IsExecutingTransition()
			&& !GUI3DManager.Instance.TransitionManager.IsWaitingTransition()
			&& (!SplashScreen.IsVisible() || GameData.Instance.PlayerData.IsStartTutorialFirstStepActive)
			&& BattleCamera.Instance.IsPlayingAnimatedCamerasDone
			&& (GameLogic.Instance.State != GameState.PlayingBattle || !BattleScreen.IsFading());
	}
}
