/*
 * Runs one level of the game: its hex grid and path graph, the parties in lists by E_PARTY, gold,
 * lifes, waves, tutorials and the outcome. A level is either built empty or read from a binary
 * stream (version, grid size, delta, symmetry flag, then one record per party), and saveToStream
 * writes the same layout back. setData attaches the level data, which sets up the waves manager,
 * gold and lifes and, the first time, registers the level with the game's collector. Each frame
 * process runs the intro, 1 to 4 game steps of waves, modes and parties, and the outcome check,
 * then purge. Parties and tutorials are only flagged as released while the lists are walked, and
 * purge unlinks them at the end of the frame. The state goes NO_DATA, INTRO, PLAYING, then
 * WAIT_WIN or WAIT_LOSE for WAIT_TIME seconds, then WON or LOST.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// the level: the field and its partys, gold, lifes, waves, gui, tutorials, speed, pause and the outcome
public class CLevel : CObject, IActionsReceiver
{
	/// <summary>
	/// NO_DATA lasts until setData gets data; INTRO lasts while the intro girl is shown; WON and
	/// LOST are final.
	/// </summary>
	enum E_STATE { NO_DATA, INTRO, PLAYING, WAIT_WIN, WAIT_LOSE, WON, LOST }
	
	/// <summary>
	/// Written first by saveToStream; load passes the version it reads to every party's
	/// loadFromStream.
	/// </summary>
	const int VERSION = 17;
	/// <summary>
	/// Seconds between the outcome and the result panel; the count runs only while the level is not
	/// paused.
	/// </summary>
	const float WAIT_TIME = 2.5f;
	/// <summary>
	/// Ids handed to the unlock panel and checked again in onAction.
	/// </summary>
	const int ACTION_UNLOCK_SUCCESS = 1;
	const int ACTION_UNLOCK_CANCEL = 2;
	// partys that live only while playing and have no TypesTable entry: never written to a level file
	static readonly Type[] NOT_SAVED = { typeof( CFakeCup ), typeof( CPostFakeCup ), typeof( CSnowball ), typeof( CMeteor ), typeof( CFall ), typeof( CHit ) };
	
	CLevelScene scene;
	string name;
	CFrontGraphics frontGraphics = new CFrontGraphics();
	CPlainGraphics plainGraphics = new CPlainGraphics();
	CGrid grid;
	CGraph graph;
	CQueueGraph queueGraph;
	/// <summary>
	/// One list per E_PARTY value; process, draw and getAll walk them in enum order.
	/// </summary>
	LinkedList<IParty>[] partys = new LinkedList<IParty>[(int)E_PARTY.COUNT];
	CModesMgr modesMgr = new CModesMgr();
	CLevelCamera camera;
	CGuiLevel gui;
	CGuiWave guiWave;
	CGuiGirl girl;
	CWavesMgr wavesMgr;
	CLevelData data;
	List<CTutorial> tutorials = new List<CTutorial>();
	List<CTutorial> closing = new List<CTutorial>();	// completed, still hiding
	CMrBot bot;
	CSpector spector;
	E_STATE state;
	/// <summary>
	/// scale is the number of game steps a frame; nextId is the next id that generateId hands out.
	/// </summary>
	int gold, lifes, maxLifes, localSpecs, potencialSpecs, kills, nextId, scale = 1;
	float time, waitLeft;
	/// <summary>
	/// releasing stops updateFakeCupHex from restarting creep moves during release; stabil is set
	/// only by the "stabil" console command.
	/// </summary>
	bool paused, started, intro, releasing, stabil;
	/// <summary>
	/// cupHex is the real cup; targetCupHex is where creeps walk now, either the cup or the first
	/// activated fake cup.
	/// </summary>
	SHex cupHex, targetCupHex;
	
	public CLevel( CLevelScene _scene, string _name, byte[] lvl ) : this( _scene, _name, new MemoryStream( lvl ) ) {}
	public CLevel( CLevelScene _scene, string _name, Stream s ) { load( _scene, _name, s, false, Vector2.zero ); }
	/// <summary>
	/// Keeps the file's layout but uses the given grid delta in place of the stored one.
	/// </summary>
	public CLevel( CLevelScene _scene, string _name, Stream s, Vector2 delta ) { load( _scene, _name, s, true, delta ); }
	/// <summary>
	/// An empty level of the given size, with no parties and no data.
	/// </summary>
	public CLevel( CLevelScene _scene, string _name, SHex size, Vector2 delta, bool simmetric ) { build( _scene, _name, size, delta, simmetric ); }
	
	/// <summary>
	/// gui must exist before updateGui at the end, and the graph must exist before any party is
	/// loaded; the bot is made only when the editor is enabled in the user config.
	/// </summary>
	void build( CLevelScene _scene, string _name, SHex size, Vector2 delta, bool simmetric )
	{
		scene = _scene;
		name = _name;
		grid = new CGrid( DB.getHexLength(), size, delta, simmetric );
		graph = new CGraph( DB.getHexLength(), size, delta, simmetric );
		queueGraph = new CQueueGraph( grid );
		for ( int i = 0; i < partys.Length; ++i )
			partys[i] = new LinkedList<IParty>();
		camera = new CLevelCamera( this );
		gui = new CGuiLevel( this );
		guiWave = new CGuiWave( this );
		if ( ( (CUserConfig)Config.getUserConfig() ).editorEnabled )
			bot = new CMrBot( this );
		updateGui();
	}
	
	/// <summary>
	/// The fields are read in a fixed order: version, size x, size y, delta x, delta y, symmetry
	/// flag, party count, then for each party its type name, data name and its own data.
	/// </summary>
	void load( CLevelScene _scene, string _name, Stream s, bool newDelta, Vector2 delta )
	{
		BinaryReader bin = new BinaryReader( s );
		int version = bin.ReadInt32();
		SHex size = new SHex( bin.ReadInt32(), bin.ReadInt32() );
		// The stored delta is multiplied by DB.getKoef here and divided by it again in
		// saveToStream.
		Vector2 d = new Vector2( bin.ReadSingle(), bin.ReadSingle() ) * DB.getKoef();
		build( _scene, _name, size, newDelta ? delta : d, bin.ReadBoolean() );
		IParty[] loaded = new IParty[bin.ReadInt32()];
		int maxId = 0;
		for ( int i = 0; i < loaded.Length; ++i )
		{
			Type type = TypesTable.getType( bin.ReadString() );
			// Every saved type needs a constructor taking (CLevel, string data name).
			loaded[i] = (IParty)Activator.CreateInstance( type, this, bin.ReadString() );
			loaded[i].loadFromStream( bin, version );
			loaded[i].activate();
			maxId = Mathf.Max( maxId, loaded[i].getId() );
		}
		// postLoad runs only after every party has been read and activated.
		foreach ( IParty p in loaded )
			p.postLoad();
		// Keeps generateId from handing out an id already in use: with loaded ids 3 and 7, nextId
		// becomes at least 8.
		nextId = Mathf.Max( nextId, maxId + 1 );
	}
	
	/// <summary>
	/// Flushes but does not close the stream; saveToFile closes its own file.
	/// </summary>
	public void saveToStream( Stream s, bool editorSave )
	{
		BinaryWriter bin = new BinaryWriter( s );
		bin.Write( VERSION );
		bin.Write( grid.getCountX() );
		bin.Write( grid.getCountY() );
		// The inverse of load's scaling: with koef 2, a delta of 100 is written as 50.
		bin.Write( grid.getDeltaX() / DB.getKoef() );
		bin.Write( grid.getDeltaY() / DB.getKoef() );
		bin.Write( grid.isSimmetric() );
		List<IParty> saved = getAll().FindAll( isSaved );
		bin.Write( saved.Count );
		foreach ( IParty p in saved )
		{
			// The full type name, which load turns back into a type through TypesTable.getType.
			bin.Write( p.GetType().ToString() );
			bin.Write( p.getDataName() );
			p.saveToStream( bin, editorSave );
		}
		bin.Flush();
	}
	
	public void saveToFile( string path, bool editorSave )
	{
		FileStream f = File.Open( path, FileMode.Create );
		saveToStream( f, editorSave );
		f.Close();
	}
	
	/// <summary>
	/// Only live towers, singletons and UNKNOWN parties are written, and none of the NOT_SAVED
	/// types.
	/// </summary>
	bool isSaved( IParty p )
	{
		E_PARTY t = p.getType();
		return !p.isReleased() && ( t == E_PARTY.TOWER || t == E_PARTY.SINGLETON || t == E_PARTY.UNKNOWN ) && Array.IndexOf( NOT_SAVED, p.GetType() ) < 0;
	}
	
	List<IParty> getAll()
	{
		List<IParty> all = new List<IParty>();
		foreach ( LinkedList<IParty> list in partys )
			all.AddRange( list );
		return all;
	}
	
	/// <summary>
	/// onLevelEnd goes to the collector only if begin ran.
	/// </summary>
	public override void release()
	{
		if ( isReleased() )
			return;
		if ( started )
			getGame().getCollector().onLevelEnd();
		base.release();
		// Set before the parties are released, so a cup change that follows does not restart creep
		// moves.
		releasing = true;
		foreach ( IParty p in getAll() )
			if ( !p.isReleased() )
				p.release();
		gui.release();
		guiWave.release();
		if ( girl != null )
			girl.release();
		releaseTutorials();
		if ( wavesMgr != null )
			wavesMgr.release();
		if ( bot != null )
			bot.release();
		if ( spector != null )
			getGame().getCollector().unreg( spector );
	}
	
	void releaseTutorials()
	{
		// The loop walks a copy of both lists, and both lists are cleared afterwards.
		foreach ( CTutorial t in tutorials.Concat( closing ).ToArray() )
			if ( !t.isReleased() )
				t.release();
		tutorials.Clear();
		closing.Clear();
	}
	
	//----------------------------------------------------------------------------------------------
	
	public CLevelScene getScene(){ return scene; }
	public CGame getGame(){ return scene.getMgr().getGame(); }
	public CGrid getGrid(){ return grid; }
	public CGraph getGraph(){ return graph; }
	public CQueueGraph getQueueGraph(){ return queueGraph; }
	public CFrontGraphics getFrontGraphics(){ return frontGraphics; }
	public CPlainGraphics getPlainGraphics(){ return plainGraphics; }
	public CModesMgr getModesMgr(){ return modesMgr; }
	public CGuiLevel getGui(){ return gui; }
	public CGuiWave getGuiWave(){ return guiWave; }
	public CLevelCamera getCamera(){ return camera; }
	public CWavesMgr getWavesMgr(){ return wavesMgr; }
	public CLevelData getData(){ return data; }
	public string getName(){ return name; }
	public void setName( string _name ){ name = _name; }
	public LinkedList<IParty> getPartys( E_PARTY t ){ return partys[(int)t]; }
	public bool isStabil(){ return stabil; }
	
	// a new creep's max hp falls with the player's replays of the current level, down to a half (not after "stabil")
	public void add( IParty p )
	{
		partys[(int)p.getType()].AddLast( p );
		if ( p is CCreep && !stabil )
			( (CCreep)p ).multiplyMaxHp( Mathf.Max( 0.5f, 1f - 0.1f * getGame().getStore().getCurLevelData().replays ) );
	}
	
	public int generateId(){ return nextId++; }
	public SHex getCupHex(){ return cupHex; }
	public SHex getTargetCupHex(){ return targetCupHex; }
	/// <summary>
	/// 1000 world units per second squared, scaled by DB.getKoef like every other distance.
	/// </summary>
	public float getGravitation(){ return 1000f * DB.getKoef(); }
	
	public IParty findParty( E_PARTY t, int id )
	{
		foreach ( IParty p in partys[(int)t] )
			if ( p.getId() == id )
				return p;
		return null;
	}
	
	public IParty findParty( int id )
	{
		return getAll().Find( p => p.getId() == id );
	}
	
	/// <summary>
	/// gui is null-checked before it is told about the change.
	/// </summary>
	public void updateCupHex( SHex hex )
	{
		cupHex = hex;
		updateFakeCupHex();
		if ( gui != null )
			gui.onChangeLifes();
	}
	
	// the creeps walk to the first live fake cup, else to the cup
	public void updateFakeCupHex()
	{
		SHex target = cupHex;
		foreach ( IParty p in partys[(int)E_PARTY.SINGLETON] )
		{
			if ( p is CFakeCup && !p.isReleased() && ( (CFakeCup)p ).isActivated() )
			{
				target = ( (CFakeCup)p ).getHex();
				break;
			}
		}
		if ( target == targetCupHex )
			return;
		targetCupHex = target;
		if ( !releasing )
			restartMoves();
	}
	
	public void restartMoves()
	{
		for ( LinkedListNode<IParty> node = partys[(int)E_PARTY.CREEP].First; node != null; node = node.Next )
			if ( !node.Value.isReleased() )
				( (CCreep)node.Value ).restartMove();
		guiWave.onRestartMoves();
	}
	
	//----------------------------------------------------------------------------------------------
	
	public void loadData( byte[] txt )
	{
		// The ini sections go to CLevelData.updateEx as a whole, so keys with the same name in
		// different sections stay apart.
		CLevelData d = new CLevelData();
		d.updateEx( Ini.parseEx( txt ) );
		setData( d );
	}
	
	/// <summary>
	/// Null data leaves NO_DATA with 0 gold and 0 lifes. Otherwise the state is INTRO when
	/// prepareStart has already made the girl, and PLAYING when it has not; any previous waves
	/// manager is released first.
	/// </summary>
	public void setData( CLevelData d )
	{
		data = d;
		if ( wavesMgr != null )
			wavesMgr.release();
		wavesMgr = d != null ? new CWavesMgr( this, d ) : null;
		state = d == null ? E_STATE.NO_DATA : girl != null ? E_STATE.INTRO : E_STATE.PLAYING;
		gold = d != null ? d.startGold : 0;
		lifes = maxLifes = d != null ? d.startLifes : 0;
		updateGui();
		// the level has begun once it has its data (the scene's, the editor's or the bot's sandbox), shown or not
		if ( d != null && !started )
			begin();
	}
	
	void updateGui()
	{
		gui.onChangeGold();
		gui.onChangeLifes();
		gui.onChangeSpecs();
	}
	
	// editor "Reset": the layout stays, the run begins again
	public void restart()
	{
		foreach ( IParty p in getAll() )
			if ( !p.isReleased() && !isSaved( p ) )
				p.release();
		releaseTutorials();
		purge();
		modesMgr = new CModesMgr();
		time = 0;
		kills = localSpecs = potencialSpecs = 0;
		guiWave.reset();
		setData( data );
		gui.resetScale();
	}
	
	/// <summary>
	/// Must run after setData, because it moves PLAYING back to INTRO while the girl is shown.
	/// </summary>
	public void prepareStart()
	{
		camera.start();
		intro = true;
		girl = new CGuiGirl( this );
		if ( state == E_STATE.PLAYING )
			state = E_STATE.INTRO;
		checkNewItems();
		CTutors tutors = getGame().getTutors();
		if ( getGame().getStore().getCurLevel() == 0 && !tutors.build )
			addTutorial( typeof( CBuildTutorial ) );
		if ( !tutors.fire && gui.getBonuses().findButton( typeof( CRadiusBonus ) ) != null )
			addTutorial( typeof( CFireTutorial ) );
		// the try-and-buy gate: a level past the free ones asks for the full version, cancel leaves to the menu
		if ( getGame().getStore().isNeedUnlockFull() )
			( (CUnlockPanel)scene.addPanel( typeof( CUnlockPanel ) ) ).setReceiver( this, ACTION_UNLOCK_SUCCESS, ACTION_UNLOCK_CANCEL );
	}
	
	/// <summary>
	/// Only "stabil" is handled here; once set, the flag stays for the rest of the level.
	/// </summary>
	public override bool onConsole( CCommand cmd )
	{
		if ( !cmd.isEqual( "stabil" ) )
			return base.onConsole( cmd );
		stabil = true;
		message( "random damage and low max hp for replays disabled" );
		return true;
	}
	
	/// <summary>
	/// Nothing happens on ACTION_UNLOCK_SUCCESS; the panel alone decides what a success does.
	/// </summary>
	public void onAction( int actionId )
	{
		if ( actionId == ACTION_UNLOCK_CANCEL )
			scene.getMgr().switchScene( typeof( CMenuScene ) );
	}
	
	/// <summary>
	/// The spector registered here is unregistered in release.
	/// </summary>
	void begin()
	{
		started = true;
		spector = new CSpector();
		getGame().getCollector().reg( spector );
		getGame().getCollector().onLevelBegin( this );
	}
	
	public void checkNewItems()
	{
		CTutors tutors = getGame().getTutors();
		// The loops walk copies of the tutors' new-item lists.
		foreach ( string n in new List<string>( tutors.getNewTowers() ) )
			addTutorial( typeof( CNewTutorial ), n, true );
		foreach ( string n in new List<string>( tutors.getNewBonuses() ) )
			addTutorial( typeof( CNewTutorial ), n, false );
	}
	
	public void showBuyPanel(){ scene.addPanel( typeof( CPursePanel ) ); }
	
	//----------------------------------------------------------------------------------------------
	
	public void process( bool frozen )
	{
		if ( !frozen )
		{
			camera.process();
			if ( girl != null && !paused )
			{
				girl.process();
				if ( girl.isDone() )
				{
					girl.release();
					girl = null;
					if ( state == E_STATE.INTRO )
						state = E_STATE.PLAYING;
				}
			}
			// the speed: 1, 2 or 4 game steps a frame
			for ( int s = paused ? 1 : scale; s > 0; --s )
			{
				if ( !paused && state == E_STATE.PLAYING )
				{
					time += Timer.delta;
					wavesMgr.process();
					modesMgr.process();
				}
				foreach ( LinkedList<IParty> list in partys )
					for ( LinkedListNode<IParty> node = list.First; node != null; node = node.Next )
						if ( !node.Value.isReleased() && ( !paused || !node.Value.isPausable() ) )
							node.Value.process();
				guiWave.process();
				if ( state == E_STATE.PLAYING )
					checkOutcome();
			}
			gui.process( paused );
			foreach ( CTutorial t in tutorials.Concat( closing ).ToArray() )
				if ( !t.isReleased() && ( !paused || t.isUnpausable() ) )
					t.process();
			checkAutoFire();
			// Thanks to the short circuit, waitLeft counts down only when the level is not paused.
			if ( ( state == E_STATE.WAIT_WIN || state == E_STATE.WAIT_LOSE ) && !paused && ( waitLeft -= Timer.delta ) <= 0 )
				finish();
			if ( bot != null )
				bot.process();
		}
		purge();
	}
	
	/// <summary>
	/// next is taken before the node is removed, so the walk can go on after a removal.
	/// </summary>
	void purge()
	{
		foreach ( LinkedList<IParty> list in partys )
		{
			for ( LinkedListNode<IParty> node = list.First; node != null; )
			{
				LinkedListNode<IParty> next = node.Next;
				if ( node.Value.isReleased() )
					list.Remove( node );
				node = next;
			}
		}
		tutorials.RemoveAll( t => t.isReleased() );
		closing.RemoveAll( t => t.isReleased() );
	}
	
	/// <summary>
	/// With withGui false, only the field and the waves are drawn.
	/// </summary>
	public void draw( bool withGui )
	{
		foreach ( LinkedList<IParty> list in partys )
			foreach ( IParty p in list )
				if ( !p.isReleased() )
					p.draw();
		if ( wavesMgr != null )
			wavesMgr.draw();
		if ( !withGui )
			return;
		gui.draw();
		guiWave.draw();
		foreach ( CTutorial t in tutorials.Concat( closing ) )
			if ( !t.isReleased() )
				t.draw();
		if ( girl != null )
			girl.draw();
	}
	
	/// <summary>
	/// The lose check comes first. A win needs the waves to be over and no creep left that is
	/// neither released nor dead.
	/// </summary>
	void checkOutcome()
	{
		if ( lifes <= 0 )
			wait( E_STATE.WAIT_LOSE );
		else if ( wavesMgr.isEnded() && !partys[(int)E_PARTY.CREEP].Any( p => !p.isReleased() && !( (CCreep)p ).isDied() ) )
			wait( E_STATE.WAIT_WIN );
	}
	
	/// <summary>
	/// The camera's finish move runs only if prepareStart started the intro.
	/// </summary>
	void wait( E_STATE s )
	{
		state = s;
		waitLeft = WAIT_TIME;
		if ( s == E_STATE.WAIT_WIN )
			getGame().getCollector().onLevelWaitWin();
		else
			getGame().getCollector().onLevelWaitLose();
		if ( intro )
			camera.finish();
	}
	
	// after the crowd's reaction: the result panel; a win is stored and the store moves to the next level first
	void finish()
	{
		CStore store = getGame().getStore();
		if ( state == E_STATE.WAIT_LOSE )
		{
			state = E_STATE.LOST;
			getGame().getCollector().onLevelLose();
			scene.addPanel( typeof( CLosePanel ) );
			return;
		}
		state = E_STATE.WON;
		int stars = lifes == maxLifes ? 3 : isHaveHalfLifes() ? 2 : 1;
		int score = lifes * 100 + gold + kills * 10;
		// Read before nextLevel moves the store on, so the panel names the level just won.
		int won = store.getCurLevel();
		bool high;
		store.winLevel( stars, score, out high );
		getGame().getCollector().onLevelWin();
		store.nextLevel();
		getGame().save();
		CWinPanel panel = (CWinPanel)scene.addPanel( typeof( CWinPanel ) );
		panel.setStars( stars );
		panel.setInfo1( getGame().getLoc().getText( "level" ) + ": " + store.getLevelStringId( won ) );
		panel.setInfo2( getGame().getLoc().getText( "score" ) + ": " + score );
		panel.setInfo3( getGame().getLoc().getText( "current_specs" ) + ": " + localSpecs );
		if ( high )
			panel.highScore();
		if ( won == CStore.EPISODES * CStore.LEVELS_PER_EPISODE - 1 )
			panel.markAsEnd();
	}
	
	//----------------------------------------------------------------------------------------------
	
	public bool isPlaying(){ return state == E_STATE.INTRO || state == E_STATE.PLAYING; }
	public bool isTouchEnabled(){ return scene.isTouchEnabled() && isPlaying(); }
	public bool isPaused(){ return paused; }
	public float getTime(){ return time; }
	public int getScale(){ return scale; }
	/// <summary>
	/// Cycles through 1, 2, 4, then back to 1.
	/// </summary>
	public void switchScale(){ setScale( scale == 4 ? 1 : scale * 2 ); }
	
	public void setScale( int _scale )
	{
		scale = _scale;
		getGame().getCollector().onLevelScale( scale );
	}
	
	/// <summary>
	/// Calling it twice has no extra effect; every live party gets pauseOn once.
	/// </summary>
	public void pauseOn()
	{
		if ( paused )
			return;
		paused = true;
		foreach ( IParty p in getAll() )
			if ( !p.isReleased() )
				p.pauseOn();
		getGame().getCollector().onLevelPauseOn();
	}
	
	public void pauseOff()
	{
		if ( !paused )
			return;
		paused = false;
		foreach ( IParty p in getAll() )
			if ( !p.isReleased() )
				p.pauseOff();
		getGame().getCollector().onLevelPauseOff();
	}
	
	//----------------------------------------------------------------------------------------------
	
	public int getGold(){ return gold; }
	public bool isHaveGold( int g ){ return gold >= g; }
	public void showLowGold(){ gui.showLowGold(); }
	public int getLifes(){ return lifes; }
	public int getMaxLifes(){ return maxLifes; }
	/// <summary>
	/// With max lifes 20, 10 lifes count as half and 9 do not.
	/// </summary>
	public bool isHaveHalfLifes(){ return lifes * 2 >= maxLifes; }
	/// <summary>
	/// The wave index counts from 0: wave 4 of 10 gives (4 + 1) * 2 = 10 &gt;= 10, which is true.
	/// </summary>
	public bool isHaveHalfWaves(){ return wavesMgr != null && ( wavesMgr.getCurWave() + 1 ) * 2 >= wavesMgr.getWavesCount(); }
	public bool isHaveSpecs( int n ){ return getGame().getStore().spectacles >= n; }
	public int getLocalSpecs(){ return localSpecs; }
	public void addPotencialSpecs( int n ){ potencialSpecs += n; }
	public void onCreepKill(){ ++kills; }
	
	public void changeGold( int d )
	{
		gold += d;
		gui.onChangeGold();
	}
	
	/// <summary>
	/// The store's total changes either way, but only gains are counted as earned in this level.
	/// </summary>
	public void changeSpecs( int d )
	{
		getGame().getStore().spectacles += d;
		if ( d > 0 )
			localSpecs += d;
		gui.onChangeSpecs();
	}
	
	/// <summary>
	/// Ignored outside PLAYING and once lifes reach 0.
	/// </summary>
	public void loseLife()
	{
		if ( state != E_STATE.PLAYING || lifes <= 0 )
			return;
		--lifes;
		gui.onChangeLifes();
		getGame().getCollector().onLifeLose();
	}
	
	public void loseAllLifes()
	{
		if ( state != E_STATE.PLAYING )
			return;
		lifes = 0;
		gui.onChangeLifes();
		getGame().getCollector().onLifeLoseAll();
	}
	
	//----------------------------------------------------------------------------------------------
	
	// no tower may close the last path from a start to the cup, nor leave a walking creep without one
	public bool isCanBuild( SHex h, E_LOCATE locate ){ return isCanBuild( h, locate, null ); }
	public bool isCanBuild( SHex h, CTower tower ){ return isCanBuild( h, E_LOCATE.AS_TOWER, tower ); }
	
	/// <summary>
	/// NONE accepts any existing free hex. AS_FAKECUP needs every start to reach h. Any other
	/// locate rejects a start hex, blocks h for a moment and checks the paths, and the unblock runs
	/// before the result is returned. path is reused as scratch for every search.
	/// </summary>
	bool isCanBuild( SHex h, E_LOCATE locate, CTower tower )
	{
		if ( !grid.isHexExists( h ) || grid.isBlocked( h ) )
			return false;
		if ( locate == E_LOCATE.NONE )
			return true;
		// With no waves manager there are no starts, so the start checks pass.
		LinkedList<SHex> starts = wavesMgr != null ? wavesMgr.getStarts() : new LinkedList<SHex>();
		LinkedList<SHex> path = new LinkedList<SHex>();
		if ( locate == E_LOCATE.AS_FAKECUP )
			return starts.All( s => graph.calcPath( s, h, path, E_SEARCH.DEFAULT ) );
		if ( starts.Contains( h ) )
			return false;
		graph.block( h, tower );
		bool ok = starts.All( s => graph.calcPath( s, targetCupHex, path, E_SEARCH.DEFAULT, true ) && graph.calcPath( s, cupHex, path, E_SEARCH.DEFAULT, true ) );
		foreach ( IParty p in partys[(int)E_PARTY.CREEP] )
		{
			CCreep c = (CCreep)p;
			// Once one check fails, ok stays false and no further creep is checked; creeps off the
			// grid are skipped.
			if ( ok && !c.isReleased() && !c.isDied() && grid.isHexExists( c.getHex() ) )
				ok = graph.calcPath( c.getHex(), targetCupHex, path, E_SEARCH.DEFAULT, true );
		}
		graph.unblock( h, tower );
		return ok;
	}
	
	//----------------------------------------------------------------------------------------------
	
	// one a type (CNewTutorial: one an item); the uid is the type and the item
	public void addTutorial( Type type, params object[] args )
	{
		int uid = ( type.Name + ( type == typeof( CNewTutorial ) ? args[0] : "" ) ).GetHashCode();
		if ( tutorials.Exists( t => !t.isReleased() && t.getUid() == uid ) )
			return;
		object[] a = new object[args.Length + 2];
		a[0] = this;
		a[1] = uid;
		args.CopyTo( a, 2 );
		// the auto strikes lend the bonus's specs as they are made and take them back: not earned in the level
		int earned = localSpecs;
		CTutorial tutorial = (CTutorial)Activator.CreateInstance( type, a );
		localSpecs = earned;
		tutorials.Add( tutorial );
		getGame().getCollector().onTutorialStart( tutorial );
	}
	
	public CTutorial findTutorial( Type type )
	{
		return tutorials.Find( t => !t.isReleased() && t.GetType() == type );
	}
	
	/// <summary>
	/// A tutorial that is still alive after complete moves to closing, where it is still processed
	/// and drawn until it is released.
	/// </summary>
	public void completeTutorial( Type type, bool success )
	{
		CTutorial t = findTutorial( type );
		if ( t == null )
			return;
		tutorials.Remove( t );
		t.complete( success );
		if ( !t.isReleased() )
			closing.Add( t );
	}
	
	// level 6: the first creep near the cup with little gold gets an automatic radius strike
	void checkAutoFire()
	{
		if ( state != E_STATE.PLAYING || paused || gold >= 60 || getGame().getTutors().autoFire ||
			getGame().getStore().getCurLevel() != CAutoFireTutorial.LEVEL || gui.getBonuses().findButton( typeof( CRadiusBonus ) ) == null )
			return;
		foreach ( IParty p in partys[(int)E_PARTY.CREEP] )
		{
			Vector2 pos = p.getPosite2();
			if ( !p.isReleased() && !( (CCreep)p ).isDied() && ( pos - grid.fromHex( targetCupHex ) ).magnitude <= 3 * grid.getHexLength() )
			{
				addTutorial( typeof( CAutoFireTutorial ), pos, MainCamera.toScreenCoords( plainGraphics, pos ) );
				return;
			}
		}
	}
}
