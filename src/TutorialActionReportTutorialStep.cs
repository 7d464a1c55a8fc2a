/*
 * Tutorial action that reports to GameServer the player's active tutorial id, the step number from
 * the step attribute, and the final flag, passing null as the last argument.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlType( "ReportTutorialStep" )]
public class TutorialActionReportTutorialStep : TutorialAction
{
	[XmlAttribute( "step" )]
	public int TutorialStep;

	[XmlAttribute( "final" )]
	public bool TutorialStepFinal;

	public override void Start()
	{
		MonoBehaviorSingleton<GameServer>.Instance.ReportTutorialStep( GameData.Instance.PlayerData.ActiveTutorialId, TutorialStep, TutorialStepFinal, null );
	}
}
