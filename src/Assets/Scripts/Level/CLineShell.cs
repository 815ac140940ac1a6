/*
 * Moves a shell in a straight line at constant speed toward a point or a creep, re-aiming at a
 * moving creep each frame, then strikes and releases itself. setTarget picks a random aim offset
 * inside the creep's bounds and decides whether a hit effect is shown; process moves the shell
 * while targeting is on and calls onTarget once one frame's step covers the remaining gap.
 * onTarget may deflect the shell off a creep that reshells, sending it to a ground point where a
 * later onTarget with no creep just releases it. Subclasses override onTarget and
 * disableTargeting.
 */
using UnityEngine;
using System.IO;

public class CLineShell : CShell {

	/// <summary>
	/// Movement happens only while this is true; enableTargeting sets it and disableTargeting
	/// clears it.
	/// </summary>
	bool targeting;
	Vector3 targetPosite;
	CCreep targetCreep;
	float speed;
	float damage;
	float lifeTime;
	/// <summary>
	/// Aim offset from the creep's position: x is added to x, and y is added to the creep's z
	/// (height). It is fixed in setTarget, so the aim point moves with the creep.
	/// </summary>
	Vector2 targetDelta;
	bool needHit;
	/// <summary>
	/// Read in loadFromStream and resolved to targetCreep in postLoad; -1 means no creep.
	/// </summary>
	int targetCreepId;

	/// <summary>
	/// lifeTime grows only while below this value, so it stops just past 10 seconds.
	/// </summary>
	const float SPAN_LIMIT = 10.0f;

	public CLineShell(CLevel _level, string dataName) : base(_level, dataName) {

		setGraphics(_level.getFrontGraphics());

		speed = getData<CLineShellData>().speed;
		damage = getData<CLineShellData>().damage;

		setFrame(getData<CLineShellData>().mainFrame);
	}

	//-----------------------------------------------------setTarget
	public override void setTarget(CCreep _target) {
		targetCreep = _target;
		
		// x falls between 30% and 70% of the width from the creep's min X, height between 45% and
		// 80% of its height from min Y. Example: width 20, min X -10 gives an x offset from -4 to
		// 4.
		targetDelta.x = targetCreep.getMinX() + targetCreep.getSizeX() * 0.3f + Rand.getFloat(0.0f, targetCreep.getSizeX() * 0.4f);
		targetDelta.y = targetCreep.getMinY() + targetCreep.getSizeY() * 0.45f + Rand.getFloat(0.0f, targetCreep.getSizeY() * 0.35f);

		var angle = Utils.calcAngleDeg(getPosite2(), _target.getPosite2());
		// Angles from 0 up to 180 shift the aim left by 15% of the width, others shift it right;
		// angles below 90 or from 270 on also turn on the hit effect.
		if(angle >= 0.0f && angle < 180.0f) {
			targetDelta.x -= targetCreep.getSizeX() * 0.15f;
		} else {
			targetDelta.x += targetCreep.getSizeX() * 0.15f;
		}

		if(angle < 90.0f || angle >= 270.0f) {
			needHit = true;
		}

		enableTargeting(new Vector3(targetCreep.getPositeX() + targetDelta.x, targetCreep.getPositeY(), targetCreep.getPositeZ() + targetDelta.y));
	}

	//-----------------------------------------------------setTarget
	public override void setTarget(Vector3 posite) {
		enableTargeting(posite);
	}

	//-----------------------------------------------------getTargetPosite
	public Vector3 getTargetPosite() {
		return targetPosite;
	}
	
	//-----------------------------------------------------calcMoveTime
	public float calcMoveTime() {
		Vector3 distVector = getPosite() - targetPosite;
		// Remaining time equals distance over speed, with speed in hex lengths per second.
		// Example: distance 90, speed 3, hex length 30 gives 1 second.
		return distVector.magnitude / (speed * getLevel().getGrid().getHexLength());
	}

	//-----------------------------------------------------process
	public override void process() {
		base.process();

		if(lifeTime < SPAN_LIMIT) {
			lifeTime += Timer.delta;
		}

		if(targeting) {
			if(targetCreep != null) {
				// Once the creep is gone, the shell keeps flying to the last aim point it
				// computed.
				if(targetCreep.isReleased() || targetCreep.isDied()) {
					targetCreep = null;
				} else {
					targetPosite = new Vector3(targetCreep.getPositeX() + targetDelta.x, targetCreep.getPositeY(), targetCreep.getPositeZ() + targetDelta.y);
					setRotate2(Mathf.Rad2Deg * Utils.calcAngle(MainCamera.toScreenCoords(getLevel().getFrontGraphics(), getPosite()), MainCamera.toScreenCoords(getLevel().getFrontGraphics(), targetPosite)));
				}
			}

			float movedDistanceFrame = speed * Timer.delta * getLevel().getGrid().getHexLength();
			Vector3 distVector = getPosite() - targetPosite;
			// Arrival happens when the remaining gap is under one frame's step, so the shell never
			// overshoots.
			if(distVector.magnitude < movedDistanceFrame) {
				onTarget();
			} else {
				setPosite(getPosite() + (targetPosite - getPosite()).normalized * movedDistanceFrame);
			}
		}
	}


