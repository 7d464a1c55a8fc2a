/*
 * Scroll list of HeroGUI items over HeroData, adding no members.
 */
using UnityEngine;

public class SkillHeroScrollList : GUI3DScrollListData<HeroGUI, HeroData>
{
}
