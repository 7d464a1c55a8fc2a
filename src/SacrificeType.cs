/// <summary>
/// How an avatar may be sacrificed (wire key SacrificeType). None is a usable hero; the others are
/// sages, kept for powering up other heroes.
/// </summary>
public enum SacrificeType
{
	None = 0,
	SkillSacrificeOnly = 1
}
