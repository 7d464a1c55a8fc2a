/*
 * Tutorial action, read from XML as ForceTarget, that tells the active BattleScreen to force the
 * target named by the avatarId attribute.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlType( "ForceTarget" )]
public class TutorialActionForceTarget : TutorialAction
{
	[XmlAttribute( "avatarId" )]
	public string AvatarId;

	/// <summary>
	/// Parameter check: the avatar id must exist in the avatar master list.
	/// </summary>
	public override bool ValidateParameters()
	{
		return MasterList<AvatarMasterList, AvatarEntry>.Instance.GetEntryById( AvatarId ) != null;
	}

	public override void Start()
	{
		BattleScreen battleScreen = MonoBehaviorSingleton<GUI3DManager>.Instance.GetActiveGUI( "BattleScreen" ).GetComponent<BattleScreen>();
		battleScreen.ForceTarget( AvatarId );
	}
}
