/*
 * Draws a stadium crowd (a banner, a sky layer and 21 chair sprites, each seating a row of
 * spectators) and animates it for the reactions chosen by CAuditoryEvents. The constructor builds
 * the chairs and calls recreate, which seats randomly chosen viewers evenly along each chair and
 * leaves some seats empty at random. Each process call advances the sprites, runs the wave phase
 * math while in WAVE state, moves every viewer between a looping stay animation and a one-shot
 * animation on a timer, and fades the reaction sound once reactionOff asks for silence.
 * reactionNow accepts a reaction only in state NONE, so the base class keeps an event waiting
 * until the crowd is free. Positions reach the sprites only through onChangePosite.
 */
using UnityEngine;

public class CAuditory : CAuditoryEvents {
    /// <summary>
    /// WAVE_SPEED is the phase gain in radians per second, so one viewer's rise and fall (phase 0
    /// to π) lasts one second. HORIZONTAL_KOEF turns an x offset into phase lag: 95.49 units cost
    /// one radian, about 0.32 s. VERTECAL_KOEF_960 times DB.getKoef() is the peak lift, and
    /// SILENCE_SPEED is the volume lost per second while fading.
    /// </summary>
    const float WAVE_SPEED = Mathf.PI, HORIZONTAL_KOEF = 95.492966f, VERTECAL_KOEF_960 = 10, SILENCE_SPEED = 1.0f;

    /// <summary>
    /// One chair sprite and the viewers on it; a humans slot is null where recreate left the seat
    /// empty or off screen.
    /// </summary>
    class CChair {
        public CSprite sprite;
        /// <summary>
        /// The constructor sets delta.y, but onChangePosite computes the same (c + 1) * 0.02 offset
        /// on its own.
        /// </summary>
        public Vector3 delta;
        public CHuman[] humans;
    };

    class CHuman {
        public CSprite sprite;
        /// <summary>
        /// Offset from the auditory position, set by recreate: x is the seat centre, z is the
        /// chair's min Y, and y is c * 0.02 + 0.01.
        /// </summary>
        public Vector3 delta;

        /// <summary>
        /// Extra z added on top of delta.z while the wave lifts this viewer; it is 0 otherwise.
        /// </summary>
        public float waveZ;
        /// <summary>
        /// Index into CAuditoryData.viewers that picks this viewer's sprite and every animation it
        /// uses.
        /// </summary>
        public int viewerIndex;

        /// <summary>
        /// Seconds left in STAY before runAnim plays.
        /// </summary>
        public float leftTime;
        /// <summary>
        /// runAnim and its wait bounds normally hold the stay-random animation; a REACTION swaps in
        /// the happy or sorrow animation with the smile timings.
        /// </summary>
        public int runAnim;
        public float runMinTime;
        public float runMaxTime;

        /// <summary>
        /// STAY counts leftTime down, RUN_ANIM waits for the one-shot animation to end, and WAVE
        /// keeps the idle loop in process from touching the viewer until the wave has passed it.
        /// </summary>
        public E_HUMAN_STATE state;
    }

    enum E_HUMAN_STATE { STAY, RUN_ANIM, WAVE };

    /// <summary>
    /// reactionNow plays the vuvuzela reaction without leaving NONE, so a later reaction can
    /// replace it at once.
    /// </summary>
    enum E_STATE { NONE, REACTION, WAVE, VUVUZEL };

    CSprite m_banner;
    CChair[] m_chairs;
    CSky m_sky;
    E_STATE m_state;

    CSound m_reactionSound;
    /// <summary>
    /// True while process is fading m_reactionSound out.
    /// </summary>
    bool m_silenceSound;

    bool m_pause;
    /// <summary>
    /// Wave phase in radians. reactionNow starts it at -π/2 and process adds WAVE_SPEED per second.
    /// </summary>
    float m_angle;
    /// <summary>
    /// The first two flags pick the wave's direction. m_waveFix records that some viewer has
    /// entered the wave window, so the wave is not ended before anyone has risen.
    /// </summary>
    bool m_waveFromTop, m_waveFromRight, m_waveFix;

