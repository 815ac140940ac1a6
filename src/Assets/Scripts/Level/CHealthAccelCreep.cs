/// <summary>
/// Runs a creep that accelerates from its base speed to maxSpeed at accel per second and drops back
/// to base speed each time onAttack runs. While it is below maxSpeed, incoming damage is divided by
/// the data's defense. Its current speed drives movement through getSpeed and is saved after the
/// base data.
/// </summary>
public class CHealthAccelCreep : CKickCreep {
	private float	speed;
	private float	maxSpeed;
	private float	minSpeed;
	private float	accel;
	
	 public CHealthAccelCreep(CLevel _level, string dataName)
	    : base(_level, dataName) {
		minSpeed = getData<CAccelCreepData>().speed;
		maxSpeed = getData<CAccelCreepData>().maxSpeed;
		accel = getData<CAccelCreepData>().accel;
		speed = minSpeed;
	}

	public override void process() {
		if (speed < maxSpeed) {
			speed += accel * Timer.delta;
			if (speed > maxSpeed) {
				speed = maxSpeed;
			}
		}
		base.process();
	}

	public override bool attack(float damage, CShell shell) {
		if (speed < maxSpeed) {
			return base.attack(damage / getData<CAccelCreepData>().defense, shell);
		}
		return base.attack(damage, shell);
	}

	public override void saveToStream(System.IO.BinaryWriter bin, bool editorSave) {
		base.saveToStream(bin, editorSave);
		bin.Write(speed);
	}

	public override void loadFromStream(System.IO.BinaryReader bin, int version) {
		base.loadFromStream(bin, version);
		speed = bin.ReadSingle();
	}

	protected override float getSpeed() {
		return speed;
	}

	protected override void onAttack() {
		base.onAttack();
		speed = minSpeed;
	}
}
