/*
 * Condition that holds once the comic screen reports it has finished.
 */
using System.Xml.Serialization;

[XmlTypeAttribute("WaitComicFinished")]
public class TutorialConditionComicFinished : TutorialCondition
{
	public TutorialConditionComicFinished() {}
	
	public override bool Evaluate()
	{
		return ComicScreen.HasFinished;
	}
}
