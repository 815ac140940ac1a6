/// <summary>
/// Plays a hit spark on the front graphics with the animation named in CHitData, at a random
/// rotation when the data asks for it, and releases it when the animation ends.
/// </summary>
public class CHit : CParty {
	 public CHit(CLevel _level, string _dataName)
	    : base(_level, _dataName) {
		setGraphics(_level.getFrontGraphics());
		setAnim(getData<CHitData>().anim);

		playAnim();
		if (getData<CHitData>().rotate) {
			setRotate2(Rand.getFloat(0.0f, 360.0f));
		}
	}

	public void setTarget(CCreep creep) {
		// X and Z fall at random between 30% and 70% of the creep's size from its min edge; Y is
		// the creep's Y minus one.
		setPosite(creep.getPositeX() + creep.getMinX() + creep.getSizeX() * 0.3f + Rand.getFloat(0.0f, creep.getSizeX() * 0.4f),
			creep.getPositeY() - 1.0f,
			creep.getPositeZ() + creep.getMinY() + creep.getSizeY() * 0.3f + Rand.getFloat(0.0f, creep.getSizeY() * 0.4f));
	}

	public override void process() {
		base.process();
		if (isAnimEnded()) {
			release();
		}
	}
}
