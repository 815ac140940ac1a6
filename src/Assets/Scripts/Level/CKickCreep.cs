/// <summary>
/// Runs a creep whose isKick is true unless it is a boss.
/// </summary>
public class CKickCreep : CCreep {
	 public CKickCreep(CLevel _level, string dataName)
	    : base(_level, dataName) {
	}

	public override bool isKick() {
		return !base.isBoss();
	}
}
