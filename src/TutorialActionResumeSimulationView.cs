/*
 * Tutorial action that resumes the SimulationView singleton.
 */
using System.Xml.Serialization;

[XmlType( "ResumeSimulationView" )]
public class TutorialActionResumeSimulationView : TutorialAction
{
	public override void Start()
	{
		MonoBehaviorSingleton<SimulationView>.Instance.Resume();
	}
}
