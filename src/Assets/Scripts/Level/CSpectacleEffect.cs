/*
 * Shows a gained spectacle count as number text with a diamond, a spinning star and a flash. The
 * count is credited to the level when setSpecs is called. process runs two timers side by side.
 * The flash grows, waits and shrinks. The main sequence waits, fades in the diamond, star and
 * text, holds, then rises for MOVE_TIME and fades over its last HIDE_TIME. The effect releases
 * only when both timers are DONE, and it is never saved or loaded.
 */
using UnityEngine;

public class CSpectacleEffect: CDynamicText, IParty {
	private const float FLASH_SHOW_TIME = 0.15f;
    private const float FLASH_WAIT_TIME = 0.0f;
    private const float FLASH_HIDE_TIME = 0.15f;

    private const float WAIT1_TIME = 0.05f;
    private const float SHOW_TIME = 0.15f;
    private const float WAIT2_TIME = 0.5f;
    private const float MOVE_TIME = 1.0f;
    private const float HIDE_TIME = 0.5f;
    private const float ROTATE_SPEED = 90.0f;

	private const float SPEED_960 = 40.0f;
	
	private int id;
    private E_STATE state;
    private float leftTime;
    private int count;

    private E_FLASH_STATE   flashState;
    private float           flashLeftTime;

	private CLevel level;
	private CSprite flash;
	private CSprite star;
	private CSprite diamond;
	private bool		activated;
	
  	 public CSpectacleEffect(CLevel _level, string _dataName)
		: base(_level.getScene().getNumsFont2()) {
		level = _level;
		id = level.generateId();
		setColor(Color.white);
		setHorAlign(E_HALIGN.RIGHT);
		diamond = new CSprite(DB.GUI_SPECTACLE_BIN, DB.GUI_SPECTACLE_PNG);
		diamond.setAnim(0);
		diamond.playAnim(true);
		diamond.setPositeZ(DB.LAYER_EFFECTS - 0.3f);
		flash = new CSprite(DB.GUI_SPECTACLE_BIN, DB.GUI_SPECTACLE_PNG);
		flash.setFrame(0);
		flash.setPositeZ(DB.LAYER_EFFECTS - 0.1f);
		star = new CSprite(DB.GUI_SPECTACLE_BIN, DB.GUI_SPECTACLE_PNG);
		star.setPositeZ(DB.LAYER_EFFECTS - 0.2f);
		star.setFrame(5);
		// Places the three sprites at the initial position through onChangePosite before any
		// setSpecs call.
		repeatPosite();
		flashState = E_FLASH_STATE.SHOW;
    	flashLeftTime = FLASH_SHOW_TIME;
    	flash.setEqualScale(0.0f);
		state = E_STATE.WAIT1;
		diamond.setAlpha(0.0f);
        star.setEqualScale(0.0f);
        leftTime = WAIT1_TIME;
    }

	public void setSpecs(int specs) {
	    // Without a target the effect is centred on the screen.
	    setPosite2(Render.getHalfWidth(), Render.getHalfHeight());
		setText(specs.ToString());
		level.changeSpecs(specs);
        count = specs;
	}

    public void setSpecs(IParty target, int specs) {
        Vector2 posite = MainCamera.toScreenCoords(target.getGraphics(), target.getPosite2());
        // With a target, the effect sits the target's centre Y above its screen-space position.
        posite.y += target.getCenterY();
        setPosite2(posite);
		setText(specs.ToString());
		level.changeSpecs(specs);
        count = specs;
    }

	public void pauseOn() {
	}

	public void pauseOff() {
	}

	public void activate() {
		if (!activated) {
			activated = true;
			level.add(this);
		} else {
			error("Already activated");
		}
	}

	public bool isGridParty() {
		return false;
	}

	public override void draw() {
		// The number is drawn only for counts above 1; a count of 1 shows just the icons.
		if (count > 1) {
			base.draw();
		}
		if (flashState != E_FLASH_STATE.DONE) {
			flash.draw();
		}
		if (state != E_STATE.DONE) {
			diamond.draw();
			star.draw();
		}
	}

