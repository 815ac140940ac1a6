/*
 * Runs an automatic player and an editor test panel for a level where creeps walk a hex grid
 * toward a cup hex and towers are built on its cells. Once switched on, process calls action every
 * 0.1 s. In replay mode action re-issues the build, upgrade, wave-start and speed commands that
 * readLog loaded from log.txt into a per-second table. Otherwise it builds a tower at the cell
 * chosen on the previous call, rescores each cell with check_ways2, and picks the next target with
 * find_best_way. The grids map, map_way and map_line and the best_* fields are shared scratch
 * state that each pass clears and refills. sandboxProcess plays a copy of the level to its end
 * under a manual timer and returns the lives left; the Calc Wave button uses it to test a wave
 * built from the GUI text fields.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class CMrBot : CRelator
{
	/// <summary>
	/// Seconds of frame time between two action calls while the bot is enabled.
	/// </summary>
	private const float WAIT_TIME = 0.1f;
	/// <summary>
	/// One logged command. action is 1 build, 2 upgrade, 3 sell, 4 begin wave or 5 timescale. kind
	/// holds the tower kind or speed text, with the leading space it has in the log.
	/// </summary>
	private struct repl
	{
		public int x;
		public int y;
		public int  action;
		public string kind;
	}	
	/// <summary>
	/// Indexed by whole seconds of level time, so logged steps and replay moments must stay below
	/// 10000.
	/// </summary>
	private repl[] time_log = new repl[10000];
	/// <summary>
	/// Per-cell path weight. The arrays are 15x8 while the scans cover 14x7, so getPoint's x+1 and
	/// y+1 neighbour reads at the grid edge stay in range.
	/// </summary>
	float[,] map = new float[15,8];
	/// <summary>
	/// Candidate score per cell, filled by check_ways2, check_ways or ways_rec, with a floor of 1.
	/// </summary>
	float[,] map_way = new float[15,8];
	/// <summary>
	/// Length of the vertical run of path hexes ending at each cell, filled by check_lines.
	/// </summary>
	float[,] map_line = new float[15,8];
	float best_point;
	float best_way;
	float best_free;
	/// <summary>
	/// At 0, action builds and upgrades towers; at any other value it only recomputes the scores.
	/// </summary>
	public int mode;
	CStaticText t0;
	CStaticText[,] h_text = new CStaticText[15,8];
	/// <summary>
	/// Columns and rows that the scans cover. Odd columns are one row shorter, so the cell (odd,
	/// l_y-1) is skipped in most loops.
	/// </summary>
	int l_x = 14;
	int l_y = 7;
	/// <summary>
	/// Target cell shared between the scoring methods, upgrade_and_sell and the next action call.
	/// </summary>
	int best_x,best_y;
	int creeps;
	float creepTime,pauseTime;
	int creeps2;
	float creepTime2,pauseTime2;

	/// <summary>
	/// Editor text fields that calcWave parses. This first set configures subwave 0 and the "2" set
	/// configures subwave 1.
	/// </summary>
	string creepsText = "10";
	string creepTimeText = "1.0";
	string pauseText = "0";
	string kindText = "direct";

	string creeps2Text = "0";
	string creepTime2Text = "1.0";
	string pause2Text = "10";
	string kind2Text = "heavy";
	
	float startTime,passedTime;

	/// <summary>
	/// Set by readLog; it switches action from automatic play to replaying the log.
	/// </summary>
	bool replay;
	/// <summary>
	/// The replayed second and the last second already executed; together they keep a command from
	/// running more than once. lastMoment starts at -1 so second 0 can run.
	/// </summary>
	public int moment,lastMoment = -1;
	CLevel level;
	
	public CMrBot(CLevel _level)
	{
		level = _level;
		replay = false;
		createGO(); enableGui();
	}
	bool enabled = false;
	/// <summary>
	/// Countdown to the next action; it starts at 0, so the first enabled frame triggers action at
	/// once.
	/// </summary>
	float leftTime;
	
	public override void onGui()
	{
		// The controls are drawn only when the scene has an editor. The rects are offset from the
		// bottom-right corner, and the second column of fields sits 100 px further left.
		if(level.getScene().getEditor() != null)
		{
			creepsText = UnityEngine.GUI.TextField(new UnityEngine.Rect(Render.getWidth()-120,Render.getHeight()-270,100,20),creepsText);
			creepTimeText = UnityEngine.GUI.TextField(new UnityEngine.Rect(Render.getWidth()-120,Render.getHeight()-300,100,20),creepTimeText);
			pauseText = UnityEngine.GUI.TextField(new UnityEngine.Rect(Render.getWidth()-120,Render.getHeight()-330,100,20),pauseText);
			kindText = UnityEngine.GUI.TextField(new UnityEngine.Rect(Render.getWidth()-120,Render.getHeight()-360,100,20),kindText);

			creeps2Text = UnityEngine.GUI.TextField(new UnityEngine.Rect(Render.getWidth()-220,Render.getHeight()-270,100,20),creeps2Text);
			creepTime2Text = UnityEngine.GUI.TextField(new UnityEngine.Rect(Render.getWidth()-220,Render.getHeight()-300,100,20),creepTime2Text);
			pause2Text = UnityEngine.GUI.TextField(new UnityEngine.Rect(Render.getWidth()-220,Render.getHeight()-330,100,20),pause2Text);
			kind2Text = UnityEngine.GUI.TextField(new UnityEngine.Rect(Render.getWidth()-220,Render.getHeight()-360,100,20),kind2Text);
	
			if(UnityEngine.GUI.Button(new UnityEngine.Rect(Render.getWidth() - 120, Render.getHeight() - 180, 100, 50),
				!enabled ? "AI Off" : "AI On"))
			{
				enabled = !enabled;
			}
			
			if(UnityEngine.GUI.Button(new UnityEngine.Rect(Render.getWidth() - 120, Render.getHeight() - 120, 100, 50), "Refresh"))
			{
				level.getScene().refreshLevel();
			}
			
			if(UnityEngine.GUI.Button(new UnityEngine.Rect(Render.getWidth() - 120, Render.getHeight() - 60, 100, 50), "Return"))
			{
				level.getScene().getMgr().switchScene(typeof(CSelectScene));
			}
			if(UnityEngine.GUI.Button(new UnityEngine.Rect(Render.getWidth() - 120, Render.getHeight() - 210, 100, 25), "Log load"))
			{
				readLog();
			}
			if(UnityEngine.GUI.Button(new UnityEngine.Rect(Render.getWidth() - 120, Render.getHeight() - 245, 100, 25), "Calc Wave"))
			{
				calcWave();
			}
		}
	}

	/// <summary>
	/// Must be called every frame. leftTime is reset to WAIT_TIME instead of having the overshoot
	/// carried over, so at 60 fps (deltaTime about 0.0167) action runs on every 6th frame.
	/// </summary>
	public void process()
	{
		if(!enabled)
		{
			return;
		}

			leftTime -= UnityEngine.Time.deltaTime;
			if(leftTime <= 0)
			{
				leftTime = WAIT_TIME;
				action();
			}
	}
	/// <summary>
	/// Expects lines of the form "level; second; command; args" with a space after each ';'. For
	/// example "L; 12; build; active_tower; 3,4" stores action 1, kind " active_tower", x 3 and y 4
	/// at index 12. Only lines whose first field equals this level's name are used.
	/// </summary>
	public void readLog()
	{
		try
		{
			// replay is set before reading and cleared in the catch. Entries stored before a
			// failure stay in time_log.
			replay = true;
			using StreamReader tr = new StreamReader("log.txt",false);
			string s = string.Empty;
			string[] fields,coords;
			int step = 0;
			UnityEngine.MonoBehaviour.print("Read begin \n");
			while (!tr.EndOfStream)
			{
				s = tr.ReadLine(); 
				if(s.Length>0)
				{
					fields = s.Split(';');
					if(fields[0] == level.getName())
					{
						// A " pauseoff" second field keeps the previous step, so the command
						// attaches to the last second read. The cast truncates, so " 12.7" becomes
						// step 12.
						if(fields.Length>1 && fields[1] != " pauseoff")
						step = (int)Convert.ToDouble(fields[1]);
						// A later line with the same step overwrites action, so only one command
						// per second is replayed. kind, x and y keep older values when the new
						// command does not set them.
						if(fields.Length>2)// action type
						{
							if(fields[2] == " build")
							{
								time_log[step].action = 1;
								time_log[step].kind = fields[3];
								coords = fields[4].Split(',');
								time_log[step].x = Convert.ToInt16(coords[0]);
								time_log[step].y = Convert.ToInt16(coords[1]);
							}
							if(fields[2] == " upgrade")
							{
								time_log[step].action = 2;
								coords = fields[3].Split(',');
								time_log[step].x = Convert.ToInt16(coords[0]);
								time_log[step].y = Convert.ToInt16(coords[1]);
							}
							if(fields[2] == " sell")
							{
								time_log[step].action = 3;
								coords = fields[3].Split(',');
								time_log[step].x = Convert.ToInt16(coords[0]);
								time_log[step].y = Convert.ToInt16(coords[1]);
							}
							if(fields[2] == " beginwave")
							{
								time_log[step].action = 4;
							}
							if(fields[2] == " timescale")
							{
								time_log[step].action = 5;
								time_log[step].kind = fields[3];
							}
							UnityEngine.MonoBehaviour.print(step+" "+fields[1]+"_"+fields[2]+"_"+(fields.Length>3 ? fields[3] : "")+"\n");
						}
					}
				}
			}
			tr.Close();
		}
		catch(System.Exception e)
		{
			replay = false;
			UnityEngine.MonoBehaviour.print(" log not read: "+e.Message+"\n");
		}
	}

	/// <summary>
	/// Plays the current level data with 1/30 s frames.
	/// </summary>
	public int sandboxProcess()
	{
		return (sandboxProcess(1/30f, level.getData()));
	}

	public int sandboxProcess(CLevelData levelData)
	{
		return (sandboxProcess(1 / 30f, levelData));
	}

	/// <summary>
	/// Wraps one wave in fresh level data that copies the live start gold and lives, so the sandbox
	/// plays only that wave.
	/// </summary>
	public int sandboxProcess(float frameTime, CWaveData wave)
	{
		CLevelData levelData = new CLevelData();
		levelData.startGold = this.level.getData().startGold;
		levelData.startLifes = this.level.getData().startLifes;
		levelData.waves = new CWaveData[1];
		levelData.waves[0] = wave;
		return (this.sandboxProcess(frameTime, levelData));
	}
	
	public int sandboxProcess(float frameTime, CLevelData levelData)
	{
		if (levelData == null)
		{
			throw new System.Exception("level data is null");
		}
		// Sound is muted and the timer is switched to manual, so each mirage.process call advances
		// a fixed frameTime no matter how much real time passes.
		Fwk.getSndMgr().setEnabled(false);
		Timer.enableManual(frameTime);
		level.getGame().getCollector().disable();

		// The live level is saved to memory and a separate CLevel is built from that stream. The
		// run plays on that copy with the given data.
		MemoryStream tempLevelStream = new MemoryStream();
		this.level.saveToStream(tempLevelStream, true);
		tempLevelStream.Position = 0;
		
		CLevel mirage = new CLevel(this.level.getScene(), this.level.getName(), tempLevelStream);
		mirage.setData(levelData);
		tempLevelStream.Close();
		
		// The whole game runs synchronously inside this call until isPlaying turns false.
		while (mirage.isPlaying())
		{
			mirage.process(false);
		}
		
		// The collector, timer and sound are restored in reverse order before the copy's lives are
		// returned.
		mirage.release();
		mirage.getGame().getCollector().enable();
		Timer.disableManual();
		Fwk.getSndMgr().setEnabled(true);
		return (mirage.getLifes());

	}

	/// <summary>
	/// Adds to the cell, so a hex reached by several paths or waves accumulates weight.
	/// </summary>
	public void setPoint(int x,int y,float k)
	{
		map[x,y]+=k;
	}

	/// <summary>
	/// Scans the whole grid and sums map over every cell closer than 1.5 hex lengths, including
	/// (x,y) itself at distance 0. getPoint instead reads the six neighbours directly and leaves
	/// out the cell.
	/// </summary>
	public float getPoint2(int x,int y)
	{
		float total_point = 0;
		SHex h1 = new SHex();
		h1.x = x;
		h1.y = y;

		UnityEngine.MonoBehaviour.print("S "+x.ToString()+","+y.ToString());
		for(int i=0;i<l_x;i++)
		{
			for(int j=0;j<l_y;j++)
			{
				if(i%2==1 && j == l_y-1)
					continue;
				SHex h2 = new SHex();
				h2.x = i;
				h2.y = j;
				if(getDist(h1,h2)<1.5f)//по соседству
				{
					total_point+=map[i,j];
				}
			}
		}
		return total_point;
	}
	/// <summary>
	/// Sums map over the six neighbours in an offset-column layout. Even columns take their
	/// diagonals at y-1 and odd columns at y+1. For example, (2,3) reads (2,2), (1,3), (2,4),
	/// (3,3), (1,2) and (3,2), while (3,3) reads (3,2), (2,3), (3,4), (4,3), (2,4) and (4,4).
	/// </summary>
	public float getPoint(int x,int y)
	{
		float total_point = 0;
		if(y>0)
		total_point += map[x,y-1];
		if(x>0)
		total_point += map[x-1,y];
		// Odd columns are one row shorter, so the upper bound for y+1 drops by one there.
		if(y<l_y-x%2)//чет/нечет
		total_point += map[x,y+1];
		if(x<l_x)
		total_point += map[x+1,y];
		if(x%2==0)
		{
			if(x>0 && y>0)
			total_point += map[x-1,y-1];
			if(x<l_x && y>0)
			total_point += map[x+1,y-1];
		}
		else
		{
			if(x>0 && y<l_y-1)
			total_point += map[x-1,y+1];
			if(x<l_x && y<l_y-1)
			total_point += map[x+1,y+1];
		}
		return total_point;
	}

	
	/// <summary>
	/// Distance between the world-space centres of the two hexes, divided by the grid's hex length.
	/// </summary>
	public float getDist(SHex h1,SHex h2)
	{
		return (level.getGrid().fromHex(h1)-level.getGrid().fromHex(h2)).magnitude/level.getGrid().getHexLength();
	}

	/// <summary>
	/// A tower qualifies when it is upgradable, affordable, best_point is above 0, and its getPoint
	/// score exceeds best_point/1.1 (with best_point 11, the score must be above 10). At most one
	/// tower is upgraded per call.
	/// </summary>
	void upgrade_and_sell()
	{
		int total_upg = 0;
		int total_sell = 0;
		CTower t;
        foreach (IParty opp in this.level.getPartys(E_PARTY.TOWER))
        {
            t = (CTower)opp;
			if(t.isUpgradable() && getPoint(t.getHexX(),t.getHexY()) > best_point/1.1f && best_point>0 && level.isHaveGold(t.getUpgradeGold()))
			{
				// Before wave 1, total_upg is set to 10, which blocks every upgrade in this call.
				if(level.getWavesMgr().getCurWave() < 1)
				{
					total_upg = 10;
				}
				// The tower standing on the current target cell is not upgraded.
				if(t.getHexX() == best_x && t.getHexY() == best_y)
				continue;
				if(total_upg<1)
				{
					level.changeGold(-t.getUpgradeGold());
					t.upgrade();
					total_upg++;

				}
			}
			total_sell = 10;
			if(getPoint(t.getHexX(),t.getHexY())==0 && best_point>0 && total_sell<5 && !t.isReleased())
			{
				t.sell();
				total_sell++;
			}
		}
	}

	/// <summary>
	/// Scans from the highest column and row down, using strict &gt;. Ties therefore go to the
	/// highest column, then the highest row. best_way must be reset before the call, as action
	/// does, or an older maximum blocks every cell.
	/// </summary>
	void find_best_way()
	{
		for(int i=l_x-1;i>-1;i--)
		{
			for(int j=l_y-1;j>-1;j--)
			{
				
				if(i%2==1 && j == l_y-1)
					continue;
				// A probe tower is created per cell only to ask isCanBuild, and it is released
				// after the check.
				CQueueActiveTower t = new CQueueActiveTower(level, "active_tower");
				SHex h = new SHex();
				h.x = i;
				h.y = j;
				if(map_way[i,j]>best_way && level.isCanBuild(h, t))//ставить вышку
				{
					best_way = map_way[i,j];
					best_x=i;best_y=j;
				
				}								
				t.release();
			}
		}
		UnityEngine.MonoBehaviour.print("bw="+best_way.ToString()+" "+best_x.ToString()+","+best_y.ToString());
				
	}
	
	/// <summary>
	/// Writes the getPoint score of each cell to lg.txt, with 0 for unbuildable cells. A newline is
	/// written when j is 0, so each file line is one column. The ascending scan with &gt; gives
	/// ties to the lowest column, then the lowest row.
	/// </summary>
	void find_best_point()
	{
		SHex h;
		System.IO.StreamWriter str = new StreamWriter("lg.txt",false);
		for(int i=0;i<l_x;i++)
		{
			for(int j=0;j<l_y;j++)
			{

				
				h.x = i;
				h.y = j;
				CQueueActiveTower t = new CQueueActiveTower(level, "active_tower");
				if(j == 0)
				str.WriteLine();
				if(level.isCanBuild(h,t))
				{
					str.Write(getPoint(i,j)+" ");
				}
				else
				{
					str.Write(0+" ");
				}
				if(getPoint(i,j)>best_point && level.isCanBuild(h,t))//ставить вышку
				{
					best_point = getPoint(i,j);
					best_x=i;best_y=j;
				}								
				t.release();
			}
		}
		str.WriteLine();
		str.Write("="+best_point+" "+best_x+"x"+best_y);
		str.Close();
	}

	/// <summary>
	/// One label per cell is created lazily and then reused. Each call refreshes its text from
	/// map_way and recomputes its screen position from the hex centre.
	/// </summary>
	void set_hex_text()
	{
		for(int i=0;i<l_x;i++)
		{
			for(int j=0;j<l_y;j++)
			{
			
				
				if(i%2==1 && j == l_y-1)
					continue;
				SHex h = new SHex();
				h.x = i;
				h.y = j;
				SHex h2 = new SHex();
				h2.x = 4;
				h2.y = 3;
				if(h_text[i,j] == null)
				{
					h_text[i,j] = new CStaticText(level.getScene().getFont1());
				}
				h_text[i,j].setText(map_way[i,j].ToString());
				h_text[i,j].setPosite2(MainCamera.toScreenCoords(level.getPlainGraphics(), level.getGrid().fromHex(h)));								
			}
		}
	}

	/// <summary>
	/// Scores a cell by summing getPoint along the cup path of each wave from the current index on.
	/// The probe tower is placed and activated before pathing, so each path is computed with it
	/// standing there.
	/// </summary>
	void check_ways()
	{
		System.IO.StreamWriter str = new StreamWriter("way.txt",false);
		for(int i=0;i<l_x;i++)
		{
			for(int j=0;j<l_y;j++)
			{

				if(i%2==1 && j == l_y-1)
					continue;
				SHex h,h2;
				h2.x = i;
				h2.y = j;
				
				if(j == 0)
				str.WriteLine();
				CQueueActiveTower t = new CQueueActiveTower(level, "active_tower");
				float total_way = 0;
				if(level.isCanBuild(h2,t))
				{
					t.setPosite2(level.getGrid().fromHex(h2));
					t.activate();
					for(int z=0;z<level.getData().waves.Length;z++)//wave number
					{
					if(level.getWavesMgr().getCurWave()<=z)
						{
							h = level.getData().waves[z].subWaves[0].startHex;//escape
							LinkedList<SHex> ways = new LinkedList<SHex>();//path
							if(level.getGraph().calcPath(h, level.getCupHex(), ways, E_SEARCH.DEFAULT))
							{
								foreach(SHex o in ways)
								{
								total_way += getPoint(o.x,o.y);
								}
							}
						}
					}
				}
				t.release();
				// Unbuildable cells and cells with no path still get a score of 1.
				if(total_way<1)
				total_way = 1;
				map_way[i,j]=total_way;
				str.Write(map_way[i,j]+" ");
			}
		}
		str.WriteLine();
		str.Write("="+best_point+" "+best_x+"x"+best_y);
		str.Close();
	}
	
	/// <summary>
	/// Used by action. For each buildable cell it places a probe tower, lays weights along the
	/// current wave's path to the cup, then sums those weights around every live tower.
	/// </summary>
	void check_ways2()
	{
		System.IO.StreamWriter str = new StreamWriter("way.txt",false);
		for(int i=0;i<l_x;i++)
		{
			for(int j=0;j<l_y;j++)
			{

				if(i%2==1 && j == l_y-1)
					continue;
				// Clears the 14x7 block of map for each candidate, so the score reflects only the
				// path computed with this candidate's tower.
				for(int j2=0;j2<14;j2++)
				{
					for(int j3=0;j3<7;j3++)
					{
						map[j2,j3]=0;
					}
				}
				SHex h,h2;
				h2.x = i;
				h2.y = j;
								
				if(j == 0)
				str.WriteLine();
				CQueueActiveTower t = new CQueueActiveTower(level, "active_tower");
				float total_way = 0;
				if(level.isCanBuild(h2,t))
				{
					t.setPosite2(level.getGrid().fromHex(h2));
					t.activate();
					
					int waveIndex = 0;
					// Before the first wave the index is negative, so wave 0 is used.
					if(level.getWavesMgr().getCurWave()>=0)
					waveIndex = level.getWavesMgr().getCurWave();
					h = level.getData().waves[waveIndex].subWaves[0].startHex;//escape
					LinkedList<SHex> ways = new LinkedList<SHex>();//path
					if(level.getGraph().calcPath(h, level.getCupHex(), ways, E_SEARCH.DEFAULT))
					{
						// The first path hex gets 2.0, the next 1.9, down to 1.1 at the tenth hex.
						// way_num stops at 1, so every later hex also gets 1.1.
						float way_num = 10;
						foreach(SHex o in ways)
						{
							
							setPoint(o.x,o.y,(10f+way_num)/10f);
							if(way_num>1)
								way_num--;
						}
					}
					//'base'points
					total_way = 0;
                    // Each live tower adds its six-neighbour getPoint sum plus map over every cell
                    // within 1.5 hex lengths, its own cell included.
                    foreach (CTower t2 in level.getPartys(E_PARTY.TOWER))
                    {
						if(!t2.isReleased())
						{
							total_way += getPoint(t2.getHexX(),t2.getHexY());
							for(int i2 =0;i2<l_x;i2++)
							{
								for(int j2=0;j2<l_y;j2++)
								{
									if(i2%2==1 && j2 == l_y-1)//skip
										continue;
									SHex hh1,hh2;
									hh1.x = i2;
									hh1.y = j2;
									hh2.x = t2.getHexX();
									hh2.y = t2.getHexY();
									if(getDist(hh2,hh1)<1.5f)//my neigh
									{
										total_way += map[i2,j2];
									}
								}
							}
						}
					}				
				}
				// The probe tower is released whether or not it was placed.
				t.release();
				if(total_way<1)
				total_way = 1;
				map_way[i,j]=total_way;			
				str.Write(map_way[i,j]+" ");															
			}
		}
		str.Close();
	}

	/// <summary>
	/// For each wave from the current index on, counts the hexes on its path to the cup and prints
	/// the route. best_way takes the count only when waveWeight is 1.
	/// </summary>
	void check_waves()
	{
		int i = 0;
		float waveWeight = 0;
		for(i=0;i<level.getData().waves.Length;i++)
		{
			SHex h = level.getData().waves[i].subWaves[0].startHex;//escape
			UnityEngine.MonoBehaviour.print("N= "+i.ToString()+" from "+h.ToString()+" to "+level.getCupHex().ToString());
			if(level.getWavesMgr().getCurWave()<=i)
			{
				waveWeight = 0.25f;
				if(i==level.getWavesMgr().getCurWave()-1)
				waveWeight = 1;
				LinkedList<SHex> ways = new LinkedList<SHex>();//path
				string s = string.Empty;
				if(level.getGraph().calcPath(h, level.getCupHex(), ways, E_SEARCH.DEFAULT))
				{
					int way_num = 0;
					foreach(SHex h2 in ways)
					{
						way_num++;
					}
					if(way_num<1)
					way_num = 1;
					if(waveWeight == 1)
					best_way = way_num;
					
					s += "\n";
				}
					UnityEngine.MonoBehaviour.print(s);
			}
			
		}
		UnityEngine.MonoBehaviour.print("WN="+i.ToString()+"\n");
	}
	
	/// <summary>
	/// Walks each remaining wave's path. When two consecutive hexes share a column and differ by
	/// one row, it lengthens the run and stores it in map_line.
	/// </summary>
	void check_lines()
	{
		int i = 0;
		float waveWeight = 0;
		for(i=0;i<level.getData().waves.Length;i++)
		{
			SHex h = level.getData().waves[i].subWaves[0].startHex;//escape
			UnityEngine.MonoBehaviour.print("N= "+i.ToString()+" from "+h.ToString()+" to "+level.getCupHex().ToString());
			if(level.getWavesMgr().getCurWave()<=i)
			{
				waveWeight = 0;
				if(i==level.getWavesMgr().getCurWave()-1)
				waveWeight = 1;
				LinkedList<SHex> ways = new LinkedList<SHex>();//path
				string s = string.Empty;
				if(level.getGraph().calcPath(h, level.getCupHex(), ways, E_SEARCH.DEFAULT))
				{
					int way_num = 0;
					if(waveWeight == 1)
					best_way = way_num;
					var fe0 = ways.First;
					SHex h0 = new SHex();
					h0.x = fe0.Value.x;
					h0.y = fe0.Value.y;
					int lineLength = 0;
					for(var fe = ways.First;fe!=null;fe = fe.Next)
					{
						s = s +fe.Value+"; ";
						// For example, the path (3,1),(3,2),(3,3),(4,3) stores 1 at (3,2) and 2 at
						// (3,3), then (4,3) resets the run. The first hex is compared with itself
						// (row difference 0), so a run starts at 0.
						if(fe.Value.x == h0.x && Math.Abs(fe.Value.y - h0.y) == 1 )
						{
							lineLength++;
							map_line[fe.Value.x,fe.Value.y] = lineLength;
						}
						else
						{
							lineLength = 0;
						}
						h0.x = fe.Value.x;
						h0.y = fe.Value.y;
						
					}
						
					s += "\n";
				}
				UnityEngine.MonoBehaviour.print(s);
			}
			
		}
		UnityEngine.MonoBehaviour.print("WN="+i.ToString()+"\n");
	}
	
	/// <summary>
	/// Same scoring as check_ways2, but the weights come from the paths of every wave from the
	/// current index on. It also times the passes: iter 0 records the start, and iter 2 stores the
	/// elapsed time. It returns iter+1 so the caller can pass it back. passedTime is written on
	/// every call and keeps its previous value before iter 2.
	/// </summary>
	int ways_rec(int iter)
	{
		System.IO.StreamWriter str = new StreamWriter("way.txt",false);
		if(iter==0)
		{
			startTime = UnityEngine.Time.time;
		}
		for(int i=0;i<l_x;i++)
		{
			for(int j=0;j<l_y;j++)
			{

				if(i%2==1 && j == l_y-1)
					continue;
				for(int j2=0;j2<14;j2++)
				{
					for(int j3=0;j3<7;j3++)
					{
						map[j2,j3]=0;
					}
				}
				
				SHex h,h2;
				h2.x = i;
				h2.y = j;
								
				if(j == 0)
				str.WriteLine();
				CQueueActiveTower t = new CQueueActiveTower(level, "active_tower");
				float total_way = 0;
				if(level.isCanBuild(h2,t))
				{
					t.setPosite2(level.getGrid().fromHex(h2));
					t.activate();
					
					//way's points
					for(int z=0;z<level.getData().waves.Length;z++)//wave number
					{
					if(level.getWavesMgr().getCurWave()<=z)
						{
							h = level.getData().waves[z].subWaves[0].startHex;//escape
							LinkedList<SHex> ways = new LinkedList<SHex>();//path
							if(level.getGraph().calcPath(h, level.getCupHex(), ways, E_SEARCH.DEFAULT))
							{
								float way_num = 10;
								foreach(SHex o in ways)
								{
									
									setPoint(o.x,o.y,(10f+way_num)/10f);
									if(way_num>1)
										way_num--;
								}
							}
						}
					}
					//'base'points
					total_way = 0;
                    foreach (CTower t2 in level.getPartys(E_PARTY.TOWER))
                    {
						if(!t2.isReleased())
						{
							total_way += getPoint(t2.getHexX(),t2.getHexY());
							for(int i2 =0;i2<l_x;i2++)
							{
								for(int j2=0;j2<l_y;j2++)
								{
									if(i2%2==1 && j2 == l_y-1)//skip
										continue;
									SHex hh1,hh2;
									hh1.x = i2;
									hh1.y = j2;
									hh2.x = t2.getHexX();
									hh2.y = t2.getHexY();
									if(getDist(hh2,hh1)<1.5f)//my neigh
									{
										total_way += map[i2,j2];
									}
								}
							}
						}
					}				
				}
				t.release();
				if(total_way<1)
				total_way = 1;
				map_way[i,j]=total_way;			
				str.Write(map_way[i,j]+" ");															
			}
		}
		if(iter == 2)//calc progr speed
		{
			passedTime = UnityEngine.Time.time-startTime;
			str.WriteLine();
		}
		str.WriteLine(passedTime.ToString());
		str.Close();
		return (iter+1);
	}
	
	/// <summary>
	/// Only wave 0 is used. Each hex on its path gets +1 in map, which is not cleared here, so
	/// earlier values add in. Each live tower then sums map over the cells closer than its radius
	/// in hex lengths. For example, a tower whose radius covers three path cells of weight 1 adds
	/// 3.
	/// </summary>
	float calc_dpm()
	{
		
		int i = 0;
		float dpm = 0;
		for(i=0;i<1;i++)
		{
			SHex h = level.getData().waves[i].subWaves[0].startHex;//escape
			UnityEngine.MonoBehaviour.print("N= "+i.ToString()+" from "+h.ToString()+" to "+level.getCupHex().ToString());
			
			LinkedList<SHex> ways = new LinkedList<SHex>();//path
			string s = string.Empty;
			if(level.getGraph().calcPath(h, level.getCupHex(), ways, E_SEARCH.DEFAULT))
			{

				foreach(SHex h2 in ways)
				{
					setPoint(h2.x,h2.y,1f);
				}
				s += "\n";
			}
			UnityEngine.MonoBehaviour.print(s);
			
		}
		//'base'points
		float total_way = 0;
		float towerPoints;
        foreach (CTower t2 in level.getPartys(E_PARTY.TOWER))
        {
			towerPoints = 0;
			if(!t2.isReleased())
			{
				for(int i2 =0;i2<l_x;i2++)
				{
					for(int j2=0;j2<l_y;j2++)
					{
						if(i2%2==1 && j2 == l_y-1)//skip
							continue;
						SHex hh1,hh2;
						hh1.x = i2;
						hh1.y = j2;
						hh2.x = t2.getHexX();
						hh2.y = t2.getHexY();
						if(getDist(hh2,hh1)<t2.getRadius())//my neigh
						{
						
							towerPoints+=map[i2,j2];
						}
					}
				}
				total_way+=towerPoints;
			}
		}	
		
		UnityEngine.MonoBehaviour.print("hp="+total_way.ToString());
		return (total_way);
	}
	
	/// <summary>
	/// Convert throws on bad text, and nothing here catches it. A kind text that matches none of
	/// the four names leaves that subwave's creep settings unchanged. Wave 0 needs at least two
	/// subwaves.
	/// </summary>
	void calcWave()
	{
		creeps = Convert.ToInt32(creepsText);
		creepTime = (float)Convert.ToDouble(creepTimeText);
		
		creeps2 = Convert.ToInt32(creeps2Text);
		creepTime2 = (float)Convert.ToDouble(creepTime2Text);
		pauseTime2 = (float)Convert.ToDouble(pause2Text);
		if(kindText == "simple")
		{
			level.getData().waves[0].subWaves[0].creepType = typeof(CCreep);
			level.getData().waves[0].subWaves[0].creepData = "simple_creep";
		}
		if(kindText == "fast")
		{
			level.getData().waves[0].subWaves[0].creepType = typeof(CCreep);
			level.getData().waves[0].subWaves[0].creepData = "fast_creep";
		}
		if(kindText == "heavy")
		{
			level.getData().waves[0].subWaves[0].creepType = typeof(CCreep);
			level.getData().waves[0].subWaves[0].creepData = "heavy_creep";
		}
		if(kindText == "direct")
		{
			level.getData().waves[0].subWaves[0].creepType = typeof(CDirectAccelCreep);
			level.getData().waves[0].subWaves[0].creepData = "direct_accel_creep";
		}
		if(kind2Text == "simple")
		{
			level.getData().waves[0].subWaves[1].creepType = typeof(CCreep);
			level.getData().waves[0].subWaves[1].creepData = "simple_creep";
		}
		if(kind2Text == "fast")
		{
			level.getData().waves[0].subWaves[1].creepType = typeof(CCreep);
			level.getData().waves[0].subWaves[1].creepData = "fast_creep";
		}
		if(kind2Text == "heavy")
		{
			level.getData().waves[0].subWaves[1].creepType = typeof(CCreep);
			level.getData().waves[0].subWaves[1].creepData = "heavy_creep";
		}
		if(kind2Text == "direct")
		{
			level.getData().waves[0].subWaves[1].creepType = typeof(CDirectAccelCreep);
			level.getData().waves[0].subWaves[1].creepData = "direct_accel_creep";
		}

		level.getData().waves[0].subWaves[0].count = creeps;
		level.getData().waves[0].subWaves[0].creepTime = creepTime;
		level.getData().waves[0].subWaves[1].count = creeps2;
		level.getData().waves[0].subWaves[1].creepTime = creepTime2;
		level.getData().waves[0].subWaves[1].pauseTime = pauseTime2;
		// The settings are written into the live level data, so they stay after the test. Subwave
		// 1 starts from subwave 0's start hex.
		level.getData().waves[0].subWaves[1].startHex = level.getData().waves[0].subWaves[0].startHex;
		int lifes = sandboxProcess(0.03f,level.getData().waves[0]);
		UnityEngine.MonoBehaviour.print("hp="+lifes.ToString()+"\n");
	}
	/// <summary>
	/// Kind names carry the leading space they have in the log. An unknown kind does nothing. Each
	/// branch pays and places the tower only if it is affordable and buildable, and otherwise
	/// releases the tower object.
	/// </summary>
	void buildTower(int x,int y,string knd)
	{
		SHex h;
		h.x = x;
		h.y = y;
		UnityEngine.MonoBehaviour.print("T="+moment.ToString()+" "+x.ToString()+" "+y.ToString()+"-"+knd+"\n");
		if(knd == " active_tower")
		{

			CQueueActiveTower t = new CQueueActiveTower(level, "active_tower");
			if (level.isHaveGold(t.getGold()) && level.isCanBuild(h, t))
			{
				level.changeGold(-t.getGold());
				t.setPosite2(level.getGrid().fromHex(h));
				t.activate();
			}
			else
			{
				t.release();
			}
		}
		if(knd == " splash_tower")
		{
			
			CSimpleExTower t = new CSimpleExTower(level, "splash_tower");
			if (level.isHaveGold(t.getGold()) && level.isCanBuild(h, t))
			{
				level.changeGold(-t.getGold());
				t.setPosite2(level.getGrid().fromHex(h));
				t.activate();
			}
			else
			{
				t.release();
			}
		}
		if(knd == " passive_tower")
		{

			CQueuePassiveTower t = new CQueuePassiveTower(level, "passive_tower");
			if (level.isHaveGold(t.getGold()) && level.isCanBuild(h, t))
			{
				level.changeGold(-t.getGold());
				t.setPosite2(level.getGrid().fromHex(h));
				t.activate();
			}
			else
			{
				t.release();
			}
		}
		if(knd == " kick_tower")
		{

			CKickTower t = new CKickTower(level, "kick_tower");
			if (level.isHaveGold(t.getGold()) && level.isCanBuild(h, t))
			{
				level.changeGold(-t.getGold());
				t.setPosite2(level.getGrid().fromHex(h));
				t.activate();
			}
			else
			{
				t.release();
			}
		}
	}
	/// <summary>
	/// Upgrades only the first tower on the hex that is upgradable and affordable, at most once per
	/// moment.
	/// </summary>
	void upgradeTower(int x,int y)
	{
		SHex h;
		h.x=x;
		h.y=y;
		if(moment!=lastMoment)
		{
		UnityEngine.MonoBehaviour.print("U="+moment.ToString()+" "+x.ToString()+" "+y.ToString()+"\n");
        foreach (CTower t in level.getPartys(E_PARTY.TOWER))
        {
			if(t.getHex() == h && t.isUpgradable() && level.isHaveGold(t.getUpgradeGold()))
			{
				
			level.changeGold(-t.getUpgradeGold());
			t.upgrade();
			break;
			}
		}
		}
		// lastMoment is updated even when no tower matched.
		lastMoment = moment;
	}
	
	/// <summary>
	/// Replays the log or plays automatically, depending on replay.
	/// </summary>
	void action()
	{
		SHex h;
		h.x = best_x;
		h.y = best_y;
		if(t0 == null)
		{
			t0 = new CStaticText(level.getScene().getFont1());
		}
		if(replay)
		{
			// Level time is truncated to whole seconds. With calls every 0.1 s each second is seen
			// about ten times, and the lastMoment check lets its command run once.
			moment = (int)level.getTime();
			if(time_log[moment].action > 0 && moment != lastMoment)// once a second
			{
			if(time_log[moment].action == 1)//build
			{
				buildTower(time_log[moment].x,time_log[moment].y,time_log[moment].kind);
			}
			
			if(time_log[moment].action == 2)//upgrade
			{
				upgradeTower(time_log[moment].x,time_log[moment].y);
			}
			if(time_log[moment].action == 4)//nextWave
			{
				level.getWavesMgr().shiftTime();
			}
			if(time_log[moment].action == 5)//speed info
			{
				if(time_log[moment].kind == " 1x")
				{
						level.setScale(1);
				}
				if(time_log[moment].kind == " 2x")
				{
						level.setScale(2);
				}
				if(time_log[moment].kind == " 4x")
				{
						level.setScale(4);
				}
				// A speed change also shifts the wave timer, as a begin-wave command does.
				level.getWavesMgr().shiftTime();
			}
			}
			lastMoment = moment;
		}
		else
		{
			// h was filled from best_x and best_y before the rescoring below, so this builds on
			// the cell chosen on the previous call. best_way starts at 0, so the first call builds
			// nothing.
			if(best_way>0 && mode == 0)//если нет путей движения то точку не ставим
			{

				CQueueActiveTower t = new CQueueActiveTower(level, "active_tower");
				if (level.isHaveGold(t.getGold()) && level.isCanBuild(h, t))
				{
					level.changeGold(-t.getGold());
					t.setPosite2(level.getGrid().fromHex(h));
					t.activate();
				}
				else
				{
					t.release();
				}
			}

			for(int i=0;i<14;i++)
			{
				for(int j=0;j<7;j++)
				{
					map[i,j]=0;
					map_way[i,j]=0;
					map_line[i,j]=0;
				}
			}
			best_point = 0;
			best_way = 0;
			UnityEngine.MonoBehaviour.print("wave "+level.getWavesMgr().getCurWave().ToString()+" ");
			UnityEngine.MonoBehaviour.print("Creeps move\n");//движение крипов
			// Order matters: check_ways2 fills map_way, set_hex_text shows it, find_best_way picks
			// the next target from it, and upgrade_and_sell reads best_x, best_y and best_point.
			check_ways2();
			set_hex_text();
			new CQueueActiveTower(level, "active_tower").release();

			find_best_way();
			UnityEngine.MonoBehaviour.print(best_way.ToString()+" "+best_x.ToString()+","+best_y.ToString());
			
			if(mode == 0)
			upgrade_and_sell();//переодическое улучшение вышек
		}
	}

}
