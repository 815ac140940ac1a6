/*
 * Runs the end-of-level result panel: a background, a title, three info lines and up to three star
 * sprites, plus an optional button strip that subclasses create. setStars sets how many stars are
 * drawn. Only a count of 3 queues a timed reveal: the panel waits, then process advances one CStar
 * at a time through its own wait-and-shrink animation. Each star that finishes starts shock, a
 * fading vertical sine bounce of the whole panel around the Y it had when that shock began. A
 * touch while the panel is shown skips the reveal through showStarsNow, and onChangePosite lays
 * out every child relative to the panel.
 */
using UnityEngine;

public class CResultPanel : CPanel {
	private const float WAIT_TIME = 0.5f;
	private const float SHOCK_TIME = 0.5f;
	/// <summary>
	/// The _480 values are multiplied by DB.getKoef() before use, so the bounce height and its
	/// decay rate scale with that factor.
	/// </summary>
	private const float SHOCK_AMPLITUDE_480 = 30.0f;
	private const float SHOCK_LOW_480 = 199.99998f;
	private const float SHOCK_ROTATE = 94.24778f;
	/// <summary>
	/// In process, shockAngle snaps down to a whole multiple of this step once it gets more than
	/// one step past lastShockAngle.
	/// </summary>
	private const float SHOCK_STEP = Mathf.PI / 2.0f;

	/// <summary>
	/// One star with its own reveal: WAIT counts down, SHOW shrinks the star from STAR_SCALE to 1
	/// over SCALE_TIME, and SHOWED draws it at rest.
	/// </summary>
	private class CStar : CObject {
		public enum E_STATE {
			SHOWED,
			WAIT,
			SHOW,
		}
		private const float WAIT_TIME = 0.25f;
		private const float SCALE_TIME = 0.25f / 4.0f;
		private const float STAR_SCALE = 2.0f;

		/// <summary>
		/// Starts at SHOWED, the first enum value, so a star that was never passed to show counts
		/// as showed and is drawn at once, without its crack.
		/// </summary>
		private E_STATE state;
		private CPanel panel;
		private CSprite star;
		private CSprite crack;
		private int index;
		/// <summary>
		/// Set by show and never cleared, so the crack sprite is drawn only for stars that were
		/// queued by show, including ones later skipped through showNow.
		/// </summary>
		private bool runned;
		private float leftTime;

		public CStar(CPanel _panel, int _index) : base() {
			panel = _panel;
			index = _index;
			star = new CSprite("@x@/panels.bin", "@x@/panels.png");
			star.setCamera(panel.getScene().getGuiCamera());
			star.setFrame(index + 3);
			crack = new CSprite("@x@/panels.bin", "@x@/panels.png");
			crack.setCamera(panel.getScene().getGuiCamera());
			crack.setFrame(index + 17);
		}

		override public void release() {
			base.release();
			star.release();
			crack.release();
		}

		public void draw() {
			if (state == E_STATE.SHOW || state == E_STATE.SHOWED)
				star.draw();
			if (state == E_STATE.SHOWED && runned)
				crack.draw();
		}

		public void process() {
			if (state == E_STATE.WAIT) {
				leftTime -= Timer.delta;
				if (leftTime <= 0.0f) {
					// Any overshoot below zero is dropped, so SHOW always lasts a full SCALE_TIME.
					leftTime = SCALE_TIME;
					star.setEqualScale(STAR_SCALE);
					state = E_STATE.SHOW;
				}
			} else if (state == E_STATE.SHOW) {
				leftTime -= Timer.delta;
				if (leftTime <= 0.0f) {
					star.setEqualScale(1.0f);
					state = E_STATE.SHOWED;
					locate();
					Fwk.getSndMgr().playSound(DB.STAR_SND);
				} else {
					// Linear shrink from STAR_SCALE to 1: with half of SCALE_TIME left the scale
					// is 1 + (2 - 1) * 0.5 = 1.5; locate then shifts the star for that scale.
					star.setEqualScale(1.0f + (STAR_SCALE - 1.0f) * (leftTime / SCALE_TIME));
					locate();
				}
			}
		}

