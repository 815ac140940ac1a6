/// <summary>
/// Arrow tutorial that points from the screen toward the wave GUI button, but only after half of
/// the wave's wait time has passed. Until then it just counts down, and when the delay runs out it
/// tells the collector it has really started. After that, a touch on the step completes it, and
/// success marks skipping as learned.
/// </summary>
public class CSkipTutorial : CMoveArrowTutorial {
	private float leftTime;

	public CSkipTutorial(CLevel level, int uid) : base(level, uid, "skip_tutorial") {
		IButton button = level.getGuiWave().getButton();
		reinit(new UnityEngine.Vector2(Render.getWidth() * 0.25f, Render.getHeight() * 0.75f), button.getPosite2() + new UnityEngine.Vector2(button.getCenterX(), button.getCenterY()), new UnityEngine.Vector2(Render.getWidth() * 0.5f, Render.getHeight() * 0.5f));
		leftTime = level.getGuiWave().getWaitTime() * 0.5f;
	}

	public override void draw() {
		if(leftTime <= 0)
			base.draw();
	}

	public override void process() {
		if(leftTime <= 0) {
			base.process();
			if(Fwk.getTouch().isDown() && isTouchSelected(Fwk.getTouch().getPosite2()))
				complete(true);
		}
		else {
			leftTime -= Timer.delta;
			if(leftTime <= 0)
				getLevel().getGame().getCollector().onTutorialRealStart(this);
		}
	}

	public override void complete(bool success) {
		base.complete(success);
		if(success)
			getLevel().getGame().getTutors().skip = true;
	}
}
