/*
 * Demonstrates the freeze bonus. An arrow sprite on the GUI camera starts at the screen centre,
 * pauses, travels to the freeze bonus button, triggers a freeze bonus, pauses again and completes.
 * The constructor adds the freeze bonus's specs to the level, and the MOVE step subtracts them
 * after the bonus fires. All timing uses level-scaled delta, and complete releases the sprite only
 * on its first call.
 */
using UnityEngine;

public class CAutoFreezeTutorial : CTutorial
{
    private enum E_STATE
    {
        SHOW,
        MOVE,
        HIDE,
        END
    }

    public const int LEVEL = 5;
    /// <summary>
    /// Arrow speed before koef scaling. At koef 1 and scale 1, a 1/60 s frame moves the arrow about
    /// 13.3 units.
    /// </summary>
    private const float MOVE_SPEED_960 = 800.0f;
    /// <summary>
    /// Pause length used both before the arrow moves and after the bonus fires.
    /// </summary>
    private const float SHOW_TIME = 0.5f;    

    private E_STATE state;
    private Vector2 endPosite;
    private Vector2 startPosite;
    private float sumTime;
    private int specs;

    private CSprite arrow;
    private CMessage msg;

    public CAutoFreezeTutorial( CLevel level, int uid )
        :base( level, uid )
    {
        arrow = new CSprite( "@x/gui/tutorial.bin", "@x/gui/tutorial.png" );
        arrow.setFrame( 0 );
        arrow.setPositeZ( DB.LAYER_MESSAGES + 0.05f );
        arrow.setCamera( level.getScene().getGuiCamera() );

        state = E_STATE.SHOW;
        ITapButton button = level.getGui().getBonuses().findButton( typeof( CFreezeBonus ) );

        // The path here runs the other way from the fire demo: from the screen centre to the
        // button.
        startPosite = new Vector2( Render.getHalfWidth(), Render.getHalfHeight() );
        endPosite = button.getPosite2() + new Vector2( button.getCenterX(), button.getCenterY() );
        arrow.setPosite2( startPosite );

        specs = ( (CBonusData)DB.getData( "freeze_bonus" ) ).specs;
        level.changeSpecs( specs );
        // The autoFire tutor flag is set here as well, at construction time.
        getLevel().getGame().getTutors().autoFire = true;
    }

    public override void release()
    {
        base.release();
        arrow.release();
    }

    public override void draw()
    {
        arrow.draw();
    }

    public override void process()
    {
        arrow.process( Timer.delta );
        if( state == E_STATE.SHOW )
        {
            sumTime += Timer.delta * getLevel().getScale();
            if( sumTime >= SHOW_TIME )
            {
                // The reset lets the HIDE pause count its own full SHOW_TIME.
                sumTime = 0.0f;
                state = E_STATE.MOVE;
            }
        }
        else if( state == E_STATE.MOVE )
        {
            float delta = MOVE_SPEED_960 * DB.getKoef() * Timer.delta * getLevel().getScale();
            // Snapping when the remaining distance is at most one step keeps the arrow from
            // passing the button.
            if( ( arrow.getPosite2() - endPosite ).magnitude <= delta )
            {
                arrow.setPosite2( endPosite );
                CFreezeBonus effect = new CFreezeBonus( getLevel(), "freeze_bonus" );
                // The freeze bonus gets no position and is activated straight away, unlike the
                // radius bonus, which is placed first.
                effect.activate( null );
                effect.release();
                // Removes exactly the specs added in the constructor.
                getLevel().changeSpecs( -specs );
                state = E_STATE.HIDE;
            }
            else
                arrow.setPosite2( arrow.getPosite2() + ( endPosite - arrow.getPosite2() ).normalized * delta );
        }
        else if( state == E_STATE.HIDE )
        {
            sumTime += Timer.delta * getLevel().getScale();
            if( sumTime >= SHOW_TIME )
            {
                state = E_STATE.END;
                complete( true );
            }
        }
    }

    public override void complete( bool success )
    {
        // Releases only if nothing has released the tutorial yet.
        base.complete( success );
        if( !isReleased() )
            release();
    }
}
