/*
 * Generic scroll list binding MultiplayerBattleData items to PvpBattleHistoryGUI rows.
 */
using UnityEngine;

public class PvpBattleHistoryScrollList : GUI3DScrollListData<PvpBattleHistoryGUI, MultiplayerBattleData> {
    
}
