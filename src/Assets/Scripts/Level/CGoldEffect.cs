/*
 * Shows a floating gold reward as right-aligned number text with a spinning coin and credits that
 * amount to the level. setTarget places the text in screen coordinates above a creep or tower. For
 * a creep it uses the creep's gold, doubled with a second coin when rich mode is on; for a tower
 * it uses half the tower's gold. After activate adds it to the level, process moves it up each
 * frame, fades it, and releases it at UP_TIME. Position, elapsed time and text are saved.
 */
using UnityEngine;

public class CGoldEffect: CDynamicText, IParty {
	private const float UP_TIME = 1.0f;
    private const float HIDE_TIME = 0.5f;
    private const float SPEED_960 = 40.0f;
	
	private int id;
    private float sumTime;
	private CLevel level;
	private CSprite money;
    private CSprite money2;
	private bool activated;
	private string	dataName;
	
  	 public CGoldEffect(CLevel _level, string _dataName) 
		: base(_level.getScene().getNumsFont2()) {
		level = _level;
		id = level.generateId();
		dataName = _dataName;
		money = new CSprite(DB.GUI_SPECTACLE_BIN, DB.GUI_SPECTACLE_PNG);
		money.setAnim(1);
		money.setPositeZ(DB.LAYER_EFFECTS);
		money.playAnim(true);
		setPositeZ(DB.LAYER_EFFECTS);
		setColor(DB.GOLD_COLOR);
		setHorAlign(E_HALIGN.RIGHT);
    }

    /// <summary>
    /// The isReleased guard makes repeated release calls do nothing; money2 exists only after a
    /// rich-mode creep setTarget.
    /// </summary>
    public override void release() {
		if (!isReleased()) {
			base.release();
			money.release();
			if (money2 != null) {
				money2.release();
			}
		}
	}

    public void setTarget(CCreep target) {
		// Converts to screen coordinates the point at the horizontal centre and top of the creep's
		// main frame.
		setPosite2(MainCamera.toScreenCoords(level.getFrontGraphics(), target.getPosite2() + new Vector2(target.getFrameCenterX(target.getMainFrame()), target.getFrameMaxY(target.getMainFrame()))));
        int gold = target.getGold();
        if (getLevel().getModesMgr().isRichEnabled()) {
            gold *= 2;
			// Calling setTarget again releases the earlier second coin before making a new one.
			if (money2 != null) {
				money2.release();
			}
            money2 = new CSprite(DB.GUI_SPECTACLE_BIN, DB.GUI_SPECTACLE_PNG);
            money2.setAnim(money.getCurAnim());
            money2.setPositeZ(DB.LAYER_EFFECTS);
            money2.setAnimFrame(money.getCurAnimFrame());
            money2.setAnim(1);
			// A random start frame keeps the two coins from spinning in step.
			money2.setAnimFrame(Rand.getUInt(money2.getCurAnimFramesCount()));
            money2.playAnim(true);
            money.setAnim(1);
            money.playAnim(true);
        }
        setText(gold.ToString());
		// Gold is credited here, at setTarget, not when the effect is activated.
		level.changeGold(gold);
	}

    public void setTarget(CTower target) {
        Vector2 posite = MainCamera.toScreenCoords(level.getFrontGraphics(), target.getPosite2());
        posite.y += target.getMaxY();
        setPosite2(posite);
        // Integer division: a tower worth 75 shows and credits 37.
        setText((target.getGold() / 2).ToString());
        level.changeGold(target.getGold() / 2);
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

	public override void setAlpha(float alpha) {
		base.setAlpha(alpha);

		money.setAlpha(alpha);
		if (money2 != null) {
			money2.setAlpha(alpha);
		}
	}

	public override void draw() {
		base.draw();
		money.draw();
		if (money2 != null) {
			money2.draw();
		}
	}

	public void process () {
		money.process();
		if (money2 != null) {
			money2.process();
		}
        sumTime += Timer.delta;
        setPositeY(getPositeY() + Timer.delta * SPEED_960 * DB.getKoef());
        // Fades during the last HIDE_TIME before UP_TIME: alpha = 1 - (sumTime - 0.5) / 0.5, so
        // sumTime 0.75 gives 0.5, and at 1.0 the effect is released.
        if (sumTime > HIDE_TIME) {
            if (sumTime >= UP_TIME) {
                release();
            } else {
                setAlpha(1.0f - (sumTime - UP_TIME + HIDE_TIME) / HIDE_TIME);
            }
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

	public string getDataName() {
		return dataName;
	}

	public void saveToStream(System.IO.BinaryWriter bin, bool editorSave) {
        // Position is stored divided by DB.getKoef() and multiplied back on load; the write order
        // must match loadFromStream.
        Utils.writeVector2(bin, getPosite2() / DB.getKoef());
        bin.Write(sumTime);
        bin.Write(getText());
    }

	public void loadFromStream(System.IO.BinaryReader bin, int version) {
        setPosite2(Utils.readVector2(bin) * DB.getKoef());
        sumTime = bin.ReadSingle();
        setText(bin.ReadString());
    }

	public virtual void postLoad() {
	}

	public CLevel getLevel() {
		return level;
	}

	public void pauseOn() {
	}

	public void pauseOff() {
	}

	protected override void onChangePosite(ref Vector3 newPosite) {
		base.onChangePosite(ref newPosite);
		// The coin sits left of the text by 0.6 of frame 6's min X. With a second coin, the first
		// moves right and up, and the second goes left and below it, sized by frame 6.
		money.setPosite2(newPosite.x - money.getFrameMinX(6) * 0.6f, newPosite.y);
		if (money2 != null) {
			money.setPosite2(money.getPositeX()+ money.getFrameSizeX(6) * 0.4f, money.getPositeY() + money.getFrameSizeY(6) * 0.2f);
			money2.setPosite2(money.getPositeX() - money.getFrameSizeX(6) / 2, money.getPositeY() - money.getFrameSizeX(6) * 0.4f);
		}
	}
}
