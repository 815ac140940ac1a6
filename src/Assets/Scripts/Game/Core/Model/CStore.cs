/*
 * Keeps the player's progress: 40 levels in 4 episodes of 10, unlocked towers and bonuses, slot
 * loadouts, spectacles, social flags and the try-and-buy state, and saves it all to an encrypted
 * store.dat. The constructor builds defaults, picks an A or B test group, then loads the save,
 * which overwrites progress; group B then swaps the first episode's level files. Unlocks go
 * through unlockTower and unlockBonus, which also tell the game's tutors. The save file starts
 * with a plain int signature followed by an RC6-encrypted body whose optional fields depend on the
 * format version, and load converts older formats field by field.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using System.IO;

public class CStore
{
	public const int LEVELS_PER_EPISODE = 10;
	public const int EPISODES = 4;
	public const int TOWERS_SLOTS = 5;
	public const int BONUSES_SLOTS = 3;

	public enum E_TEST_MODE
	{
		UPDATE,
		A,
		B
	}

	public class CLevelData 
	{
		public string   name;
		public string	data;
		public bool 	isFinal;    
		public int 		replays;
		public float 	score;
		public int 		sessions;
		public int	 	stars;
		public bool	 	locked;
		public int		tripleSpecs;
		public int		specsAttemp;
	} 

	/// <summary>
	/// Old save files without stored gate data use this level index as the lower bound for
	/// limitedUnlockLevel, and its locked state to set newUser.
	/// </summary>
	public const int UNLOCK_FULLVERSION_LEVEL 	= 6; // 0..39 
	
	// Game params
	public int 		   spectacles;
	public bool 		specsForFacebook;
	public bool 		specsForTwitter;
	public int			specsTellFriendCount;
	public bool			unlockFullVersion;

	public bool 		newUser;

	CGame					game;
	bool 					playing;
	int						curLevel;
	int						maxLevel;
	int 					maxPlayLevel;
	CLevelData[] 			levels;
	LinkedList<string>		unlockedTowers;
	LinkedList<SMakeObjectData>				towersSlots;
	LinkedList<SMakeObjectData>				advertTowersSlots;
	LinkedList<string>		unlockedBonuses;
	LinkedList<SMakeObjectData>				bonusesSlots;

	int limitedUnlockLevel;
	const int		  FORMAT_VERSION = 7;		// версия информации о формате сохранения данных, отличается от версии сборки
	/// <summary>
	/// With FORMAT_VERSION 7 the signature is -(10000000 + 7) = -10000007. It is written
	/// unencrypted at the start of the file.
	/// </summary>
	const int		  CRYPT_VERSION = -(10000000 + FORMAT_VERSION);		// сигнатура криптования результата, отличается от версии сборки
	

	public CStore(CGame _game, int gameVersion)
	{
		// The full version counts as unlocked from the start when the config has no try-and-buy
		// purchase id.
		unlockFullVersion = string.IsNullOrEmpty(((CUserConfig)Config.getUserConfig()).tryAndBuyPurchase);
		limitedUnlockLevel = 6;
		newUser = true;

		game = _game;
		unlockedTowers = new LinkedList<string>();
		unlockedTowers.AddLast("active_tower");
		unlockedBonuses = new LinkedList<string>();
		unlockedBonuses.AddLast("freeze_bonus");
		towersSlots = new LinkedList<SMakeObjectData>();
		bonusesSlots = new LinkedList<SMakeObjectData>();
		advertTowersSlots = new LinkedList<SMakeObjectData>();

		// Level files are numbered from 1, so index 0 maps to level1. Only the first level starts
		// unlocked.
		levels = new CLevelData[EPISODES * LEVELS_PER_EPISODE];
		for (int i = 0; i < levels.Length; ++i) 
		{
			levels[i] = new CLevelData();
			levels[i].name = "levels/level" + (i + 1) + ".lvl";
			levels[i].data = "levels/level" + (i + 1) + ".txt";
			if (i == 0) levels[i].locked = false;
				else levels[i].locked = true;
		}


		// Group B is chosen when Rand.getUInt(LEVELS_PER_EPISODE) returns a value below 5;
		// otherwise group A.
		if (Rand.getUInt(LEVELS_PER_EPISODE) < 5)
			testMode = E_TEST_MODE.B;
		else testMode = E_TEST_MODE.A;


		// A readable save replaces the random group: formats up to 6 get UPDATE and newer ones
		// restore the saved group. The random pick stands only when no save exists or loading
		// fails first.
		load(gameVersion);

		if (testMode == E_TEST_MODE.B)
		{
			// Only indices 0 to 9, the first episode, are redirected to group B level files.
			for (int i = 0; i < LEVELS_PER_EPISODE; ++i)
			{
				levels[i].name = "levels/@levblevel" + (i + 1) + ".lvl";
				levels[i].data = "levels/@levblevel" + (i + 1) + ".txt";
			}
		}
	}
	
	/// <summary>
	/// Clears unlocks, slots, level position and per-level progress. Scores, sessions, spectacles,
	/// social flags, advert slots and the test group are left as they are.
	/// </summary>
	public void reset()
	{
		unlockedTowers = new LinkedList<string>();
		unlockedTowers.AddLast("active_tower");
		unlockedBonuses = new LinkedList<string>();
		unlockedBonuses.AddLast("freeze_bonus");
		towersSlots = new LinkedList<SMakeObjectData>();
		bonusesSlots = new LinkedList<SMakeObjectData>();
		curLevel = 0;
		maxLevel = 0;
		maxPlayLevel = 0;
		for (int i = 0; i < levels.Length; ++i) 
		{
			if (i == 0) levels[i].locked = false;
			else levels[i].locked = true;
			levels[i].replays = 0;
			levels[i].stars = 0;
			levels[i].tripleSpecs = 0;
			levels[i].specsAttemp = 0;
		}
	}
	E_TEST_MODE testMode;

	public E_TEST_MODE getTestMode()
	{
		return testMode;
	}


	public int getUnlockLevel()
	{
		return limitedUnlockLevel;
	}
	

	/// <summary>
	/// True once the current level reaches the gate level, the config offers a try-and-buy purchase
	/// and the full version has not been bought.
	/// </summary>
	public bool isNeedUnlockFull()
	{ 
		// если уже предложили и еще он не купил
		return  getCurLevel() >= getUnlockLevel() && !string.IsNullOrEmpty(((CUserConfig)Config.getUserConfig()).tryAndBuyPurchase) && !unlockFullVersion;
	}
	
	public CLevelData getLevelData(int index) 
	{ 
		return levels[index]; 
	}

	public int getCurLevel()
	{
		return curLevel;
	}

	public int getCurEpisode()
	{
		return curLevel / LEVELS_PER_EPISODE;
	}
	
	/// <summary>
	/// Sums the stars of levels episode*10 to episode*10+9. The episode must be between 0 and 3 or
	/// the index goes out of range.
	/// </summary>
	public int calcEpisodeStars(int episode)
	{
		int summ = 0;
		for (int i = 0; i < LEVELS_PER_EPISODE; ++i)
		{
			summ += levels[episode * LEVELS_PER_EPISODE + i].stars;
		}
		
		return summ;
	}	
	
	/// <summary>
	/// Gives a 1-based episode-level label; for example, index 23 gives "3-4".
	/// </summary>
	public string getLevelStringId(int index)
	{
		int episode = index / LEVELS_PER_EPISODE + 1;
		return episode + "-" + (index % LEVELS_PER_EPISODE + 1);
	}
	
	public void checkNewLevel()
	{
		// maxPlayLevel only ever rises here, so the unlock pass runs only when the player reaches
		// a new highest level.
		if (maxPlayLevel < curLevel)
		{
			maxPlayLevel = curLevel;
			forcibyCheckNewLevel();
		}
	}

	/// <summary>
	/// Unlocks every tower and bonus that is not yet unlocked and whose unlockLevel lies between 0
	/// and maxPlayLevel. For example, unlockLevel 3 with maxPlayLevel 5 unlocks it, while a
	/// negative unlockLevel never unlocks automatically.
	/// </summary>
	void forcibyCheckNewLevel()
	{
		if (CUserConfig.AUTOUNLOCK_ENABLED)
		{
			SMakeObjectData[] towers = DB.makeAvailableTowers();
			
			for (int i = 0; i < towers.Length; ++i)
			{
				if (!unlockedTowers.Contains(towers[i].dataName) && maxPlayLevel >= ((CTowerData)DB.getData(towers[i].dataName)).unlockLevel &&
				    ((CTowerData)DB.getData(towers[i].dataName)).unlockLevel >= 0)
					unlockTower(towers[i].dataName);
			}
			
			SMakeObjectData[] bonuses = DB.makeAvailableBonuses();
			
			for (int i = 0; i < bonuses.Length; ++i)
			{
				if (!unlockedBonuses.Contains(bonuses[i].dataName) && maxPlayLevel >= ((CBonusData)DB.getData(bonuses[i].dataName)).unlockLevel &&
				    ((CBonusData)DB.getData(bonuses[i].dataName)).unlockLevel >= 0)
					unlockBonus(bonuses[i].dataName);
			}
		}
	}
	
	/// <summary>
	/// The index must be between 0 and 39. Selecting a level opens it and may raise maxLevel, but
	/// not maxPlayLevel.
	/// </summary>
	public void setCurLevel(int index)
	{
		curLevel = index;
		levels[curLevel].locked = false;
		if (curLevel > maxLevel)
			maxLevel = curLevel;
	}

	public void unlockTower(string dataName)
	{
		// The callers in this class check Contains before calling. The tutors queue the item as
		// new unless it was already learned.
		unlockedTowers.AddLast(dataName);
		game.getTutors().onUnlockTower(dataName);
	}

	public void unlockBonus(string dataName)
	{
		unlockedBonuses.AddLast(dataName);
		game.getTutors().onUnlockBonus(dataName);
	}

	/// <summary>
	/// Stars and score keep the best value. highScore is set only on a strictly higher score; for
	/// example, a repeat score of 120 against a stored 120 gives false.
	/// </summary>
	public void winLevel(int winStars, float score, out bool highScore)
	{
		if (winStars > levels[curLevel].stars)
		{
			levels[curLevel].stars = winStars;
		}
		if (score > levels[curLevel].score)
		{
			levels[curLevel].score = score;
			highScore = true;
		}
		else
		{
			highScore = false;
		}
	}

	public void nextLevel()
	{
		// The level is clamped to 39, then setCurLevel opens it and updates maxLevel.
		curLevel++;
		if (curLevel >= levels.Length)
		{
			curLevel = levels.Length - 1;
		}
		setCurLevel(curLevel);
	}
	
	public void prevLevel()
	{
		curLevel--;
		if (curLevel < 0)
		{
			curLevel = 0;
		}
		setCurLevel(curLevel);
	}

	public void incCurLevelReplays()
	{
		// The guard stops the counter at int.MaxValue instead of letting it wrap to a negative
		// value.
		if (levels[curLevel].replays < int.MaxValue)
			levels[curLevel].replays++;
	}

	public void incCurLevelSessions()
	{
		if (levels[curLevel].sessions < int.MaxValue)
			levels[curLevel].sessions++;
	}

	public CLevelData getCurLevelData()
	{
		return levels[curLevel];
	}

	public int getMaxLevel()
	{
		return maxLevel;
	}

	public bool isRealPlay()
	{
		return playing;
	}

	public void beginLevel()
	{
		playing = true;
	}
	
	public void endLevel()
	{
		playing = false;
	}

	public LinkedList<string> getUnlockedTowers()
	{
		return unlockedTowers;
	}
	
	public LinkedList<SMakeObjectData> getTowersSlots()
	{
		return towersSlots;
	}

	public LinkedList<SMakeObjectData> getAdvertTowersSlots()
	{
		return advertTowersSlots;
	}

	public LinkedList<string> getUnlockedBonuses()
	{
		return unlockedBonuses;
	}

	public LinkedList<SMakeObjectData> getBonusesSlots()
	{
		return bonusesSlots;
	}

	public void autoSlots()
	{
		autoTowers();
		autoBonuses();
	}
	

	/// <summary>
	/// The first pass gives each unlocked tower that has no slot yet (isBusy stays true) a slot,
	/// taken from the available tower list, while fewer than 5 slots are filled. The second pass
	/// fills the remaining places with advert towers.
	/// </summary>
	public void autoTowers()
	{
		SMakeObjectData[] towers = DB.makeAvailableTowers();

		for (LinkedListNode<string> unlocked = getUnlockedTowers().First; 
		     unlocked != null; 
		     unlocked = unlocked.Next)
		{
			bool isBusy = true;
			for (LinkedListNode<SMakeObjectData> slot = getTowersSlots().First; 
			     slot != null; 
			     slot = slot.Next)
			{
				if (slot.Value.dataName == unlocked.Value)
				{
					isBusy = false;
					break;
				}
			}

			if (isBusy)
			{
				if (getTowersSlots().Count < TOWERS_SLOTS)
				{
					for (int i = 0; i < towers.Length; ++i)
					{
						if (towers[i].dataName == unlocked.Value)
						{
							getTowersSlots().AddLast(towers[i]);
							break;
						}
					}
				}
			}
		}
		// Advert slots are rebuilt from scratch on every call.
		getAdvertTowersSlots().Clear();

		if (getTowersSlots().Count < TOWERS_SLOTS)
		{
			int upperLimit = DB.advertTowers.Length;
			bool findeed = false;
			
			for (int i = 0; i < upperLimit; ++i)
			{
				findeed = false;
				// An advert tower qualifies when tower and advert slots together are below 5 and
				// maxLevel reaches its level. It is skipped if it is already an advert slot or
				// already unlocked. For example, with 3 tower slots, at most 2 advert entries are
				// added.
				if (getTowersSlots().Count + getAdvertTowersSlots().Count < TOWERS_SLOTS && maxLevel >= DB.advertTowers[i].level)
				{
					for (LinkedListNode<SMakeObjectData> advSlot = getAdvertTowersSlots().First; 
					     advSlot != null; 
					     advSlot = advSlot.Next)
					{
						if (advSlot.Value.dataName.Equals(DB.advertTowers[i].name))
						{
							findeed = true;
							break;
						}
					}
					
					if (findeed) continue;
					
					for (LinkedListNode<string> unlocked = getUnlockedTowers().First;
					     unlocked != null && !findeed; 
					     unlocked = unlocked.Next)
					{
						if (unlocked.Value.Equals(DB.advertTowers[i].name))
						{
							findeed = true;					
							break;
						}
					}
					
					if (findeed) continue;
					
					for (int j = 0; j < towers.Length; ++j)
					{
						if (towers[j].dataName.Equals(DB.advertTowers[i].name))
						{
							getAdvertTowersSlots().AddLast(towers[j]);
							break;
						}
					}
				}
			}
		}			
	}
	

	/// <summary>
	/// Works like the first pass of autoTowers with a limit of 3 slots and no advert fill.
	/// </summary>
	public void autoBonuses()
	{
		SMakeObjectData[] bonuses = DB.makeAvailableBonuses();
		
		for (LinkedListNode<string> unlocked = getUnlockedBonuses().First; 
		     unlocked != null; 
		     unlocked = unlocked.Next)
		{
			bool isBusy = true;
			for (LinkedListNode<SMakeObjectData> slot = getBonusesSlots().First; 
			     slot != null; 
			     slot = slot.Next)
			{
				if (slot.Value.dataName == unlocked.Value)
				{
					isBusy = false;
					break;
				}
			}
			
			if (isBusy)
			{
				if (getBonusesSlots().Count < BONUSES_SLOTS)
				{
					for (int i = 0; i < bonuses.Length; ++i)
					{
						if (bonuses[i].dataName == unlocked.Value)
						{
							getBonusesSlots().AddLast(bonuses[i]);
							break;
						}
					}
				}
			}
		}
	}

	public void save()
	{
		try
		{
			MemoryStream mem = new MemoryStream();
			BinaryWriter bin = new BinaryWriter(mem);
			// The signature stays plain: the stream position is set to 4 before encrypting, so
			// only the body after it is encrypted, and load can check the signature before
			// choosing a key.
			bin.Write(CRYPT_VERSION);
			bin.Write(FORMAT_VERSION);

			// Each level writes seven fields; load reads them back in the same order.
			for (int i = 0; i < levels.Length; ++i)
			{
				bin.Write(levels[i].replays);
				bin.Write(levels[i].sessions);
				bin.Write(levels[i].specsAttemp);
				bin.Write(levels[i].stars);
				bin.Write(levels[i].locked);
				bin.Write(levels[i].score); 
				bin.Write(levels[i].tripleSpecs); //НОВОЕ
			}
		
			bin.Write(curLevel);
			bin.Write(maxLevel);
			bin.Write(spectacles);
			bin.Write(specsForFacebook);
			bin.Write(specsForTwitter);
			bin.Write(specsTellFriendCount);
			bin.Write(maxPlayLevel); // НОВОЕ

			//save towers
			bin.Write(unlockedTowers.Count);
			for (LinkedListNode<string> item = unlockedTowers.First; item != null; item = item.Next) 
			{
				bin.Write(item.Value);
			}

			//save bonuses
			bin.Write(unlockedBonuses.Count);
			for (LinkedListNode<string> item = unlockedBonuses.First; item != null; item = item.Next) 
			{
				bin.Write(item.Value);
			}

			bin.Write(unlockFullVersion);

			bin.Write(newUser);

			bin.Write(limitedUnlockLevel);


			// The test group is written last, and load reads it only for formats newer than 6.
			bin.Write((int)testMode);

			byte[] key;
			byte[] iv;
			generateCrypt(out key, out iv, true);
			mem.Position = 4;
			Crypt.encrypt(mem, E_CRYPT.RC6, key, iv);

			using FileStream file = File.Open(Platform.getSavePath() + "/store.dat", FileMode.Create); 

			// GetBuffer returns the whole underlying array, which can be longer than the data, so
			// only mem.Length bytes are written.
			file.Write(mem.GetBuffer(), 0,(int)mem.Length);
			file.Close();
			mem.Close();
		}
		catch (System.Exception e)
		{
			// Failures are logged and not rethrown, so the game carries on with its in-memory
			// state.
			Fwk.error("Can't save Store from file:\n" + e.ToString());
		}
	}
	
	void load(int gameVersion)
	{
		try
		{
			// Without a save file, all the defaults set by the constructor remain.
			if (System.IO.File.Exists(Platform.getSavePath() + "/store.dat"))
			{
				using FileStream file = Utils.openFile(Platform.getSavePath() + "/store.dat");
				
				byte[] compressed = new byte[file.Length];
				file.Read(compressed, 0,compressed.Length);
				file.Close();

				byte[] key;
				byte[] iv;
				// The stream is created writable and with its buffer exposed, over the bytes read
				// from the file.
				MemoryStream mem = new MemoryStream(compressed, 0, compressed.Length, true, true);

				BinaryReader bin = new BinaryReader(mem);
				// A matching signature means the current layout: use the v2 key and decrypt from
				// byte 4. Any other first int is treated as an older file that was encrypted from
				// byte 0 with the v1 key.
				int cryptVersion = bin.ReadInt32();
				if (cryptVersion == CRYPT_VERSION)
				{
					generateCrypt(out key, out iv, true);
					mem.Position = 4;
				}
				else
				{
					generateCrypt(out key, out iv, false);
					mem.Position = 0;
				}
				Crypt.decrypt(mem, E_CRYPT.RC6, key, iv);
				bin = new BinaryReader(mem);

				int storeVersion = 0;
				// Files from gameVersion 1 or lower have no format number, so they are treated as
				// format 0.
				if (gameVersion > 1)
					storeVersion = bin.ReadInt32();

				for (int i = 0; i < levels.Length; ++i)
				{
					levels[i].replays = bin.ReadInt32();
					levels[i].sessions = bin.ReadInt32();
					levels[i].specsAttemp = bin.ReadInt32();
					levels[i].stars = bin.ReadInt32();
					levels[i].locked = bin.ReadBoolean();
					levels[i].score = bin.ReadSingle();
					levels[i].tripleSpecs = bin.ReadInt32(); //НОВОЕ
				}

				curLevel = bin.ReadInt32();
				maxLevel = bin.ReadInt32();
				spectacles = bin.ReadInt32();
				specsForFacebook = bin.ReadBoolean();
				specsForTwitter = bin.ReadBoolean();
				// The format number gates the optional fields: 1 or higher adds the tell-friend
				// count, and 2 or higher stores maxPlayLevel; older files take it from maxLevel
				// and run the unlock pass.
				if (storeVersion > 0)
				{
					specsTellFriendCount = bin.ReadInt32();
				}
				if (storeVersion < 2)
				{
					maxPlayLevel = maxLevel;
					forcibyCheckNewLevel();
				}
				else
					maxPlayLevel = bin.ReadInt32();

				//load towers
				int count = bin.ReadInt32();
				unlockedTowers.Clear();
				for (int i = 0; i < count; ++i)
				{
					string name = bin.ReadString();
					unlockedTowers.AddLast(name);
				}
				
				//load bonuses
				count = bin.ReadInt32();
				unlockedBonuses.Clear();
				for (int i = 0; i < count; ++i)
				{
					string name = bin.ReadString();
					unlockedBonuses.AddLast(name);
				}

				// Format 4 does not contain this field, so it is read only for format 3 and
				// formats 5 and up.
				if (storeVersion == 3 || storeVersion >= 5)
				{
					unlockFullVersion = bin.ReadBoolean();
				}

				if (storeVersion >= 5)
				{
					newUser = bin.ReadBoolean();
					limitedUnlockLevel = bin.ReadInt32();
				}
				else
				{
					//если файл старый - берем значение быстро по окончании игры
					newUser = getLevelData(UNLOCK_FULLVERSION_LEVEL).locked;
					//средний вариант - берем значение по первой закрытой -> без учета реальной синхронности уровней
					if (!levels[levels.Length - 1].locked)
					{
						limitedUnlockLevel = 0;
					}
					else
					{
						// For example, if levels 0 to 3 are open and level 4 is the first locked
						// one, the gate is 4, which is then raised to 6.
						for (int i = 0; i < levels.Length; ++i)
						{
							if (levels[i].locked)
							{
								limitedUnlockLevel = i;
								break;
							}
						}
						if (limitedUnlockLevel < UNLOCK_FULLVERSION_LEVEL)  // чтобы не предоставили бесплатный доступ к хорошим башням
							limitedUnlockLevel = UNLOCK_FULLVERSION_LEVEL;
					}
				}

				// Formats below 4 get the starting freeze bonus added if the saved list lacks it.
				if (storeVersion < 4 && !getUnlockedBonuses().Contains("freeze_bonus"))
				{
					unlockBonus("freeze_bonus");
				}

				if (storeVersion < 6)
				{
					// Formats below 6 run the unlock pass again, against the lists just read from
					// the file.
					forcibyCheckNewLevel();
				}

				if (storeVersion <= 6)
					testMode = E_TEST_MODE.UPDATE;
				else testMode = (E_TEST_MODE)bin.ReadInt32(); 


				
				mem.Close ();
			}
		}
		catch (System.Exception e)
		{
			Fwk.error("Can't load Store from file:\n" + e.ToString());
		}
	}

	/// <summary>
	/// Picks a device identifier for the platform. On iOS, the v2 key uses getIDFA when checkIOS6
	/// is true and the MAC address otherwise, while v1 always uses the MAC address. The editor uses
	/// an empty string, and other platforms use deviceUniqueIdentifier.
	/// </summary>
	void generateCrypt(out byte[] storeKey, out byte[] storeIV, bool v2enable)
	{
		string uniqueIdentifier;
		if (Platform.getCurrent() == E_PLATFORM.IOS)
			if (v2enable)
				if (Platform.checkIOS6())
					uniqueIdentifier = Plugins.getService().getIDFA(); // для iphone 5
				else uniqueIdentifier = Plugins.getService().getMacAddress(); // до iphone 5
			else uniqueIdentifier = Plugins.getService().getMacAddress();
		else if (Platform.getCurrent() == E_PLATFORM.EDITOR)
			uniqueIdentifier = string.Empty;
		else uniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
		byte[] uidBytes = Encoding.ASCII.GetBytes(uniqueIdentifier);
		byte[] byteKey = Encoding.ASCII.GetBytes(((CUserConfig)Config.getUserConfig()).storeCryptKey);
		storeKey = new byte[16];
		// Key bytes 0 to 7 take the identifier's last eight bytes in reverse order, so
		// "ABCDEFGHIJ" gives J,I,H,G,F,E,D,C. A position the identifier is too short for takes the
		// config key byte at the same offset from its end. Bytes 8 to 15 are the config key's
		// first eight bytes, and any byte neither source covers stays 0.
		for (int i = 0; i < 8; i++)
		{
			if (uidBytes.Length - i - 1 >= 0)
				storeKey[i] = uidBytes[uidBytes.Length - i - 1];
			else if (byteKey.Length - i - 1 >= 0)
				storeKey[i] = byteKey[byteKey.Length - i - 1];
			
			if (i < byteKey.Length)
				storeKey[i + 8] = byteKey[i];
		}
		byte[] byteIV = Encoding.ASCII.GetBytes(((CUserConfig)Config.getUserConfig()).storeCryptIV);
		storeIV = new byte[16];
		// The IV is the config IV's first 16 bytes, padded with zeros.
		for (int i = 0; i < 16; i++)
		{
			if (i < byteIV.Length)
				storeIV[i] = byteIV[i];
		}
	}
}
