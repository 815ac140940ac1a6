/// <summary>
/// Panel-form text tutorial for tower_slot_tutorial; success marks towerSlot as learned.
/// </summary>
public class CTowerSlotTutorial : CTextTutorial {
	public CTowerSlotTutorial(CLevel level, int uid) : base(level, uid, level.getScene().getMgr().getGame().getLoc().getText("tower_slot_tutorial"), true) {}

	public override void complete(bool success) {
		base.complete(success);
		if(success)
			getLevel().getGame().getTutors().towerSlot = true;
	}
}