		/// <summary>
		/// This only arms the star. The panel calls process on the current star alone, so each
		/// star's WAIT_TIME counts from the moment the previous star finished.
		/// </summary>
		public void show() {
			state = E_STATE.WAIT;
			leftTime = WAIT_TIME;
			runned = true;
		}

		/// <summary>
		/// Unlike the animated path, this plays no sound; showStarsNow plays a single sound for all
		/// three stars.
		/// </summary>
		public void showNow() {
			state = E_STATE.SHOWED;
			star.setEqualScale(1.0f);
			locate();
		}

		public bool isShowed() {
			return (state == E_STATE.SHOWED);
		}

		public void locate() {
			// Moves the star by 20% of its centre times its extra scale. With centre X 40 and
			// scale 2, dx = 40 * 1 * 0.2 = 8, so the star sits 8 units left of the panel origin.
			float dy = star.getCenterY() * (star.getScaleY() - 1.0f) * 0.2f;
			float dx = star.getCenterX() * (star.getScaleX() - 1.0f) * 0.2f;
			// Each star index gets its own depth, offset from the crack's depth of -0.02, so no
			// two stars share a depth.
			star.setPosite(panel.getPositeX() - dx, panel.getPositeY() - dy, panel.getPositeZ() - 0.03f - 0.01f * index);
			crack.setPosite(panel.getPositeX(), panel.getPositeY(), panel.getPositeZ() - 0.02f);
		}
	}

	private enum E_STATE {
		NONE,
		WAIT,
		STARS,
	}

	/// <summary>
	/// Defaults to NONE, so process animates nothing until setStars(3) moves it to WAIT.
	/// </summary>
	private E_STATE state;
	/// <summary>
	/// Number of stars that draw renders. It must be between 0 and 3, because stars holds three
	/// entries.
	/// </summary>
	private int starsCount;
	private float leftTime;
	private int starIndex;
	/// <summary>
	/// Bounce state: startY is the rest position, shockAngle drives the sine, and shockAmplitude
	/// shrinks every frame until it reaches zero.
	/// </summary>
	private bool shocking;
	private float shockAngle;
	private float lastShockAngle;
	private float startY;
	private float shockAmplitude;
	private CSprite back;
	private CStar[] stars;
	private CSprite starsBack;
	private CStaticText info1;
	private CStaticText info2;
	private CStaticText info3;
	private CStaticText text;
	private CButton central;
	private CSprite fbook;
	private CButton fbookBack;

	/// <summary>
	/// Leaves central unset. A subclass must call setCentral before the first layout, because
	/// onChangePosite reads central.
	/// </summary>
	public CResultPanel(CLevelScene scene) : base(scene) {
		back = new CSprite("@x@/panels.bin", "@x@/panels.png");
		back.setCamera(scene.getGuiCamera());
		back.setFrame(0);
		info1 = new CStaticText(getScene().getFont1());
		info1.setCamera(scene.getGuiCamera());
		info1.setColor(Color.black);
		info2 = new CStaticText(getScene().getFont1());
		info2.setCamera(scene.getGuiCamera());
		info2.setColor(Color.black);
		info3 = new CStaticText(getScene().getFont1());
		info3.setCamera(scene.getGuiCamera());
		info3.setColor(Color.black);
		stars = new CStar[3];
		for (int i = 0; i < stars.Length; i++)
			stars[i] = new CStar(this, i);
		text = new CStaticText(getScene().getFont2());
		text.setCamera(getScene().getGuiCamera());
		text.setColor(Color.black);
		starsBack = new CSprite("@x@/panels.bin", "@x@/panels.png");
		starsBack.setCamera(scene.getGuiCamera());
		starsBack.setFrame(15);
	}

	override public void release() {
		base.release();
		back.release();
		for (int i = 0; i < stars.Length; i++)
			stars[i].release();
		text.release();
		info1.release();
		info2.release();
		info3.release();
		starsBack.release();
		releaseFacebook();
	}