    public CAuditory(CLevel _level, string dataName) : base(_level, dataName) {
        // The banner uses frame 1 and chair i uses frame 2 + i, so chairs take frames 2 to 22 of
        // the same sheet.
        m_banner = new CSprite(getData<CAuditoryData>().spriteName, getData<CAuditoryData>().texName);
        m_banner.setGraphics(getLevel().getFrontGraphics());
        m_banner.setFrame(1);
     
        m_sky = new CSky(getLevel());
                
        m_chairs = new CChair[21];

        for (int i = 0; i < m_chairs.Length; ++i) {
            m_chairs[i] = new CChair();

            m_chairs[i].sprite = new CSprite(getData<CAuditoryData>().spriteName, getData<CAuditoryData>().texName);
            m_chairs[i].sprite.setFrame(2 + i);
            m_chairs[i].sprite.setGraphics(getLevel().getFrontGraphics());
            m_chairs[i].delta.y = (i + 1) * 0.02f;            
        }

        // Seat fill chance grows with the level's place in its episode. % and / bind left to
        // right, so the remainder is divided by 20: a remainder of 4 gives 0.5 + 0.2 = 0.7.
        recreate(0.5f + getLevel().getGame().getStore().getCurLevel() % CStore.LEVELS_PER_EPISODE / 20.0f);

        m_state = E_STATE.NONE;

        setGraphics(getLevel().getPlainGraphics());
        setPositeZ(DB.LAYER_PODIUM);
        // No sound exists yet, so this only sets the state to NONE.
        reactionOff();
    }

	public override void release() {
        // The isReleased guard makes a second call do nothing. The sound is stopped outright here,
        // not faded.
        if (!isReleased()) {
            base.release();

            m_banner.release();
            m_sky.release();

            for (int c = 0; c < m_chairs.Length; ++c) {
                m_chairs[c].sprite.release();

                for (int h = 0; h < m_chairs[c].humans.Length; ++h) {
                    if(m_chairs[c].humans[h] != null)
                        m_chairs[c].humans[h].sprite.release();
                }
            }

            if (m_reactionSound != null)
                m_reactionSound.stop();
        }
    }

    public override void draw() {
        base.draw();

        // Draw order is banner, sky, then each chair followed by its own viewers.
        m_banner.draw();
        m_sky.draw();

        for (int c = 0; c < m_chairs.Length; ++c) {
            m_chairs[c].sprite.draw();

            for (int h = 0; h < m_chairs[c].humans.Length; ++h) {
                if (m_chairs[c].humans[h] != null)
                    m_chairs[c].humans[h].sprite.draw();
            }
        }
    }

