/*
 * Tutorial action, read from XML as AllowAllSkills, that calls AllowAllSkills on the active
 * BattleScreen when started.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlType( "AllowAllSkills" )]
public class TutorialActionAllowAllSkills : TutorialAction
{
	public override void Start()
	{
		BattleScreen battleScreen = MonoBehaviorSingleton<GUI3DManager>.Instance.GetActiveGUI( "BattleScreen" ).GetComponent<BattleScreen>();
		battleScreen.AllowAllSkills();
	}
}
