/*
 * Flies a shell along a ballistic arc for a fixed flight time, then deals area damage around the
 * point where it comes down and releases itself. setTarget computes a launch velocity once with
 * calcParabola, and process then steps that velocity under the level's gravity each frame until
 * the flight timer runs out. An optional trail follows the shell through onChangePosite and is
 * drawn, processed and released together with it.
 */
using UnityEngine;
using System.IO;

public class CArcShell : CShell {

	float leftTime;
	Vector3 targetPosite;
	float flyTime;
	Vector3 parabolaSpeed;
	int targetCreepId;
	bool navigate;
	CTrace trace;

	public CArcShell(CLevel _level, string dataName) : base(_level, dataName) {

		setGraphics(_level.getFrontGraphics());

		flyTime = getData<CArcShellData>().flyTime;
		leftTime = flyTime;
		
		setFrame(getData<CArcShellData>().mainFrame);
		navigate = getData<CArcShellData>().navigate;

		// The trail exists only when the data gives a non-negative start frame; otherwise trace
		// stays null, which is why draw, process, release and onChangePosite all check it.
		if(getData<CArcShellData>().traceStartFrame >= 0) {
			trace = new CTrace(DB.SHELLS_BIN, DB.SHELLS_PNG, getData<CArcShellData>().traceStartFrame, getData<CArcShellData>().traceFramesCount);
			trace.setGraphics(_level.getFrontGraphics());

			// Equal minimum and maximum values give a constant 60 particles per second, a fixed
			// scale shrink rate and a fixed radius, scaled by DB.getKoef like other world
			// distances.
			trace.setMinPerSecond(60.0f);
			trace.setMaxPerSecond(60.0f);

			trace.setMinScale(1.0f, 1.0f);
			trace.setMaxScale(1.0f, 1.0f);

			trace.setMinScaleSpeed(-6.0f, -6.0f);
			trace.setMaxScaleSpeed(-6.0f, -6.0f);

			trace.setMinRadius(3.0f * DB.getKoef());
			trace.setMaxRadius(3.0f * DB.getKoef());
		}
	}

	//-----------------------------------------------------~CArcShell
	public override void release() {
		// The isReleased guard keeps a repeated release call from releasing the trail a second
		// time.
		if(!isReleased()) {
			base.release();
			if(trace != null) {
				trace.release();
			}
		}
	}

	//-----------------------------------------------------setTarget
	public override void setTarget(CCreep _target) {
		// Aims at the creep's x plus its centre offset, its y and ground height 0, so the shell
		// lands where the creep was at launch and does not follow it.
		setTarget(new Vector3(_target.getPositeX() + _target.getCenterX(), _target.getPositeY(), 0.0f));
	}

	//-----------------------------------------------------setTarget
	public override void setTarget(Vector3 posite) {
		// Retargeting restarts the full flight time and recomputes the velocity from the shell's
		// current position.
		targetPosite = posite;
		leftTime = flyTime;
		parabolaSpeed = calcParabola(getPosite(), targetPosite, leftTime, getLevel().getGravitation());
	}

	//-----------------------------------------------------draw
	public override void draw() {
		base.draw();
		if(trace != null) {
			trace.draw();
		}
	}

