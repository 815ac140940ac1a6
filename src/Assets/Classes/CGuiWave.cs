/*
 * Drives the next-wave flag panel, which slides in from the left when a subwave starts, fills a
 * two-part progress bar while waiting, and then slides back out. Tapping the flag calls the wave
 * manager's shiftTime and, in the waiting state, hides the panel early. The panel also keeps a
 * list of CTrajectory path markers, one per start hex and creep type while it is moving; finished
 * ones are released. process runs the state machine only while the level is playing, and
 * showByPause/hideByPause move it into and out of the pause states. Moving the panel goes through
 * onChangePosite, which keeps the flag and both fill sprites aligned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CGuiWave : CObject3D, IActionsReceiver, ITouchHierarchi
{
    private enum E_STATE
    {
        NONE,		// Not active
        SHOW,		// Showing button panel
        WAIT,		// Waiting for start new wave
        HIDE,		// Hiding button panel
        PAUSE_SHOW,	// Showing when paused
        PAUSE_WAIT,	// Waiting when paused
    }
    
    /// <summary>
    /// Duration in seconds of each slide in or out.
    /// </summary>
    private static readonly float TIME = 1f;
    
    private ITextButton flag;
    private CSprite fill1;
    private CSprite fill2;
    private LinkedList<CTrajectory> trajectorys;
    private E_STATE state;
    private float leftTime;
    private float waitTime;
    /// <summary>
    /// Full length of the current wait, used as the denominator when computing how far the fill bar
    /// has progressed.
    /// </summary>
    private float waitMaxTime;
    private CLevel level;
    /// <summary>
    /// Shown at x 0 and hidden at minus the flag's right extent, which puts the panel just off the
    /// left edge.
    /// </summary>
    private Vector2 showPosite;
    private Vector2 hidePosite;
    
    public CGuiWave(CLevel _level) {
        level = _level;
        
        flag = new CTextButton("@x/gui/interface@small.bin", "@x/gui/interface@small.png", DB.SELECT_SND, null, level.getScene().getBoardFont(), this, 0, -1, 6, 40, 6);
        flag.setCamera(level.getScene().getGuiCamera());
        flag.setTextDelta(flag.getMaxX() - 30 * DB.getKoef(), flag.getMaxY() - 45 * DB.getKoef(), 0);
        flag.getText().setHorAlign(E_HALIGN.RIGHT);
        flag.getText().setVerAlign(E_VALIGN.BOTTOM);
        flag.getText().setColor(DB.GOLD_COLOR);
        flag.enableTouch();
        flag.setFrame(6);
        flag.setPositeZ(DB.LAYER_GUI);
        
        fill1 = new CSprite("@x/gui/interface@small.bin", "@x/gui/interface@small.png");
        fill1.setCamera(level.getScene().getGuiCamera());
        fill1.setFrame(26);
        fill1.setPositeZ(DB.LAYER_GUI - 0.01f);
        
        fill2 = new CSprite("@x/gui/interface@small.bin", "@x/gui/interface@small.png");
        fill2.setCamera(level.getScene().getGuiCamera());
        fill2.setFrame(27);
        fill2.setPositeZ(DB.LAYER_GUI - 0.01f);
        
        trajectorys = new LinkedList<CTrajectory>();
        state = E_STATE.NONE;
        
        showPosite = new Vector2(0, Render.getHeight());
        hidePosite = new Vector2(-flag.getMaxX(), Render.getHeight());
        
        // Setting the position runs onChangePosite, which places the flag and fills before
        // anything is drawn.
        setPosite2(hidePosite);
    }
    
    public override void release() {
        base.release();
        
        flag.release();
        fill1.release();
        fill2.release();
        while (trajectorys.Count > 0) {
            trajectorys.First.Value.release();
            trajectorys.RemoveFirst();
        }
    }
    
    public void draw() {
        flag.draw();
        fill1.draw();
        fill2.draw();
        for (LinkedListNode<CTrajectory> curTre = trajectorys.First; curTre != null; curTre = curTre.Next) {
            curTre.Value.draw();
        }
    }
    
    public void reset() {
        while (trajectorys.Count > 0) {
            trajectorys.First.Value.release();
            trajectorys.RemoveFirst();
        }
        setPositeX(-flag.getMaxX());
        state = E_STATE.NONE;
    }
    
    /// <summary>
    /// The flag shows the number of waves left, or 999 without a wave manager. On the first
    /// subwave, waitTime is pauseTime minus TIME but at least TIME (pause 5 gives 4, pause 1.5
    /// gives 1). On later subwaves it can only shrink: pause 10 with 3 seconds left keeps 3.
    /// </summary>
    public void onChangeSubwave(int subWave, SHex startHex, float pauseTime, Type creepType) {
        if (level.getWavesMgr() != null) {
            flag.getText().setText((level.getWavesMgr().getWavesCount() - level.getWavesMgr().getCurWave()).ToString());
        } else {
            flag.getText().setText("999");
        }
        
        if (subWave == 0) {
            waitTime = Mathf.Max(pauseTime - TIME, TIME);
        } else {
            waitTime = Mathf.Min(pauseTime - TIME, waitTime);
        }
        waitMaxTime = waitTime;
        fill1.setScaleX(0);
        fill2.setScaleX(0);
        
        state = E_STATE.SHOW;
        leftTime = TIME;
        
        // An existing trajectory is reused only if it has the same start hex and creep type and is
        // still moving; otherwise a new one is appended.
        bool finded = false;
        for (LinkedListNode<CTrajectory> curTre = trajectorys.First; curTre != null; curTre = curTre.Next) {
            if (curTre.Value.getHex() == startHex && curTre.Value.getCreepType() == creepType && curTre.Value.isMove()) {
                finded = true;
                curTre.Value.changeWave(level.getWavesMgr().getCurWave(), subWave);
                break;
            }
        }
        
        if (!finded) {
            trajectorys.AddLast(new CTrajectory(level, startHex, level.getWavesMgr().getCurWave(), subWave, creepType));
        }
    }
    
    public void process() {
        if (level.isPlaying()) {
            // Trajectorys
            LinkedListNode<CTrajectory> curTre = trajectorys.First;
            // Next is read before Remove, because a node removed from a LinkedList no longer links
            // to its neighbours.
            while (curTre != null) {
                curTre.Value.process();
                if (curTre.Value.isHided()) {
                    curTre.Value.release();
                    LinkedListNode<CTrajectory> next = curTre.Next;
                    trajectorys.Remove(curTre);
                    curTre = next;
                } else {
                    curTre = curTre.Next;
                }
            }
            
            // Main panel
            if (state == E_STATE.SHOW) {
                leftTime -= Timer.delta;
                // While paused during the slide-in, both times grow by the paused duration, so the
                // countdown loses no time to the pause.
                if (level.isPaused()) {
                    waitTime += Timer.delta;
                    waitMaxTime += Timer.delta;
                }
                if (leftTime <= 0) {
                    state = E_STATE.WAIT;
                    setPositeX(showPosite.x);
                    // The level name has its extension removed and its first five characters
                    // dropped, and the rest is parsed as a number. For levels 3 and 4, the skip
                    // tutorial is shown the first time and then with a 20% chance; a name that
                    // fails to parse is logged and gets no tutorial.
                    if (!level.getGame().getTutors().skip) {
                        string levelName = level.getName();
                        int index = levelName.LastIndexOf('.');
                        if (index >= 0) {
                            levelName = levelName.Substring(0, index);
                        }
                        if (levelName.Length > 5) {
                            levelName = levelName.Substring(5, levelName.Length - 5);
                        }
                        try {
                            if (Int32.Parse(levelName) >= 3 && Int32.Parse(levelName) < 5) {
                                if (level.getGame().getTutors().firstSkip) {
                                    level.getGame().getTutors().firstSkip = false;
                                    level.addTutorial(typeof(CSkipTutorial));
                                } else if (Rand.getFloat(0, 1) < 0.2f) {
                                    level.addTutorial(typeof(CSkipTutorial));
                                }
                            }
                        } catch {
                            this.error("strange level name: '" + level.getName() + "'");
                        }
                    }
                } else {
                    // Slide-in interpolation: with a quarter of TIME left, x is three quarters of
                    // the way from the hidden to the shown position.
                    setPositeX(hidePosite.x + (showPosite.x - hidePosite.x) * (1 - leftTime / TIME));
                }
            } else if (state == E_STATE.WAIT) {
                // The countdown is frozen while paused; reaching zero hides the panel and closes
                // the skip tutorial as not completed.
                if (!level.isPaused()) {
                    waitTime -= Timer.delta;
                    if (waitTime <= 0) {
                        state = E_STATE.HIDE;
                        leftTime = TIME;
                        fill1.setScaleX(1);
                        fill2.setScaleX(1);
                        level.completeTutorial(typeof(CSkipTutorial), false);
                    } else {
                        // The elapsed fraction is applied to the two sprites' combined width,
                        // filling fill1 first and then fill2. With widths 40 and 60 and half the
                        // wait elapsed, the width is 50, so fill1 is full and fill2 gets scale
                        // 10/60.
                        float width = (fill1.getSizeX() + fill2.getSizeX()) * (waitMaxTime - waitTime) / waitMaxTime;
                        if (width < fill1.getSizeX()) {
                            fill1.setScaleX(width / fill1.getSizeX());
                        } else {
                            fill1.setScaleX(1);
                            fill2.setScaleX((width - fill1.getSizeX()) / fill2.getSizeX());
                        }
                    }
                }
            } else if (state == E_STATE.HIDE) {
                leftTime -= Timer.delta;
                if (leftTime <= 0) {
                    state = E_STATE.NONE;
                    setPositeX(hidePosite.x);
                } else {
                    setPositeX(hidePosite.x + (showPosite.x - hidePosite.x) * (leftTime / TIME));
                }
            } else if (state == E_STATE.PAUSE_SHOW) {
                // PAUSE_SHOW slides in without touching waitTime. PAUSE_WAIT has no branch, so the
                // panel stays put until hideByPause.
                leftTime -= Timer.delta;
                if (leftTime <= 0) {
                    state = E_STATE.PAUSE_WAIT;
                    setPositeX(showPosite.x);
                } else {
                    setPositeX(hidePosite.x + (showPosite.x - hidePosite.x) * (1 - leftTime / TIME));
                }
            }
        }
    }
    
    /// <summary>
    /// shiftTime is called on every tap while a manager exists, but hiding the panel and recording
    /// the skip happen only in WAIT; in every state the wait is zeroed and both fills are shown
    /// full.
    /// </summary>
    public void onAction(int actId) {
        if (level.getWavesMgr() != null) {
            level.getWavesMgr().shiftTime();
        }
        if (state == E_STATE.WAIT) {
            state = E_STATE.HIDE;
            leftTime = TIME;
            level.completeTutorial(typeof(CSkipTutorial), true);
            level.getGame().getTutors().skip = true;
        }
        waitTime = 0;
        fill1.setScaleX(1);
        fill2.setScaleX(1);
    }
    
    /// <summary>
    /// Trajectories that have stopped are hidden. Moving ones whose path changed are hidden and
    /// replaced by clones appended after the loop, because adding during the loop would also visit
    /// the new entries. Other moving ones keep going.
    /// </summary>
    public void onRestartMoves() {
        LinkedList<CTrajectory> array = new LinkedList<CTrajectory>();
        for (LinkedListNode<CTrajectory> curTre = trajectorys.First; curTre != null; curTre = curTre.Next) {
            if (curTre.Value.isMove()) {
                if (curTre.Value.isPathChanged()) {
                    array.AddLast(curTre.Value);
                    curTre.Value.hide();
                }
            } else {
                curTre.Value.hide();
            }
        }
        while (array.Count > 0) {
            trajectorys.AddLast(array.First.Value.cloneTrajectory());
            array.RemoveFirst();
        }
    }
    
    public float getWaitTime() {
        return waitTime;
    }
    
    public IButton getButton() {
        return flag;
    }
    
    /// <summary>
    /// From HIDE, leftTime is mirrored so the slide reverses from where it is: HIDE with 0.3 left
    /// sits at fraction 0.3, and PAUSE_SHOW with 0.7 left gives 1 - 0.7 = 0.3.
    /// </summary>
    public void showByPause() {
        if (state == E_STATE.NONE) {
            state = E_STATE.PAUSE_SHOW;
            leftTime = TIME;
        } else if (state == E_STATE.HIDE) {
            state = E_STATE.PAUSE_SHOW;
            leftTime = TIME - leftTime;
        }
    }
    
    /// <summary>
    /// Mirrors showByPause so a half-finished pause slide reverses smoothly. Any other state,
    /// including WAIT, is left as is.
    /// </summary>
    public void hideByPause() {
        if (state == E_STATE.PAUSE_SHOW) {
            state = E_STATE.HIDE;
            leftTime = TIME - leftTime;
        } else if (state == E_STATE.PAUSE_WAIT) {
            state = E_STATE.HIDE;
            leftTime = TIME;
        }
    }
    
    /// <summary>
    /// The flag accepts touches only while waiting for the wave, the level is playing and not
    /// paused, and level touch is enabled.
    /// </summary>
    public bool isTouchEnabled() {
        return level.isTouchEnabled() && state == E_STATE.WAIT && !level.isPaused() && level.isPlaying();
    }
    
    protected override void onChangePosite(ref Vector3 newPosite) {
        base.onChangePosite(ref newPosite);
        
        flag.setPosite2(newPosite);
        Vector2 startPosite;
        // Gameplay sizes 320 and 480 use fixed pixel offsets from the flag's corner; any other
        // size scales 25 and 42 by DB.getKoef(). fill2 always starts where fill1's width ends.
        if (Pather.getGameplaySize() == 320f) {
            startPosite = new Vector2(flag.getPositeX() + flag.getMinX() + 13, flag.getPositeY() + flag.getMinY() + 22);
        } else if (Pather.getGameplaySize() == 480f) {
            startPosite = new Vector2(flag.getPositeX() + flag.getMinX() + 18, flag.getPositeY() + flag.getMinY() + 31);
        } else {
            startPosite = new Vector2(flag.getPositeX() + flag.getMinX() + 25 * DB.getKoef(), flag.getPositeY() + flag.getMinY() + 42 * DB.getKoef());
        }
        fill1.setPosite2(startPosite.x, startPosite.y);
        fill2.setPosite2(startPosite.x + fill1.getSizeX(), startPosite.y);
    }
}
