/*
 * Scroll list of FindOpponentResultButton rows, one per FindOpponentResultData entry.
 */
using UnityEngine;

public class FindOpponentResultList : GUI3DScrollListData<FindOpponentResultButton, FindOpponentResultData>
{
    
}
