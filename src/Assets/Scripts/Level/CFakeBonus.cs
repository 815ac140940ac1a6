/// <summary>
/// Bonus that places a decoy cup. The constructor builds a CFakeCup with the configured lifetime
/// and hands it to a GUI locator, which lets the player position it. Drawing, processing, ending
/// and hiding are all passed to the locator. Activation succeeds only once the fake cup has been
/// activated, and then it starts fake mode with the configured reload time and duration.
/// </summary>
public class CFakeBonus : CBonus
{
    private CFakeCup fakeCup;
    private CGuiLocator locator;

    public CFakeBonus(CLevel _level, string _dataName)
        : base(_level, _dataName) {
            fakeCup = new CFakeCup(getLevel(), "fake_cup");
            fakeCup.setTime(getData<CFakeBonusData>().time);
            locator = new CGuiLocator(_level);
            locator.regTarget(fakeCup, E_LOCATE.AS_FAKECUP);
    }

    public override void release() {
        base.release();
        locator.release();
    }

    public override void draw() {
        base.draw();
        locator.draw();
    }

    public override void process() {
        base.process();
        locator.process();
    }

    public override bool isEnded() {
        return locator.isEnded();
    }

    public override void deactivate() {
        locator.hide();
    }

    public override bool activate(CBonusButton button) {
        if (fakeCup.isActivated()) {
            getLevel().getModesMgr().makeFake(getData<CFakeBonusData>().reloadTime, getData<CFakeBonusData>().time);
            return true;
        }
        return false;
    }

    public override bool isMovable() {
        return true;
    }
}
