using UnityEngine.UI;

/**
* Base class for settings tabs
*/
#pragma warning disable 0618,0219,0618,1685, 1591
public class BattleSettingsTab : GUI3DTab<BattleSettingsScreen>
{
}
