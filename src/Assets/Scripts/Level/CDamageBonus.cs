/*
 * Bonus that always succeeds by starting the modes manager's damage mode, using the configured
 * reload time, duration and multiplier.
 */
using UnityEngine;

public class CDamageBonus : CBonus
{
    public CDamageBonus(CLevel _level, string _dataName)
        : base(_level, _dataName) {

    }

    public override bool activate(CBonusButton button) {
        getLevel().getModesMgr().makeDamage(
            getData<CDamageBonusData>().reloadTime,
            getData<CDamageBonusData>().time, getData<CDamageBonusData>().multiply);
        return true;
    }
}
