/// <summary>
/// Follow-up to an expired decoy cup. It plays the decoy's animation once, then lowers alpha by 1
/// per second after the animation ends and releases itself when alpha reaches zero.
/// </summary>
public class CPostFakeCup : CParty
{
    private const float HIDE_ALPHA_SPEED = 1.0f;
    
    public CPostFakeCup(CLevel _level, string dataName)
        : base(_level, dataName) {
            setGraphics(_level.getFrontGraphics());
            setAnim(getData<CFakeCupData>().anim);
            playAnim();
    }

    public override void process() {
        base.process();
        if (isAnimEnded()) {
            setAlpha(getAlpha() - Timer.delta * HIDE_ALPHA_SPEED);
            if (getAlpha() <= 0.0f) {
                release();
            }
        }
    }
}
