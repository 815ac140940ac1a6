/*
 * Base for arrow tutorials. It holds an arrow sprite and a message without a background, both on
 * the GUI camera. The arrow loops SHOW, MOVE, HIDE and back to SHOW between two screen points
 * until something calls complete. The constructor builds both objects but positions neither;
 * positions come only from reinit, which subclasses call in their constructors. Timing uses
 * unscaled Timer.delta. isTouchSelected tests a touch point against the message's on-screen
 * rectangle.
 */
using UnityEngine;

public class CMoveArrowTutorial : CTutorial
{
    private enum E_STATE
    {
        SHOW,
        MOVE,
        HIDE
    }

    /// <summary>
    /// Speed before koef scaling. At koef 1, a 1/60 s frame moves the arrow about 3.3 units.
    /// </summary>
    private const float MOVE_SPEED_960 = 200.0f;
    /// <summary>
    /// Length of both the pause before each move and the pause at the end point.
    /// </summary>
    private const float SHOW_TIME = 1.0f;
    private const float PUSH_TIME = 0.2f;
    /// <summary>
    /// Added to the end point's y in reinit, scaled by koef.
    /// </summary>
    private const float PUSH_HEIGHT_960 = 10.0f;

    private E_STATE state;
    private Vector2 startPosite;
    private Vector2 endPosite;
    private float sumTime;

    private CSprite arrow;
    private CMessage msg;

    public CMoveArrowTutorial( CLevel level, int uid, string textRecord )
        :base( level, uid )
    {
        arrow = new CSprite( "@x/gui/tutorial.bin", "@x/gui/tutorial.png" );
        arrow.setFrame( 0 );
        arrow.setPositeZ( DB.LAYER_MESSAGES + 0.05f );
        arrow.setCamera( level.getScene().getGuiCamera() );

        msg = new CMessage( (CDarkScene)level.getScene(), level.getGame().getLoc().getText( textRecord ) );
        msg.disableBack();
        msg.setCamera( level.getScene().getGuiCamera() );
        msg.setPositeZ( DB.LAYER_MESSAGES );

        state = E_STATE.SHOW;
    }

    public void reinit( Vector2 _startPosite, Vector2 _endPosite, Vector2 msgPosite )
    {
        startPosite = _startPosite;
        endPosite = _endPosite;
        // Offsets the end point's y by 10 units at koef 1, so the arrow stops that far from the
        // given target.
        endPosite.y += PUSH_HEIGHT_960 * DB.getKoef();

        arrow.setPosite2( startPosite );
        // Subtracting the message's centre puts that centre exactly on msgPosite.
        msg.setPosite2( msgPosite - msg.getCenter2() );
    }

    public override void release()
    {
        base.release();
        arrow.release();
        msg.release();
    }

    public override void draw()
    {
        msg.draw();
        arrow.draw();
    }

    public override void process()
    {
        arrow.process( Timer.delta );
        if( state == E_STATE.SHOW )
        {
            sumTime += Timer.delta;
            if( sumTime >= SHOW_TIME )
            {
                sumTime = 0.0f;
                state = E_STATE.MOVE;
            }
        }
        else if( state == E_STATE.HIDE )
        {
            sumTime += Timer.delta;
            if( sumTime >= SHOW_TIME )
            {
                // After the pause at the end, the arrow jumps back to the start, so the movement
                // repeats until completion.
                arrow.setPosite2( startPosite );
                sumTime = 0.0f;
                state = E_STATE.SHOW;
            }
        }
        else if( state == E_STATE.MOVE )
        {
            float delta = MOVE_SPEED_960 * DB.getKoef() * Timer.delta;
            // Snaps onto the end point when within one step, so the arrow never passes it.
            if( ( arrow.getPosite2() - endPosite ).magnitude <= delta )
            {
                arrow.setPosite2( endPosite );
                sumTime = 0.0f;
                state = E_STATE.HIDE;
            }
            else
                arrow.setPosite2( arrow.getPosite2() + ( endPosite - arrow.getPosite2() ).normalized * delta );
        }
    }

    public bool isTouchSelected( Vector2 touchPosite )
    {
        // The message position is converted to screen coordinates. The rectangle is built from its
        // min corner and size, and the test widens it by the platform's finger size.
        Vector2 pos = Utils.toScreenCoords( msg.getCamera(), msg.getGraphics(), msg.getPosite() );
        CRect rect = new CRect( msg.getMinX() + pos.x, msg.getMinY() + pos.y, msg.getSizeX(), msg.getSizeY() );
        return rect.isCrossed( touchPosite, Platform.getFingerSize() );
    }

    public override void complete( bool success )
    {
        // The guard prevents a second release when the tutorial is already released.
        base.complete( success );
        if( !isReleased() )
            release();
    }
}
