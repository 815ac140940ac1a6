/*
 * Lets code find a Type from its name string, for example a name stored in data. The static
 * constructor fills a dictionary once from a fixed list of party, shell and effect types, keyed by
 * Type.ToString(), which returns the full type name. For types declared outside any namespace, as
 * the ones shown here are, that key is the plain class name. getType returns the matching Type, or
 * reports an error and returns null.
 */
using System;
using System.Collections.Generic;

public static class TypesTable
{
    static Dictionary<string, Type> types;

    static TypesTable()
    {
        LinkedList<Type> typesSrc = new LinkedList<Type>();
        // Some types appear more than once. A later entry writes the same key with the same type,
        // so the result does not change.
        typesSrc.AddLast( typeof( CCreep ) );
        typesSrc.AddLast( typeof( CCup ) );
        typesSrc.AddLast( typeof( CDecor ) );
        typesSrc.AddLast( typeof( CGround ) );
        typesSrc.AddLast( typeof( CQueueActiveTower ) );
        typesSrc.AddLast( typeof( CQueuePassiveTower ) );
        typesSrc.AddLast( typeof( CQueueShell ) );
        typesSrc.AddLast( typeof( CSimpleTower ) );
        typesSrc.AddLast( typeof( CSnag ) );
        typesSrc.AddLast( typeof( CGoldEffect ) );
        typesSrc.AddLast( typeof( CArcShell ) );
        typesSrc.AddLast( typeof( CBowlingShell ) );
        typesSrc.AddLast( typeof( CSniperTower ) );
        typesSrc.AddLast( typeof( CCapitanTower ) );
        typesSrc.AddLast( typeof( CKickCreep ) );
        typesSrc.AddLast( typeof( CKickTower ) );
        typesSrc.AddLast( typeof( CLineShell ) );
        typesSrc.AddLast( typeof( CMound ) );
        typesSrc.AddLast( typeof( CQueueActiveTower ) );
        typesSrc.AddLast( typeof( CQueuePassiveTower ) );
        typesSrc.AddLast( typeof( CQueueShell ) );
        typesSrc.AddLast( typeof( CQueueTower ) );
        typesSrc.AddLast( typeof( CShell ) );
        typesSrc.AddLast( typeof( CSimpleTower ) );
        typesSrc.AddLast( typeof( CSnag ) );
        typesSrc.AddLast( typeof( CTower ) );
        typesSrc.AddLast( typeof( CViewer ) );
        typesSrc.AddLast( typeof( CDirectAccelCreep ) );
        typesSrc.AddLast( typeof( CStayTower ) );
        typesSrc.AddLast( typeof( CTennisCreep ) );
        typesSrc.AddLast( typeof( CJumpCreep ) );
        typesSrc.AddLast( typeof( CHealthAccelCreep ) );
        typesSrc.AddLast( typeof( CChessCreep ) );
        typesSrc.AddLast( typeof( CBlockCreep ) );
        typesSrc.AddLast( typeof( CAuditory ) );
        typesSrc.AddLast( typeof( CSimpleExTower ) );
        typesSrc.AddLast( typeof( CExplode ) );
        typesSrc.AddLast( typeof( CBodyCreep ) );
        typesSrc.AddLast( typeof( CCheerTower ) );
        typesSrc.AddLast( typeof( CPedestal ) );

        types = new Dictionary<string, Type>();
        foreach( Type type in typesSrc )
            types[type.ToString()] = type;
    }

    public static Type getType( string typeName )
    {
        // An unknown name is reported through Fwk.error and the caller receives null.
        if( types.ContainsKey( typeName ) )
            return types[typeName];
        else
        {
            Fwk.error( "TypesTable '" + typeName + "' not found" );
            return null;
        }
    }
}
