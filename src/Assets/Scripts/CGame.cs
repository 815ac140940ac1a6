/*
 * Runs the game's startup and main loop as a state machine, and persists settings, on top of the
 * framework's relator base. The constructor picks CPU mode, requests ads and carries out a pending
 * save wipe, then calls restart(). restart() frees what it can, shows a logo and starts caching
 * levels/params.txt. process() moves from PREPARE (building subsystems and loading settings once
 * the cache is done) to INIT_MGR (running the scene manager until it is prepared) to READY
 * (ticking everything each frame). On Android, a helper camera draws a green pixel after each
 * resume and reads the screen back; if the pixel is missing, NEED_RESTART sends the game through
 * restart() again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.IO;


public class CGame : CRelator, IMain
{
    /// <summary>
    /// Startup phases in the order process() moves through them; NEED_RESTART is set only by the
    /// texture check in onCrashRender.
    /// </summary>
    private enum E_STATE
    {
        PREPARE,
        INIT_MGR,
        READY,
        NEED_RESTART
    }

    /// <summary>
    /// Written as the first int of settings.dat; load() reads it back and hands it to tutors.load,
    /// special.load and the CStore constructor.
    /// </summary>
    private const int FORMAT_VERSION = 7;
    /// <summary>
    /// Seconds of crash renders, summed from Timer.delta, before the screen is read back.
    /// </summary>
    private const float CHECK_CRASH_TIME = 1.0f;

    private E_STATE state;
    private CImage image;
    private CResource resource;
    private bool canSave;
    private bool gcSupport;
    private CScenesMgr scenesMgr;    
    private CLoc loc;
    private CCollector collector;
    private CStore store;
    private CAchiver achiver;
    private CConnector connector;
    private CGan gan;
    private CChartboost chartboost;
    private CTutors tutors;
    private CSpecial special;
    private CDPBannerMgr bannerMgr;
    private CLevelsInformer levelsInformer;
    private PurchasesLoader purchasesLoader;
    /// <summary>
    /// Flipped on every READY frame, so the heavier subsystems in process() run only every second
    /// frame.
    /// </summary>
    private bool goodFrame;
    /// <summary>
    /// Set only on Android in the constructor; restart() reads it to build the crash objects, and
    /// onPause reads it to arm detection on resume.
    /// </summary>
    private bool checkCrashEnabled;
    private CImage crashImage;
    private CPixel testPixel;
    private float waitCrashTime;
    private CCrashCamera crashCamera;


    public CGame()
    {
        MainCamera.setColor(Color.black);

        // A 480x320 Android screen is treated as a slow device; every other case sets fast CPU.
        if(Render.getWidth()==480f && Render.getHeight()==320f
            && Platform.getCurrent()==E_PLATFORM.ANDROID)
        {
            Config.setFastCpu(false);
        }
        else
        {
            Config.setFastCpu(true);
        }

        Plugins.getAdMob().request(Config.getUserConfig().admobAppId);

        // get data from file debug
        try
        {
            // debug.dat holds one bool written by the "clean" console command; when it is true,
            // each listed save is deleted if present. Any exception here is only logged and
            // startup goes on.
            if(File.Exists(Platform.getSavePath()+"/debug.dat"))
            {
                FileStream fstream = Utils.openFile(Platform.getSavePath()+"/debug.dat");
                BinaryReader r = new BinaryReader(fstream);

                bool deleteFiles = r.ReadBoolean();

                // The stream is closed before deleting because debug.dat is itself in the list, so
                // the wipe happens only once.
                fstream.Close();

                if(deleteFiles)
                {
                    LinkedList<string> list = new LinkedList<string>();
                    list.AddLast("achivs.dat");
                    list.AddLast("store.dat");
                    list.AddLast("settings.dat");
                    list.AddLast("statistics.dat");
                    list.AddLast("debug.dat");

                    while(list.Count>0)
                    {
                        string path = Platform.getSavePath()+"/"+list.First.Value;

                        if(File.Exists(path))
                        {
                            File.Delete(path);
                        }
                        list.RemoveFirst();
                    }

                    Fwk.message("all saves deleted");
                }
            }
        }
        catch
        {
            Fwk.error("Can't load debug info from file");
        }

        chartboost = new CChartboost();
        // Must be set before restart() below, which decides from it whether to build the crash
        // detector.
        checkCrashEnabled = Platform.getCurrent()==E_PLATFORM.ANDROID;
        goodFrame = true;
        createGO();
        enablePause();
        enableQuit();

        Fwk.message("Build date : "+Config.getUserConfig().buildDate.ToString(new CultureInfo("ru-RU")));

        // Leaves state at PREPARE, so the next process() call waits for the params cache.
        restart();
    }

    /// <summary>
    /// Frees the scene manager, logo, crash objects and banner manager; unlike restart(), it
    /// neither nulls these fields nor unregisters subsystems from the collector.
    /// </summary>
    public override void release ()
    {
        base.release ();
        
        if(scenesMgr!=null)
        {
            scenesMgr.release();
        }

        if(resource!=null)
        {
            resource.release();
        }

        if(image!=null)
        {
            image.release();
        }

        if(crashImage!=null)
        {
            crashImage.release();
        }

        if(testPixel!=null)
        {
            testPixel.release();
        }

        if(crashCamera!=null)
        {
            crashCamera.release();
        }

        if(bannerMgr!=null)
        {
            bannerMgr.release();
        }
    }

    public void process()
    {
        if(state==E_STATE.READY)
        {
            // goodFrame starts true, so the first READY frame flips it to false; senders,
            // purchases, special, Chartboost and banners then run on the 2nd, 4th, 6th... frames,
            // while gan and the scenes run on every frame.
            goodFrame = !goodFrame;

            if(goodFrame)
            {
                if(achiver!=null)
                {
                    achiver.getSender().process();
                }

                purchasesLoader.process();
                special.process();
                chartboost.process();
                bannerMgr.process();
            }

            gan.process();
            scenesMgr.process();
            scenesMgr.draw();
            bannerMgr.draw();
        }
        else if(state==E_STATE.NEED_RESTART)
        {
            restart();
        }
        else if(state==E_STATE.PREPARE)
        {
            // Waits for the cacheFiles request made in restart(), because the params file is read
            // right below.
            if(Fwk.getResMgr().isCacheDone())
            {
                DB.init();
                DB.updateData(Ini.parseEx(Fwk.getResMgr().getResource("levels/params.txt").getBytes()));

                collector = new CCollector();
                connector = new CConnector();

                // achiver exists only with Game Center support; everywhere else it stays null and
                // is null-checked.
                if(Plugins.getService().isGameCenterSupport())
                {
                    achiver = new CAchiver(connector);
                    collector.reg(achiver);
                }

                purchasesLoader = new PurchasesLoader();
                tutors = new CTutors();
                special = new CSpecial();
                // tutors and special must exist before this call, because load() fills them; store
                // then gets the settings file version, or -1 if there was no readable file.
                store = new CStore(this,load());
                // Replaces the instance made in the constructor, so the collector and
                // getChartboost() see this one.
                chartboost = new CChartboost();
                bannerMgr = new CDPBannerMgr(new CBanner(this),new Vector2(Render.getWidth(),Render.getHeight()));
                // Until this point save() does nothing, so a pause or quit during startup cannot
                // write half-built settings.
                canSave = true;
                gan = new CGan(this);
                levelsInformer = new CLevelsInformer();
                collector.reg(gan);
                collector.reg(chartboost);
                collector.reg(levelsInformer);
                // Set before the scene manager is built; both happen in the same call, so the next
                // frame finds INIT_MGR with a manager ready.
                state = E_STATE.INIT_MGR;
                scenesMgr = new CScenesMgr(this);
            }
        }
        else if(state==E_STATE.INIT_MGR)
        {
            scenesMgr.process();
            scenesMgr.draw();

            // Once scenes are prepared, the logo is no longer needed: post-render drawing stops,
            // the logo texture and resource are freed and unused assets are unloaded.
            if(scenesMgr.isPrepared())
            {
                chartboost.continueLoad();
                disablePostRender();
                image.release();
                image = null;
                resource.release();
                resource= null;
                Resources.UnloadUnusedAssets();

                if(Config.getUserConfig().editorEnabled)
                {
                    scenesMgr.switchScene(typeof(CSelectScene));
                }
                else
                {
                    purchasesLoader.onStart();

                    // A max level of 0 is taken as a fresh player and opens the comics scene;
                    // otherwise the menu opens. Editor mode skips both and opens the select scene.
                    if(store.getMaxLevel()==0)
                    {
                        scenesMgr.switchScene(typeof(CComicsScene));
                    }
                    else
                    {
                        scenesMgr.switchScene(typeof(CMenuScene));
                    }
                }
                state = E_STATE.READY;
            }
        }
    }

    /// <summary>
    /// Draws the logo during loading; post-render is on from restart() until scenes are prepared.
    /// </summary>
    public override void onPostRender ()
    {
        if(image!=null)
        {
            image.drawNow();
        }
    }

    /// <summary>
    /// Called from CCrashCamera's post-render while detection is on. It keeps drawing the green
    /// pixel and, once about 1 second has built up (roughly 60 frames at 60 fps), turns detection
    /// off and checks the screen once.
    /// </summary>
    public void onCrashRender()
    {
        crashImage.drawNow();
        waitCrashTime += Timer.delta;

        if(waitCrashTime>=CHECK_CRASH_TIME)
        {
            crashCamera.disableDetect();
            bool crashed = checkTexturesCrash();

            if(crashed)
            {
                state = E_STATE.NEED_RESTART;
            }
            debugle("textures crash = "+crashed);
        }
    }

    public PurchasesLoader getPurchasesLoader()
    {
        return purchasesLoader;
    }

    public CLoc getLoc()
    {
        return loc;
    }

    public CCollector getCollector()
    {
        return collector;
    }

    public CStore getStore()
    {
        return store;
    }

    public CChartboost getChartboost()
    {
        return chartboost;
    }

    public CDPBannerMgr getDPBannerMgr()
    {
        return bannerMgr;
    }

    /// <summary>
    /// collector is null until PREPARE finishes, so pause events during loading are ignored. Going
    /// to background saves everything; coming back re-arms crash detection with a zeroed timer.
    /// </summary>
    public override void onPause (bool pause)
    {
        if(collector!=null)
        {
            if(pause)
            {
                collector.onAppBackground();
                save(false);
            }
            else
            {
                collector.onAppForeground();
                special.restart();

                if(checkCrashEnabled)
                {
                    crashCamera.enableDetect();
                    waitCrashTime = 0f;
                }
            }
        }
    }

    public override void onQuit ()
    {
        if(collector!=null)
        {
            collector.onAppBackground();
        }

        // Called even during startup; save() returns early then, because canSave is still false.
        save();
    }

    public CConnector getCon()
    {
        return connector;
    }

    public CSpecial getSpecial()
    {
        return special;
    }

    public void save()
    {
        save(false);
    }

    /// <summary>
    /// The store is saved whenever saving is allowed. With storeOnly false, achievements, gan and
    /// settings.dat are also written: version, language, sound flag, music flag, then tutors and
    /// special data.
    /// </summary>
    public void save(bool storeOnly)
    {
        if(canSave)
        {
            store.save();

            if(!storeOnly)
            {
                if(achiver!=null)
                {
                    achiver.save();
                }
                gan.save();

                // save settings
                try 
                {
                    using FileStream fstream = File.Open(Platform.getSavePath()+"/settings.dat",FileMode.Create);
                    BinaryWriter w = new BinaryWriter(fstream);

                    // Field order must match load() exactly, since the file is read back in
                    // sequence with no tags.
                    w.Write(FORMAT_VERSION);
                    w.Write(loc.getLanguage());
                    w.Write(Fwk.getSndMgr().isEnabled());
                    w.Write(Fwk.getMusMgr().isEnabled());
                    tutors.save(w);
                    special.save(w);
                    fstream.Close();
                }
                catch
                {
                    Fwk.error("Can't save settings to file");
                }
            }
        }
    }

    public void resetProgress()
    {
        // Acts only when level 0 has at least one star; otherwise progress is left untouched and
        // the flag is not set.
        if(store.getLevelData(0).stars>0)
        {
            special.progressReseted = true;
            store.reset();
            tutors.reset();
        }
    }

    public CAchiver getAchiver()
    {
        return achiver;
    }

    public bool isAchivesSupport()
    {
        return achiver!=null;
    }

    public CTutors getTutors()
    {
        return tutors;
    }

    public override void onConsoleHelp (LinkedList<string> helps)
    {
        addHelp(helps,"unlock","unlock all items");
        addHelp(helps,"levels","print all levels stats");
        addHelp(helps,"specs <count>","get specs");
        addHelp(helps,"achiv <number> <percent>","send achive percent");
        addHelp(helps,"achivs <percent>","send percent for all achivs");
        addHelp(helps,"unblock","unlock all levels");
        addHelp(helps,"stabil","disable random damage and low max hp for replays");
        addHelp(helps,"allstars","all stars on alllevels");
        addHelp(helps,"clean","remove all saves");
        addHelp(helps,"full","unlock game");
        addHelp(helps,"levelmode","test level mode");
    }

    /// <summary>
    /// The base handler runs first; a command handled here returns true, and anything else returns
    /// the base result.
    /// </summary>
    public override bool onConsole (CCommand cmd)
    {
        bool isCatch = base.onConsole (cmd);

        if(cmd.isEqual("specs"))
        {
            store.spectacles += int.Parse(cmd.get(1));
            message("current specs is "+store.spectacles);
            return true;
        }

        // Adds every available tower and bonus name not already unlocked, so repeated use makes no
        // duplicates, then reopens the level scene and saves only the store.
        if(cmd.isEqual("unlock"))
        {
            {
                SMakeObjectData[] datas = DB.makeAvailableTowers();

                for(int i=0; i<datas.Length; i++)
                {
                    if(!store.getUnlockedTowers().Contains(datas[i].dataName))
                    {
                        store.getUnlockedTowers().AddLast(datas[i].dataName);
                    }
                }
            }
            {
                SMakeObjectData[] datas = DB.makeAvailableBonuses();

                for(int i=0; i<datas.Length; i++)
                {
                    if(!store.getUnlockedBonuses().Contains(datas[i].dataName))
                    {
                        store.getUnlockedBonuses().AddLast(datas[i].dataName);
                    }
                }
            }

            scenesMgr.switchScene(typeof(CLevelScene));
            message("All items unlocked");
            save(true);
            return true;
        }

        if(cmd.isEqual("levels"))
        {
            message("levels stats:");
            // Level stats are printed for a fixed 40 levels, indices 0 to 39.
            for(int i=0; i<40; i++)
            {
                message("level "+(i+1));
                message("   replays: "+store.getLevelData(i).replays);
                message("   sessions: "+store.getLevelData(i).sessions);
                message("   specsAttemp: "+store.getLevelData(i).specsAttemp);
                message("   score: "+store.getLevelData(i).score);
                message(string.Empty);
            }
            return true;
        }

        if(cmd.isEqual("achiv") && achiver!=null)
        {
            achiver.giveAchiv(int.Parse(cmd.get(1)),float.Parse(cmd.get(2)));
            message("achiv success");
            return true;
        }

        if(cmd.isEqual("achivs") && achiver!=null)
        {
            // Sends the given percent to achievement indices 0 through 17.
            for(int i=0; i<18; i++)
            {
                achiver.giveAchiv(i,float.Parse(cmd.get(1)));
            }

            message("achivs success");
            return true;
        }

        if(cmd.isEqual("unblock"))
        {
            for(int i=0; i<40; i++)
            {
                store.getLevelData(i).locked = false;
            }

            message("unlock all level");
            return true;
        }

        if(cmd.isEqual("allstars"))
        {
            for(int i=0; i<40; i++)
            {
                store.getLevelData(i).locked = false;
                store.getLevelData(i).stars = 3;
            }

            message("all stars on all levels");
            return true;
        }

        // Only marks the wipe by writing true to debug.dat; the constructor deletes the saves on
        // the next launch.
        if(cmd.isEqual("clean"))
        {
            try 
            {
                FileStream fstream = File.Open(Platform.getSavePath()+"/debug.dat",FileMode.Create);
                BinaryWriter w = new BinaryWriter(fstream);

                w.Write(true);
                fstream.Close();
            }
            catch
            {
                Fwk.error("Can't save debug info to file");
            }
            message("all saves will deleted after restart");

            return true;
        }

        if(cmd.isEqual("full"))
        {
            getStore().unlockFullVersion = true;
            save(true);
            message("full version unlocked");
            return true;
        }

        if(cmd.isEqual("levelmode"))
        {
            message("test level mode: "+store.getTestMode());
            return true;
        }

        return isCatch;
    }

    /// <summary>
    /// Returns the file's format version, or -1 when settings.dat is missing or reading fails. On a
    /// failure partway through, the values read before it stay applied.
    /// </summary>
    private int load()
    {
        try
        {
            if(File.Exists(Platform.getSavePath()+"/settings.dat"))
            {
                using FileStream fstream = Utils.openFile(Platform.getSavePath()+"/settings.dat");
                BinaryReader r = new BinaryReader(fstream);

                int fileVer = r.ReadInt32();
                loc.setLanguage(r.ReadString());
                Fwk.getSndMgr().setEnabled(r.ReadBoolean());
                Fwk.getMusMgr().setEnabled(r.ReadBoolean());
                tutors.load(r,fileVer);
                special.load(r,fileVer);

                fstream.Close();
                return fileVer;
            }
        }
        catch
        {
            Fwk.error("Can't load settings from file");
        }

        return -1;
    }

    /// <summary>
    /// Copies the 3x3 pixel block at the bottom-left of the camera's pixel rect into a temporary
    /// texture. The result is "not crashed" as soon as any pixel's RGB equals pure green; alpha is
    /// ignored.
    /// </summary>
    private bool checkTexturesCrash()
    {
        Rect screenRect = MainCamera.getCamera().pixelRect;
        screenRect.x = 0f;
        screenRect.y = 0f;
        screenRect.width = 3f;
        screenRect.height = 3f;

        CTexture fromScreen = new CTexture(new Texture2D((int)screenRect.width,(int)screenRect.height,TextureFormat.ARGB32,false),false);
        fromScreen.getOrign2D().ReadPixels(screenRect,0,0,false);
        fromScreen.getOrign2D().Apply(false);
        bool crashed = true;
        // The outer condition ends the scan after a match, since the inner break leaves only the y
        // loop.
        for(int x=0; x<3 && crashed; x++)
        {
            for(int y=0; y<3; y++)
            {
                Color c = fromScreen.getOrign2D().GetPixel(x,y);

                if(c.r==Color.green.r && c.g==Color.green.g && c.b==Color.green.b)
                {
                    crashed = false;
                    break;
                }
            }
        }

        // In debug builds, saves the 3x3 sample and a full-screen capture as PNGs: to fixed sdcard
        // paths on Android, and elsewhere to the save path with a random number in the name.
        // Failures are only logged.
        if(Config.isDebugEnabled())
        {
            try
            {
                Texture2D testSample = new Texture2D(3,3,TextureFormat.ARGB32,false);
                for(int x=0; x<3; x++)
                {
                    for(int y=0; y<3; y++)
                    {
                        testSample.SetPixel(x,y,fromScreen.getOrign2D().GetPixel(x,y));
                    }
                }		
                testSample.Apply(false);

                FileStream fstream;

                if(Platform.getCurrent()==E_PLATFORM.ANDROID)
                {
                    fstream = File.Open("/sdcard/crashregion.png",FileMode.Create);
                }
                else
                {
                    fstream = File.Open(Platform.getSavePath()+"/crashregion"+Rand.getUInt(100)+".png",FileMode.Create);
                }

                byte[] png = testSample.EncodeToPNG();
                fstream.Write(testSample.EncodeToPNG(),0,png.Length);
                fstream.Close();
                Object.DestroyImmediate(testSample);

                screenRect = MainCamera.getCamera().pixelRect;
                testSample = new Texture2D((int)screenRect.width,(int)screenRect.height,TextureFormat.ARGB32,false);
                testSample.ReadPixels(screenRect,0,0,false);
                testSample.Apply(false);

                if(Platform.getCurrent()==E_PLATFORM.ANDROID)
                {
                    fstream = File.Open("/sdcard/crashscreen.png",FileMode.Create);
                }
                else
                {
                    fstream = File.Open(Platform.getSavePath()+"/crashscreen"+Rand.getUInt(100)+".png",FileMode.Create);
                }

                png = testSample.EncodeToPNG();
                fstream.Write(png,0,png.Length);
                fstream.Close();
                Object.DestroyImmediate(testSample);
            }
            catch(System.Exception e)
            {
                error("can't save crash textures screenshots: "+e);
            }
        }

        // Destroys the temporary readback texture, whether or not debug output ran.
        Object.DestroyImmediate(fromScreen.getOrign2D());

        return crashed;
    }

    /// <summary>
    /// Brings the game back to PREPARE: stops the resource manager, unregisters subsystems, frees
    /// scenes, logo, crash objects and banners, then rebuilds the crash detector and logo, makes a
    /// new CLoc and queues the params file for caching.
    /// </summary>
    private void restart()
    {
        Fwk.getResMgr().stop();

        if(collector!=null)
        {
            collector.unreg(gan);
            collector.unreg(chartboost);
            collector.unreg(levelsInformer);
        }

        if(scenesMgr!=null)
        {
            scenesMgr.release();
            scenesMgr = null;
        }

        if(resource!=null)
        {
            resource.release();
        }

        if(image!=null)
        {
            image.release();
        }

        if(crashImage!=null)
        {
            crashImage.release();
        }

        if(testPixel!=null)
        {
            testPixel.release();
        }

        if(crashCamera!=null)
        {
            crashCamera.release();
        }

        if(bannerMgr!=null)
        {
            bannerMgr.release();
            bannerMgr = null;
        }

        if(checkCrashEnabled)
        {
            // A green pixel image placed at (1,1) and drawn by a dedicated camera at depth 10;
            // onCrashRender later looks for this green on screen.
            testPixel = new CPixel(Color.green);
            crashImage = new CImage(testPixel.getTexture());
            crashImage.setPosite2(1f,1f);
            crashCamera = new CCrashCamera(this);
            crashCamera.setDepth(10f);
            crashImage.setCamera(crashCamera);
        }



        if(Config.getPlatform()==E_PLATFORM.ANDROID)
        {
            resource = new CResource((Texture2D)Resources.Load("partner_logo960x960",typeof(Texture2D)));
            image = new CImage(resource.getTexture());
            // The larger of the two ratios makes the logo cover the whole screen. For example,
            // 1280x720 on a 960x960 logo gives max(1.333, 0.75) = 1.333, and the offset puts the
            // scaled centre at the screen centre.
            float scale = Mathf.Max(Render.getWidth()/image.getSizeX(),Render.getHeight()/image.getSizeY());
            image.setEqualScale2(scale);
            image.setPosite2(Render.getHalfWidth()-image.getCenterX()*scale,Render.getHalfHeight()-image.getCenterY()*scale);
        }
        else
        {
            Vector2 screenSize = Pather.getScreenSize();
            int w = (int)screenSize.x;
            int h = (int)Pather.getScreenSize().y;
            // For 480x320, 960x640 and 1136x640 the asset name swaps the sizes (960x640 loads
            // "logo640x960"), and the image is rotated 270 degrees and shifted by its height. Any
            // other size loads "logo" + w + "x" + h.
            bool reverseSize = (w==480 && h==320) || (w==960 && h==640) || (w==1136 && h==640);

            string path = "logo";

            if(reverseSize)
            {
                path+=h+"x"+w;
            }
            else
            {			
                path+=w+"x"+h;
            }

            resource = new CResource((Texture2D)Resources.Load(path,typeof(Texture2D)));
            image = new CImage(resource.getTexture());

            if(reverseSize)
            {
                image.setRotate2(270f);
                image.setPositeX(image.getSizeY());
            }
        }

        // Made before PREPARE ends, because load() sets the saved language on this instance.
        loc = new CLoc();
        var keys = new LinkedList<string>();
        keys.AddLast("levels/params.txt");
        Fwk.getResMgr().cacheFiles(keys);

        // Lets onPostRender draw the logo while loading; the guard avoids enabling it twice across
        // restarts.
        if(!isPostRenderEnabled())
        {
            enablePostRender();
        }
        state = E_STATE.PREPARE;
    }

    public CGan getGan()
    {
        return gan;
    }




    /// <summary>
    /// A separate camera whose post-render callback forwards to onCrashRender, only while detection
    /// is enabled.
    /// </summary>
    private class CCrashCamera : CCamera
    {
        private CGame game;

        public CCrashCamera(CGame _game)
        {
            game = _game;
        }

        public void enableDetect()
        {
            // The guard keeps a second resume from registering the callback twice.
            if(!isPostRenderEnabled())
            {
                enablePostRender(this);
            }
        }

        public void disableDetect()
        {
            disablePostRender();
        }

        public override void onPostRender ()
        {
            game.onCrashRender();
        }
    }
}
