/*
 * Tower that throws shells at creeps on a reload cycle. While not blocked, each tick advances
 * reloadTime by delta times the acceleration aura. When a reload completes, the tower keeps or
 * finds a target, turns and restarts the attack animation, and schedules the shot for the
 * animation's attack frame. makeAtack spawns a shell of the data's shell type, aimed at the target
 * or the last known target position. POST_ATACK then waits for the animation to finish before
 * makeStay returns the tower to idle. The target is saved as an id, which postLoad resolves back
 * into a creep.
 */
using System;
using System.IO;
using UnityEngine;

public class CSimpleTower : CStayTower
{            
    private enum E_STATE
    {
        NONE,
        ATACK,
        POST_ATACK
    }

    protected int attackAnimIndex;
    private float reloadTime;
    private CCreep target;
    private E_STATE state;
    private float atackLeftTime;
    private float atackAnimSpeed;
    private float realRadius;
    private float reloadMaxTime;
    private int targetId;
    private Vector2 targetPosite;

    public CSimpleTower( CLevel _level, string dataName )
        :base( _level, dataName )
    {
        reloadMaxTime = ( DB.getData<CShellData>( getData<CSimpleTowerData>().shellData ) ).reloadTime;
        // Starts partway into the reload. For example, a 2 s reload starts between 1.5 and 2 s, so
        // the first shot comes within 0.5 s.
        reloadTime = Rand.getFloat( Mathf.Max( reloadMaxTime - 0.5f, 0.0f ), reloadMaxTime );
        // Range in world units: hex length times the data radius. makeAtack uses it to decide
        // whether the kept target is still reachable.
        realRadius = getGrid().getHexLength() * getData<CSimpleTowerData>().radius;
        state = E_STATE.NONE;
        attackAnimIndex = addAnimFB( getData<CSimpleTowerData>().atackAnimFront, getData<CSimpleTowerData>().atackAnimBack );
        // Sets atackAnimSpeed for a neutral aura of 1 before any capitan changes it.
        onChangeAccelAura( 1.0f );
    }

    public override void process()
    {
        base.process();
        if( !isBlocked() )
        {
            // The aura factor speeds up reloading directly.
            reloadTime += Timer.delta * getAccelAura();
            if( reloadTime >= reloadMaxTime )
            {
                // The modulo keeps the overshoot. For example, a maximum of 1.0 with reloadTime
                // 1.25 leaves 0.25, so the next reload is not lengthened.
                reloadTime %= reloadMaxTime;
                if( reloadTime < 0.0f ) 
                    reloadTime += reloadMaxTime;

                // A living, unreleased target is kept without a range check here. Range is checked
                // when the shell is actually made.
                if( target == null || target.isReleased() || target.isDied() )
                    target = (CCreep)getGrid().findTarget( getRadius(), getData<CSimpleTowerData>().minRadius, getFinder() );

                if( target != null )
                {
                    targetPosite = target.getPosite();
                    rotateAnim( attackAnimIndex, Utils.calcAngleDeg( getPosite2(), target.getPosite2() ) );
                    setAnimFrame( 0 );
                    setAnimSpeed( atackAnimSpeed );
                    playAnim( false );
                    // Time until the shot, in seconds. For example, atackFrame 0.5 with an
                    // animation time of 0.6 s at speed 1.5 gives 0.2 s.
                    atackLeftTime = getData<CSimpleTowerData>().atackFrame * getAnimTime( getCurAnim() ) / atackAnimSpeed;
                    // If the previous cycle's shot has not fired yet when the next reload ends, it
                    // fires now so that it is not skipped.
                    if( state == E_STATE.ATACK )
                        makeAtack();

                    state = E_STATE.ATACK;
                }
                else
                    reloadTime = Mathf.Max( reloadMaxTime - 0.5f, 0.0f );
            }
            else if( state == E_STATE.ATACK )
            {
                // Counted in unscaled time, because the aura is already included in atackAnimSpeed
                // and so in atackLeftTime.
                atackLeftTime -= Timer.delta;
                if( atackLeftTime <= 0.0f )
                    makeAtack();
            }
            else if( state == E_STATE.POST_ATACK )
            {
                // The tower goes back to idle only once the attack animation has stopped playing.
                if( !isAnimPlaying() )
                {
                    makeStay();
                    state = E_STATE.NONE;
                }
            }
        }
    }

