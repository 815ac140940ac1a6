/*
 * Shows the "fire_tutorial" message with an arrow looping from the radius bonus button to hex
 * (7,0). It completes successfully on the first frame a touch is down and then sets the fire tutor
 * flag.
 */
using UnityEngine;

public class CFireTutorial : CMoveArrowTutorial
{
    public CFireTutorial( CLevel level, int uid )
        :base( level, uid, "fire_tutorial" )
    {
        ITapButton button = level.getGui().getBonuses().findButton( typeof( CRadiusBonus ) );
        reinit( button.getPosite2() + new Vector2( button.getCenterX(), button.getCenterY() ),
                MainCamera.toScreenCoords( level.getPlainGraphics(), level.getGrid().fromHex( 7, 0 ) ),
                new Vector2( Render.getHalfWidth(), Render.getHalfHeight() ) );
    }

    public override void process()
    {
        base.process();
        // Checked after base.process, so the arrow still advances in the frame the touch ends the
        // tutorial, before complete releases it.
        if( Fwk.getTouch().isDown() )
            complete( true );
    }

    public override void complete( bool success )
    {
        base.complete( success );
        if( success )
            getLevel().getGame().getTutors().fire = true;
    }
}
