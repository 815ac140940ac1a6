/*
 * Creep identical to its base except that paths use WEIGHTS search.
 */
using UnityEngine;

public class CChessCreep : CKickCreep
{
    public CChessCreep(CLevel _level, string dataName)
        : base(_level, dataName)
    {    
    }

    public override E_SEARCH getSearch()
    {
        return E_SEARCH.WEIGHTS;
    }
}
