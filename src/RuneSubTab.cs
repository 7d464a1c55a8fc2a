/*
 * Base for rune sub-tabs under TeamHeroInfoRuneTab; RefreshRunes does nothing unless a tab
 * overrides it.
 */
using System.Collections.Generic;

public class RuneSubTab : GUI3DTab<TeamHeroInfoRuneTab>
{
	public virtual void RefreshRunes(List<RuneData> runes)
	{
	}
}
