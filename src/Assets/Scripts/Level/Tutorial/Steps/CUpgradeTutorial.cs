/*
 * Tutorial step that points at the tower upgrade button with a bobbing arrow and a message, both
 * drawn on the GUI camera. reinit reads the button's current position and puts the arrow at its
 * centre x and maximum y. It places the message past the button's minimum y by 1.25 times the
 * message's maximum y extent, clamps it inside the screen and resets the state to SHOW. Because
 * reinit is public, it can be run again later. complete marks upgrading as learned on success and
 * releases the step if it is not already released.
 */
using UnityEngine;

public class CUpgradeTutorial : CTutorial {
	private const float SHOW_TIME = 1;
	private const float SPEED = 2 * Mathf.PI;

	private E_STATE state;
	private Vector2 startPosite;
	private float sumTime;
	private bool hideStart;
	private float angle;
	private CSprite arrow;
	private CMessage msg;

	public CUpgradeTutorial(CLevel level, int uid) : base(level, uid) {
		arrow = new CSprite("@x/gui/tutorial.bin", "@x/gui/tutorial.png");
		arrow.setFrame(1);
		arrow.setCamera(level.getScene().getGuiCamera());
		msg = new CMessage(level.getScene(), level.getGame().getLoc().getText("upgrade_tutorial"));
		msg.disableBack();
		msg.setCamera(level.getScene().getGuiCamera());
		angle = Mathf.PI;
		reinit();
	}

	public void reinit() {
		IButton button = getLevel().getGui().getTowers().getUpgrader().getUpgradeButton();
		startPosite = button.getPosite2() + new Vector2(button.getCenterX(), button.getMaxY());
		arrow.setPosite2(startPosite);
		arrow.setPositeZ(DB.LAYER_MESSAGES + 0.01f);
		msg.setPosite(button.getPositeX() + button.getCenterX(), button.getPositeY() + button.getMinY() - msg.getMaxY() * 1.25f, DB.LAYER_MESSAGES);
		if(msg.getPositeX() + msg.getMinX() < 0)
			msg.setPositeX(-msg.getMinX());
		else if(msg.getPositeX() + msg.getMaxX() >= Render.getWidth())
			msg.setPositeX(Render.getWidth() - msg.getMaxX());
		if(msg.getPositeY() + msg.getMinY() < 0)
			msg.setPositeY(-msg.getMinY());
		else if(msg.getPositeY() + msg.getMaxY() >= Render.getHeight())
			msg.setPositeY(Render.getHeight() - msg.getMaxY());
		state = E_STATE.SHOW;
	}

	public override void release() {
		base.release();
		arrow.release();
		msg.release();
	}

	public override void draw() {
		msg.draw();
		arrow.draw();
	}

	public override void process() {
		arrow.process(Timer.delta);
		sumTime += Timer.delta;
		if(state == E_STATE.SHOW) {
			if(sumTime >= SHOW_TIME) {
				sumTime = 0;
				state = E_STATE.MOVE;
			}
		}
		else if(state == E_STATE.HIDE) {
			if(sumTime >= SHOW_TIME) {
				arrow.setPosite2(startPosite);
				sumTime = 0;
				state = E_STATE.SHOW;
			}
		}
		angle += Timer.delta * SPEED;
		if(angle >= SPEED)
			angle = 0;
		// The offset is 0 at the starting angle π and half the arrow's height at angle 0; the
		// angle resets to 0 once it reaches 2π.
		arrow.setPositeY(startPosite.y + (Mathf.Cos(angle) + 1) * arrow.getSizeY() * 0.25f);
	}

	public override void complete(bool success) {
		base.complete(success);
		if(success)
			getLevel().getGame().getTutors().upgrade = true;
		if(!isReleased())
			release();
	}

	private enum E_STATE {
		SHOW,
		MOVE,
		HIDE
	}
}