	//-----------------------------------------------------process
	public override void process() {
		base.process();
		if(trace != null) {
			trace.process();
		}

		// The shell explodes wherever it is when the timer reaches zero, without checking that it
		// is exactly at targetPosite.
		leftTime -= Timer.delta;
		if(leftTime <= 0.0f) {
			var creeps = getLevel().getGrid().findAllTargets(getData<CArcShellData>().radius, new CFindCreep(getPosite2()));
			float damage = getData<CArcShellData>().damage;
			// Fewer creeps in the radius means more damage to each: 1 gives 3.5x, 2 give 2.5x, 3
			// give 2.0x, 4 give 1.3x, 5 or more take the base value. With base 10 and two creeps,
			// each takes 25; with none the loop does nothing.
			if(creeps.Count == 1) {
				damage *= 3.5f;
			} else if(creeps.Count == 2) {
				damage *= 2.5f;
			} else if(creeps.Count == 3) {
				damage *= 2.0f;
			} else if(creeps.Count == 4) {
				damage *= 1.3f;
			}

			for(var it = creeps.First; it != null; it = it.Next) {
				((CCreep)it.Value).attack(damage, this);
				// The damage hit marker appears only while the damage mode is on.
				if(getLevel().getModesMgr().isDamageEnabled()) {
					var hit = new CHit(getLevel(), "damage_hit");
					hit.activate();
					hit.setTarget((CCreep)it.Value);
				}
			}

			if(!string.IsNullOrEmpty(getData<CArcShellData>().explodeName)) {
				var explode = new CExplode(getLevel(), getData<CArcShellData>().explodeName);
				explode.setPosite(getPosite());
				explode.activate();
			}

			release();
		} else {
			// In navigate mode the screen position before the move is kept, so the rotation below
			// points along this frame's on-screen travel.
			var targetScreenPos = Vector2.zero;
			if(navigate) {
				targetScreenPos = MainCamera.toScreenCoords(getGraphics(), getPosite());
			}

			// z is height: its speed loses g*dt before the move, while the x and y speeds stay
			// constant for the whole flight.
			parabolaSpeed.z -= getLevel().getGravitation() * Timer.delta;
			setPosite2(getPosite2() + new Vector2(parabolaSpeed.x, parabolaSpeed.y) * Timer.delta);
			setPositeZ(getPositeZ() + parabolaSpeed.z * Timer.delta);
			if(navigate) {
				setRotate2(Mathf.Rad2Deg * Utils.calcAngle(targetScreenPos, MainCamera.toScreenCoords(getGraphics(), getPosite())));
			}
		}
	}

	//-----------------------------------------------------saveToStream
	public override void saveToStream(BinaryWriter bin, bool editorSave) {
		base.saveToStream(bin, editorSave);
		bin.Write(leftTime);
		// Vectors are stored divided by DB.getKoef and multiplied back on load; the write order
		// must match loadFromStream field for field.
		Utils.writeVector3(bin, targetPosite / DB.getKoef());
		Utils.writeVector3(bin, parabolaSpeed / DB.getKoef());
		bin.Write(flyTime);
	}

	//-----------------------------------------------------loadFromStream
	public override void loadFromStream(BinaryReader bin, int version) {
		base.loadFromStream(bin, version);
		leftTime = bin.ReadSingle();
		targetPosite = Utils.readVector3(bin) * DB.getKoef();
		parabolaSpeed = Utils.readVector3(bin) * DB.getKoef();
		flyTime = bin.ReadSingle();
	}

	//-----------------------------------------------------onChangePosite
	protected override void onChangePosite(ref Vector3 newPosite) {
		base.onChangePosite(ref newPosite);
		if(trace != null) {
			trace.setPosite(newPosite);
		}
	}

    //-----------------------------------------------------calcParabola
    private Vector3 calcParabola(Vector3 from, Vector3 to, float time, float g) {
		// Horizontal speed is distance over time along the 2D direction; vertical speed solves
		// vz*t - g*t*t/2 = dH, giving dH/t + g*t/2. Example: dH 0, t 2, g 10 gives vz 10, peaking
		// at t 1 and back to height 0 at t 2. time must be positive, and equal from and to
		// positions give zero horizontal speed.
		float len = 0f, dH, speedXY;
		Vector3 result;

		len = ((Vector2)to - (Vector2)from).magnitude;
		dH = to.z - from.z;
		speedXY = len / time;
		result.x = ((Vector2)to - (Vector2)from).normalized.x * speedXY;
		result.y = ((Vector2)to - (Vector2)from).normalized.y * speedXY;

		result.z = dH / time + (g * time) / 2.0f;

		return result;
	}
}