	public override void process() {
        float delta;

        base.process();

        m_banner.process();
        m_sky.process();

        for (int c = 0; c < m_chairs.Length; ++c) {
            m_chairs[c].sprite.process();

            for (int h = 0; h < m_chairs[c].humans.Length; ++h) {
                if (m_chairs[c].humans[h] != null)
                    m_chairs[c].humans[h].sprite.process();
            }
        }

        // Wave step. Each viewer gets its own phase from the shared angle, its chair group and its
        // x position.
        if (m_state == E_STATE.WAVE) {
            bool isWaveEnd = true;
            m_angle += WAVE_SPEED * Timer.delta;
            float transAngle = 15 * Mathf.Deg2Rad;

            for (int c = 0; c < m_chairs.Length; ++c) {
                for (int h = 0; h < m_chairs[c].humans.Length; ++h) {
                    if (m_chairs[c].humans[h] != null) {
                        // Chairs form groups of three (c / 3, integer division), so there are 7
                        // groups 15° apart, and a larger phase reaches the window sooner. From the
                        // top, group g leads by g * 15°; otherwise the order is reversed with 6 -
                        // g. For example, group 6 starts at -π/2 + 6 * 0.2618 ≈ 0 and rises at
                        // once, while group 0 needs about 0.5 s.
                        if (m_waveFromTop) delta = m_angle + c / 3 * transAngle;
                        else delta = m_angle + (m_chairs.Length / 3 - c / 3 - 1) * transAngle;
                        
                        // The x lag delays viewers further from the starting edge. Without
                        // m_waveFromRight, a viewer at x = 191 lags 2 radians, about 0.64 s; with
                        // it, the lag is measured back from the banner's right edge.
                        if (m_waveFromRight)
                            delta -= (m_banner.getSizeX() - m_chairs[c].humans[h].delta.x) / HORIZONTAL_KOEF;
                        else
                            delta -= m_chairs[c].humans[h].delta.x / HORIZONTAL_KOEF;

                        // Inside [0, π) the lift follows sin, from 0 up to the peak and back to 0.
                        // The wave animation is set only when it is not already current, so it
                        // does not restart every frame.
                        if (delta >= 0 && delta < WAVE_SPEED) {
                            m_chairs[c].humans[h].waveZ = VERTECAL_KOEF_960 * DB.getKoef() * Mathf.Sin(delta);

                            if (m_chairs[c].humans[h].sprite.getCurAnim() != getData<CAuditoryData>().viewers[m_chairs[c].humans[h].viewerIndex].waveAnim) {
                                m_chairs[c].humans[h].sprite.setAnim(getData<CAuditoryData>().viewers[m_chairs[c].humans[h].viewerIndex].waveAnim);
                                m_chairs[c].humans[h].sprite.playAnim(true);
                            }

                            isWaveEnd = false;
                            m_waveFix = true;
                        }
                        else {
                            // Viewers the wave has not reached are in WAVE state but not yet in
                            // the wave animation, so only viewers the wave has passed go back to
                            // STAY, with a random wait in [0, maxStayAnimTime].
                            if (m_chairs[c].humans[h].state == E_HUMAN_STATE.WAVE && m_chairs[c].humans[h].sprite.getCurAnim() == getData<CAuditoryData>().viewers[m_chairs[c].humans[h].viewerIndex].waveAnim) {
                                m_chairs[c].humans[h].waveZ = 0;
                                m_chairs[c].humans[h].sprite.setAnim(getData<CAuditoryData>().viewers[m_chairs[c].humans[h].viewerIndex].stayAnim);
                                m_chairs[c].humans[h].sprite.playAnim(true);
                                m_chairs[c].humans[h].state = E_HUMAN_STATE.STAY;
                                m_chairs[c].humans[h].runAnim = getData<CAuditoryData>().viewers[m_chairs[c].humans[h].viewerIndex].stayRandomAnim;
                                m_chairs[c].humans[h].runMinTime = getData<CAuditoryData>().minStayAnimTime;
                                m_chairs[c].humans[h].runMaxTime = getData<CAuditoryData>().maxStayAnimTime;
                                m_chairs[c].humans[h].leftTime = Rand.getFloat(0, m_chairs[c].humans[h].runMaxTime);
                            }
                        }
                    }
                }
            }


            // The wave ends only after m_waveFix is set, because in the first frames no viewer has
            // reached phase 0 yet and isWaveEnd is still true. Clearing waveZ and returning to
            // NONE lets reactionNow accept the next event.
            if (isWaveEnd && m_waveFix) {
                for (int c = 0; c < m_chairs.Length; ++c) {
                    for (int h = 0; h < m_chairs[c].humans.Length; ++h) {
                        if (m_chairs[c].humans[h] != null)
                            m_chairs[c].humans[h].waveZ = 0;
                    }
                }

                m_state = E_STATE.NONE;
            }

            // waveZ reaches the sprites only through onChangePosite, which adds it to each
            // viewer's z, so positioning is rerun on every wave frame.
            repeatPosite();
        }

        // Idle loop. Viewers in WAVE state match neither branch and stay frozen here.
        for (int c = 0; c < m_chairs.Length; ++c){
            for (int h = 0; h < m_chairs[c].humans.Length; ++h) {
                if (m_chairs[c].humans[h] != null) {
                    if (m_chairs[c].humans[h].state == E_HUMAN_STATE.STAY) {
                        m_chairs[c].humans[h].leftTime -= Timer.delta;

                        if (m_chairs[c].humans[h].leftTime <= 0) {
                            m_chairs[c].humans[h].sprite.setAnim(m_chairs[c].humans[h].runAnim);
                            // The looping stay animations use playAnim(true), and this one-shot is
                            // checked later with isAnimEnded.
                            m_chairs[c].humans[h].sprite.playAnim();
                            m_chairs[c].humans[h].state = E_HUMAN_STATE.RUN_ANIM;
                        }
                    }else if(m_chairs[c].humans[h].state == E_HUMAN_STATE.RUN_ANIM) {
                        if (m_chairs[c].humans[h].sprite.isAnimEnded()) {
                            m_chairs[c].humans[h].sprite.setAnim(getData<CAuditoryData>().viewers[m_chairs[c].humans[h].viewerIndex].stayAnim);
                            m_chairs[c].humans[h].sprite.playAnim(true);
                            m_chairs[c].humans[h].state = E_HUMAN_STATE.STAY;

                            // During a REACTION, runAnim stays happy or sorrow, so reacting
                            // viewers repeat it until the reaction ends; otherwise the idle
                            // animation and timings are restored.
                            if (m_state != E_STATE.REACTION) {
                                m_chairs[c].humans[h].runAnim = getData<CAuditoryData>().viewers[m_chairs[c].humans[h].viewerIndex].stayRandomAnim;
                                m_chairs[c].humans[h].runMinTime = getData<CAuditoryData>().minStayAnimTime;
                                m_chairs[c].humans[h].runMaxTime = getData<CAuditoryData>().maxStayAnimTime;
                            }

                            m_chairs[c].humans[h].leftTime = Rand.getFloat(m_chairs[c].humans[h].runMinTime, m_chairs[c].humans[h].runMaxTime);
                        }
                    }
                }
            }
        }

        if (m_silenceSound) {
            // Volume falls by SILENCE_SPEED per second, so a volume of 1 fades in one second.
            // Nulling the sound afterwards makes pause, resume and reactionNow skip it.
            m_reactionSound.setVolume(m_reactionSound.getVolume() - Timer.delta * SILENCE_SPEED);

            if (m_reactionSound.getVolume() <= 0) {
                m_reactionSound.stop();
                m_reactionSound = null;
                m_silenceSound = false;
            }
        }
    }

