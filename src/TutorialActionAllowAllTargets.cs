/*
 * Tutorial action, read from XML as AllowAllTargets, that calls AllowAllTargets on the active
 * BattleScreen when started.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlType( "AllowAllTargets" )]
public class TutorialActionAllowAllTargets : TutorialAction
{
	public override void Start()
	{
		BattleScreen battleScreen = MonoBehaviorSingleton<GUI3DManager>.Instance.GetActiveGUI( "BattleScreen" ).GetComponent<BattleScreen>();
		battleScreen.AllowAllTargets();
	}
}
