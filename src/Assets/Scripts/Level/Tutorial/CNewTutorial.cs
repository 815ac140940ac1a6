/*
 * Shows an "unlocked" icon message in the middle of the screen for a tower or bonus named by
 * dataName, using tower or bonus data depending on forTower. While in SHOW, any touch completes
 * the step. A touch inside the message first opens an item panel with that item's icon, name and
 * description. Without a touch, the step completes after two seconds. complete records the tower
 * or bonus as learned on success and switches to HIDE, which releases the step half a second
 * later.
 */
using UnityEngine;

public class CNewTutorial : CTutorial {
	private const float WAIT_TIME = 2;
	private const float HIDE_TIME = 0.5f;

	private string dataName;
	private bool forTower;
	private CIconMessage msg;
	private float leftTime;
	private E_STATE state;

	public CNewTutorial(CLevel level, int uid, object _dataName, object _forTower) : base(level, uid) {
		forTower = (bool)_forTower;
		dataName = (string)_dataName;
		int iconFrame;
		if(forTower)
			iconFrame = ((CTowerData)DB.getData(dataName)).iconFrame;
		else
			iconFrame = ((CBonusData)DB.getData(dataName)).bigIconFrame;
		msg = new CIconMessage("@x/gui/interface@small.bin", "@x/gui/interface@small.png", iconFrame, level.getScene().getFont1(), level.getGame().getLoc().getText("unlocked"));
		// Subtracting the message's centre offsets puts its centre at the screen centre.
		msg.setPosite(Render.getHalfWidth() - msg.getCenterX(), Render.getHalfHeight() - msg.getCenterY(), DB.LAYER_MESSAGES);
		msg.setCamera(level.getScene().getGuiCamera());
		leftTime = WAIT_TIME;
		uid = GetType().GetHashCode() + forTower.GetHashCode() + dataName.GetHashCode();
	}

	public override void release() {
		base.release();
		msg.release();
	}

	public override void draw() {
		if(state == E_STATE.SHOW)
			msg.draw();
	}

	public override void process() {
		if(state == E_STATE.SHOW) {
			if(Fwk.getTouch().isDown()) {
				if(isTouchSelected(Fwk.getTouch().getPosite2())) {
					string description;
					string name;
					int iconFrame;
					if(forTower) {
						iconFrame = ((CTowerData)DB.getData(dataName)).iconFrame;
						description = ((CTowerData)DB.getData(dataName)).description;
						name = ((CTowerData)DB.getData(dataName)).name;
					}
					else {
						iconFrame = ((CBonusData)DB.getData(dataName)).bigIconFrame;
						description = ((CBonusData)DB.getData(dataName)).description;
						name = ((CBonusData)DB.getData(dataName)).name;
					}
					CSprite icon = new CSprite("@x/gui/interface@small.bin", "@x/gui/interface@small.png");
					icon.setFrame(iconFrame);
					CItemPanel panel = (CItemPanel)getLevel().getScene().addPanel(typeof(CItemPanel));
					panel.prepare(icon, name, description);
				}
				// The step completes on every touch, whether or not the touch hit the message.
				complete(true);
			}
			else {
				leftTime -= Timer.delta;
				if(leftTime <= 0)
					complete(true);
			}
		}
		else if(state == E_STATE.HIDE) {
			leftTime -= Timer.delta;
			if(leftTime <= 0)
				release();
		}
	}

	public bool isTouchSelected(Vector2 touchPosite) {
		Vector2 screenPosite = Utils.toScreenCoords(msg.getCamera(), msg.getGraphics(), msg.getPosite());
		// The message's local bounds are shifted by its screen position to form a screen
		// rectangle, which is then tested against the touch together with the finger size.
		CRect rect = new CRect(msg.getMinX() + screenPosite.x, msg.getMinY() + screenPosite.y, msg.getSizeX(), msg.getSizeY());
		return rect.isCrossed(touchPosite, Platform.getFingerSize());
	}

	public override void complete(bool success) {
		base.complete(success);
		if(success) {
			if(forTower)
				getLevel().getGame().getTutors().learnTower(dataName);
			else
				getLevel().getGame().getTutors().learnBonus(dataName);
		}
		leftTime = HIDE_TIME;
		state = E_STATE.HIDE;
	}

	private enum E_STATE {
		SHOW,
		HIDE
	}
}
