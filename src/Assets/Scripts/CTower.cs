/*
 * Base for placed towers. Activation adds the tower's weight over its radius to the level graph;
 * release removes it, but only for an activated tower, and a hex change moves it. Activation and
 * hex changes also ask every capitan tower on the level to refresh its aura. Aura factors are kept
 * per capitan, and the largest, never below 1, becomes accelAura, which subclasses receive through
 * onChangeAccelAura. The class also covers upgrading, selling, the gold value carried into
 * upgrades, and the victim flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CTower : CGraphGridParty
{
    private bool victimed;
    /// <summary>
    /// The tower's value, starting at the data gold. An upgrade adds it to the new tower's gold. It
    /// is saved from format version 16 on.
    /// </summary>
    private int gold;
    private float accelAura;
    /// <summary>
    /// One factor per capitan tower, so each capitan can add or remove its own contribution.
    /// </summary>
    private Dictionary<CCapitanTower, float> accelAuras;


    public CTower( CLevel _level, string dataName )
        :base( _level, dataName )
    {
        setGraphics( _level.getFrontGraphics() );        
        gold = getData<CTowerData>().gold;
        accelAura = 1.0f;
        accelAuras = new Dictionary<CCapitanTower, float>();
        // Only a non-white data colour is applied as a tint.
        if( getData<CTowerData>().color != Color.white )
            setColor( getData<CTowerData>().color );
    }

    public override void activate()
    {
        base.activate();
        // Both weights are scaled by getWeightKoef, so subclasses can change how strongly the
        // tower affects the graph.
        getGraph().addWeight( getHex(), getRadius(), getWeightKoef() * DB.TOWER_WEIGHT, getWeightKoef() * DB.TOWER_BORDER_WEIGHT );
    
        callCapitans();
    }

    public override void release()
    {
        // The guard makes a second release a no-op, so the weight is never subtracted twice.
        if( !isReleased() )
        {
            base.release();
            // Weight is only removed if activate added it.
            if( isActivated() )
                getGraph().addWeight( getHex(), getRadius(), -getWeightKoef() * DB.TOWER_WEIGHT, -getWeightKoef() * DB.TOWER_BORDER_WEIGHT );
        }
    }

    public virtual float getWeightKoef()
    {
        return 1.0f;
    }

    public int getMainFrame()
    {
        return getData<CTowerData>().mainFrame;
    }

    public bool isUpgradable()
    {
        // A null or empty upgradeData means no upgrade is possible.
        return getData<CTowerData>().upgradeData != null && getData<CTowerData>().upgradeData != string.Empty;
    }

    public CTower upgrade()
    {
        if( isUpgradable() )
        {
            // The collector is notified before the old tower is released.
            getLevel().getGame().getCollector().onTowerUpgrade( this );
            release();
            // The old tower is released first, removing its graph weight; then the new one is
            // activated in the same spot with the same id. Its gold is its data gold plus the old
            // gold: for example, 80 plus 50 gives 130.
            CTower res = (CTower)Activator.CreateInstance( getData<CTowerData>().upgradeType, getLevel(), getData<CTowerData>().upgradeData );
            res.setPosite( getPosite() );
            res.activate();
            res.setId( getId() );
            res.gold += getGold();
            return res;
        }
        else
            error( "not upgradable" );
            
        return null;
    }

    public override E_PARTY getType()
    {
        return E_PARTY.TOWER;
    }

    public override bool isBuildBlock()
    {
        return true;
    }

    public int getGold()
    {
        return gold;
    }

    public int getUpgradeGold()
    {
        if( isUpgradable() )
            return DB.getData<CTowerData>( getData<CTowerData>().upgradeData ).gold;
        else
            return 0;
    }

    public float getRadius()
    {
        return getData<CTowerData>().radius;
    }

    public bool isVictim()
    {
        return victimed;
    }

    public void markAsVictim()
    {
        victimed = true;
    }

    public void unmarkVictim()
    {
        victimed = false;
    }

    public void sell()
    {
        getLevel().getGame().getCollector().onTowerSell( this );

        CGoldEffect effect = new CGoldEffect( getLevel(), string.Empty );
        effect.setTarget( this );
        effect.activate();
        release();
        // Called after release has removed the tower's weight from the graph.
        getLevel().restartMoves();
    }

    public void addAccelAura( float koef, CCapitanTower capitan )
    {
        accelAura = -1.0f;
        // Using the indexer means that re-adding the same capitan replaces its factor instead of
        // adding a duplicate.
        accelAuras[capitan] = koef;
        updateAccelAura();
    }

    public void removeAccelAura( CCapitanTower capitan )
    {
        accelAura = -1.0f;
        // Removing a capitan that was never added leaves the dictionary unchanged.
        accelAuras.Remove( capitan );
        updateAccelAura();
    }

    /// <summary>
    /// No-op in the base, which pairs with isBlocked always returning false here.
    /// </summary>
    public virtual void block( float blockTime )
    {}

    public virtual bool isBlocked()
    {
        return false;
    }

    public override void saveToStream( BinaryWriter bin, bool editorSave )
    {
        base.saveToStream( bin, editorSave );
        bin.Write( gold );
    }

    public override void loadFromStream( BinaryReader bin, int version )
    {
        base.loadFromStream( bin, version );
        // Older saves keep the data gold set in the constructor.
        if( version >= 16 )
            gold = bin.ReadInt32();
    }

    protected override void onChangeHex( ref SHex newHex )
    {
        if( isActivated() )
        {
            // The weight moves from the old hex to the new one before the base class switches
            // hexes.
            getGraph().addWeight( getHex(), getRadius(), -getWeightKoef() * DB.TOWER_WEIGHT, -getWeightKoef() * DB.TOWER_BORDER_WEIGHT );
            getGraph().addWeight( newHex, getRadius(), getWeightKoef() * DB.TOWER_WEIGHT, getWeightKoef() * DB.TOWER_BORDER_WEIGHT );
        }
        base.onChangeHex( ref newHex );
        if( isActivated() )
            callCapitans();
    }

    protected float getAccelAura()
    {
        return accelAura;
    }

    protected virtual void onChangeAccelAura( float newAccelAura )
    {}

    private void updateAccelAura()
    {
        accelAura = 1.0f;
        // Takes the maximum factor, but never less than 1. For example, {0.8, 1.5} gives 1.5, and
        // an empty set gives 1.
        foreach( float koef in accelAuras.Values )
            if( accelAura < koef )
                accelAura = koef;

        onChangeAccelAura( accelAura );
    }

    private void callCapitans()
    {
        // Capitan towers do not trigger this themselves. For any other tower, each party whose
        // exact type is CCapitanTower gets updateAura, so subclasses of it are not matched.
        if( GetType() != typeof( CCapitanTower ) )
        {
            var node = getLevel().getPartys( E_PARTY.TOWER ).First;
            while( node != null )
            {
                if( node.Value.GetType() == typeof( CCapitanTower ) )
                    ( (CCapitanTower)node.Value ).updateAura();

                node = node.Next;
            }
        }
    }
}
