/*
 * Holds the game's static configuration: float layer values, asset and sound paths, tuning
 * constants, and one string-keyed table of data objects for hits, explosions, bonuses, scenery,
 * shells, towers and creeps. init must run before any lookup, because it creates that table, fills
 * it and also fills advertTowers. Entries refer to each other only by key strings: a tower names
 * its shell and its next upgrade level, and a shell names its hit or explosion entry. getData
 * reads the table through a one-entry cache, and updateData passes parsed settings sections to the
 * matching entries. The makeAvailable methods pair table keys with runtime classes for the editor.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Хранилище данных для объектов.
/// </summary>
public static class DB {

	//****************************************************************

	/// <summary>
	/// Слои объектов игры.
	/// </summary>
	public static float LAYER_GROUND = -10.0f;
	/// <summary>
	/// Several layers share a value: LAYER_ENTRANCE and LAYER_FACEBOOK are both -9.5, LAYER_GIRL
	/// and LAYER_MOUND are both -9.0, LAYER_GRID and LAYER_BUNUSES are both -7.0, and LAYER_ARROW
	/// and LAYER_EFFECTS are both -6.0. These numbers therefore set no order between the two
	/// members of each pair. All layers are static fields rather than const, so code anywhere can
	/// reassign them at run time, and every later reader sees the new value.
	/// </summary>
	public static float LAYER_ENTRANCE = -9.5f;
	public static float LAYER_GIRL = -9.0f;
	public static float LAYER_MOUND = -9.0f;
	public static float LAYER_TRAJECTORY = -8.0f;
	public static float LAYER_GRID = -7.0f;
	public static float LAYER_BUNUSES = -7.0f;
	public static float LAYER_ARROW = -6.0f;
	public static float LAYER_EFFECTS = -6.0f;
	public static float LAYER_TIMER = -5.5f;
	public static float LAYER_RADIUS = -5.0f;
	public static float LAYER_SNAG = -4.0f;
	public static float LAYER_PODIUM = -3.0f;
	public static float LAYER_FACEBOOK = -9.5f;

	/// <summary>
	/// Слои спрайтов GUI.
	/// </summary>
	public static float LAYER_MESSAGES = -8.3f;
	/// <summary>
	/// LAYER_BUTTONS and LAYER_GUI are both -8.0, which equals LAYER_TRAJECTORY. LAYER_PANELS at
	/// -10.0 equals LAYER_GROUND, and LAYER_PANELS_TUTORIALS at -11.0 is the lowest layer value in
	/// the class. LAYER_MESSAGES (-8.3) lies between LAYER_BLACK (-8.5) and LAYER_BUTTONS (-8.0).
	/// </summary>
	public static float LAYER_BUTTONS = -8.0f;
	public static float LAYER_GUI = -8.0f;
	public static float LAYER_BLACK = -8.5f;
	public static float LAYER_PANELS = -10.0f;
	public static float LAYER_PANELS_TUTORIALS = -11.0f;

	//****************************************************************

	/// <summary>
	/// Хранимые данные.
	/// </summary>
	private static Dictionary<string, object> datas;

	/// <summary>
	/// Последние запрошенные данные - и все параметры потрачены на одно обраще-
	/// ние к словарю datas, поэтому записываем запрошенные данные в кэш, чтобы
	/// потом обратиться не к словарю, а к кэшу - так будет гораздо быстрей. При
	/// последовательных повторных запросах одних и тех же данных - кэш критичен.
	/// </summary>
	private static string lastName;
	/// <summary>
	/// getData writes lastName and lastData together, and only after a real dictionary lookup.
	/// Before the first lookup both are null. A later call that passes the same name returns
	/// lastData without looking in datas at all.
	/// </summary>
	private static object lastData;

	//****************************************************************

	/// <summary>
	/// Минимальное и максимальное расстояние перезарядки.
	/// </summary>
	public const float MIN_RESHELL_DISTANCE = 2.0f;
	/// <summary>
	/// MIN_RESHELL_DISTANCE (2.0) stays below MAX_RESHELL_DISTANCE (5.0). These and the constants
	/// below are const, so their values are fixed when the code is compiled and cannot be changed
	/// at run time.
	/// </summary>
	public const float MAX_RESHELL_DISTANCE = 5.0f;
	/// <summary>
	/// Вес башни.
	/// </summary>
	public const float TOWER_WEIGHT = 10.0f;
	public const float TOWER_BORDER_WEIGHT = 8.0f;
	/// <summary>
	/// Коэффициент увеличения весов башни капитана.
	/// </summary>
	public const float CAPITAN_WEIGHT_KOEF = 0.0f;
	/// <summary>
	/// Время задержки на перезарядке лучника.
	/// </summary>

	public const float RELOAD_WAIT_TIME = 0.5f;
	/// <summary>
	/// Время перезарядки для группы болельщиков.
	/// </summary>

	public const float CHEER_RELOAD_TIME = 0.5f;

	public const float B_INDENT = 0.5f;

	//****************************************************************

	public static Vector2 GUI_GIRL_NUMBER_POSITE = new Vector2(488, 293);
	/// <summary>
	/// Unity Color takes red, green, blue and alpha in the range 0..1. GOLD_COLOR is full red plus
	/// full green at full opacity. RED_HEX_COLOR is pure red at alpha 0.25. Both are mutable static
	/// fields of a struct type, so assigning a new Color to either field changes it for every later
	/// reader.
	/// </summary>
	public static Color GOLD_COLOR = new Color(1.000f, 1.000f, 0.000f, 1.000f);
	public static Color RED_HEX_COLOR = new Color(1.000f, 0.000f, 0.000f, 0.250f);

	/// <summary>
	/// Файлы различных атласов текстур.
	/// </summary>
	public const string GC_FILE = "achivs.dat";
	/// <summary>
	/// These save and settings file names carry no directory part. UNITS_PARAMS is the only name in
	/// this group with a subfolder. The constant names do not always match the file names: GAN_FILE
	/// points to statistics.dat and PURCHASES_FILE points to purse.dat.
	/// </summary>
	public const string STORE_FILE = "store.dat";
	public const string SETTINGS_FILE = "settings.dat";
	public const string GAN_FILE = "statistics.dat";
	public const string DEBUG_FILE = "debug.dat";
	public const string PURCHASES_FILE = "purse.dat";
	public const string UNITS_PARAMS = "levels/params.txt";
	
	/// <summary>
	/// A _PNG suffix on a constant does not tell the image format. TELLFRIEND_PNG, BACK_PNG and the
	/// COMICS constants point to .jpg files. Most _PNG constants have a _BIN partner with the same
	/// base path.
	/// </summary>
	public const string TELLFRIEND_PNG = "promo/tellfriend.jpg";
	public const string BACK_PNG = "@x@/back.jpg";
	public const string BACK_BIN = "@x@/back.bin";
	public const string PROGRESS_PNG = "@x@/progress.png";
	public const string PROGRESS_BIN = "@x@/progress.bin";
	public const string TIMER_PNG = "@x@/progress_2.png";
	public const string TIMER_BIN = "@x@/progress_2.bin";
	public const string SPLASH_PNG = "@x@/splash.png";
	public const string SPLASH_BIN = "@x@/splash.bin";
	public const string PANELS_PNG = "@x@/panels.png";
	public const string PANELS_BIN = "@x@/panels.bin";
	
	/// <summary>
	/// The six comics images are numbered 1 to 6 and have no BIN partner.
	/// </summary>
	public const string COMICS1_PNG = "@x@/comics1.jpg";
	public const string COMICS2_PNG = "@x@/comics2.jpg";
	public const string COMICS3_PNG = "@x@/comics3.jpg";
	public const string COMICS4_PNG = "@x@/comics4.jpg";
	public const string COMICS5_PNG = "@x@/comics5.jpg";
	public const string COMICS6_PNG = "@x@/comics6.jpg";
	
	/// <summary>
	/// HP uses the suffix _IMG instead of _PNG but still pairs with HP_BIN. MENU_PNG's partner,
	/// MENU_BIN, is declared further down as a static string rather than a const.
	/// </summary>
	public const string HP_IMG = "@x/gui/hp.png";
	public const string HP_BIN = "@x/gui/hp.bin";
	public const string MENU_PNG = "@x/gui/menu.png";	

	public const string TUTORIAL_IMG = "@x/gui/tutorial.png";
	public const string TUTORIAL_BIN = "@x/gui/tutorial.bin";

	public const string GUI_GIRL_PNG = "@x/gui/girl.png";
	public const string GUI_GIRL_BIN = "@x/gui/girl.bin";
	public const string GUI_UNLOCK_PNG = "@x/gui/unlock.png";
	public const string GUI_UNLOCK_BIN = "@x/gui/unlock.bin";
	
	public const string GUI_LEVEL_PNG = "@x/gui/interface@small.png";
	public const string GUI_LEVEL_BIN = "@x/gui/interface@small.bin";
	public const string GUI_SPECTACLE_PNG = "@x/gui/spectacle.png";
	public const string GUI_SPECTACLE_BIN = "@x/gui/spectacle.bin";
	/// <summary>
	/// The text after the space is part of this constant. Any reader of GUI_NUMBERS_PNG receives
	/// the whole string, while GUI_NUMBERS_BIN has no such suffix.
	/// </summary>
	public const string GUI_NUMBERS_PNG = "@x/gui/figures.png -readable";
	public const string GUI_NUMBERS_BIN = "@x/gui/figures.bin";
	public const string EPISODES_PNG = "@x/gui/levels.png";
	public const string EPISODES_BIN = "@x/gui/levels.bin";
	
	public const string COUNTRY_BACK_PNG = "@x@/country_back.png";
	public const string COUNTRY_BACK_BIN = "@x@/country_back.bin";
	public const string ACHIVS_PNG = "@x/gui/gc.png";
	public const string ACHIVS_BIN = "@x/gui/gc.bin";

	public const string FONTS_DIR = "@x/gui/fonts";
	public const string NUMS_FONT1 = FONTS_DIR + "/nums1.fnt";
	public const string NUMS_FONT2 = FONTS_DIR + "/nums2.fnt";
	
	public const string GUI_ODNOCLASSNIKI_PNG = "@x/gui/odnoklassniki.png";
	public const string GUI_ODNOCLASSNIKI_BIN = "@x/gui/odnoklassniki.bin";
	/// <summary>
	/// From this line on, paths are static strings rather than const, so they can be reassigned at
	/// run time. init reads their values at the moment it runs to fill texName, spriteName and the
	/// death sounds of the entries.
	/// </summary>
	public static string MENU_BIN = "@x/gui/menu.bin";
	public static string BUS_PNG = "@x/decors/bus.png";
	public static string BUS_BIN = "@x/decors/bus.bin";
	public static string BONUSES_PNG = "@x/decors/bonus.png";
	public static string BONUSES_BIN = "@x/decors/bonus.bin";	
	public static string CUP_PNG = "@x/decors/cup.png";
	public static string CUP_BIN = "@x/decors/cup.bin";
	public static string TRIBUNE_PNG = "@x/decors/tribune@size.png";
	public static string TRIBUNE_BIN = "@x/decors/tribune@size.bin";	
	public static string VIEWERS1_PNG = "@x/decors/viewer1.png";
	public static string VIEWERS1_BIN = "@x/decors/viewer1.bin";
	public static string VIEWERS2_PNG = "@x/decors/viewer2.png";
	public static string VIEWERS2_BIN = "@x/decors/viewer2.bin";
	public static string FIELD_PNG = "@x/theme@/field@size.png";
	public static string FIELD_BIN = "@x/theme@/field@size.bin";	
	public static string OBJECTS_PNG = "@x/theme@/new.png";
	public static string OBJECTS_BIN = "@x/theme@/new.bin";
	public static string SKY_PNG = "@x/theme@/sky.png";
	public static string SKY_BIN = "@x/theme@/sky.bin";
	public static string GUI_UPGRADE_PNG = "@x/gui/upgrade.png";
	public static string GUI_UPGRADE_BIN = "@x/gui/upgrade.bin";
	public static string C_RUNNER_PNG = "@x/enemies/runner.png";
	public static string C_RUNNER_BIN = "@x/enemies/runner.bin";
	public static string C_AF_PNG = "@x/enemies/af.png";
	public static string C_AF_BIN = "@x/enemies/af.bin";
	public static string C_FITNESS_PNG = "@x/enemies/fitness.png";
	public static string C_FITNESS_BIN = "@x/enemies/fitness.bin";
	public static string C_SKIER_PNG = "@x/enemies/skiing.png";
	public static string C_SKIER_BIN = "@x/enemies/skiing.bin";
	public static string C_BLOCK_PNG = "@x/enemies/karatisto.png";
	public static string C_BLOCK_BIN = "@x/enemies/karatisto.bin";
	public static string C_JUMPER_PNG = "@x/enemies/jumper.png";
	public static string C_JUMPER_BIN = "@x/enemies/jumper.bin";
	public static string C_BODY_PNG = "@x/enemies/bodbil.png";
	public static string C_BODY_BIN = "@x/enemies/bodbil.bin";
	public static string C_BOSS_PNG = "@x/enemies/boss.png";
	public static string C_BOSS_BIN = "@x/enemies/boss.bin";
	public static string T_ACTIVE_PNG = "@x/towers/active.png";
	public static string T_ACTIVE_BIN = "@x/towers/active.bin";
	public static string T_PASSIVE_PNG = "@x/towers/passive.png";
	public static string T_PASSIVE_BIN = "@x/towers/passive.bin";
	public static string T_SPLASH_PNG = "@x/towers/balloball.png";
	public static string T_SPLASH_BIN = "@x/towers/balloball.bin";
	public static string T_BOXER_PNG = "@x/towers/box.png";
	public static string T_BOXER_BIN = "@x/towers/box.bin";
	public static string T_BOWLING_PNG = "@x/towers/bouling.png";
	public static string T_BOWLING_BIN = "@x/towers/bouling.bin";
	public static string T_CAPITAN_PNG = "@x/towers/couch.png";
	public static string T_CAPITAN_BIN = "@x/towers/couch.bin";
	public static string T_CHEER_PNG = "@x/towers/cheer.png";
	public static string T_CHEER_BIN = "@x/towers/cheer.bin";
	public static string SHELLS_PNG = "@x/ammo/baseball.png";
	public static string SHELLS_BIN = "@x/ammo/baseball.bin";
	public static string DEATH_PNG = "@x/ammo/boom.png";
	public static string DEATH_BIN = "@x/ammo/boom.bin";
	public static string EXPLODE_PNG = "@x/ammo/bubuh.png";
	public static string EXPLODE_BIN = "@x/ammo/bubuh.bin";
	public static string ROTATER_BIN = "@x/towers/vertushka.bin";
	public static string ROTATER_PNG = "@x/towers/vertushka.png";
	/// <summary>
	/// Sound paths are relative to a sounds folder. Effects are .wav files, and the two music
	/// tracks (STADION_AMBIENCE_MUS and MENU_MUSIC) are .mp3 files.
	/// </summary>
	public static string SELECT_SND = "sounds/s_select.wav";
	public static string WHISTLE_SND = "sounds/whistle.wav";
	public static string ITEM_BUY_SND = "sounds/item_buy.wav";
	public static string ENEMY_DEAD_SND = "sounds/enemy_dead.wav";
	public static string THROW_SND = "sounds/throw.wav";
	public static string BALL_STRIKE_SND = "sounds/ball_strike_1.wav";
	public static string CLICK_FAIL_SND = "sounds/click_fail_1.wav";
	public static string GIRL_1_SND = "sounds/girl_1.wav";
	public static string GIRL_2_SND = "sounds/girl_2.wav";
	public static string GIRL_3_SND = "sounds/girl_3.wav";
	public static string GIRL_GO_SND = "sounds/girl_go.wav";
	public static string AUDITORY_BAD_SND = "sounds/bad_reaction.wav";
	public static string AUDITORY_GOOD_SND = "sounds/good_all2.wav";
	public static string AUDITORY_VUVUZEL_SND = "sounds/vuvuzel.wav";
	public static string STADION_AMBIENCE_MUS = "sounds/stadium_ambience1.mp3";
	public static string BOMB_SND = "sounds/boom_1.wav";
	public static string CAPITAN_SND = "sounds/captain_1.wav";
	public static string CHEER_SND = "sounds/girl1.wav";
	public static string BOWLING_SND = "sounds/whoosh_1_04.wav";
	public static string KICK_SND = "sounds/kick_1_02.wav";
	public static string ELECTRO_SND = "sounds/pig_electro.wav";
	public static string PASSIVE_SND = "sounds/parry_1_02.wav";
	public static string PASSIVE_MULTI_SND = "sounds/parry_all_06.wav";
	public static string STAR_SND = "sounds/star.wav";
	public static string CRACK_SND = "sounds/stone_break.wav";
	public static string MENU_MUSIC = "sounds/menu_1.mp3";
	/// <summary>
	/// Each creep kind has two death sounds, which init assigns to deathSound1 and deathSound2. All
	/// four boss entries share the C_BOSS pair.
	/// </summary>
	public static string C_RUNNER_DEATH1_SND = "sounds/runner_01.wav";
	public static string C_RUNNER_DEATH2_SND = "sounds/runner_02.wav";
	public static string C_AF_DEATH1_SND = "sounds/heavy_01.wav";
	public static string C_AF_DEATH2_SND = "sounds/heavy_02.wav";
	public static string C_FITNESS_DEATH1_SND = "sounds/fintess_01.wav";
	public static string C_FITNESS_DEATH2_SND = "sounds/fintess_02.wav";
	public static string C_SKIER_DEATH1_SND = "sounds/lyzh_01.wav";
	public static string C_SKIER_DEATH2_SND = "sounds/lyzh_02.wav";
	public static string C_BLOCK_DEATH1_SND = "sounds/karatis_01.wav";
	public static string C_BLOCK_DEATH2_SND = "sounds/karatis_02.wav";
	public static string C_JUMPER_DEATH1_SND = "sounds/jumper_01.wav";
	public static string C_JUMPER_DEATH2_SND = "sounds/jumper_02.wav";
	public static string C_BODY_DEATH1_SND = "sounds/bodybilder_01.wav";
	public static string C_BODY_DEATH2_SND = "sounds/bodybilder_02.wav";
	public static string C_BOSS_DEATH1_SND = "sounds/boss_01.wav";
	public static string C_BOSS_DEATH2_SND = "sounds/boss_02.wav";

	//****************************************************************

	/// <summary>
	/// Инициализация данных.
	/// </summary>
	public static void init() {
		// Each call builds a new dictionary and drops all earlier entries. Dictionary.Add throws
		// ArgumentException on a duplicate key, so every key string below must be unique. A second
		// call to init works only because it starts from an empty dictionary.
		datas = new Dictionary<string, object>();
		{
			// Each entry is built inside its own brace block, so the local variable dat can be
			// declared again with a different type in the next block.
			CHitData dat = new CHitData();
			dat.spriteName = SHELLS_BIN;
			dat.texName = SHELLS_PNG;
			dat.anim = 0;
			// "ball_hit" is the hitName of the three queue shells, and "bowling_hit" is the
			// hitName of the three bowling shells. Nothing in init looks these names up, so the
			// order of Add calls does not matter, but each name must match its key exactly.
			datas.Add("ball_hit", dat);
		}
		{
			CHitData dat = new CHitData();
			dat.spriteName = SHELLS_BIN;
			dat.texName = SHELLS_PNG;
			dat.anim = 13;
			datas.Add("bowling_hit", dat);
		}
		{
			CHitData dat = new CHitData();
			dat.spriteName = BONUSES_BIN;
			dat.texName = BONUSES_PNG;
			dat.anim = 7;
			dat.rotate = true;
			// Unlike the other two hits, damage_hit takes its images from the bonus atlas and sets
			// rotate.
			datas.Add("damage_hit", dat);
		}
		{
			CExplodeData dat = new CExplodeData();
			dat.widthFrame = 4;
			dat.widthAnim = 3;
			dat.scale = 1.2f;
			// Explosion entries set no texture names. The four CExplodeData entries differ only in
			// scale: 1.2 here, and 0.7, 1.1 and 1.5 for the three splash shells.
			datas.Add("defense_explode", dat);
		}
		{
			CRadiusBonusData dat = new CRadiusBonusData();
			dat.specs = 0;
			dat.radius = 2.0f;
			dat.damage = 250.0f;
			dat.iconFrame = 29;
			dat.meteors = 10;
			dat.bigIconFrame = 60;
			// Every bonus sets specs to 0. Across the six bonuses, iconFrame values take 28 to 33
			// and bigIconFrame values take the even numbers 54 to 64, each value used once. These
			// values are the starting state that updateData may later pass to update.
			datas.Add("radius_bonus", dat);
		}
		{
			CFakeBonusData dat = new CFakeBonusData();
			dat.specs = 0;
			dat.time = 10.0f;
			dat.iconFrame = 33;
			dat.bigIconFrame = 64;
			// fake, rich, damage and freeze bonuses all use time 10.0. radius_bonus has no time
			// field and instead sets radius, damage and meteors. defense_bonus sets armor instead
			// of time.
			datas.Add("fake_bonus", dat);
		}
		{
			CRichBonusData dat = new CRichBonusData();
			dat.specs = 0;
			dat.time = 10.0f;
			dat.iconFrame = 30;
			dat.bigIconFrame = 62;
			datas.Add("rich_bonus", dat);
		}
		{
			CDamageBonusData dat = new CDamageBonusData();
			dat.specs = 0;
			dat.time = 10.0f;
			dat.multiply = 1.5f;
			dat.iconFrame = 31;
			dat.bigIconFrame = 58;
			datas.Add("damage_bonus", dat);
		}
		{
			CFreezeBonusData dat = new CFreezeBonusData();
			dat.specs = 0;
			dat.time = 10.0f;
			dat.iconFrame = 28;
			dat.bigIconFrame = 56;
			datas.Add("freeze_bonus", dat);
		}
		{
			CDefenseBonusData dat = new CDefenseBonusData();
			dat.specs = 0;
			dat.armor = 3;
			dat.iconFrame = 32;
			dat.bigIconFrame = 54;
			datas.Add("defense_bonus", dat);
		}
		{
			CSnagData dat = new CSnagData();
			dat.mainFrame = 0;
			dat.texName = OBJECTS_PNG;
			dat.spriteName = OBJECTS_BIN;
			dat.plained = false;
			// The four snags, the pedestal and the mound all use the OBJECTS atlas and between
			// them take main frames 0 to 5, each frame once. Only snag2 and snag3 set physicMask,
			// using the one-element arrays {0} and {1}.
			datas.Add("snag", dat);
		}
		{
			CSnagData dat = new CSnagData();
			dat.mainFrame = 4;
			dat.texName = OBJECTS_PNG;
			dat.spriteName = OBJECTS_BIN;
			dat.physicMask = new int[] { 0 };
			dat.plained = false;
			datas.Add("snag2", dat);
		}
		{
			CSnagData dat = new CSnagData();
			dat.mainFrame = 5;
			dat.texName = OBJECTS_PNG;
			dat.spriteName = OBJECTS_BIN;
			dat.physicMask = new int[] { 1 };
			dat.plained = false;
			datas.Add("snag3", dat);
		}
		{
			CSnagData dat = new CSnagData();
			dat.mainFrame = 1;
			dat.texName = OBJECTS_PNG;
			dat.spriteName = OBJECTS_BIN;
			dat.plained = false;
			datas.Add("snag4", dat);
		}
		{
			CPedestalData dat = new CPedestalData();
			dat.mainFrame = 3;
			dat.texName = OBJECTS_PNG;
			dat.spriteName = OBJECTS_BIN;
			datas.Add("pedestal", dat);
		}
		{
			CMoundData dat = new CMoundData();
			dat.mainFrame = 2;
			dat.texName = OBJECTS_PNG;
			dat.spriteName = OBJECTS_BIN;
			datas.Add("mound", dat);
		}
		{
			CCupData dat = new CCupData();
			dat.mainAnim = 1;
			dat.beautyAnim = 2;
			dat.tnt1Frame = 2;
			dat.tnt2Frame = 1;
			dat.tnt3Frame = 0;
			dat.texName = CUP_PNG;
			dat.spriteName = CUP_BIN;
			// The three tnt frames count down: tnt1Frame is 2, tnt2Frame is 1 and tnt3Frame is 0.
			datas.Add("cup", dat);
		}
		{
			CFakeCupData dat = new CFakeCupData();
			dat.anim = 3;
			dat.texName = BONUSES_PNG;
			dat.spriteName = BONUSES_BIN;
			// fake_cup uses the bonus atlas, not the cup atlas.
			datas.Add("fake_cup", dat);
		}
		{
			CDecorData dat = new CDecorData();
			dat.mainFrame = 0;
			dat.anim = -1;
			dat.texName = FIELD_PNG;
			dat.spriteName = FIELD_BIN;
			// top_back and down_back are built identically (FIELD atlas, frame 0, anim -1); only
			// their keys differ.
			datas.Add("top_back", dat);
		}
		{
			CDecorData dat = new CDecorData();
			dat.mainFrame = 0;
			dat.anim = -1;
			dat.texName = FIELD_PNG;
			dat.spriteName = FIELD_BIN;
			datas.Add("down_back", dat);
		}
		{
			CDecorData dat = new CDecorData();
			dat.mainFrame = 17;
			dat.anim = -1;
			dat.blockX = true;
			dat.positeX = 0;
			dat.texName = BUS_PNG;
			dat.spriteName = BUS_BIN;
			// border is the only decor on the BUS atlas. Like ground and auditory below, it sets
			// blockX with positeX 0.
			datas.Add("border", dat);
		}
		{
			CViewerData dat = new CViewerData();
			dat.stayAnim = 0;
			dat.texName = VIEWERS1_PNG;
			dat.spriteName = VIEWERS1_BIN;
			// The three viewer entries differ only in stayAnim (0, 2, 3), and all use VIEWERS1.
			datas.Add("viewer", dat);
		}
		{
			CViewerData dat = new CViewerData();
			dat.stayAnim = 2;
			dat.texName = VIEWERS1_PNG;
			dat.spriteName = VIEWERS1_BIN;
			datas.Add("viewer2", dat);
		}
		{
			CViewerData dat = new CViewerData();
			dat.stayAnim = 3;
			dat.texName = VIEWERS1_PNG;
			dat.spriteName = VIEWERS1_BIN;
			datas.Add("viewer3", dat);
		}
		{
			CGroundData dat = new CGroundData();
			dat.blockX = true;
			dat.positeX = 0;
			dat.blockY = true;
			dat.positeY = 0;
			dat.mainFrame = 0;
			dat.texName = FIELD_PNG;
			dat.spriteName = FIELD_BIN;
			datas.Add("ground", dat);
		}
		{
			CAuditoryData dat = new CAuditoryData();
			dat.blockX = true;
			dat.positeX = 0;
			dat.texName = TRIBUNE_PNG;
			dat.spriteName = TRIBUNE_BIN;
			dat.minStayAnimTime = 1;
			dat.maxStayAnimTime = 5;
			dat.minSmileAnimTime = 0;
			dat.maxSmileAnimTime = 0.5f;
			// The array length of 6 must match the six assignments below. Each SViewerData gets a
			// BIN path, a PNG path and five indices. Each viewer takes one block of five
			// consecutive indices: 0–4 and 5–9 on VIEWERS1, and 0–4, 5–9, 10–14 and 15–19 on
			// VIEWERS2. Within a block, the VIEWERS1 rows pass the second and third values in the
			// opposite order from the VIEWERS2 rows.
			dat.viewers = new SViewerData[6];
			dat.viewers[0] = new SViewerData(VIEWERS1_BIN, VIEWERS1_PNG, 3, 2, 1, 0, 4);
			dat.viewers[1] = new SViewerData(VIEWERS1_BIN, VIEWERS1_PNG, 9, 7, 6, 5, 8);
			dat.viewers[2] = new SViewerData(VIEWERS2_BIN, VIEWERS2_PNG, 3, 1, 2, 0, 4);
			dat.viewers[3] = new SViewerData(VIEWERS2_BIN, VIEWERS2_PNG, 8, 6, 7, 5, 9);
			dat.viewers[4] = new SViewerData(VIEWERS2_BIN, VIEWERS2_PNG, 13, 11, 12, 10, 14);
			dat.viewers[5] = new SViewerData(VIEWERS2_BIN, VIEWERS2_PNG, 18, 16, 17, 15, 19);
			datas.Add("auditory", dat);
		}

		// выстрелы
		{
			// The three queue shells are identical except for their keys, so each tower level can
			// name its own shell entry.
			CQueueShellData dat = new CQueueShellData();
			dat.mainFrame = 0;
			dat.mainFrame2 = 1;
			dat.texName = SHELLS_PNG;
			dat.spriteName = SHELLS_BIN;
			dat.hitName = "ball_hit";
			datas.Add("queue_shell", dat);
		}
		{
			CQueueShellData dat = new CQueueShellData();
			dat.mainFrame = 0;
			dat.mainFrame2 = 1;
			dat.texName = SHELLS_PNG;
			dat.spriteName = SHELLS_BIN;
			dat.hitName = "ball_hit";
			datas.Add("queue_shell2", dat);
		}
		{
			CQueueShellData dat = new CQueueShellData();
			dat.mainFrame = 0;
			dat.mainFrame2 = 1;
			dat.texName = SHELLS_PNG;
			dat.spriteName = SHELLS_BIN;
			dat.hitName = "ball_hit";
			datas.Add("queue_shell3", dat);
		}
		{
			// Each bowling shell level uses a block of move animations: 1–5 for level 1 and 6–10
			// for level 2, with crash animations 12 and 14. Only down, up, right, right-down and
			// right-up are set. The third level uses animation 15 for every direction, sets fire,
			// and crashes with animation 17.
			CBowlingShellData dat = new CBowlingShellData();
			dat.hitName = "bowling_hit";
			dat.crashAnim = 12;
			dat.moveAnimDown = 1;
			dat.moveAnimUp = 5;
			dat.moveAnimRight = 3;
			dat.moveAnimRightDown = 2;
			dat.moveAnimRightUp = 4;
			dat.texName = SHELLS_PNG;
			dat.spriteName = SHELLS_BIN;
			datas.Add("bowling_shell", dat);
		}
		{
			CBowlingShellData dat = new CBowlingShellData();
			dat.hitName = "bowling_hit";
			dat.crashAnim = 14;
			dat.moveAnimDown = 6;
			dat.moveAnimUp = 10;
			dat.moveAnimRight = 8;
			dat.moveAnimRightDown = 7;
			dat.moveAnimRightUp = 9;
			dat.texName = SHELLS_PNG;
			dat.spriteName = SHELLS_BIN;
			datas.Add("bowling_shell2", dat);
		}
		{
			CBowlingShellData dat = new CBowlingShellData();
			dat.hitName = "bowling_hit";
			dat.fire = true;
			dat.crashAnim = 17;
			dat.moveAnimDown = 15;
			dat.moveAnimUp = 15;
			dat.moveAnimRight = 15;
			dat.moveAnimRightDown = 15;
			dat.moveAnimRightUp = 15;
			dat.texName = SHELLS_PNG;
			dat.spriteName = SHELLS_BIN;
			datas.Add("bowling_shell3", dat);
		}
		{
			CExplodeData dat = new CExplodeData();
			dat.widthFrame = 4;
			dat.widthAnim = 3;
			dat.scale = 0.7f;
			// Each splash explosion entry is added before the arc shell that names it in
			// explodeName. Nothing here resolves that name, so only the exact spelling has to
			// match.
			datas.Add("splash_shell_explode", dat);
		}
		{
			// navigate is false only for the first splash shell. Only splash_shell3 sets
			// traceStartFrame to something other than -1 (38), and it also sets traceFramesCount
			// to 3.
			CArcShellData dat = new CArcShellData();
			dat.navigate = false;
			dat.mainFrame = 36;
			dat.traceStartFrame = -1;
			dat.texName = SHELLS_PNG;
			dat.spriteName = SHELLS_BIN;
			dat.explodeName = "splash_shell_explode";
			datas.Add("splash_shell", dat);
		}
		{
			CExplodeData dat = new CExplodeData();
			dat.widthFrame = 4;
			dat.widthAnim = 3;
			dat.scale = 1.1f;
			datas.Add("splash_shell2_explode", dat);
		}
		{
			CArcShellData dat = new CArcShellData();
			dat.navigate = true;
			dat.mainFrame = 37;
			dat.traceStartFrame = -1;
			dat.texName = SHELLS_PNG;
			dat.spriteName = SHELLS_BIN;
			dat.explodeName = "splash_shell2_explode";
			datas.Add("splash_shell2", dat);
		}
		{
			CExplodeData dat = new CExplodeData();
			dat.widthFrame = 4;
			dat.widthAnim = 3;
			dat.scale = 1.5f;
			datas.Add("splash_shell3_explode", dat);
		}
		{
			CArcShellData dat = new CArcShellData();
			dat.navigate = true;
			dat.mainFrame = 36;
			dat.traceStartFrame = 38;
			dat.traceFramesCount = 3;
			dat.texName = SHELLS_PNG;
			dat.spriteName = SHELLS_BIN;
			dat.explodeName = "splash_shell3_explode";
			datas.Add("splash_shell3", dat);
		}
		{
			// sniper_shell sets no hitName, unlike the queue shells and bowling shells.
			CLineShellData dat = new CLineShellData();
			dat.mainFrame = 0;
			dat.texName = SHELLS_PNG;
			dat.spriteName = SHELLS_BIN;
			datas.Add("sniper_shell", dat);
		}

		// башни
		{
			// upgradeData names the key of the next level, and upgradeType names its class. The
			// chain runs splash_tower → splash_tower2 → splash_tower3, and the last level sets
			// neither field. Each level takes six animations in the order stay, stayRand, front,
			// front2, back, back2: 0–5, 6–11 and 12–17. Only the first level of a chain sets
			// iconFrame.
			CSimpleExTowerData dat = new CSimpleExTowerData();
			dat.upgradeData = "splash_tower2";
			dat.upgradeType = typeof(CSimpleExTower);
			dat.stayAnim = 0;
			dat.stayRandAnim = 1;
			dat.minStayRandTime = 2;
			dat.maxStayRandTime = 4;
			dat.atackAnimFront = 2;
			dat.atackAnimFront2 = 3;
			dat.atackAnimBack = 4;
			dat.atackAnimBack2 = 5;
			dat.positeFrameFront = 0;
			dat.positeFrameBack = 1;
			dat.positeFrameFront2 = 0;
			dat.positeFrameBack2 = 1;
			dat.texName = T_SPLASH_PNG;
			dat.spriteName = T_SPLASH_BIN;
			dat.iconFrame = 18;
			dat.atackFrame = 29;
			dat.mainFrame = 8;
			dat.shellData = "splash_shell";
			dat.shellType = typeof(CArcShell);
			datas.Add("splash_tower", dat);
		}
		{
			CSimpleExTowerData dat = new CSimpleExTowerData();
			dat.upgradeData = "splash_tower3";
			dat.upgradeType = typeof(CSimpleExTower);
			dat.stayAnim = 6;
			dat.stayRandAnim = 7;
			dat.minStayRandTime = 2;
			dat.maxStayRandTime = 4;
			dat.atackAnimFront = 8;
			dat.atackAnimFront2 = 9;
			dat.atackAnimBack = 10;
			dat.atackAnimBack2 = 11;
			dat.positeFrameFront = 2;
			dat.positeFrameBack = 3;
			dat.positeFrameFront2 = 2;
			dat.positeFrameBack2 = 3;
			dat.texName = T_SPLASH_PNG;
			dat.spriteName = T_SPLASH_BIN;
			dat.atackFrame = 29;
			dat.mainFrame = 8;
			dat.shellData = "splash_shell2";
			dat.shellType = typeof(CArcShell);
			datas.Add("splash_tower2", dat);
		}
		{
			CSimpleExTowerData dat = new CSimpleExTowerData();
			dat.stayAnim = 12;
			dat.stayRandAnim = 13;
			dat.minStayRandTime = 2;
			dat.maxStayRandTime = 4;
			dat.atackAnimFront = 14;
			dat.atackAnimFront2 = 15;
			dat.atackAnimBack = 16;
			dat.atackAnimBack2 = 17;
			dat.positeFrameFront = 7;
			dat.positeFrameBack = 5;
			dat.positeFrameFront2 = 4;
			dat.positeFrameBack2 = 6;
			dat.texName = T_SPLASH_PNG;
			dat.spriteName = T_SPLASH_BIN;
			dat.atackFrame = 13;
			dat.mainFrame = 8;
			dat.shellData = "splash_shell3";
			dat.shellType = typeof(CArcShell);
			datas.Add("splash_tower3", dat);
		}
		{
			// Each bowling level takes four animations (0–3, 4–7, 8–11). The back attack animation
			// is one below the front one; for example, level 1 uses back 2 and front 3.
			CSimpleTowerData dat = new CSimpleTowerData();
			dat.upgradeData = "bowling_tower2";
			dat.upgradeType = typeof(CSimpleTower);
			dat.stayAnim = 0;
			dat.stayRandAnim = 1;
			dat.minStayRandTime = 2;
			dat.maxStayRandTime = 4;
			dat.atackAnimFront = 3;
			dat.atackAnimBack = 2;
			dat.texName = T_BOWLING_PNG;
			dat.spriteName = T_BOWLING_BIN;
			dat.iconFrame = 20;
			dat.atackFrame = 7;
			dat.positeFrameFront = 0;
			dat.positeFrameBack = 1;
			dat.mainFrame = 6;
			dat.shellData = "bowling_shell";
			dat.shellType = typeof(CBowlingShell);
			datas.Add("bowling_tower", dat);
		}
		{
			CSimpleTowerData dat = new CSimpleTowerData();
			dat.upgradeData = "bowling_tower3";
			dat.upgradeType = typeof(CSimpleTower);
			dat.stayAnim = 4;
			dat.stayRandAnim = 5;
			dat.minStayRandTime = 2;
			dat.maxStayRandTime = 4;
			dat.atackAnimFront = 7;
			dat.atackAnimBack = 6;
			dat.texName = T_BOWLING_PNG;
			dat.spriteName = T_BOWLING_BIN;
			dat.atackFrame = 5;
			dat.positeFrameFront = 0;
			dat.positeFrameBack = 1;
			dat.mainFrame = 6;
			dat.shellData = "bowling_shell2";
			dat.shellType = typeof(CBowlingShell);
			datas.Add("bowling_tower2", dat);
		}
		{
			CSimpleTowerData dat = new CSimpleTowerData();
			dat.stayAnim = 8;
			dat.stayRandAnim = 9;
			dat.minStayRandTime = 2;
			dat.maxStayRandTime = 4;
			dat.atackAnimFront = 11;
			dat.atackAnimBack = 10;
			dat.texName = T_BOWLING_PNG;
			dat.spriteName = T_BOWLING_BIN;
			dat.atackFrame = 6;
			dat.positeFrameFront = 4;
			dat.positeFrameBack = 5;
			dat.mainFrame = 6;
			dat.shellData = "bowling_shell3";
			dat.shellType = typeof(CBowlingShell);
			datas.Add("bowling_tower3", dat);
		}
		{
			// The cheer levels use poser animations 0–2, then 3–4 with poserAnim3 set to -1, then
			// 5–7.
			CCheerTowerData dat = new CCheerTowerData();
			dat.upgradeType = typeof(CCheerTower);
			dat.upgradeData = "cheer_tower2";
			dat.texName = T_CHEER_PNG;
			dat.spriteName = T_CHEER_BIN;
			dat.poserAnim1 = 0;
			dat.poserAnim2 = 1;
			dat.poserAnim3 = 2;
			dat.iconFrame = 22;
			dat.mainFrame = 6;
			datas.Add("cheer_tower", dat);
		}
		{
			CCheerTowerData dat = new CCheerTowerData();
			dat.upgradeType = typeof(CCheerTower);
			dat.upgradeData = "cheer_tower3";
			dat.poserAnim1 = 3;
			dat.poserAnim2 = 4;
			dat.poserAnim3 = -1;
			dat.texName = T_CHEER_PNG;
			dat.spriteName = T_CHEER_BIN;
			dat.mainFrame = 6;
			datas.Add("cheer_tower2", dat);
		}
		{
			CCheerTowerData dat = new CCheerTowerData();
			dat.poserAnim1 = 5;
			dat.poserAnim2 = 6;
			dat.poserAnim3 = 7;
			dat.texName = T_CHEER_PNG;
			dat.spriteName = T_CHEER_BIN;
			dat.mainFrame = 6;
			datas.Add("cheer_tower3", dat);
		}
		{
			// Capitan levels differ only in stayAnim (0, 1, 2). They set no attack animations, no
			// shell and no stay times.
			CCapitanTowerData dat = new CCapitanTowerData();
			dat.upgradeType = typeof(CCapitanTower);
			dat.upgradeData = "capitan_tower2";
			dat.stayAnim = 0;
			dat.stayRandAnim = -1;
			dat.texName = T_CAPITAN_PNG;
			dat.spriteName = T_CAPITAN_BIN;
			dat.iconFrame = 24;
			dat.mainFrame = 6;
			datas.Add("capitan_tower", dat);
		}
		{
			CCapitanTowerData dat = new CCapitanTowerData();
			dat.upgradeType = typeof(CCapitanTower);
			dat.upgradeData = "capitan_tower3";
			dat.stayAnim = 1;
			dat.stayRandAnim = -1;
			dat.texName = T_CAPITAN_PNG;
			dat.spriteName = T_CAPITAN_BIN;
			dat.mainFrame = 6;
			datas.Add("capitan_tower2", dat);
		}
		{
			CCapitanTowerData dat = new CCapitanTowerData();
			dat.stayAnim = 2;
			dat.stayRandAnim = -1;
			dat.texName = T_CAPITAN_PNG;
			dat.spriteName = T_CAPITAN_BIN;
			dat.mainFrame = 6;
			datas.Add("capitan_tower3", dat);
		}
		{
			// The kick tower data type uses a field spelled attackFrame, while the other tower
			// data types here use atackFrame; the two spellings are separate members.
			CKickTowerData dat = new CKickTowerData();
			dat.upgradeData = "kick_tower2";
			dat.upgradeType = typeof(CKickTower);
			dat.stayAnim = 0;
			dat.stayRandAnim = -1;
			dat.texName = T_BOXER_PNG;
			dat.spriteName = T_BOXER_BIN;
			dat.atackAnimFront = 2;
			dat.atackAnimBack = 1;
			dat.iconFrame = 16;
			dat.attackFrame = 5;
			dat.reloadAnimCircle = 3;
			dat.reloadAnimEnd = 4;
			dat.mainFrame = 6;
			datas.Add("kick_tower", dat);
		}
		{
			CKickTowerData dat = new CKickTowerData();
			dat.upgradeData = "kick_tower3";
			dat.upgradeType = typeof(CKickTower);
			dat.stayAnim = 5;
			dat.stayRandAnim = -1;
			dat.texName = T_BOXER_PNG;
			dat.spriteName = T_BOXER_BIN;
			dat.atackAnimFront = 7;
			dat.atackAnimBack = 6;
			dat.attackFrame = 9;
			dat.reloadAnimCircle = 8;
			dat.reloadAnimEnd = 9;
			dat.mainFrame = 6;
			datas.Add("kick_tower2", dat);
		}
		{
			// Only the third kick level sets a random stay animation (with times 3 to 6) and sets
			// electro.
			CKickTowerData dat = new CKickTowerData();
			dat.stayAnim = 10;
			dat.stayRandAnim = 11;
			dat.minStayRandTime = 3;
			dat.maxStayRandTime = 6;
			dat.texName = T_BOXER_PNG;
			dat.spriteName = T_BOXER_BIN;
			dat.atackAnimFront = 13;
			dat.atackAnimBack = 12;
			dat.attackFrame = 5;
			dat.reloadAnimCircle = 14;
			dat.reloadAnimEnd = 15;
			dat.electro = true;
			dat.mainFrame = 6;
			datas.Add("kick_tower3", dat);
		}
		{
			// sniper_tower uses the passive tower atlas but the CSimpleTowerData type, and it
			// fires sniper_shell through CLineShell. It names no upgrade.
			CSimpleTowerData dat = new CSimpleTowerData();
			dat.stayAnim = 0;
			dat.atackAnimFront = 2;
			dat.atackAnimBack = 1;
			dat.texName = T_PASSIVE_PNG;
			dat.spriteName = T_PASSIVE_BIN;
			dat.iconFrame = 12;
			dat.atackFrame = 7;
			dat.shellData = "sniper_shell";
			dat.shellType = typeof(CLineShell);
			datas.Add("sniper_tower", dat);
		}
		{
			// Every passive level uses atackFrame 4 and positeFrameMulti 6. The third level sets
			// upgradeData and upgradeType to null explicitly, while other last levels simply leave
			// them out.
			CQueuePassiveTowerData dat = new CQueuePassiveTowerData();
			dat.upgradeData = "passive_tower2";
			dat.upgradeType = typeof(CQueuePassiveTower);
			dat.atackFrame = 4;
			dat.stayAnim = 0;
			dat.stayRandAnim = -1;
			dat.atackAnimFront = 2;
			dat.atackAnimBack = 1;
			dat.positeFrameFront = 1;
			dat.positeFrameBack = 0;
			dat.positeFrameMulti = 6;
			dat.texName = T_PASSIVE_PNG;
			dat.spriteName = T_PASSIVE_BIN;
			dat.iconFrame = 14;
			dat.mainFrame = 6;
			datas.Add("passive_tower", dat);
		}
		{
			CQueuePassiveTowerData dat = new CQueuePassiveTowerData();
			dat.upgradeData = "passive_tower3";
			dat.upgradeType = typeof(CQueuePassiveTower);
			dat.atackFrame = 4;
			dat.stayAnim = 3;
			dat.stayRandAnim = 4;
			dat.minStayRandTime = 1;
			dat.maxStayRandTime = 1.5f;
			dat.atackAnimFront = 6;
			dat.atackAnimBack = 5;
			dat.positeFrameFront = 3;
			dat.positeFrameBack = 2;
			dat.positeFrameMulti = 6;
			dat.texName = T_PASSIVE_PNG;
			dat.spriteName = T_PASSIVE_BIN;
			dat.mainFrame = 6;
			datas.Add("passive_tower2", dat);
		}
		{
			CQueuePassiveTowerData dat = new CQueuePassiveTowerData();
			dat.upgradeData = null;
			dat.upgradeType = null;
			dat.atackFrame = 4;
			dat.stayAnim = 7;
			dat.stayRandAnim = -1;
			dat.atackAnimFront = 9;
			dat.atackAnimBack = 8;
			dat.positeFrameFront = 5;
			dat.positeFrameBack = 4;
			dat.positeFrameMulti = 6;
			dat.texName = T_PASSIVE_PNG;
			dat.spriteName = T_PASSIVE_BIN;
			dat.mainFrame = 6;
			datas.Add("passive_tower3", dat);
		}
		{
			// The active towers set shellData but not shellType, unlike the simple towers, which
			// set both.
			CQueueActiveTowerData dat = new CQueueActiveTowerData();
			dat.upgradeData = "active_tower2";
			dat.upgradeType = typeof(CQueueActiveTower);
			dat.stayAnim = 0;
			dat.stayRandAnim = 1;
			dat.minStayRandTime = 1;
			dat.maxStayRandTime = 1.5f;
			dat.atackAnimFront = 3;
			dat.atackAnimBack = 2;
			dat.positeFrameFront = 0;
			dat.positeFrameBack = 1;
			dat.texName = T_ACTIVE_PNG;
			dat.spriteName = T_ACTIVE_BIN;
			dat.shellData = "queue_shell";
			dat.iconFrame = 12;
			dat.atackFrame = 4;
			dat.mainFrame = 6;
			datas.Add("active_tower", dat);
		}
		{
			CQueueActiveTowerData dat = new CQueueActiveTowerData();
			dat.upgradeData = "active_tower3";
			dat.upgradeType = typeof(CQueueActiveTower);
			dat.stayAnim = 4;
			dat.stayRandAnim = -1;
			dat.atackAnimFront = 6;
			dat.atackAnimBack = 5;
			dat.positeFrameFront = 2;
			dat.positeFrameBack = 3;
			dat.texName = T_ACTIVE_PNG;
			dat.spriteName = T_ACTIVE_BIN;
			dat.shellData = "queue_shell2";
			dat.atackFrame = 4;
			dat.mainFrame = 6;
			datas.Add("active_tower2", dat);
		}
		{
			CQueueActiveTowerData dat = new CQueueActiveTowerData();
			dat.stayAnim = 7;
			dat.stayRandAnim = 8;
			dat.minStayRandTime = 2;
			dat.maxStayRandTime = 4;
			dat.atackAnimFront = 10;
			dat.atackAnimBack = 9;
			dat.positeFrameFront = 4;
			dat.positeFrameBack = 5;
			dat.texName = T_ACTIVE_PNG;
			dat.spriteName = T_ACTIVE_BIN;
			dat.shellData = "queue_shell3";
			dat.atackFrame = 5;
			dat.mainFrame = 6;
			datas.Add("active_tower3", dat);
		}

		// враги
		{
			// Every creep that is not a boss uses move animations front 2, back 0, left 3 and
			// right 1. freezeFrame differs by kind: fitness 28, af 27, runner 26, skier 29, karate
			// 33, jumper 34 and body 35.
			CCreepData dat = new CCreepData();
			dat.mainFrame = 2;
			dat.moveAnimFront = 2;
			dat.moveAnimBack = 0;
			dat.moveAnimLeft = 3;
			dat.moveAnimRight = 1;
			dat.freezeFrame = 28;
			dat.texName = C_FITNESS_PNG;
			dat.spriteName = C_FITNESS_BIN;
			dat.deathSound1 = C_FITNESS_DEATH1_SND;
			dat.deathSound2 = C_FITNESS_DEATH2_SND;
			datas.Add("simple_creep", dat);
		}
		{
			CCreepData dat = new CCreepData();
			dat.mainFrame = 0;
			dat.moveAnimFront = 2;
			dat.moveAnimBack = 0;
			dat.moveAnimLeft = 3;
			dat.moveAnimRight = 1;
			dat.freezeFrame = 27;
			dat.texName = C_AF_PNG;
			dat.spriteName = C_AF_BIN;
			dat.deathSound1 = C_AF_DEATH1_SND;
			dat.deathSound2 = C_AF_DEATH2_SND;
			datas.Add("heavy_creep", dat);
		}
		{
			CCreepData dat = new CCreepData();
			dat.mainFrame = 8;
			dat.moveAnimFront = 2;
			dat.moveAnimBack = 0;
			dat.moveAnimLeft = 3;
			dat.moveAnimRight = 1;
			dat.freezeFrame = 26;
			dat.texName = C_RUNNER_PNG;
			dat.spriteName = C_RUNNER_BIN;
			dat.deathSound1 = C_RUNNER_DEATH1_SND;
			dat.deathSound2 = C_RUNNER_DEATH2_SND;
			datas.Add("fast_creep", dat);
		}
		{
			// The accel animations are the move animations shifted by 4; for example, move front 2
			// becomes accel front 6 and move left 3 becomes accel left 7. jump_creep below uses
			// the same +4 layout for its jump animations.
			CAccelCreepData dat = new CAccelCreepData();
			dat.moveAnimFront = 2;
			dat.moveAnimBack = 0;
			dat.moveAnimLeft = 3;
			dat.moveAnimRight = 1;
			dat.accelAnimFront = 6;
			dat.accelAnimBack = 4;
			dat.accelAnimLeft = 7;
			dat.accelAnimRight = 5;
			dat.texName = C_SKIER_PNG;
			dat.spriteName = C_SKIER_BIN;
			dat.freezeFrame = 29;
			dat.deathSound1 = C_SKIER_DEATH1_SND;
			dat.deathSound2 = C_SKIER_DEATH2_SND;
			datas.Add("direct_accel_creep", dat);
		}
		{
			// health_accel_creep, tennis_creep and chess_creep reuse the runner and af atlases and
			// set no freezeFrame, mainFrame or death sounds.
			CAccelCreepData dat = new CAccelCreepData();
			dat.moveAnimFront = 2;
			dat.moveAnimBack = 0;
			dat.moveAnimLeft = 3;
			dat.moveAnimRight = 1;
			dat.texName = C_RUNNER_PNG;
			dat.spriteName = C_RUNNER_BIN;
			datas.Add("health_accel_creep", dat);
		}
		{
			CJumpCreepData dat = new CJumpCreepData();
			dat.moveAnimFront = 2;
			dat.moveAnimBack = 0;
			dat.moveAnimLeft = 3;
			dat.moveAnimRight = 1;
			dat.jumpAnimFront = 6;
			dat.jumpAnimBack = 4;
			dat.jumpAnimLeft = 7;
			dat.jumpAnimRight = 5;
			dat.startJumpFrame = 2;
			dat.endJumpFrame = 8;
			dat.texName = C_JUMPER_PNG;
			dat.spriteName = C_JUMPER_BIN;
			dat.freezeFrame = 34;
			dat.deathSound1 = C_JUMPER_DEATH1_SND;
			dat.deathSound2 = C_JUMPER_DEATH2_SND;
			datas.Add("jump_creep", dat);
		}
		{
			CCreepData dat = new CCreepData();
			dat.moveAnimFront = 2;
			dat.moveAnimBack = 0;
			dat.moveAnimLeft = 3;
			dat.moveAnimRight = 1;
			dat.texName = C_RUNNER_PNG;
			dat.spriteName = C_RUNNER_BIN;
			datas.Add("tennis_creep", dat);
		}
		{
			CCreepData dat = new CCreepData();
			dat.moveAnimFront = 2;
			dat.moveAnimBack = 0;
			dat.moveAnimLeft = 3;
			dat.moveAnimRight = 1;
			dat.texName = C_AF_PNG;
			dat.spriteName = C_AF_BIN;
			datas.Add("chess_creep", dat);
		}
		{
			// block_creep blocks for 3.0 seconds and uses frames 4 to 11 for the block. Its push
			// frames are 6, 5 and 8, and finalDistance is 0.25.
			CBlockCreepData dat = new CBlockCreepData();
			dat.blockTime = 3.0f;
			dat.moveAnimFront = 2;
			dat.moveAnimBack = 0;
			dat.moveAnimLeft = 3;
			dat.moveAnimRight = 1;
			dat.freezeFrame = 33;
			dat.texName = C_BLOCK_PNG;
			dat.spriteName = C_BLOCK_BIN;
			dat.blockAnim = 4;
			dat.invisAnim = 5;
			dat.startBlockFrame = 4;
			dat.endBlockFrame = 11;
			dat.pushFrame1 = 6;
			dat.pushFrame2 = 5;
			dat.pushFrame3 = 8;
			dat.finalDistance = 0.25f;
			dat.deathSound1 = C_BLOCK_DEATH1_SND;
			dat.deathSound2 = C_BLOCK_DEATH2_SND;
			datas.Add("block_creep", dat);
		}
		{
			CBodyCreepData dat = new CBodyCreepData();
			dat.mainFrame = 47;
			dat.moveAnimFront = 2;
			dat.moveAnimBack = 0;
			dat.moveAnimLeft = 3;
			dat.moveAnimRight = 1;
			dat.poserAnim1 = 4;
			dat.poserAnim2 = 5;
			dat.texName = C_BODY_PNG;
			dat.spriteName = C_BODY_BIN;
			dat.freezeFrame = 35;
			dat.deathSound1 = C_BODY_DEATH1_SND;
			dat.deathSound2 = C_BODY_DEATH2_SND;
			datas.Add("body_creep", dat);
		}
		{
			CCreepData dat = new CCreepData();
			// The four boss entries share the boss atlas and freezeFrame 36. Each takes the next
			// group of four move animations (0–3, 4–7, 8–11, 12–15) and the next deathBossAnim (16
			// to 19). boss3 and boss4 use CAccelCreepData but set no accel animations.
			dat.boss = true;
			dat.moveAnimFront = 2;
			dat.moveAnimBack = 0;
			dat.moveAnimLeft = 3;
			dat.moveAnimRight = 1;
			dat.texName = C_BOSS_PNG;
			dat.spriteName = C_BOSS_BIN;
			dat.freezeFrame = 36;
			dat.deathBossAnim = 16;
			dat.deathSound1 = C_BOSS_DEATH1_SND;
			dat.deathSound2 = C_BOSS_DEATH2_SND;
			datas.Add("boss_creep", dat);
		}
		{
			CCreepData dat = new CCreepData();
			dat.boss = true;
			dat.moveAnimFront = 6;
			dat.moveAnimBack = 4;
			dat.moveAnimLeft = 7;
			dat.moveAnimRight = 5;
			dat.texName = C_BOSS_PNG;
			dat.spriteName = C_BOSS_BIN;
			dat.freezeFrame = 36;
			dat.deathBossAnim = 17;
			dat.deathSound1 = C_BOSS_DEATH1_SND;
			dat.deathSound2 = C_BOSS_DEATH2_SND;
			datas.Add("boss2_creep", dat);
		}
		{
			CAccelCreepData dat = new CAccelCreepData();
			dat.boss = true;
			dat.moveAnimFront = 10;
			dat.moveAnimBack = 8;
			dat.moveAnimLeft = 11;
			dat.moveAnimRight = 9;
			dat.texName = C_BOSS_PNG;
			dat.spriteName = C_BOSS_BIN;
			dat.freezeFrame = 36;
			dat.deathBossAnim = 18;
			dat.deathSound1 = C_BOSS_DEATH1_SND;
			dat.deathSound2 = C_BOSS_DEATH2_SND;
			datas.Add("boss3_creep", dat);
		}
		{
			CAccelCreepData dat = new CAccelCreepData();
			dat.boss = true;
			dat.moveAnimFront = 14;
			dat.moveAnimBack = 12;
			dat.moveAnimLeft = 15;
			dat.moveAnimRight = 13;
			dat.texName = C_BOSS_PNG;
			dat.spriteName = C_BOSS_BIN;
			dat.freezeFrame = 36;
			dat.deathBossAnim = 19;
			dat.deathSound1 = C_BOSS_DEATH1_SND;
			dat.deathSound2 = C_BOSS_DEATH2_SND;
			datas.Add("boss4_creep", dat);
		}
		// advertTowers has a fixed length of 6, set at its declaration, and indices 0 to 5 fill it
		// completely. A seventh entry would throw IndexOutOfRangeException unless that length is
		// raised. Each name must be a datas key. bowling_tower appears twice, with levels 4 and
		// 20.
		advertTowers[0] = new InfoReklamTower(7, "splash_tower", 1);
		advertTowers[1] = new InfoReklamTower(14, "kick_tower", 1);
		advertTowers[2] = new InfoReklamTower(10, "cheer_tower", 0);
		advertTowers[3] = new InfoReklamTower(30, "capitan_tower", 0);
		advertTowers[4] = new InfoReklamTower(4, "bowling_tower", 0);
		advertTowers[5] = new InfoReklamTower(20, "bowling_tower", 0);
	}

	/// <summary>
	/// Доступные башни для редактора.
	/// </summary>
	public static SMakeObjectData[] makeAvailableTowers() {
		// Each call returns a new array, so a caller can change its copy without affecting later
		// calls. Each key is the first level of an upgrade chain, and its class matches the
		// upgradeType that chain uses. The array size of 7 must match the number of assignments.
		SMakeObjectData[] tower = new SMakeObjectData[7];
		tower[0] = new SMakeObjectData("active_tower", typeof(CQueueActiveTower));
		tower[1] = new SMakeObjectData("splash_tower", typeof(CSimpleExTower));
		tower[2] = new SMakeObjectData("kick_tower", typeof(CKickTower));
		tower[3] = new SMakeObjectData("cheer_tower", typeof(CCheerTower));
		tower[4] = new SMakeObjectData("passive_tower", typeof(CQueuePassiveTower));
		tower[5] = new SMakeObjectData("bowling_tower", typeof(CSimpleTower));
		tower[6] = new SMakeObjectData("capitan_tower", typeof(CCapitanTower));
		return tower;
	}

	/// <summary>
	/// Доступные бонусы для редактора.
	/// </summary>
	public static SMakeObjectData[] makeAvailableBonuses() {
		// Six bonus keys, each paired with its runtime class. The array size must match the number
		// of assignments.
		SMakeObjectData[] bonus = new SMakeObjectData[6];
		bonus[0] = new SMakeObjectData("radius_bonus", typeof(CRadiusBonus));
		bonus[1] = new SMakeObjectData("defense_bonus", typeof(CDefenseBonus));
		bonus[2] = new SMakeObjectData("fake_bonus", typeof(CFakeBonus));
		bonus[3] = new SMakeObjectData("rich_bonus", typeof(CRichBonus));
		bonus[4] = new SMakeObjectData("damage_bonus", typeof(CDamageBonus));
		bonus[5] = new SMakeObjectData("freeze_bonus", typeof(CFreezeBonus));
		return bonus;
	}

	/// <summary>
	/// Доступные волны для редактора.
	/// </summary>
	public static SMakeObjectData[] makeAvailableCreeps() {
		// The runtime class is chosen here independently of the data class. simple, heavy and fast
		// creeps (CCreepData) run as CKickCreep, and boss3 and boss4 (CAccelCreepData) run as
		// CHealthAccelCreep.
		SMakeObjectData[] wave = new SMakeObjectData[11];
		wave[0] = new SMakeObjectData("simple_creep", typeof(CKickCreep));
		wave[1] = new SMakeObjectData("heavy_creep", typeof(CKickCreep));
		wave[2] = new SMakeObjectData("fast_creep", typeof(CKickCreep));
		wave[3] = new SMakeObjectData("block_creep", typeof(CBlockCreep));
		wave[4] = new SMakeObjectData("direct_accel_creep", typeof(CDirectAccelCreep));
		wave[5] = new SMakeObjectData("body_creep", typeof(CBodyCreep));
		wave[6] = new SMakeObjectData("jump_creep", typeof(CJumpCreep));
		wave[7] = new SMakeObjectData("boss_creep", typeof(CCreep));
		wave[8] = new SMakeObjectData("boss2_creep", typeof(CCreep));
		wave[9] = new SMakeObjectData("boss3_creep", typeof(CHealthAccelCreep));
		wave[10] = new SMakeObjectData("boss4_creep", typeof(CHealthAccelCreep));
		return wave;
	}
	
	/// <summary>
	/// Количество пикселей в игровом пространстве на единицу размера выбранного
	/// в настройках. (процент максимального размера)
	/// </summary>
	public static float getKoef() {
		// The result is recomputed on every call from the current gameplay size. Dividing by the
		// float 640.0f avoids integer truncation: a size of 640 gives 1.0, 960 gives 1.5 and 320
		// gives 0.5.
		return Pather.getGameplaySize() / 640.0f;
	}

	/// <summary>
	/// Длина шестиугольника - 84 для разрешения 640х960.
	/// </summary>
	public static float getHexLength() {
		// With koef 1.5 the length is 126; with koef 0.5 it is 42.
		return 84.0f * getKoef();
	}
	
	/// <summary>
	/// Наличие запрошенных данных.
	/// </summary>
	public static bool isDataExists(string dataName) {
		// This needs init to have run. It does not touch or fill the getData cache.
		return datas.ContainsKey(dataName);
	}
	
	/// <summary>
	/// Наличие запрошенных данных с проверкой типа данных.
	/// </summary>
	public static bool isDataExists(string dataName, System.Type type) {
		// The type must match exactly, so a derived class does not count as its base type. For
		// example, "boss3_creep" holds CAccelCreepData, so checking it against typeof(CCreepData)
		// returns false whatever the class relations are.
		return datas.ContainsKey(dataName) && datas[dataName].GetType() == type;
	}
	
	/// <summary>
	/// Возвращение запрошенных данных с приведением к типу T.
	/// </summary>
	public static T getData<T>(string dataName) {

		// если запрошенное повторяет последнее
		if (lastName == dataName) {
			// String == compares contents, so an equal name built elsewhere still hits the cache.
			// A hit skips datas entirely.
			return (T)lastData;
		}

		// провера наличия запрошенных данных
		if (!datas.ContainsKey(dataName)) {
			// If Fwk.error returns instead of throwing, the dictionary indexer below throws
			// KeyNotFoundException for the missing name.
			Fwk.error("data not found: " + dataName);
		}
		
		// приведение к типу и запись в кэш
		lastName = dataName;
		// The cache is written before the cast. If the cast fails, the entry stays cached, and the
		// next call with the same name takes the fast path and repeats the same cast.
		lastData = datas[dataName];
		
		// This is a reference or unboxing cast, so T may be any type the stored object is.
		// Otherwise it throws InvalidCastException.
		return (T)lastData;
	}
	
	/// <summary>
	/// Возвращение запрошенных данных с приведением к типу object.
	/// </summary>
	public static object getData(string dataName) {
		// This shares the cache with getData<T>. Every stored object converts to object, so this
		// overload never fails on the cast.
		return getData<object>(dataName);
	}

	//****************************************************************
	
	/// <summary>
	/// Обновление внутренних данных.
	/// </summary>
	public static void updateData(Dictionary<string,Dictionary<string,string>> ini) {
		// key changes only when a section is found in datas, so until the first match an error
		// reports an empty section name.
		string key = string.Empty;
		try {
			foreach (var pair in ini) {
				if (datas.ContainsKey(pair.Key)) {
					key = pair.Key;
					// This cast requires every entry named in the settings to be a CData. A
					// different type throws InvalidCastException, which the catch below rethrows
					// together with the section name.
					CData dat = (CData)datas[pair.Key];

					// обновляем только настроечные данные - 
					// прочие данные создаем в случае необходимости, при ссылке 
					// из внешних данных (например reload = "shell_name")
					if (!dat.isExUpdate()) {
						// update is called on the stored object itself and no dictionary entry is
						// replaced. The table and any reference already cached by getData
						// therefore keep pointing at the same object.
						dat.update(pair.Value);
					}
				} else {
					// If Fwk.error returns, the loop goes on with the next section.
					Fwk.error("data update - unknown data section [" + pair.Key + "]");
				}
			}
		} catch (System.Exception ex) {
			// The new exception keeps only the message, with the section added, for example "...;
			// section = splash_tower". The original exception type and stack trace are not
			// attached.
			throw new System.Exception(ex.Message + "; section = " + key);
		}
	}

	/// <summary>
	/// Структура информации о башнях в окошке с рекламой других башен
	/// </summary>
	public struct InfoReklamTower{
		/// <summary>
		/// name holds a datas key. level and wave are given per entry in init.
		/// </summary>
		public int level;
		public string name;
		public int wave;
		/// <summary>
		/// The constructor takes its arguments in the order level, name, wave, which matches the
		/// calls in init.
		/// </summary>
		public InfoReklamTower(int lvl, string nam, int waveNum){
			this.level = lvl;
			this.name = nam;
			this.wave = waveNum;
		}
	}
	
	/// <summary>
	/// Информация о башнях в окошке с рекламой других башен
	/// </summary>
	public static InfoReklamTower[] advertTowers = new InfoReklamTower[6] ;
}
