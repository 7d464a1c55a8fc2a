/*
 * Tutorial action that opens the shop on the tab given by the XML tab attribute, passing null and
 * false for the other arguments.
 */
using System.Xml.Serialization;

[XmlType( "OpenShop" )]
public class TutorialActionOpenShop : TutorialAction
{
	[XmlAttribute( "tab" )]
	public ShopScreenTabIndex TabIndex;

	public override void Start()
	{
		ShopScreen.Show( TabIndex, null, false );
	}
}
