/*
 * Bonus that sends a snowball at every creep that is neither released nor dead, freezing each one
 * for the configured time. It then starts freeze mode. The mode's reload time is extended by the
 * extra time the first snowball reports.
 */
using UnityEngine;

public class CFreezeBonus : CBonus
{
    public CFreezeBonus(CLevel _level, string _dataName)
        : base(_level, _dataName) {

    }

    public override bool activate(CBonusButton button) {
        float reloadTime = 0.0f;
        for (System.Collections.Generic.LinkedListNode<IParty> node = getLevel().getPartys(E_PARTY.CREEP).First; node != null; node = node.Next) {
            if (!((CCreep)node.Value).isReleased() && !((CCreep)node.Value).isDied()) {
                CSnowball snowBall = new CSnowball(getLevel(), string.Empty);
                snowBall.activate();
                snowBall.run((CCreep)node.Value, getData<CFreezeBonusData>().time);
                // Only the first snowball's added time is used. With no live creeps the extra
                // stays 0 and the reload is just the configured value.
                if (reloadTime == 0.0f) {
                    reloadTime = snowBall.getAddTime();
                }
            }
        }
        getLevel().getModesMgr().makeFreeze(getData<CFreezeBonusData>().reloadTime + reloadTime, getData<CFreezeBonusData>().time);
        return true;
    }
}
