/// <summary>
/// Plays animation 4 of the death sheet at alpha 0.7 on the front graphics, then releases itself
/// when the animation ends.
/// </summary>
public class CFall : CParty {
	 public CFall(CLevel _level, string _dataName)
	    : base(_level, DB.DEATH_BIN, DB.DEATH_PNG) {
		setGraphics(getLevel().getFrontGraphics());
		setAnim(4);
		playAnim();
		setAlpha(0.7f);
	}

	public override void process() {
		base.process();
		if (isAnimEnded()) {
			release();
		}
	}
}
