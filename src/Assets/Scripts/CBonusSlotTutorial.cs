/// <summary>
/// Text tutorial showing the "bonus_slot_tutorial" text; it sets the bonusSlot tutor flag only when
/// completed successfully.
/// </summary>
public class CBonusSlotTutorial : CTextTutorial
{
    public CBonusSlotTutorial( CLevel level, int uid )
        :base( level, uid, level.getScene().getMgr().getGame().getLoc().getText( "bonus_slot_tutorial" ), true ) {}

    public override void complete( bool success )
    {
        base.complete( success );
        if( success )
            getLevel().getGame().getTutors().bonusSlot = true;
    }
}