	public void process () {
		flash.process();
		star.process();
		diamond.process();
		if (flashState == E_FLASH_STATE.SHOW) {
	        flashLeftTime -= Timer.delta;
	        if (flashLeftTime <= 0) {
	        	flash.setEqualScale(1.0f);
	        	// FLASH_WAIT_TIME is 0, so the WAIT phase lasts a single frame.
	        	flashLeftTime = FLASH_WAIT_TIME;
	        	flashState = E_FLASH_STATE.WAIT;
	        } else {
	        	flash.setEqualScale(1.0f - flashLeftTime / FLASH_SHOW_TIME);
	        }
		} else if (flashState == E_FLASH_STATE.WAIT) {
	        flashLeftTime -= Timer.delta;
	        if (flashLeftTime <= 0) {
	        	flashLeftTime = FLASH_HIDE_TIME;
	        	flashState = E_FLASH_STATE.HIDE;
	        }
		} else if (flashState == E_FLASH_STATE.HIDE) {
	        flashLeftTime -= Timer.delta;
	        if (flashLeftTime <= 0) {
	        	flash.setEqualScale(0.0f);
	        	flashState = E_FLASH_STATE.DONE;
	        } else {
	        	// Scale shrinks from 1 to 0: with 0.075 s left, 0.075 / 0.15 = 0.5.
	        	flash.setEqualScale(flashLeftTime / FLASH_SHOW_TIME);
	        }
		}
		// The star turns at 90 degrees per second while it is visible.
		if (state == E_STATE.WAIT2 || state == E_STATE.MOVE || state == E_STATE.SHOW) {
            star.setRotate2(star.getRotate2() + ROTATE_SPEED * Timer.delta);
        }
		if (state == E_STATE.WAIT1) {
			leftTime -= Timer.delta;
	        if (leftTime <= 0) {
	        	state = E_STATE.SHOW;
	        	leftTime = SHOW_TIME;
	        }
		} else if (state == E_STATE.SHOW) {
	        leftTime -= Timer.delta;
	        if (leftTime <= 0) {
	        	star.setEqualScale(1);
	        	diamond.setAlpha(1);
				setAlpha(1.0f);
	        	state = E_STATE.WAIT2;
	        	leftTime = WAIT2_TIME;
	        } else {
	        	// Fade-in: with 0.05 s left, 1 - 0.05 / 0.15 ≈ 0.67 sets diamond alpha, star scale
	        	// and text alpha together.
	        	diamond.setAlpha(1 - leftTime / SHOW_TIME);
				star.setEqualScale(diamond.getAlpha());
				setAlpha(diamond.getAlpha());
	        }
	    } else if (state == E_STATE.WAIT2) {
	        leftTime -= Timer.delta;
	        if (leftTime <= 0) {
	        	state = E_STATE.MOVE;
	        	leftTime = MOVE_TIME;
	        }
	    } else if (state == E_STATE.MOVE) {
	        leftTime -= Timer.delta;
	        setPositeY(getPositeY() + Timer.delta * SPEED_960 * DB.getKoef());
	        if (leftTime <= 0) {
	        	state = E_STATE.DONE;
	        } else if (leftTime < HIDE_TIME) {
	        	diamond.setAlpha(leftTime / HIDE_TIME);
	        	star.setAlpha(diamond.getAlpha());
	        	setAlpha(diamond.getAlpha());
	        }
	    }
	    // Either timer may finish first; release waits for both.
	    if (state == E_STATE.DONE && flashState == E_FLASH_STATE.DONE) {
	        release();
	    }
	}

	public E_PARTY getType() {
		return E_PARTY.EFFECT;
	}

	public bool isPausable() {
		return false;
	}

	public int getId() {
		return id;
	}

	/// <summary>
	/// No data name is kept, so an empty string is returned.
	/// </summary>
	public string getDataName() {
		return string.Empty;
	}

	public CLevel getLevel() {
		return level;
	}

	public void pause(bool enabled) {
	}

	public void saveToStream(System.IO.BinaryWriter bin, bool editorSave) {
	}

	public void loadFromStream(System.IO.BinaryReader bin, int version) {
	}

	public virtual void postLoad() {
	}

	protected override void onChangePosite(ref Vector3 newPosite) {
		base.onChangePosite(ref newPosite);
		// Diamond, flash and star share one point, left of the text by 1.2 times the diamond's
		// frame 1 min X.
		Vector2 posite = new Vector2(newPosite.x - diamond.getFrameMinX(1) * 1.2f, newPosite.y);
		diamond.setPosite2(posite);
		flash.setPosite2(posite);
		star.setPosite2(posite);
	}

	private enum E_FLASH_STATE {
		SHOW,
		WAIT,
		HIDE,
		DONE
	}
	private enum E_STATE {
		WAIT1,
		SHOW,
		WAIT2,
		MOVE,
		DONE
	}
}
