/*
 * Scroll list that shows HeroData items through HeroGUI entries, adding nothing of its own.
 */
using UnityEngine;

public class PowerUpHeroScrollList : GUI3DScrollListData<HeroGUI, HeroData>
{
}
