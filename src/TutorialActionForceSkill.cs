/*
 * Tutorial action, read from XML as ForceSkill, that tells the active BattleScreen to force the
 * skill named by the skillId attribute.
 */
using System.Xml.Serialization;
using UnityEngine;

[XmlType( "ForceSkill" )]
public class TutorialActionForceSkill : TutorialAction
{
	[XmlAttribute( "skillId" )]
	public string SkillId;

	/// <summary>
	/// Parameter check: the skill id must exist in the skill master list.
	/// </summary>
	public override bool ValidateParameters()
	{
		return MasterList<SkillMasterList, SkillEntry>.Instance.GetEntryById( SkillId ) != null;
	}

	/// <summary>
	/// Runtime check: false while no BattleScreen GUI is active or while the screen reports it
	/// can't force this skill. Start itself does not check for a screen.
	/// </summary>
	public override bool Validate()
	{
		var battleScreenGui = MonoBehaviorSingleton<GUI3DManager>.Instance.GetActiveGUI("BattleScreen");
		if( !battleScreenGui )
		{
			return false;
		}

		var battleScreen = battleScreenGui.GetComponent<BattleScreen>();
		if( !battleScreen.CanForceSkill(SkillId) )
		{
			return false;
		}

		return true;
	}

	public override void Start()
	{
		BattleScreen battleScreen = MonoBehaviorSingleton<GUI3DManager>.Instance.GetActiveGUI( "BattleScreen" ).GetComponent<BattleScreen>();
		battleScreen.ForceSkill( SkillId );
	}
}
