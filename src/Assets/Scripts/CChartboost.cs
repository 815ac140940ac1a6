/*
 * Drives Chartboost interstitials at fixed points: a splash at startup and another on
 * continueLoad, plus win and pause placements that are cached at level start and shown on a win or
 * when the pause panel opens. Nothing is set up unless the user config has both an app id and a
 * signature; without them manager stays null and every hook does nothing. The nested manager keeps
 * a queue of cache and show requests and runs one at a time. process starts the head request, then
 * polls the plugin's result on each call until it is not NONE, and only then moves on. isNeedWait
 * reports whether requests are still queued.
 */
using System.Collections.Generic;
public class CChartboost : ILevelCollector{
    private enum E_BANNER{
        SPLASH,
        SPLASH2,
        WIN,
        PAUSE
    }
    private bool showDefaultBanner;
    private string[] banners;
    //----
    private CChartboostManager manager;
    public CChartboost(){
        this.banners = new string[4];
        this.banners[(int)E_BANNER.SPLASH] = string.Empty;
        this.banners[(int)E_BANNER.SPLASH2] = "on_logo2";
        this.banners[(int)E_BANNER.WIN] = "on_win";
        this.banners[(int)E_BANNER.PAUSE] = "on_pause";
        if(!string.IsNullOrEmpty(Config.getUserConfig().chartboostAppSignature) && !string.IsNullOrEmpty(Config.getUserConfig().chartboostAppId)){
            Plugins.getChartboost().init(Config.getUserConfig().chartboostAppId, Config.getUserConfig().chartboostAppSignature);
            this.manager = new CChartboostManager();
            // Cache is queued before show so that showIfCached finds the queued cache request and
            // puts the show behind it.
            manager.cache(this.banners[(int)E_BANNER.SPLASH]);
            manager.showIfCached(this.banners[(int)E_BANNER.SPLASH]);
        }
    }
    //----
    public void process(){
        // Each call advances the queue by at most one step, so it must be called repeatedly for
        // requests to finish.
        if(this.manager != null)
            this.manager.process();
    }
    /// <summary>
    /// Queues the second splash in the same cache-then-show pattern the constructor uses for the
    /// first.
    /// </summary>
    public void continueLoad(){
        if(this.manager != null){
            this.manager.cache(this.banners[(int)E_BANNER.SPLASH2]);
            this.manager.showIfCached(this.banners[(int)E_BANNER.SPLASH2]);
        }
    }
    public bool isNeedWait(){
        return this.manager != null && this.manager.isNeedWait();
    }
    public void onUnlockSuccess(){}
    public void onUnlockCancel(){}
    public void onCreepKill(CCreep creep, CShell shell){}
    public void onCreepWin(CCreep creep){}
    public void onFirstCreepRestart(CCreep creep){}
    public void onFirstCreepAttack(CCreep creep){}
    public void onTowerBuy(CTower tower){}
    public void onTowerUpgrade(CTower tower){}
    public void onTowerSell(CTower tower){}
    public void onLevelBegin(CLevel level){
        if(this.manager != null){
            // Only caches here; onLevelWin and onLevelPausePanelOn queue the shows later, and
            // those are accepted only if the location is cached or still queued for caching.
            this.manager.cache(this.banners[(int)E_BANNER.PAUSE]);
            this.manager.cache(this.banners[(int)E_BANNER.WIN]);
        }
    }
    public void onLevelEnd(){}
    public void onLevelScale(int scale){}
    public void onLevelRefresh(){}
    public void onLevelWaitWin(){}
    public void onLevelWin(){
        if(this.manager != null){
            this.manager.showIfCached(this.banners[(int)E_BANNER.WIN]);
        }
    }
    public void onLevelWaitLose(){}
    public void onLevelLose(){}
    public void onLevelPausePanelOn(){
        if(this.manager != null){
            // The pause placement asks to be cached again after it is shown, so it is ready for
            // the next pause; the win placement is cached again only at the next onLevelBegin.
            this.manager.showIfCached(this.banners[(int)E_BANNER.PAUSE], true);
        }
    }
    public void onLevelPausePanelOff(){}
    public void onLevelPauseOn(){}
    public void onLevelPauseOff(){}
    public void onWaveShift(float timeLeft){}
    public void onWaveBegin(CWaveData wave){}
    public void onLifeLose(){}
    public void onLifeLoseAll(){}
    public void onBonusUse(CBonus bonus){}
    public void onTutorialStart(CTutorial tutorial){}
    public void onTutorialRealStart(CTutorial tutorial){}
    public void onTutorialComplete(CTutorial tutorial, bool complete){}
    //----
    private class CChartboostManager{
        /// <summary>
        /// NONE means idle; CACHE and SHOW mean the head of actions was sent to the plugin and its
        /// result is awaited.
        /// </summary>
        private enum E_STATE{
            NONE,
            CACHE,
            SHOW
        }
        private class CAction{
            public string location;
            public bool cache;
            public bool recacheAfterShow;
            public CAction(string _location, bool _cache){
                this.location = _location;
                this.cache = _cache;
            }
            public CAction(string _location, bool _cache, bool _recacheAfterShow){
                this.location = _location;
                this.cache = _cache;
                this.recacheAfterShow = _recacheAfterShow;
            }
        }
        /// <summary>
        /// Requests in order; while state is not NONE the head is the one in progress.
        /// </summary>
        private LinkedList<CAction> actions;
        /// <summary>
        /// Locations whose cache reported SUCCESS and that have not been shown since.
        /// </summary>
        private LinkedList<string> cacheds;
        //
        private E_STATE state;
        public CChartboostManager(){
            this.actions = new LinkedList<CAction>();
            this.cacheds = new LinkedList<string>();
        }
        public void process(){
            if(this.state == E_STATE.NONE){
                if(this.actions.Count > 0){
                    if(this.actions.First.Value.cache){
                        state = CChartboostManager.E_STATE.CACHE;
                        Plugins.getChartboost().cacheIntrestitial(this.actions.First.Value.location);
                    } else{
                        state = CChartboostManager.E_STATE.SHOW;
                        Plugins.getChartboost().showIntrestitial(this.actions.First.Value.location);
                    }
                }
            } else if(this.state == E_STATE.CACHE){
                // A failed cache is dropped without retry; only SUCCESS records the location.
                E_RESULT result = Plugins.getChartboost().getResult();
                if(result != E_RESULT.NONE){
                    if(result == E_RESULT.SUCCESS){
                        this.cacheds.AddLast(this.actions.First.Value.location);
                    }
                    this.actions.RemoveFirst();
                    this.state = E_STATE.NONE;
                }
            } else if(this.state == E_STATE.SHOW){
                E_RESULT result = Plugins.getChartboost().getResult();
                if(result != E_RESULT.NONE){
                    // Any result other than NONE ends the show, and the location no longer counts
                    // as cached. The re-cache is queued before the head is removed, so it goes to
                    // the back of the queue.
                    if(this.cacheds.Contains(this.actions.First.Value.location))
                        this.cacheds.Remove(this.actions.First.Value.location);
                    if(this.actions.First.Value.recacheAfterShow){
                        this.cache(this.actions.First.Value.location);
                    }
                    this.actions.RemoveFirst();
                    this.state = E_STATE.NONE;
                }
            }
        }
        public void cache(string location){
            // Skips duplicates: nothing is queued if the location is already cached or a cache
            // request for it is already waiting.
            if(!this.cacheds.Contains(location)){
                bool contains = false;
                for(LinkedListNode<CAction> action = this.actions.First; action != null; action = action.Next){
                    if(action.Value.cache && action.Value.location == location){
                        contains = true;
                        break;
                    }
                }
                if(!contains)
                    this.actions.AddLast(new CAction(location, true));
            }
        }
        public void showIfCached(string location){
            this.showIfCached(location, false);
        }
        public void showIfCached(string location, bool recacheAfterShow){
            bool alreadyShow = false;
            bool alreadyCache = false;
            // Scans every queued request: a queued show for the location blocks another one, and a
            // queued cache is enough to queue the show after it.
            for(LinkedListNode<CAction> action = this.actions.First; action != null; action = action.Next){
                if(action.Value.location == location){
                    if(action.Value.cache)
                        alreadyCache = true;
                    else
                        alreadyShow = true;
                }
            }
            if(!alreadyShow && (alreadyCache || this.cacheds.Contains(location)))
                this.actions.AddLast(new CAction(location, false, recacheAfterShow));
        }
        public bool isNeedWait(){
            // Stays true while any request remains, including one in progress, since the head is
            // removed only when its result arrives.
            return this.actions.Count > 0;
        }
    }
}
