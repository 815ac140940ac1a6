/// <summary>
/// Bonus that always succeeds by starting rich mode with the configured reload time and duration.
/// </summary>
public class CRichBonus : CBonus
{
    public CRichBonus(CLevel _level, string _dataName)
        : base(_level, _dataName) {

    }

    public override bool activate(CBonusButton button) {
        getLevel().getModesMgr().makeRich(getData<CRichBonusData>().reloadTime, getData<CRichBonusData>().time);
        return true;
    }
}
