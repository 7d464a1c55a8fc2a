/*
 * Tutorial action that hides the faction tutorial on TutorialScreen.
 */
using System.Xml.Serialization;

[XmlType( "HideFactionTutorial" )]
public class TutorialActionHideFactionTutorial : TutorialAction
{
	public override void Start()
	{
		TutorialScreen.Instance.HideFactionTutorial();
	}
}
