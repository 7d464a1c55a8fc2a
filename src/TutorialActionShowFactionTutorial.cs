/*
 * Tutorial action whose Start asks the tutorial screen to show the faction tutorial.
 */
using System.Xml.Serialization;

[XmlTypeAttribute("ShowFactionTutorial")]
public class TutorialActionShowFactionTutorial : TutorialAction
{
	public TutorialActionShowFactionTutorial() : base() {}
	
	public override void Start()
	{
		TutorialScreen.Instance.ShowFactionTutorial();
	}
}
