/*
 * Runs one game level. The constructor sets path replacement tokens and starts a loader for the
 * level's data. prepare streams the stadium music and, once the loader finishes, collects the
 * sprite and texture names of every creep in the level's waves; getFiles turns those, plus fixed
 * GUI, sound and tower assets, into the load list. init starts the music and builds the CLevel
 * through refreshLevel, which also restarts a level. Each frame the level is processed and drawn,
 * and release undoes the replacements, ends the level in the store and stops the music.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class CLevelScene : CPanelsScene {
	/// <summary>
	/// Set on the first prepare call that gets past the base class, so the music stream is
	/// requested only once; later calls wait for that stream to end.
	/// </summary>
	bool streamMusic;
	
	CLevel level;
	
	CEditor editor;
	
	/// <summary>
	/// Distinct creep sprite and texture names gathered in prepare. getFiles reads it in the
	/// non-editor branch, so prepare must have returned true before getFiles runs there.
	/// </summary>
	LinkedList<string> creepsData;
	
	/// <summary>
	/// Reads the current level's data file. prepare turns it into a resource and then releases and
	/// nulls it, so release only frees it if that never happened.
	/// </summary>
	CLoader loader;

	public CLevelScene (CScenesMgr _mgr, object param) : base (_mgr, param) {
		// Episode indices become one-based here: current episode 0 makes "theme@" resolve to
		// "theme1". Every key added in this constructor is removed again in release.
		Pather.addReplace ("theme@", "theme" + (getMgr ().getStore ().getCurEpisode () + 1));
		// Screens at least 1136 pixels wide get "_big"; anything narrower maps "@size" to an empty
		// string.
		if (Pather.getScreenSize ().x >= 1136)
			Pather.addReplace ("@size", "_big");
		else Pather.addReplace ("@size", string.Empty);
		// Only a 1024-wide render with a height from 552 up to but not including 600 gets
		// "_small", so 1024x600 does not.
		if (Render.getWidth () == 1024 && Render.getHeight () >= 552 && Render.getHeight () < 600)
			Pather.addReplace ("@small", "_small");
		else Pather.addReplace ("@small", string.Empty);
		Pather.addReplace ("@levb", "b/");
		
		var lvl = getMgr ().getGame ().getStore ().getCurLevel ();
		loader = new CLoader (getMgr ().getGame ().getStore ().getLevelData (lvl).data);
	}

	override public void init () {
		base.init ();
		
		Fwk.getMusMgr ().loop (DB.STADION_AMBIENCE_MUS);
		
		refreshLevel ();
	}

	override public void release () {
		Pather.removeReplace ("theme@");
		Pather.removeReplace ("@size");
		Pather.removeReplace ("@small");
		Pather.removeReplace ("@levb");
		
		if (loader != null)
			loader.release ();
		
		// The level, editor and store state exist only after init, so they are torn down only in
		// that case; the replacements and the loader above are undone either way.
		if (isInited ()) {
			level.release ();
			// Puts the main camera back at the screen centre, for example (512, 384) on a 1024x768
			// render.
			MainCamera.setPosite2 (new Vector2 (Render.getHalfWidth (), Render.getHalfHeight ()));
			if (editor != null)
				editor.release ();
			
			getMgr ().getGame ().getStore ().endLevel ();
			// Restores the dimming that refreshLevel disables while the level runs.
			Plugins.getService ().enableDimming ();
			Fwk.getMusMgr ().stop ();
		}
		
		base.release ();
	}

	override public void process () {
		base.process ();
		// The level is told it is paused only when an editor exists and has paused it; panel
		// pausing goes through pauseOn and pauseOff instead.
		level.process (editor != null && editor.isLevelPaused ());
	}

	override public void draw () {
		base.draw ();
		// Passes true unless an editor is present and has the level paused.
		level.draw (editor == null || editor != null && !editor.isLevelPaused ());
	}
	
	override public bool isTouchEnabled () {
		// Touches reach the scene only when there is no editor or the editor is hidden.
		return base.isTouchEnabled () && (editor == null || (editor != null && editor.isHided ()));
	}
	
	public CEditor getEditor () {
		return editor;
	}
	
	public void disableEditor () {
		if (editor != null) {
			editor.release ();
			editor = null;
		}
	}
	
	public void enableEditor () {
		if (editor == null)
			editor = new CEditor (this);
	}

	public CLevel getLevel () {
		return level;
	}

	/// <summary>
	/// Swaps in a level that has already been built. The new level is paused at once if panels are
	/// open, matching what onStartPanels would have done, and the old level is released.
	/// </summary>
	public void newLevel (CLevel _level) {
		if (isPanelsExists ())
			_level.pauseOn ();
		level.release ();
		level = _level;
	}

	/// <summary>
	/// Builds the level from scratch. CLevel gets the bare file name of the level's name path after
	/// replacements, plus that file's bytes, and then loads the separate data file. With the editor
	/// enabled in the user config, a fresh editor replaces any old one and prepareStart is not
	/// called; otherwise the level starts directly. The new level is paused if panels are open, and
	/// a forced garbage collection follows.
	/// </summary>
	public void refreshLevel () {
		if (level != null)
			level.release ();
		
		Plugins.getService ().disableDimming ();
		
		level = new CLevel (this,
			Path.GetFileName(Pather.getReplaceFileName(getMgr ().getGame ().getStore ().getCurLevelData ().name)),
			Fwk.getResMgr ().getResource (getMgr ().getGame ().getStore ().getCurLevelData ().name).getBytes ());
		level.loadData (Fwk.getResMgr ().getResource (getMgr ().getGame ().getStore ().getCurLevelData ().data).getBytes ());

		getMgr ().getGame ().getStore ().beginLevel ();
		
		if (((CUserConfig)Config.getUserConfig ()).editorEnabled) {
			if (editor != null)	editor.release ();
			editor = new CEditor (this);
		}else level.prepareStart ();
		
		if (isPanelsExists ())
			level.pauseOn ();

		System.GC.Collect();
	}
	
	override protected void onStartPanels () {
		level.pauseOn ();
	}
	
	override protected void onEndPanels () {
		level.pauseOff ();
	}
	
	override public bool prepare () {
		if (base.prepare ()) {
			// The first pass only requests the music stream and returns false. The level data is
			// parsed on a later pass, once the stream has ended and the loader is done.
			if (!streamMusic) {
				streamMusic = true;
				Fwk.getMusMgr ().stream (DB.STADION_AMBIENCE_MUS);
			}else if (Fwk.getMusMgr ().isStreamEnded () && loader.isDone ()) {
				// The loader's resource is parsed as ini data into a CLevelData and released
				// straight after; only the creep names are kept.
				var res = loader.makeResource ();
				loader.release ();
				loader = null;
				
				CLevelData levelData = new CLevelData ();
				levelData.updateEx (Ini.parseEx (res.getBytes ()));
				
				res.release ();
				
				// The store checks for a new level and the game is saved before the asset list is
				// built.
				getMgr ().getGame ().getStore ().checkNewLevel ();
				getMgr ().getGame ().save (true);

				creepsData = new LinkedList<string> ();
				// Walks every sub-wave of every wave and adds each creep's sprite and texture
				// once, so a creep used in ten sub-waves still contributes only two names.
				for (int i = 0; i < levelData.waves.Length; i ++) {
					for (int j = 0; j < levelData.waves[i].subWaves.Length; j ++) {
						CCreepData creepData = (CCreepData)DB.getData (levelData.waves[i].subWaves[j].creepData);
						if (!creepsData.Contains (creepData.spriteName))
							creepsData.AddLast (creepData.spriteName);
						if (!creepsData.Contains (creepData.texName))
							creepsData.AddLast (creepData.texName);
					}
				}
				
				// Returning true tells the caller the scene is ready; every other path returns
				// false, so prepare is polled again.
				return true;
			}
		}
		return false;
	}
	
	override public LinkedList<string> getFiles () {
		// Slots are arranged first so that the tower slot lists read below reflect the current
		// state.
		getMgr ().getStore ().autoSlots ();
		LinkedList<string> list = new LinkedList<string> ();
		
		list.AddLast ("@x/gui/hp.png");
		list.AddLast ("@x/gui/hp.bin");
		list.AddLast ("@x/gui/tutorial.png");
		list.AddLast ("@x/gui/tutorial.bin");
		
		list.AddLast ("@x/gui/girl.png");
		list.AddLast ("@x/gui/girl.bin");
		
		list.AddLast ("@x/gui/interface@small.png");
		list.AddLast ("@x/gui/interface@small.bin");
		
		list.AddLast (DB.GUI_UPGRADE_PNG);
		list.AddLast (DB.GUI_UPGRADE_BIN);
		
		list.AddLast (DB.SHELLS_PNG);
		list.AddLast (DB.SHELLS_BIN);

		list.AddLast (DB.FIELD_PNG);
		list.AddLast (DB.FIELD_BIN);

		list.AddLast (DB.BUS_PNG);
		list.AddLast (DB.BUS_BIN);

		list.AddLast (DB.DEATH_BIN);
		list.AddLast (DB.DEATH_PNG);

		list.AddLast ("@x/gui/spectacle.bin");
		list.AddLast ("@x/gui/spectacle.png");

		list.AddLast (DB.TRIBUNE_BIN);
		list.AddLast (DB.TRIBUNE_PNG);

		list.AddLast (DB.VIEWERS1_BIN);
		list.AddLast (DB.VIEWERS1_PNG);

		list.AddLast (DB.VIEWERS2_BIN);
		list.AddLast (DB.VIEWERS2_PNG);

		list.AddLast (DB.EXPLODE_PNG);
		list.AddLast (DB.EXPLODE_BIN);
		
		list.AddLast (DB.BONUSES_PNG);
		list.AddLast (DB.BONUSES_BIN);
		
		list.AddLast ("@x@/panels.png");
		list.AddLast ("@x@/panels.bin");

		list.AddLast ("@x/gui/gc.png");
		list.AddLast ("@x/gui/gc.bin");

		list.AddLast (DB.OBJECTS_PNG);
		list.AddLast (DB.OBJECTS_BIN);
		
		list.AddLast (DB.CUP_PNG);
		list.AddLast (DB.CUP_BIN);

		list.AddLast (DB.SKY_PNG);
		list.AddLast (DB.SKY_BIN);

		list.AddLast (DB.SELECT_SND);
		list.AddLast (DB.WHISTLE_SND);
		list.AddLast (DB.ITEM_BUY_SND);
		
		list.AddLast (DB.ENEMY_DEAD_SND);
		list.AddLast (DB.THROW_SND);
		list.AddLast (DB.BALL_STRIKE_SND);
		list.AddLast (DB.CLICK_FAIL_SND);
		list.AddLast (DB.AUDITORY_BAD_SND);
		list.AddLast (DB.AUDITORY_GOOD_SND);
		list.AddLast (DB.AUDITORY_VUVUZEL_SND);
		list.AddLast (DB.GIRL_1_SND);
		list.AddLast (DB.GIRL_2_SND);
		list.AddLast (DB.GIRL_3_SND);
		list.AddLast (DB.GIRL_GO_SND);
		list.AddLast (DB.BOMB_SND);
		list.AddLast (DB.CAPITAN_SND);
		list.AddLast (DB.CHEER_SND);
		list.AddLast (DB.BOWLING_SND);
		list.AddLast (DB.KICK_SND);
		list.AddLast (DB.ELECTRO_SND);
		list.AddLast (DB.PASSIVE_SND);
		list.AddLast (DB.PASSIVE_MULTI_SND);
		list.AddLast (DB.STAR_SND);
		list.AddLast (DB.CRACK_SND);
		
		list.AddLast (DB.C_RUNNER_DEATH1_SND);
		list.AddLast (DB.C_RUNNER_DEATH2_SND);
		list.AddLast (DB.C_AF_DEATH1_SND);
		list.AddLast (DB.C_AF_DEATH2_SND);
		list.AddLast (DB.C_FITNESS_DEATH1_SND);
		list.AddLast (DB.C_FITNESS_DEATH2_SND);
		list.AddLast (DB.C_SKIER_DEATH1_SND);
		list.AddLast (DB.C_SKIER_DEATH2_SND);
		list.AddLast (DB.C_BLOCK_DEATH1_SND);
		list.AddLast (DB.C_BLOCK_DEATH2_SND);
		list.AddLast (DB.C_JUMPER_DEATH1_SND);
		list.AddLast (DB.C_JUMPER_DEATH2_SND);
		list.AddLast (DB.C_BODY_DEATH1_SND);
		list.AddLast (DB.C_BODY_DEATH2_SND);
		list.AddLast (DB.C_BOSS_DEATH1_SND);
		list.AddLast (DB.C_BOSS_DEATH2_SND);
		
		list.AddLast (DB.ROTATER_PNG);
		list.AddLast (DB.ROTATER_BIN);
		
		// The current level's own name and data files are loaded along with the scene.
		var l = getMgr ().getGame ().getStore ().getCurLevel ();
		list.AddLast (getMgr ().getGame ().getStore ().getLevelData (l).name);
		list.AddLast (getMgr ().getGame ().getStore ().getLevelData (l).data);

		// Unlock art is added from one level before the unlock level onward, and only while the
		// full version is not unlocked. With an unlock level of 5, level indices 4 and above add
		// it.
		if (l >= getMgr ().getGame ().getStore ().getUnlockLevel () - 1
			&& !getMgr ().getGame ().getStore ().unlockFullVersion) {
			list.AddLast ("@x/gui/unlock.png");
			list.AddLast ("@x/gui/unlock.bin");
		}
		
		// Outside the editor, only the towers in the player's slots and advert slots, the advert
		// tower tied to this level, and this level's creeps are loaded. With the editor on, every
		// available tower and creep is loaded instead. Each name is added only if it is not
		// already in the list.
		if (!((CUserConfig)Config.getUserConfig ()).editorEnabled) {
			var node = getMgr ().getStore ().getTowersSlots ().First;
			for (; node != null; node = node.Next) {
				if (!list.Contains (((CTowerData)DB.getData (node.Value.dataName)).spriteName))
					list.AddLast (((CTowerData)DB.getData (node.Value.dataName)).spriteName);
				if (!list.Contains (((CTowerData)DB.getData (node.Value.dataName)).texName))
					list.AddLast (((CTowerData)DB.getData (node.Value.dataName)).texName);
			}
			
			node = getMgr ().getStore ().getAdvertTowersSlots ().First;
			for (; node != null; node = node.Next) {
				if (!list.Contains (((CTowerData)DB.getData (node.Value.dataName)).spriteName))
					list.AddLast (((CTowerData)DB.getData (node.Value.dataName)).spriteName);
				if (!list.Contains (((CTowerData)DB.getData (node.Value.dataName)).texName))
					list.AddLast (((CTowerData)DB.getData (node.Value.dataName)).texName);
			}
			
			string advertTower = string.Empty;
			// The loop does not stop at a match, so if several entries share the current level,
			// the last one's name is used.
			for (int i = 0, count = DB.advertTowers.Length; i < count; i ++) {
				if (getMgr ().getGame ().getStore ().getCurLevel () == DB.advertTowers[i].level)
					advertTower = DB.advertTowers[i].name;
			}
			
			if (!string.IsNullOrEmpty (advertTower)) {
				if (!list.Contains (((CTowerData)DB.getData (advertTower)).spriteName))
					list.AddLast (((CTowerData)DB.getData (advertTower)).spriteName);
				if (!list.Contains (((CTowerData)DB.getData (advertTower)).texName))
					list.AddLast (((CTowerData)DB.getData (advertTower)).texName);
			}
			
			for (var creepNode = creepsData.First; creepNode != null; creepNode = creepNode.Next) {
				if (!list.Contains (creepNode.Value))
					list.AddLast (creepNode.Value);
			}
		}else {
			var towers = DB.makeAvailableTowers ();
			for (int i = 0; i < towers.Length; i ++) {
				if (!list.Contains (((CTowerData)DB.getData (towers[i].dataName)).spriteName))
					list.AddLast (((CTowerData)DB.getData (towers[i].dataName)).spriteName);
				if (!list.Contains (((CTowerData)DB.getData (towers[i].dataName)).texName))
					list.AddLast (((CTowerData)DB.getData (towers[i].dataName)).texName);
			}
			
			var creeps = DB.makeAvailableCreeps ();
			for (int i = 0; i < creeps.Length; i ++) {
				if (!list.Contains (((CCreepData)DB.getData (creeps[i].dataName)).spriteName))
					list.AddLast (((CCreepData)DB.getData (creeps[i].dataName)).spriteName);
				if (!list.Contains (((CCreepData)DB.getData (creeps[i].dataName)).texName))
					list.AddLast (((CCreepData)DB.getData (creeps[i].dataName)).texName);
			}
		}
		
		return list;
	}
}