    public override E_PARTY getType() {
        return E_PARTY.SINGLETON;
    }

    public override void pauseOn() {
        base.pauseOn();

        // m_pause stops repeated pauses from acting twice. Only a looped sound is paused; a
        // one-shot sound is not.
        if (!m_pause) {
            m_pause = true;

            if (m_reactionSound != null && m_reactionSound.isLooped())
                m_reactionSound.pause();
        }
    }

    public override void pauseOff() {
        base.pauseOff();

        // pauseOff resumes any current sound, looped or not.
        if (m_pause) {
            m_pause = false;

            if (m_reactionSound != null)
                m_reactionSound.resume();
        }
    }

    public override Vector3 getSize() {
        // The height reaches from getMin().y up to the sky's top. The base size is used while
        // m_sky is unset.
        if (m_sky != null)
            return new Vector3(base.getSize().x, m_sky.getMaxY() - getMin().y, base.getSize().z);
        else
            return base.getSize();
    }

    public override bool isPausable() {
        return false;
    }

    protected override void onChangePosite(ref Vector3 posite) {
        base.onChangePosite(ref posite);

        m_banner.setPosite2(posite);

        for (int c = 0; c < m_chairs.Length; ++c) {
            // Chair c is offset (c + 1) * 0.02 along y, and its viewers sit 0.01 below that (c *
            // 0.02 + 0.01).
            m_chairs[c].sprite.setPosite(posite.x, posite.y + (c + 1) * 0.02f, posite.z);

            for (int h = 0; h < m_chairs[c].humans.Length; ++h) {
                if (m_chairs[c].humans[h] != null)
                    m_chairs[c].humans[h].sprite.setPosite(posite.x + m_chairs[c].humans[h].delta.x, posite.y + m_chairs[c].humans[h].delta.y, posite.z + m_chairs[c].humans[h].delta.z + m_chairs[c].humans[h].waveZ);
            }

            m_sky.setPosite(posite.x, posite.y, posite.z - 0.03f);
        }
    }

    protected override void reactionOff() {
        // A running wave is left to finish on its own, and the sound is faded by process instead
        // of being cut.
        if (m_state != E_STATE.WAVE)
            m_state = E_STATE.NONE;

        if (m_reactionSound != null)
            m_silenceSound = true;
    }