	override public void draw() {
		base.draw();
		back.draw();
		// Draws only the first starsCount stars; the rest stay hidden whatever their state.
		for (int i = 0; i < starsCount; i++)
			stars[i].draw();
		text.draw();
		info1.draw();
		info2.draw();
		info3.draw();
		starsBack.draw();
		if (fbook != null) {
			fbook.draw();
			fbookBack.draw();
		}
	}

	override public void process() {
		base.process();
		if (isShowed()) {
			// Any touch while the panel is shown tries to finish the reveal at once; showStarsNow
			// ignores the touch when there is nothing left to skip.
			if (Fwk.getTouch().isDown())
				showStarsNow();
			if (state == E_STATE.WAIT) {
				leftTime -= Timer.delta;
				if (leftTime <= 0.0f) {
					state = E_STATE.STARS;
					starIndex = 0;
				}
			} else if (state == E_STATE.STARS) {
				// Only the current star advances. When it reaches SHOWED the panel moves to the
				// next star and restarts the bounce; after the last star the panel returns to
				// NONE.
				stars[starIndex].process();
				if (stars[starIndex].isShowed()) {
					starIndex++;
					shock();
					if (starIndex >= starsCount) {
						state = E_STATE.NONE;
					}
				}
			}
			if (shocking) {
				shockAngle += Timer.delta * SHOCK_ROTATE;
				// Snaps the angle to quarter turns. With the step at about 1.5708, an angle of 1.6
				// loses 1.6 % 1.5708 = 0.0292 and becomes 1.5708, where the sine equals 1.
				if (shockAngle - lastShockAngle > SHOCK_STEP) {
					shockAngle -= (shockAngle % SHOCK_STEP);
					lastShockAngle = shockAngle;
				}
				// The height falls linearly: at koef 1 it goes from 30 to 0 in about 30 / 200 =
				// 0.15 seconds, and the panel then returns exactly to startY.
				shockAmplitude -= Timer.delta * SHOCK_LOW_480 * DB.getKoef();
				if (shockAmplitude <= 0.0f) {
					setPositeY(startY);
					shocking = false;
				} else {
					setPositeY(startY - Mathf.Sin(shockAngle) * shockAmplitude);
				}
			}
		}
	}

	/// <summary>
	/// When the button strip exists, its height is added to the panel height.
	/// </summary>
	public override Vector3 getSize() {
		if (fbook == null)
			return back.getSize();
		else
			return back.getSize() + new Vector3(0.0f, fbookBack.getSizeY(), 0.0f);
	}

	public override Vector3 getMin() {
		return back.getMin();
	}

	/// <summary>
	/// Only a count of 3 starts the animation. Lower counts draw their stars at once in their
	/// default SHOWED state, with no sound and no bounce.
	/// </summary>
	public void setStars(int count) {
		starsCount = count;
		if (starsCount == 3) {
			state = E_STATE.WAIT;
			leftTime = WAIT_TIME;
			starIndex = 0;
			for (int i = 0; i < stars.Length; i++)
				stars[i].show();
		}
	}

	public void setInfo1(string str) {
		info1.setText(str);
	}

	public void setInfo2(string str) {
		info2.setText(str);
	}

	public void setInfo3(string str) {
		info3.setText(str);
	}

	/// <summary>
	/// Guarded so that it acts only during an unfinished three-star reveal; later touches do
	/// nothing. It stops any bounce and puts the panel back at startY.
	/// </summary>
	protected void showStarsNow() {
		if (starsCount == 3 && !isStarsShowed()) {
			for (int i = 0; i < stars.Length; i++)
				stars[i].showNow();
			if (shocking) {
				shocking = false;
				setPositeY(startY);
			}
			Fwk.getSndMgr().playSound(DB.STAR_SND);
			state = E_STATE.NONE;
		}
	}