    public override void saveToStream( BinaryWriter bin, bool editorSave )
    {
        base.saveToStream( bin, editorSave );
        // Fields are written in the exact order loadFromStream reads them back.
        saveAnimate( bin, editorSave );

        bin.Write( reloadTime );
        // Editor saves, and missing or released targets, write -1, which postLoad treats as no
        // target.
        if( target != null && !target.isReleased() && !editorSave )
            bin.Write( target.getId() );
        else
            bin.Write( -1 );
        bin.Write( (int)state );
        bin.Write( atackLeftTime );
        // Stored in koef-free units and multiplied by the current koef on load.
        Utils.writeVector3( bin, targetPosite / DB.getKoef() );
    }

    public override void loadFromStream( BinaryReader bin, int version )
    {
        base.loadFromStream( bin, version );
        loadAnimate( bin, version );

        reloadTime = bin.ReadSingle();
        // Only the id is read here. The creep object is looked up later in postLoad.
        targetId = bin.ReadInt32();
        state = (E_STATE)bin.ReadInt32();
        atackLeftTime = bin.ReadSingle();
        targetPosite = Utils.readVector3( bin ) * DB.getKoef();
    }

    public override void postLoad()
    {
        base.postLoad();
        if( targetId >= 0 )
        {
            // A saved id whose creep cannot be found is reported through error.
            target = (CCreep)getLevel().findParty( E_PARTY.CREEP, targetId );
            if( target == null )
                error( "target not found" );
        }
    }

    protected virtual CGridFinder getFinder()
    {
        return new CFindCreep( getPosite2() );
    }

    protected override void onChangeAccelAura( float newAccelAura )
    {
        // Fits one full front attack animation into one reload, scaled by the aura. For example, a
        // 1.2 s animation, a 0.8 s reload and aura 1 give 1.5. The speed is clamped to at least 1.
        atackAnimSpeed = newAccelAura * getAnimSumTime( getData<CSimpleTowerData>().atackAnimFront ) / ( (CShellData)DB.getData( getData<CSimpleTowerData>().shellData ) ).reloadTime;
        if( atackAnimSpeed <= 1.0f )
            atackAnimSpeed = 1.0f;
    }

    protected override void onDisable()
    {
        base.onDisable();
        // After disabling, the tower needs a full reload before it fires again.
        reloadTime = 0.0f;
    }

    protected virtual int getMakeFrame()
    {
        // Angles in [90, 270) use the front launch frame; all other angles use the back one.
        if( getAnimAngle() >= 90.0f && getAnimAngle() < 270.0f )
            return getData<CSimpleTowerData>().positeFrameFront;
        else
            return getData<CSimpleTowerData>().positeFrameBack;
    }

    private void makeAtack()
    {
        state = E_STATE.POST_ATACK;
        Fwk.getSndMgr().playSound( DB.THROW_SND );

        // The shell is created by reflection with (level, shellData), so the data's shell type
        // needs a constructor taking those arguments.
        CShell shell = (CShell)Activator.CreateInstance( getData<CSimpleTowerData>().shellType, getLevel(), getData<CSimpleTowerData>().shellData );
        int frame = getMakeFrame();

        // Bowling shells start on the ground plane below the frame's minimum Y, projected through
        // the plain graphics. Other shells put the frame's Y offset on the z axis.
        if( shell.GetType() == typeof(CBowlingShell) )
        {
            float ypos = getLevel().getPlainGraphics().preparePosite( new Vector3( 0.0f, getFrameMinY( frame ) - shell.getSizeY(), 0.0f ) ).y;
            shell.setPosite( getPosite() + new Vector3( getFrameMinX( frame ), ypos, 0.0f ) );
        }
        else
            shell.setPosite( getPosite() + new Vector3( getFrameMinX( frame ), 0.0f, getFrameMinY( frame ) ) );

        if( target != null )
        {
            // The tower retargets when the creep is dead, released or beyond realRadius. If no
            // creep is found, the shell flies to the last stored position.
            if( target.isReleased() || target.isDied() || ( target.getPosite2() - getPosite2() ).magnitude > realRadius )
            {
                target = (CCreep)getGrid().findTarget( getRadius(), getData<CSimpleTowerData>().minRadius, getFinder() );
                if( target == null )
                    shell.setTarget( targetPosite );
                else
                    shell.setTarget( target );
            }
            else
                shell.setTarget( target );

            // Keeps targetPosite current, so the turn below and later fallback shots aim at the
            // latest position.
            if( target != null )
                targetPosite = target.getPosite2();
        }
        else
            shell.setTarget( targetPosite );

        shell.setTower( this );
        shell.activate();
        // Restarting the animation after turning it to face the target would reset its frame, so
        // the current frame is saved and restored to keep the attack animation continuous.
        int curFrame = getCurAnimFrame();
        rotateAnim( attackAnimIndex, Utils.calcAngleDeg( getPosite2(), targetPosite ) );
        setAnimSpeed( atackAnimSpeed );
        playAnim( false );
        setAnimFrame( curFrame );
    }
}
