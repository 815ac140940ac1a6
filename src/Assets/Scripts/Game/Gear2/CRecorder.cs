/*
 * Appends the player's moves to a text file while a level runs. onLevelBegin and onLevelEnd keep
 * the current level for the wave, speed and pause events. Tower events take the level from the
 * tower itself. A line is written only when a level is known, and an append that fails is reported
 * through Fwk.error without stopping the game. Every other collector event is received and
 * ignored.
 */
using System.IO;
using UnityEngine;

namespace Assets.Scripts.Game.Gear2
{
	// debug: logs the player's moves to log.txt in the working directory, where CMrBot reads it, as "level; second; action; argument[; argument]" (CMrBot.readLog replays them)
	public class CRecorder : ILevelCollector
	{
		/// <summary>
		/// Set by onLevelBegin and cleared by onLevelEnd, so wave, scale and pause events outside a
		/// level write nothing.
		/// </summary>
		CLevel level;
		
		/// <summary>
		/// A null level writes nothing; any exception from the append is caught and reported
		/// instead of passing up into the game loop.
		/// </summary>
		void write( CLevel l, string line )
		{
			if ( l == null )
				return;
			try
			{
				File.AppendAllText( "log.txt", l.getName() + "; " + line + "\n" );
			}
			catch
			{
				Fwk.error( "CRecorder: can't write log.txt" );
			}
		}
		
		/// <summary>
		/// The level time is cut to whole seconds: getTime 12.8 writes "12".
		/// </summary>
		void write( CLevel l, string action, string arg ){ if ( l != null ) write( l, (int)l.getTime() + "; " + action + "; " + arg ); }
		
		/// <summary>
		/// The two hex coordinates are joined by a comma, which keeps them apart from the "; "
		/// field separator.
		/// </summary>
		string hex( CTower tower ){ return tower.getHex().x + "," + tower.getHex().y; }
		
		public void onLevelBegin( CLevel _level ){ level = _level; }
		public void onLevelEnd(){ level = null; }
		public void onTowerBuy( CTower tower ){ write( tower.getLevel(), "build", tower.getDataName() + "; " + hex( tower ) ); }
		public void onTowerUpgrade( CTower tower ){ write( tower.getLevel(), "upgrade", hex( tower ) ); }
		public void onTowerSell( CTower tower ){ write( tower.getLevel(), "sell", hex( tower ) ); }
		public void onWaveShift( float timeLeft ){ write( level, "beginwave", ( (int)timeLeft ).ToString() ); }
		public void onLevelScale( int scale ){ write( level, "timescale", scale + "x" ); }
		/// <summary>
		/// Goes through the two-argument write, so the line carries no time field, only the level
		/// name and "pauseoff".
		/// </summary>
		public void onLevelPauseOff(){ write( level, "pauseoff" ); }
		
		/// <summary>
		/// The events from here on are not recorded.
		/// </summary>
		public void onCreepKill( CCreep creep, CShell shell ){}
		public void onCreepWin( CCreep creep ){}
		public void onFirstCreepRestart( CCreep creep ){}
		public void onFirstCreepAttack( CCreep creep ){}
		public void onLevelRefresh(){}
		public void onLevelWaitWin(){}
		public void onLevelWin(){}
		public void onLevelWaitLose(){}
		public void onLevelLose(){}
		public void onLevelPauseOn(){}
		public void onLevelPausePanelOn(){}
		public void onLevelPausePanelOff(){}
		public void onWaveBegin( CWaveData wave ){}
		public void onLifeLose(){}
		public void onLifeLoseAll(){}
		public void onBonusUse( CBonus bonus ){}
		public void onTutorialStart( CTutorial tutorial ){}
		public void onTutorialRealStart( CTutorial tutorial ){}
		public void onTutorialComplete( CTutorial tutorial, bool complete ){}
	}
}
