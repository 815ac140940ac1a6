/*
 * Points an arrow from the first tower button to hex (7,0), with the "build_tutorial" message
 * centred on screen. Everything stays hidden for up to six seconds, or until the first touch. When
 * the delay ends, the collector is told once that the tutorial really started, and the base arrow
 * loop then takes over. Success sets the build tutor flag.
 */
using UnityEngine;

public class CBuildTutorial : CMoveArrowTutorial
{
    private const float WAIT_TIME = 6.0f;
    private float waitTime;

    public CBuildTutorial( CLevel level, int uid )
        :base( level, uid, "build_tutorial" )
    {
        ITapButton button = level.getGui().getTowers().getFirstButton();
        // The target is hex (7,0) converted through the plain graphics into screen coordinates.
        reinit( button.getPosite2() + new Vector2( button.getCenterX(), button.getCenterY() ),
                MainCamera.toScreenCoords( level.getPlainGraphics(), level.getGrid().fromHex( 7, 0 ) ),
                new Vector2( Render.getHalfWidth(), Render.getHalfHeight() ) );
        waitTime = WAIT_TIME;
    }

    public override void process()
    {
        if( waitTime <= 0.0f )
            base.process();
        else
        {
            // A touch skips the rest of the delay. Otherwise it counts down in unscaled time.
            if( Fwk.getTouch().isDown() )
                waitTime = 0.0f;
            else
                waitTime -= Timer.delta;

            // Runs in the frame the delay ends. After that the first branch always runs, so this
            // report happens only once.
            if( waitTime <= 0.0f )
                getLevel().getGame().getCollector().onTutorialRealStart( this );
        }
    }

    public override void draw()
    {
        if( waitTime <= 0.0f )
            base.draw();
    }

    public override void complete( bool success )
    {
        base.complete( success );
        if( success )
            getLevel().getGame().getTutors().build = true;
    }
}
