/// <summary>
/// Kind of event the game reports to the tutorial (TutorialEventDispatcher.Dispatch).
/// </summary>
public enum TutorialEventType
{
	ButtonClick,
	TurnEnded,
	ResultPreMenu,
	RuneBattleDrop,
	RuneUpgradeCinematicFinished,
	QualityUpgradeCinematicFinished
}
