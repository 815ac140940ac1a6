/// <summary>
/// Text tutorial showing the localised "bonus4_tutorial" text; it sets the bonus4 tutor flag only
/// on successful completion.
/// </summary>
public class CBonus4Tutorial : CTextTutorial
{
    public CBonus4Tutorial( CLevel level, int uid )
        :base( level, uid, level.getScene().getMgr().getGame().getLoc().getText( "bonus4_tutorial" ), true ) {}

    public override void complete( bool success )
    {
        base.complete( success );
        if( success )
            getLevel().getGame().getTutors().bonus4 = true;
    }
}
