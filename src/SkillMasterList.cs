/// <summary>
/// Skill entries, constructed with the "skills" name; RuneSetMasterList checks skill ids against
/// this list.
/// </summary>
public class SkillMasterList : MasterList<SkillMasterList, SkillEntry>
{
	public SkillMasterList() : base("skills")
	{

	}
}
