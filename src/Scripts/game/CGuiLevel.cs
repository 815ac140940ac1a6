using UnityEngine;


/// <summary>
/// In-level HUD: pause, speed and purse buttons, the lives, gold and spectacles counters, the tower
/// and bonus bars, and the two slot buttons. Button presses arrive through onAction by action id.
/// </summary>
public class CGuiLevel :
    CObject,
    IActionsReceiver,
    ITouchHierarchi
{
    private const int ACTION_SPEED = 0;
    private const int ACTION_PAUSE = 1;
    private const int ACTION_PANEL = 2;
    private const float BLINK_TIME = 0.25f;
    private const float BLINK_FULL_TIME = 1.25f;

    private CLevel level;
    private CButton panel;
    private CButton speed;
    private CButton pause;
    private CText lifes;
    private CText gold;
    private CText specs;
    private CGuiTowers towers;
    private CGuiBonuses bonuses;
    private CGuiSlots selTowers;
    private CGuiSlots selBonuses;
    private float blinkTimeLeft;
    private float specsBlinkTimeLeft;
    
    //----------------------------------------------------------------------------------------------
    
    public CGuiLevel(CLevel _level)
    {
        level = _level;
        // Unity's Time.timeScale is global, so it is set back to 1 whenever a level HUD is built.
        Time.timeScale = 1.0f;

        pause = new CButton("@x/gui/interface@small.bin", "@x/gui/interface@small.png",
            null, null, this, ACTION_PAUSE, -1, 8, 9, 8);
        pause.setCamera(level.getScene().getGuiCamera());
        pause.enableTouch();
        pause.setPosite(Render.getWidth(),
            Render.getHeight(),
            DB.LAYER_GUI);

        speed = new CButton("@x/gui/interface@small.bin", "@x/gui/interface@small.png",
            DB.SELECT_SND, null, this, ACTION_SPEED, -1, 2, 3, 2);
        speed.setCamera(level.getScene().getGuiCamera());
        speed.enableTouch();
        speed.setPosite(0,
            Render.getHeight(),
            DB.LAYER_GUI);

        panel = new CButton("@x/gui/interface@small.bin", "@x/gui/interface@small.png",
            null, null, this, ACTION_PANEL, -1, 7, 7, 7);
        panel.setCamera(level.getScene().getGuiCamera());
        panel.enableTouch();
        panel.setPosite(Render.getHalfWidth(),
            Render.getHeight(),
            DB.LAYER_GUI);

        lifes = new CStaticText(level.getScene().getNumsFont1());
        lifes.setGraphics(level.getFrontGraphics());
        lifes.setColor(Color.white);

        float deltaX = 0.0f;
        float deltaY = 0.0f;
        // This is an exact float comparison, so the 1-unit shift applies only when the gameplay
        // size is exactly 480.
        if (Pather.getGameplaySize() == 480.0f)
        {
            deltaY = 1.0f;
        }

        gold = new CStaticText(level.getScene().getBoardFont());
        gold.setCamera(level.getScene().getGuiCamera());
        gold.setHorAlign(E_HALIGN.RIGHT);
        gold.setVerAlign(E_VALIGN.BOTTOM);
        gold.setColor(DB.GOLD_COLOR);
        // The counter is anchored to the panel's max corner. The offsets are multiplied by
        // DB.getKoef() so that they scale with the panel art.
        gold.setPosite(
            panel.getPositeX() + panel.getMaxX() - 186.0f * DB.getKoef() + deltaX,
            panel.getPositeY() + panel.getMaxY() - 43.0f * DB.getKoef() + deltaY,
            DB.LAYER_GUI - 0.01f);

        specs = new CStaticText(level.getScene().getBoardFont());
        specs.setCamera(level.getScene().getGuiCamera());
        specs.setHorAlign(E_HALIGN.RIGHT);
        specs.setVerAlign(E_VALIGN.BOTTOM);
        specs.setPosite(
            panel.getPositeX() + panel.getMaxX() - 33.0f * DB.getKoef() + deltaX,
            panel.getPositeY() + panel.getMaxY() - 42.0f * DB.getKoef() + deltaY,
            DB.LAYER_GUI - 0.01f);
        specs.setColor(DB.GOLD_COLOR);

        // This runs before recreateTowers and recreateBonuses, which read the store's slot lists.
        level.getGame().getStore().autoTowers();

        recreateTowers();
        recreateBonuses();

        // The slot buttons are built after the tower bar, because hideSelTowers and CGuiLocator
        // reach selTowers only after the bar exists.
        selTowers = new CGuiSlots(level, 2, 38, 39, false);
        selBonuses = new CGuiSlots(level, 3, 10, 11, true);
    }

    //----------------------------------------------------------------------------------------------
    
    public override void release()
    {
        base.release();

        towers.release();
        panel.release();
        speed.release();
        pause.release();
        lifes.release();
        gold.release();
        bonuses.release();
        specs.release();

        selTowers.release();
        selBonuses.release();
    }
    
    //----------------------------------------------------------------------------------------------

    public void showLowGold()
    {
        // The blink starts only when none is running, so repeated calls never extend an ongoing
        // blink.
        if (blinkTimeLeft <= 0)
            blinkTimeLeft = BLINK_FULL_TIME;
    }

    public void showLowSpecs()
    {
        if (specsBlinkTimeLeft <= 0)
            specsBlinkTimeLeft = BLINK_FULL_TIME;
    }

    public void resetScale()
    {
        speed.setUpFrame(2);
        speed.setDownFrame(3);
        speed.setUnactiveFrame(0);
        level.setScale(1);
    }

    //----------------------------------------------------------------------------------------------
    
    public void process(bool _pause)
    {
        panel.process();
        speed.process();
        pause.process();
        towers.process();
        // Bonuses are frozen while paused, but the tower bar still processes, since its locator
        // drops a dragged target on pause.
        if (!_pause)
            bonuses.process();
        selTowers.process();
        selBonuses.process();

        // Escape opens the pause panel only when touch is enabled and the level is not already
        // paused, so panels never stack.
        if (Input.GetKeyDown(KeyCode.Escape) &&
            isTouchEnabled() && !level.isPaused())
        {
            onAction(ACTION_PAUSE);
        }

        if (blinkTimeLeft > 0)
        {
            blinkTimeLeft -= Timer.delta;
            // There are 1.25 / 0.25 = 5 phases. An odd phase index shows gold and an even one
            // shows red, so the counter goes red, gold, red, gold, red. It is restored to gold
            // once the time drops below zero.
            if (blinkTimeLeft < 0 ||
                ((int)(blinkTimeLeft / BLINK_TIME) % 2 == 1))
            {
                gold.setColor(DB.GOLD_COLOR);
            }
            else
            {
                gold.setColor(Color.red);
            }
        }
        if (specsBlinkTimeLeft > 0)
        {
            specsBlinkTimeLeft -= Timer.delta;
            if (specsBlinkTimeLeft < 0 ||
                ((int)(specsBlinkTimeLeft / BLINK_TIME) % 2 == 1))
            {
                specs.setColor(DB.GOLD_COLOR);
            }
            else
            {
                specs.setColor(Color.red);
            }
        }
    }
    
    public void draw()
    {
        panel.draw();
        speed.draw();
        pause.draw();
        towers.draw();
        lifes.draw();
        gold.draw();
        specs.draw();
        bonuses.draw();

        selTowers.draw();
        selBonuses.draw();
    }
    
    public void onChangeGold()
    {
        towers.onChangeGold();
        gold.setText(level.getGold().ToString());
    }

    public void onChangeSpecs()
    {
        // The display is capped at four digits. A value of 12000 shows as "9999".
        if (level.getGame().getStore().spectacles <= 9999)
            specs.setText(level.getGame().getStore().spectacles.ToString());
        else
            specs.setText("9999");
        bonuses.onChangeSpecs();
    }
    
    public void onChangeLifes()
    {
        lifes.setText(level.getLifes().ToString());
        // The lives counter sits on the cup hex. Its z offset depends on the layout: 21 units
        // scaled at gameplay size 320, and 18 otherwise.
        if (Pather.getGameplaySize() == 320.0f)
        {
            lifes.setPosite2(
                level.getGrid().fromHex(level.getCupHex()) + new Vector2(-1.0f, -0.01f));
            lifes.setPositeZ(21.0f * DB.getKoef());
        }
        else
        {
            lifes.setPosite2(
                level.getGrid().fromHex(level.getCupHex()) + new Vector2(0, -0.01f));
            lifes.setPositeZ(18.0f * DB.getKoef());
        }
    }
    
    public bool isTouchEnabled()
    {
        return level.isTouchEnabled();
    }
    
    public void onAction(int actId)
    {
        if (actId == ACTION_SPEED)
        {
            level.switchScale();

            // Frame pairs per scale: 2 uses 4/5, 4 uses 0/1, and anything else uses 2/3, which
            // matches resetScale.
            if (level.getScale() == 2)
            {
                speed.setUpFrame(4);
                speed.setDownFrame(5);
                speed.setUnactiveFrame(0);
            }
            else if (level.getScale() == 4)
            {
                speed.setUpFrame(0);
                speed.setDownFrame(1);
                speed.setUnactiveFrame(0);
            }
            else
            {
                speed.setUpFrame(2);
                speed.setDownFrame(3);
                speed.setUnactiveFrame(0);
            }
        }
        else if (actId == ACTION_PAUSE)
        {
            if (!level.isPaused())
            {
                level.getScene().addPanel(typeof(CPausePanel));
                Fwk.getSndMgr().playSound(DB.SELECT_SND);
            }
        }
        else if (actId == ACTION_PANEL)
        {
            level.getScene().addPanel(typeof(CPursePanel));
        }
    }

    public CGuiBonuses getBonuses()
    {
        return bonuses;
    }

    public CGuiTowers getTowers()
    {
        return towers;
    }

    public float getPanelDownLine()
    {
        return panel.getPositeY() + panel.getMinY();
    }

    public void recreateBonuses()
    {
        // The old bar is released before it is replaced, so its buttons and sprites are not
        // leaked.
        if (bonuses != null)
            bonuses.release();
        bonuses = new CGuiBonuses(level, level.getGame().getStore().getBonusesSlots());
    }

    public void recreateTowers()
    {
        if (towers != null)
            towers.release();
        towers = new CGuiTowers(level, level.getGame().getStore().getTowersSlots());
    }

    public CButton getPause()
    {
        return pause;
    }

    public void hideSelTowers()
    {
        selTowers.hide();
    }
}
