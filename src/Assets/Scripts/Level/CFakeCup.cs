/// <summary>
/// Decoy cup that sits on the grid as a singleton and tells the level whenever it is activated or
/// moves to another hex. Its lifetime counts down each frame. When time runs out it spawns a
/// CPostFakeCup at the same spot to finish the animation and fade, then releases itself. setTime
/// subtracts the full animation length from the given time, so the decoy is gone early enough for
/// the follow-up animation to fit. On release it checks for other live fake cups and ends fake mode
/// only when none remain. dump forces expiry on the next process call.
/// </summary>
public class CFakeCup : CGridParty
{
    private float leftTime;
    
    public CFakeCup(CLevel _level, string dataName)
        : base(_level, dataName) {
            setGraphics(_level.getFrontGraphics());
            setAnim(getData<CFakeCupData>().anim);
    }

    public override void activate() {
        base.activate();
        getLevel().updateFakeCupHex();
    }

    public override void release() {
        if (!isReleased()) {
            base.release();
            if (isActivated()) {
                getLevel().updateFakeCupHex();
                bool exists = false;
                for (System.Collections.Generic.LinkedListNode<IParty> node = getLevel().getPartys(E_PARTY.SINGLETON).First; node != null; node = node.Next) {
                    if (!node.Value.isReleased() && node.Value.GetType() == typeof(CFakeCup)) {
                        exists = true;
                        break;
                    }
                }
                if (!exists) {
                    getLevel().getModesMgr().endFake();
                }
            }
        }
    }

    public override E_PARTY getType() {
        return E_PARTY.SINGLETON;
    }

    public override void process() {
        base.process();
        leftTime -= Timer.delta;
        if (leftTime <= 0.0f) {
            CPostFakeCup postFake = new CPostFakeCup(getLevel(), getDataName());
            postFake.setPosite(getPosite());
            postFake.activate();
            release();
        }
    }

    public void dump() {
        leftTime = 0.0f;
    }

    public void setTime(float _time) {
        leftTime = _time - getAnimSumTime(getCurAnim());
    }

    protected override void onChangeHex(ref SHex newHex) {
        base.onChangeHex(ref newHex);
        if (isActivated()) {
            getLevel().updateFakeCupHex();
        }
    }
}
