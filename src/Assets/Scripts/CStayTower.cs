/*
 * Idle animation for towers: a looping stay animation started at a random frame. An optional rare
 * one-shot animation plays after a random wait between the data's minimum and maximum times. When
 * it ends, the loop resumes at a random frame with a fresh wait. Subclasses call makeStay to
 * return to idle after other animations, and disabling also returns the tower to idle. Nothing
 * here runs while the tower is blocked.
 */
using UnityEngine;

public class CStayTower : CBlockTower
{
    private float stayTimeLeft;
    private int stayAnimIndex;
    private int stayRandAnimIndex;

    public CStayTower( CLevel _level, string dataName )
        :base( _level, dataName )
    {
        // set stay animation
        if( getData<CStayTowerData>().stayRandAnim >= 0 )
        {
            // The wait is only drawn when a rare animation is configured, meaning its index is 0
            // or above.
            stayTimeLeft = Rand.getFloat( getData<CStayTowerData>().minStayRandTime, getData<CStayTowerData>().maxStayRandTime );
            stayRandAnimIndex = addAnimOne( getData<CStayTowerData>().stayRandAnim );
        }
        else
            stayRandAnimIndex = -1;
        
        stayAnimIndex = addAnimOne( getData<CStayTowerData>().stayAnim );
        // The tower faces 180 degrees until something turns it.
        rotateAnim( stayAnimIndex, 180.0f );
        // A random start frame means towers placed together show different frames.
        setAnimFrame( Rand.getUInt( getCurAnimFramesCount() ) );
        playAnim( true ); 
    }

    public override void process()
    {
        base.process();
        if( !isBlocked() )
        {
            // The wait counts down only while the stay loop is the current animation, so time
            // spent in an attack does not use it up.
            if( stayTimeLeft > 0.0f && getCurAnim() == getData<CStayTowerData>().stayAnim )
            {
                stayTimeLeft -= Timer.delta;
                if( stayTimeLeft <= 0.0f )
                {
                    setAnimSpeed( 1.0f );
                    rotateAnim( stayRandAnimIndex );
                    playAnim( false );
                }
            }

            if( isAnimEnded() && getCurAnim() == getData<CStayTowerData>().stayRandAnim )
            {
                // The end of a rare living animation, starting a normal animation.
                setAnimSpeed( 1.0f );
                // A new random wait starts the cycle again.
                stayTimeLeft = Rand.getFloat( getData<CStayTowerData>().minStayRandTime, getData<CStayTowerData>().maxStayRandTime );
                rotateAnim( stayAnimIndex );
                setAnimFrame( Rand.getUInt( getCurAnimFramesCount() ) );
                playAnim( true );
            }
        }
    }

    protected void makeStay()
    {
        setAnimSpeed( 1.0f );
        if( getData<CStayTowerData>().stayRandAnim >= 0 )
        {
            // If the wait has already run out, for example when an attack interrupted the rare
            // animation, the rare animation plays right away with a new wait. Otherwise the loop
            // resumes.
            if( stayTimeLeft <= 0.0f )
            {
                stayTimeLeft = Rand.getFloat( getData<CStayTowerData>().minStayRandTime, getData<CStayTowerData>().maxStayRandTime );
                rotateAnim( stayRandAnimIndex );
                playAnim( false );
            }
            else
            {
                rotateAnim( stayAnimIndex );
                setAnimFrame( Rand.getUInt( getCurAnimFramesCount() ) );
                playAnim( true );
            }
        }
        else
        {
            rotateAnim( stayAnimIndex );
            setAnimFrame( Rand.getUInt( getCurAnimFramesCount() ) );
            playAnim( true );
        }
    }

    protected override void onDisable()
    {
        base.onDisable();
        // Runs after the base handler, so a disabled tower always falls back to its idle
        // animation.
        makeStay();
    }
}