    protected override bool reactionNow(E_REACTION r) {
        // In WAVE or REACTION state this returns false, and CAuditoryEvents keeps the event
        // waiting. An accepted reaction cuts the previous sound at once.
        if (m_state == E_STATE.NONE) {
            if (m_reactionSound != null)
                m_reactionSound.stop();

            if (r == E_REACTION.VUVUZEL) {
                m_reactionSound = Fwk.getSndMgr().loopSound(DB.AUDITORY_VUVUZEL_SND);
                m_silenceSound = false;
            }
            else if (r == E_REACTION.WAVE || (r == E_REACTION.VERY_GOOD && Rand.getFloat(0, 1) <= 0.2f)) {
                m_state = E_STATE.WAVE;
                m_waveFix = false;
                // Starting the angle at -π/2 keeps every viewer below phase 0 at first (group 6
                // only touches it), which is why m_waveFix is needed.
                m_angle = -Mathf.PI / 2.0f;
                m_waveFromTop = Rand.getBool();
                m_waveFromRight = Rand.getBool();

                for (int c = 0; c < m_chairs.Length; ++c) {
                    for (int h = 0; h < m_chairs[c].humans.Length; ++h) {
                        if (m_chairs[c].humans[h] != null)
                            m_chairs[c].humans[h].state = E_HUMAN_STATE.WAVE;
                    }
                }
            }
            else {
                m_state = E_STATE.REACTION;
                float percent;

                // Strong reactions involve every viewer, mild ones about half.
                if (r == E_REACTION.VERY_GOOD || r == E_REACTION.VERY_BAD)
                    percent = 1;
                else
                    percent = 0.5f;

                if (r == E_REACTION.VERY_GOOD || r == E_REACTION.GOOD)
                    m_reactionSound = Fwk.getSndMgr().loopSound(DB.AUDITORY_GOOD_SND);
                else
                    m_reactionSound = Fwk.getSndMgr().loopSound(DB.AUDITORY_BAD_SND);

                m_silenceSound = false;                

                for (int c = 0; c < m_chairs.Length; ++c) {
                    for (int h = 0; h < m_chairs[c].humans.Length; ++h) {
                        // Each viewer joins with probability percent. Both happy and sorrow use
                        // the smile timing bounds, and the viewer is forced into STAY, so the new
                        // animation plays after a random wait.
                        if (m_chairs[c].humans[h] != null && percent >= Rand.getFloat(0, 1)) {
                            if (r == E_REACTION.VERY_GOOD || r == E_REACTION.GOOD) {
                                m_chairs[c].humans[h].runAnim = getData<CAuditoryData>().viewers[m_chairs[c].humans[h].viewerIndex].happyAnim;
                                m_chairs[c].humans[h].runMinTime = getData<CAuditoryData>().minSmileAnimTime;
                                m_chairs[c].humans[h].runMaxTime = getData<CAuditoryData>().maxSmileAnimTime;
                            }
                            else {
                                m_chairs[c].humans[h].runAnim = getData<CAuditoryData>().viewers[m_chairs[c].humans[h].viewerIndex].sorrowAnim;
                                m_chairs[c].humans[h].runMinTime = getData<CAuditoryData>().minSmileAnimTime;
                                m_chairs[c].humans[h].runMaxTime = getData<CAuditoryData>().maxSmileAnimTime;
                            }

                            m_chairs[c].humans[h].leftTime = Rand.getFloat(m_chairs[c].humans[h].runMinTime, m_chairs[c].humans[h].runMaxTime);
                            m_chairs[c].humans[h].state = E_HUMAN_STATE.STAY;
                        }
                    }
                }
            }

            // A reaction that arrives while paused has its looped sound paused at once.
            if (m_pause && m_reactionSound != null && m_reactionSound.isLooped())
                m_reactionSound.pause();

            return true;
        }

        return false;        
    }

