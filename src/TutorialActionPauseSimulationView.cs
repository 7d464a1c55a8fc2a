/*
 * Tutorial action that pauses the SimulationView singleton.
 */
using System.Xml.Serialization;

[XmlType( "PauseSimulationView" )]
public class TutorialActionPauseSimulationView : TutorialAction
{
	public override void Start()
	{
		MonoBehaviorSingleton<SimulationView>.Instance.Pause();
	}
}