	/// <summary>
	/// True only when all three stars are SHOWED.
	/// </summary>
	protected bool isStarsShowed() {
		bool showed = true;
		for (int i = 0; i < stars.Length; i++) {
			if (!stars[i].isShowed()) {
				showed = false;
				break;
			}
		}
		return showed;
	}

	protected override void onChangePosite(ref Vector3 newPosite) {
		base.onChangePosite(ref newPosite);
		if (back != null) {
			back.setPosite(newPosite);
			for (int i = 0; i < stars.Length; i++)
				stars[i].locate();
			starsBack.setPosite(newPosite.x, newPosite.y, newPosite.z - 0.01f);
			// Centres the title between the panel's max Y and the top of starsBack, and subtracts
			// the button strip's height when the strip exists.
			text.setPosite(newPosite.x, newPosite.y + (getMaxY() + starsBack.getMaxY() - (fbook == null? 0.0f: fbookBack.getSizeY())) / 2.0f, newPosite.z - 0.01f);

			float ydelta = (starsBack.getPositeY() + starsBack.getMinY() - central.getPositeY() - central.getMaxY() - info1.getSizeY() - info2.getSizeY() - info3.getSizeY()) / 4.0f;
			float curY = starsBack.getPositeY() + starsBack.getMinY() - ydelta - info1.getSizeY() / 2.0f;
		
			// Stacks the lines from the top down in the order info1, info3, info2, each centred in
			// its own height with one gap between neighbours.
			info1.setPosite(newPosite.x, curY, newPosite.z - 0.02f);
			curY -= info1.getSizeY() / 2.0f + ydelta + info3.getSizeY() / 2.0f;
			info3.setPosite(newPosite.x, curY, newPosite.z - 0.02f);
			curY -= info3.getSizeY() / 2.0f + ydelta + info2.getSizeY() / 2.0f;
			info2.setPosite(newPosite.x, curY, newPosite.z - 0.02f);
			if (fbook != null) {
				// Places the strip relative to the screen, not the panel: it is centred
				// horizontally against the top edge and pushed upward by the part of its height
				// given by 1 - getShowPercent().
				fbookBack.setPosite(Render.getHalfWidth(), Render.getHeight() - fbookBack.getMaxY() + fbookBack.getSizeY() * (1.0f - getShowPercent()), DB.LAYER_FACEBOOK + 0.01f);
				fbook.setPosite(fbookBack.getPositeX() + fbookBack.getCenterX() - fbook.getCenterX(), fbookBack.getPositeY() + fbookBack.getCenterY() - fbook.getCenterY(), DB.LAYER_FACEBOOK - 0.01f);
			}
		}
	}

	protected void setTitle(string title) {
		text.setText(title);
	}

	protected void setCentral(CButton _central) {
		central = _central;
	}

	/// <summary>
	/// Creates the strip sprite and a touch button that sends actionId to receiver. After
	/// releaseFacebook sets both fields back to null, draw, getSize and layout leave the strip out.
	/// </summary>
	protected void createFacebook(IActionsReceiver receiver, int actionId) {
		fbook = new CSprite("@x/gui/interface@small.bin", "@x/gui/interface@small.png");
		fbook.setCamera(getScene().getGuiCamera());
		fbook.setFrame(92);
		fbookBack = new CButton("@x/gui/interface@small.bin", "@x/gui/interface@small.png", DB.SELECT_SND, null, receiver, actionId, -1, 91, 91, 91);
		fbookBack.setCamera(getScene().getGuiCamera());
		fbookBack.setFrame(91);
		fbookBack.enableTouch();
	}

	protected void releaseFacebook() {
		if (fbook != null) {
			fbook.release();
			fbookBack.release();
			fbook = null;
			fbookBack = null;
		}
	}

	/// <summary>
	/// Captures the current Y as the rest position and restarts the angle and the full height;
	/// process then runs the bounce.
	/// </summary>
	private void shock() {
		shocking = true;
		startY = getPositeY();
		shockAngle = 0.0f;
		lastShockAngle = 0.0f;
		shockAmplitude = SHOCK_AMPLITUDE_480 * DB.getKoef();
	}
}
