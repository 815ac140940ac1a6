using System;
using System.Collections.Generic;
using UnityEngine;

// the level's waves: wave i begins waves[i].waveTime after wave i-1 has spawned everything (wave 0: after the start);
// its subwaves run side by side, each from its own start hex: the first creep pauseTime after the wave begin, then one every creepTime
public class CWavesMgr : CObject
{
	CLevel level;
	CWaveData[] waves;
	int curWave = -1;
	float waitTime;			// till the next wave, counted once the current one has spawned everything
	float[] subTimes;		// per subwave of the current wave: till its next creep
	int[] subLefts;			// per subwave: creeps still to spawn
	LinkedList<SHex> starts = new LinkedList<SHex>();
	LinkedList<CBus> buses = new LinkedList<CBus>();
	
	public CWavesMgr( CLevel _level, CLevelData data )
	{
		level = _level;
		waves = data.waves ?? new CWaveData[0];
		if ( waves.Length > 0 )
			waitTime = waves[0].waveTime;
		foreach ( CWaveData w in waves )
			foreach ( CSubWaveData sw in w.subWaves )
				if ( !starts.Contains( sw.startHex ) )
					starts.AddLast( sw.startHex );
	}
	
	public override void release()
	{
		base.release();
		foreach ( CBus bus in buses )
			bus.release();
		buses.Clear();
	}
	
	public int getCurWave(){ return curWave; }
	public int getWavesCount(){ return waves.Length; }
	public LinkedList<SHex> getStarts(){ return starts; }
	
	public bool isEnded(){ return waves.Length == 0 || isEnded( waves.Length - 1 ); }
	
	public bool isEnded( int wave )
	{
		if ( wave != curWave || wave < 0 )
			return wave < curWave;
		foreach ( int left in subLefts )
			if ( left > 0 )
				return false;
		return true;
	}
	
	public bool isEnded( int wave, int subWave )
	{
		return wave < curWave || ( wave == curWave && subLefts[subWave] == 0 );
	}
	
	// one game step (the level calls it while playing)
	public void process()
	{
		if ( curWave >= 0 && !isEnded( curWave ) )
		{
			for ( int j = 0; j < subLefts.Length; ++j )
			{
				subTimes[j] -= Timer.delta;
				while ( subLefts[j] > 0 && subTimes[j] <= 0 )
				{
					spawn( j );
					--subLefts[j];
					subTimes[j] += waves[curWave].subWaves[j].creepTime;
				}
			}
		}
		else if ( curWave + 1 < waves.Length )
		{
			waitTime -= Timer.delta;
			if ( waitTime <= 0 )
				beginWave( curWave + 1 );
		}
		
		for ( LinkedListNode<CBus> node = buses.First; node != null; )
		{
			LinkedListNode<CBus> next = node.Next;
			node.Value.process();
			if ( node.Value.isDone() )
			{
				node.Value.release();
				buses.Remove( node );
			}
			node = next;
		}
	}
	
	public void draw()
	{
		foreach ( CBus bus in buses )
			bus.draw();
	}
	
	// skip the pause the player waits for: till the next subwave of this wave, or till the next wave (a bus still waiting shortens it)
	public void shiftTime()
	{
		float t = float.MaxValue;
		bool inWave = curWave >= 0 && !isEnded( curWave );
		if ( inWave )
		{
			for ( int j = 0; j < subLefts.Length; ++j )
				if ( subLefts[j] == waves[curWave].subWaves[j].count && subLefts[j] > 0 )
					t = Mathf.Min( t, subTimes[j] );
		}
		else if ( curWave + 1 < waves.Length )
			t = waitTime;
		foreach ( CBus bus in buses )
			t = Mathf.Min( t, bus.getShiftTime() );
		if ( t <= 0 || t == float.MaxValue )
			return;
		
		if ( inWave )
		{
			for ( int j = 0; j < subLefts.Length; ++j )
				if ( subLefts[j] == waves[curWave].subWaves[j].count )
					subTimes[j] -= t;
		}
		else
			waitTime -= t;
		foreach ( CBus bus in buses )
			bus.shift( t );
		level.getGame().getCollector().onWaveShift( t );
	}
	
	void beginWave( int i )
	{
		curWave = i;
		CSubWaveData[] subs = waves[i].subWaves;
		subTimes = new float[subs.Length];
		subLefts = new int[subs.Length];
		if ( i + 1 < waves.Length )
			waitTime = waves[i + 1].waveTime;
		level.getGame().getCollector().onWaveBegin( waves[i] );
		for ( int j = 0; j < subs.Length; ++j )
		{
			subTimes[j] = subs[j].pauseTime;
			subLefts[j] = subs[j].count;
			level.getGuiWave().onChangeSubwave( j, subs[j].startHex, subs[j].pauseTime, subs[j].creepType );
			callBus( subs[j] );
		}
	}
	
	// a bus brings the subwave to a start hex on the bottom or top row
	void callBus( CSubWaveData sw )
	{
		SHex h = sw.startHex;
		if ( sw.count <= 0 || ( h.y != 0 && h.y != level.getGrid().getCountY( h.x ) - 1 ) )
			return;
		float landing = sw.pauseTime + sw.count * sw.creepTime;
		foreach ( CBus bus in buses )
		{
			if ( bus.getTargetHex() == h && bus.isCanReinit() )
			{
				if ( bus.isWait() )
				{
					float arrival = Mathf.Min( bus.getArriveTime(), sw.pauseTime );
					bus.reinit( arrival, Mathf.Max( bus.getArriveTime() + bus.getLandingTime(), landing ) - arrival );
				}
				else
					bus.reinit( 0, Mathf.Max( bus.getLandingTime(), landing ) );
				return;
			}
		}
		CBus b = new CBus( level, h, sw.pauseTime, sw.count * sw.creepTime );
		if ( b.isDone() )
			b.release();
		else
			buses.AddLast( b );
	}
	
	void spawn( int j )
	{
		CSubWaveData sw = waves[curWave].subWaves[j];
		int number = 0;
		foreach ( IParty p in level.getPartys( E_PARTY.CREEP ) )
			if ( !( (CCreep)p ).isReleased() && ( (CCreep)p ).getWave() == curWave )
				++number;
		CCreep creep = (CCreep)Activator.CreateInstance( sw.creepType, level, sw.creepData );
		creep.setWave( curWave, j, number );
		creep.setPosite2( level.getGrid().fromHex( sw.startHex ) );
		creep.activate();
		creep.restartMove();
	}
}