    /// <summary>
    /// Releases any old viewer sprites, then reseats every chair. percent is the chance each
    /// on-screen seat gets a viewer.
    /// </summary>
    private void recreate(float percent) {
        for (int c = 0; c < m_chairs.Length; ++c) {
            if (m_chairs[c].humans != null) {
                for (int h = 0; h < m_chairs[c].humans.Length; ++h)
                {
                    if (m_chairs[c].humans[h] != null)
                        m_chairs[c].humans[h].sprite.release();
                }
            }
        }

        // Seat width is one fifteenth of the first three chairs' total width: three chairs 300
        // wide give 60, so a chair 300 wide gets 5 seats.
        float sizeWave = (m_chairs[0].sprite.getSizeX() + m_chairs[1].sprite.getSizeX() + m_chairs[2].sprite.getSizeX()) / 15;

        for (int c = 0; c < m_chairs.Length; ++c) {
            m_chairs[c].humans = new CHuman[(int)(m_chairs[c].sprite.getSizeX() / sizeWave)];

            float totalSizeX = 0;

            for (int i = 0; i < m_chairs[c].humans.Length; ++i) {
                m_chairs[c].humans[i] = new CHuman();
                m_chairs[c].humans[i].viewerIndex = (int)Rand.getUInt(getData<CAuditoryData>().viewers.Length);

                m_chairs[c].humans[i].sprite = new CSprite(getData<CAuditoryData>().viewers[m_chairs[c].humans[i].viewerIndex].spriteName, 
                    getData<CAuditoryData>().viewers[m_chairs[c].humans[i].viewerIndex].texName);
                m_chairs[c].humans[i].sprite.setGraphics(getLevel().getFrontGraphics());
                m_chairs[c].humans[i].sprite.setAnim(getData<CAuditoryData>().viewers[m_chairs[c].humans[i].viewerIndex].stayAnim);

                totalSizeX += m_chairs[c].humans[i].sprite.getSizeX();
            }

            // Leftover width is split into equal gaps, one more than the number of viewers. For a
            // chair 300 wide with five viewers 40 wide, each gap is 100 / 6 ≈ 16.67, so the first
            // centre is at 36.67 and the next at 93.33, measured from the chair's min X.
            float offset = (m_chairs[c].sprite.getSizeX() - totalSizeX) / (m_chairs[c].humans.Length + 1), pos = 0;

            for (int i = 0; i < m_chairs[c].humans.Length; ++i) {
                pos += offset + m_chairs[c].humans[i].sprite.getSizeX() / 2;
                m_chairs[c].humans[i].delta.x = pos + m_chairs[c].sprite.getMinX();
                m_chairs[c].humans[i].delta.z = m_chairs[c].sprite.getMinY();
                m_chairs[c].humans[i].delta.y = c * 0.02f + 0.01f;
                pos += m_chairs[c].humans[i].sprite.getSizeX() / 2;
            }

            for (int i = 0; i < m_chairs[c].humans.Length; ++i) {
                m_chairs[c].humans[i].sprite.setAnim(getData<CAuditoryData>().viewers[m_chairs[c].humans[i].viewerIndex].stayAnim);
                m_chairs[c].humans[i].sprite.setAnimFrame(0);

                // A seat is emptied if its viewer would lie wholly off screen left or right, or at
                // random; a viewer stays with probability percent.
                if (m_chairs[c].humans[i].delta.x + m_chairs[c].humans[i].sprite.getMaxX() < 0 || 
                    m_chairs[c].humans[i].delta.x + m_chairs[c].humans[i].sprite.getMinX() > Render.getWidth() ||
                    percent <= Rand.getFloat(0, 1))
                {
                    m_chairs[c].humans[i].sprite.release();
                    m_chairs[c].humans[i] = null;
                }
            }
        }

        for (int c = 0; c < m_chairs.Length; ++c) {
            for (int h = 0; h < m_chairs[c].humans.Length; ++h) {
                if (m_chairs[c].humans[h] != null) {
                    m_chairs[c].humans[h].sprite.setAnim(getData<CAuditoryData>().viewers[m_chairs[c].humans[h].viewerIndex].stayAnim);
                    m_chairs[c].humans[h].sprite.playAnim(true);
                    // Random first waits stagger the idle animations. runMinTime and runMaxTime
                    // are set only after the first one-shot ends.
                    m_chairs[c].humans[h].leftTime = Rand.getFloat(0, getData<CAuditoryData>().maxStayAnimTime);
                    m_chairs[c].humans[h].runAnim = getData<CAuditoryData>().viewers[m_chairs[c].humans[h].viewerIndex].stayRandomAnim;
                    m_chairs[c].humans[h].state = E_HUMAN_STATE.STAY;
                }
            }
        }
    }
};
