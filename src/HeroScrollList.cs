/*
 * Scroll list that binds HeroGUI items to HeroData through the base class.
 */
using UnityEngine;

public class HeroScrollList : GUI3DScrollListData<HeroGUI, HeroData>
{
	
}
