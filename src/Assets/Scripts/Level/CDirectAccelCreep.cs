/// <summary>
/// Runs a creep that gains speed while it keeps moving in one direction and falls back to base
/// speed when the direction changes. process raises speed by accel per second up to maxSpeed; on
/// reaching it, process swaps the accelerate animation for the normal one. onTarget turns the next
/// path hex into a direction code and, on a change, resets speed and the accelerate animation.
/// getSpeed passes the current speed to the base movement. attack weakens long-lived line shells
/// and divides damage by the data's defense while the creep is still below maxSpeed.
/// </summary>
public class CDirectAccelCreep : CKickCreep {
	private int		lastDirect;
	private float	speed;
	private float	maxSpeed;
	private float	minSpeed;
	private float	accel;
	private int		normalAnimIndex;
	private int		accelAnimIndex;
	
	 public CDirectAccelCreep(CLevel _level, string dataName)
	    : base(_level, dataName) {
		lastDirect = -1;
		minSpeed = getData<CAccelCreepData>().speed;
		maxSpeed = getData<CAccelCreepData>().maxSpeed;
		accel = getData<CAccelCreepData>().accel;
		speed = minSpeed;
		normalAnimIndex = moveAnimIndex;
		accelAnimIndex = addAnimFBRL(getData<CAccelCreepData>().accelAnimFront, getData<CAccelCreepData>().accelAnimBack,
			getData<CAccelCreepData>().accelAnimRight, getData<CAccelCreepData>().accelAnimLeft);
		// The creep starts at minSpeed, so it also starts with the accelerate animation.
		moveAnimIndex = accelAnimIndex;
		accelAnimSupport = false;
	}

	public override void process() {
		if (speed < maxSpeed) {
			speed += accel * Timer.delta;
			if (speed > maxSpeed) {
				speed = maxSpeed;
				if (moveAnimIndex != normalAnimIndex) {
					moveAnimIndex = normalAnimIndex;
					rotateAnim(moveAnimIndex, Utils.calcAngleDeg(getPosite2(), targetPosite));
				}
			}
		}
		base.process();
	}

	public override void saveToStream(System.IO.BinaryWriter bin, bool editorSave) {
		base.saveToStream(bin, editorSave);
		// Written after the base data and read back in the same order in loadFromStream; the two
		// must stay in step.
		bin.Write(lastDirect);
		bin.Write(speed);
	}

	public override void loadFromStream(System.IO.BinaryReader bin, int version) {
		base.loadFromStream(bin, version);
		lastDirect = bin.ReadInt32();
		speed = bin.ReadSingle();
	}

	public override bool attack(float damage, CShell shell) {
		if (shell != null && shell.GetType() == typeof(CLineShell) && ((CLineShell)shell).getLifeTime() > 0.5f) {
			// Only shells older than 0.5 s get here, so factor stays below 1: lifetime 0.8 gives
			// 1.5 - 0.8 = 0.7, lifetime 1.3 gives 0.2 and is raised to 0.3.
			float factor = 3.0f / 2.0f - ((CLineShell)shell).getLifeTime();
			if (factor < 0.3f) {
				factor = 0.3f;
			}
			damage *= factor;
		}
		if (speed < maxSpeed) {
			damage /= getData<CAccelCreepData>().defense;
		}
		return base.attack(damage, shell);
	}
	
	protected override float getSpeed() {
		return speed;
	}

	protected override void onTarget() {
		int direct = -1;

		// Codes 0 to 5 mean the next hex is neighbour i; codes 6 to 11 mean it lies two steps away
		// through neighbour i and then that hex's neighbour i+1. A neighbour match stops the loop,
		// a two-step match does not, and -1 stays if nothing matches.
		for (int i = 0; i < 6; i++) {
			if (getHex().getNeight(i) == path.First.Value) {
				direct = i;
				break;
			}

			int next = (i + 1) % 6;
			SHex one = getHex().getNeight(i);
			if (one.getNeight(next) == path.First.Value) {
				direct = 6 + next;
			}
		}
		// Because lastDirect starts at -1, the first matched direction also restarts from
		// minSpeed.
		if (lastDirect != direct) {
			lastDirect = direct;
			speed = minSpeed;
			if (moveAnimIndex != accelAnimIndex) {
				moveAnimIndex = accelAnimIndex;
			}
		}
		base.onTarget();
	}
}
