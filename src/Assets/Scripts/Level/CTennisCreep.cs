/// <summary>
/// Runs a kick creep whose isReshell is always true.
/// </summary>
public class CTennisCreep : CKickCreep {
	 public CTennisCreep(CLevel _level, string dataName)
	    : base(_level, dataName) {
	}

	public override bool isReshell() {
		return true;
	}
}