	//-----------------------------------------------------saveToStream
	public override void saveToStream(BinaryWriter bin, bool editorSave) {
		base.saveToStream(bin, editorSave);

		bin.Write(targeting);
		// Editor saves and missing creeps store -1, which postLoad treats as no target.
		if(targetCreep != null && !targetCreep.isReleased() && !editorSave) {
			bin.Write(targetCreep.getId());
		} else {
			bin.Write(-1);
		}
		Utils.writeVector3(bin, targetPosite / DB.getKoef());
		bin.Write(damage);
		bin.Write(speed);
	}

	//-----------------------------------------------------loadFromStream
	public override void loadFromStream(BinaryReader bin, int version) {
		base.loadFromStream(bin, version);

		targeting = bin.ReadBoolean();
		targetCreepId = bin.ReadInt32();
		targetPosite = Utils.readVector3(bin) * DB.getKoef();
		damage = bin.ReadSingle();
		speed = bin.ReadSingle();
	}

	//-----------------------------------------------------postLoad
	public override void postLoad() {
		base.postLoad();
		if(targetCreepId >= 0) {
			targetCreep = (CCreep)getLevel().findParty(E_PARTY.CREEP, targetCreepId);
			if(targetCreep == null) {
				error("target creep not found");
			}
		}
	}

	//-----------------------------------------------------upgrade
	public void upgrade(float speedKoef, float damageKoef, float maxDamage) {
		// Example: damage 10 with damageKoef 1.5 and maxDamage 12 ends at 12, since the cap
		// applies after the multiply.
		speed *= speedKoef; //speed in hexLen2 per sec
		damage *= damageKoef;

		if(damage > maxDamage) {
			damage = maxDamage;
		}
	}

	//-----------------------------------------------------onTarget
	protected virtual void onTarget() {
		if(targetCreep != null) {
			float targetRotate = targetCreep.getAnimAngle() * Mathf.Deg2Rad;
			float shellRotate = Utils.calcAngle(getPosite2(), targetPosite);
			// Brings the difference between the creep's facing and the shell's direction into the
			// range from 0 up to 2π.
			float deltaAngle = (targetRotate - shellRotate) % (Mathf.PI * 2.0f);
			if(deltaAngle < 0.0f) {
				deltaAngle += Mathf.PI * 2.0f;
			}
			
			// A reshelling creep deflects shells whose angle difference lies from π/2 up to 3π/2:
			// the shell turns back along its path for a random 2 to 5 hex lengths on the ground
			// and loses its creep.
			if(targetCreep.isReshell() && deltaAngle >= Mathf.PI / 2.0f && deltaAngle < Mathf.PI * 3.0f / 2.0f) {
				deltaAngle = shellRotate + Mathf.PI;
				var deltaRad = Rand.getFloat(2.0f,  5.0f) * getLevel().getGrid().getHexLength();

				targetPosite.x = getPositeX() + Mathf.Sin(deltaAngle) * deltaRad;
				targetPosite.y = getPositeY() + Mathf.Cos(deltaAngle) * deltaRad;
				targetPosite.z = 0.0f;

				targetCreep = null;
				enableTargeting(targetPosite);
			} else {
				// The hit effect appears when the angle check in setTarget set needHit or the
				// damage mode is on, placed 3 units below or above the creep's y.
				if(needHit || getLevel().getModesMgr().isDamageEnabled()) {
					if(!string.IsNullOrEmpty(getData<CLineShellData>().hitName)) {
						CHit hitEx = null;
						if(getLevel().getModesMgr().isDamageEnabled()) {
							hitEx = new CHit(getLevel(), "damage_hit");
						} else {
							hitEx = new CHit(getLevel(), getData<CLineShellData>().hitName);
						}
						hitEx.activate();
						hitEx.setPosite(getPositeX(), targetCreep.getPositeY() + (!needHit ? 3.0f : -3.0f), getPositeZ());
					}
				}

				// Damage is dealt before targeting is cleared, because disableTargeting drops
				// targetCreep.
				targetCreep.attack(damage, this);
				disableTargeting();
				release();
			}

			// The strike sound plays for both a deflection and a hit.
			Fwk.getSndMgr().playSound(DB.BALL_STRIKE_SND);
		} else {
			// With no creep, arriving means the shell reached a plain point, so it is released
			// without damage.
			release();
		}
	}

	//-----------------------------------------------------getLifeTime
	public float getLifeTime() {
		return lifeTime;
	}

	//-----------------------------------------------------enableTargeting
	protected void enableTargeting(Vector3 _targetPosite) {
		targetPosite = _targetPosite;
		// The sprite rotation is computed from screen coordinates of the shell and the target
		// point.
		setRotate2(Mathf.Rad2Deg * Utils.calcAngle(MainCamera.toScreenCoords(getLevel().getFrontGraphics(), getPosite()), MainCamera.toScreenCoords(getLevel().getFrontGraphics(), targetPosite)));
		targeting = true;
	}

	//-----------------------------------------------------disableTargeting
	protected virtual void disableTargeting() {
		targeting = false;
		targetCreep = null;
	}

	//-----------------------------------------------------isTargeting
	protected bool isTargeting() {
		return targeting;
	}
}
