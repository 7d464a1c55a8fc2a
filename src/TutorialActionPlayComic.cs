/*
 * Tutorial action that shows the comic screen.
 */
using System.Xml.Serialization;

[XmlType( "PlayComic" )]
public class TutorialActionPlayComic : TutorialAction
{
	public override void Start()
	{
		ComicScreen.Show();
	}
}
