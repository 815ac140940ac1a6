/*
 * Plays a one-shot explosion built from four sprite parts of the explode sheet on the level's
 * front graphics. The constructor gives part i animation 3-i and sums the parts' frame heights
 * into height. It takes width from a frame chosen in CExplodeData, stacks the parts with
 * recalcParts and applies the data scale. activate starts every part, adds the effect to the level
 * and plays the bomb sound. process advances the parts and releases the effect when part 0's
 * animation ends. Camera, colour and alpha setters do nothing, and no state is saved or loaded.
 */
using UnityEngine;

public class CExplode : CObject3D, IParty {
	private CPart[] parts;
	private int     id;
	private CLevel	level;
	private string  dataName;
	private bool	activated;
	private float	height;
	private float	width;

	 public CExplode(CLevel _level, string _dataName) {
		level = _level;
		id = level.generateId();
		dataName = _dataName;
		height = 0.0f;
		parts = new CPart[4];
		for (int i = 0; i < parts.Length; i++) {
			parts[i] = new CPart();
			parts[i].sprite = new CSprite(DB.EXPLODE_BIN, DB.EXPLODE_PNG);
			parts[i].sprite.setGraphics(level.getFrontGraphics());
			parts[i].sprite.setAnim(3 - i);
			// sizeY is the unscaled top Y of the first frame of the part's animation.
			parts[i].sizeY = parts[i].sprite.getFrameMaxY(parts[i].sprite.getAnimFrame(parts[i].sprite.getCurAnim(), 0));
			height += parts[i].sizeY;
		}
		CExplodeData data = DB.getData<CExplodeData>(_dataName);
		width = parts[0].sprite.getFrameSizeX(parts[0].sprite.getAnimFrame(data.widthAnim, data.widthFrame));
		// recalcParts fills each part's delta, and repeatPosite then pushes the current position
		// through onChangePosite so the sprites pick the deltas up.
		recalcParts();
		repeatPosite();
		setEqualScale(data.scale);
	}

	public void useDefaultShader() {
	}

	public void setGraphics(IGraphics _graphics) {
	}

	public IGraphics getGraphics() {
		return parts[0].sprite.getGraphics();
	}

	public void setCamera(Camera _camera) {
	}

	public void setCamera(CCamera _camera) {
	}

	public void setMainCamera() {
	}

	public Camera getCamera() {
		return null;
	}
	
	public void setAlpha(float _alpha) {
	}

	public void setColor(Color _color) {
	}

	public Color getColor() {
		return Color.white;
	}

	public float getAlpha() {
		return 1.0f;
	}

	public void activate() {
		if (!activated) {
			activated = true;
			for (int i = 0; i < parts.Length; i++) {
				parts[i].sprite.playAnim(false, true);
			}
			level.add(this);
			Fwk.getSndMgr().playSound(DB.BOMB_SND);
		} else {
			error("Already activated");
		}
	}

	public void draw() {
		for (int i = 0; i < parts.Length; i++) {
			parts[i].sprite.draw();			
		}
	}

	public void process() {
		for (int i = 0; i < parts.Length; i++) {
			parts[i].sprite.process();
		}
		// Only part 0's animation decides when the whole effect is released.
		if (parts[0].sprite.isAnimEnded()) {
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

	public string getDataName() {
		return dataName;
	}

	public void saveToStream(System.IO.BinaryWriter bin, bool editorSave) {
	}

	public void loadFromStream(System.IO.BinaryReader bin, int version) {
	}

	public virtual void postLoad() {
	}

	public CLevel getLevel() {
		return level;
	}

	public override Vector3 getSize() {
		return new Vector3(width, height, 0.0f);
	}

	public override Vector3 getMin() {
		return parts[0].sprite.getMin();
	}

	public void pauseOn() {
	}

	public void pauseOff() {
	}

	protected override void onChangePosite(ref Vector3 posite) {
		base.onChangePosite(ref posite);

		for (int i = 0; i < parts.Length; i++) {
			// Each sprite sits at the effect position plus its own stacking offset.
			parts[i].sprite.setPosite(posite + parts[i].delta);
		}
	}

	protected override void onChangeScale(ref Vector3 scale) {
		base.onChangeScale(ref scale);

		for (int i = 0; i < parts.Length; i++) {
			parts[i].sprite.setScale(scale);
		}
		// The offsets depend on scale X, so they are rebuilt and reapplied after every scale
		// change.
		recalcParts();
		repeatPosite();
	}

	/// <summary>
	/// Stacks the parts upward: part i gets a y offset equal to the summed scaled heights of the
	/// parts before it. For i &gt; 0, delta.z is the screen-space gap between the top of the
	/// previous part and the current part's offset. Last, every offset moves down by half the
	/// scaled total height so the stack is centred. For example, heights 10, 20, 30, 40 at scale 1
	/// give y = 0, 10, 30, 60, then -50, -40, -20, 10.
	/// </summary>
	private void recalcParts() {
		float curHeight = 0.0f;

		for (int i = 0; i < parts.Length; i++) {
			parts[i].delta.y = curHeight;
			parts[i].delta.z = 0.0f;

			curHeight += parts[i].sizeY * parts[i].sprite.getScaleX();
			if (i > 0) {
				Vector2 prev = MainCamera.toScreenCoords(parts[0].sprite.getGraphics(), parts[i - 1].delta + new Vector3(0, 0, parts[i - 1].sizeY * parts[i].sprite.getScaleX()));
				Vector2 cur = MainCamera.toScreenCoords(parts[0].sprite.getGraphics(), parts[i].delta);
				parts[i].delta.z = prev.y - cur.y;
			}
		}
		for (int i = 0; i < parts.Length; i++) {
			parts[i].delta.y -= height * parts[0].sprite.getScaleX() / 2;
		}
	}

	/// <summary>
	/// One layer of the explosion: its sprite, its offset from the effect position and its unscaled
	/// frame height.
	/// </summary>
	private class CPart {
		public CSprite	sprite;
		public Vector3	delta;
		public float	sizeY;
	}
}
