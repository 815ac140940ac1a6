/*
 * Builds the episode-selection pager of the menu. CEpisodes is a scroll of CStore.EPISODES pages,
 * and each page is a CEpisode holding one button per level of that episode, star sprites under
 * each unlocked button and a title. Lock and star state are read from the store once, in each
 * page's constructor, so a page shows the state it had when it was built. Tapping a level stores
 * it as the current level, saves the game and switches to the comics scene for the first level of
 * an episode or to the level scene otherwise. CEpisodes adds back and shop buttons and an
 * indicator sprite whose frame follows the selected page; page layout reads CEpisodes.getDownLine,
 * which depends on the back button.
 */
using UnityEngine;

public class CEpisode : CObject3D, IActionsReceiver, ITouchHierarchi, IScrolled
{
    CEpisodes scroll;
    int number;
    CTextButton[] levels;
    CSprite[][] stars;
    CStaticText name;

    public CEpisode(CScroll _scroll, int _episodeNum)
    {
        scroll = (CEpisodes)_scroll;
        number = _episodeNum;
        levels = new CTextButton[CStore.LEVELS_PER_EPISODE];
        for (int i = 0; i < levels.Length; ++i)
        {
            // The action id passed is i, the level's index inside this episode, which onAction
            // receives back. The two frame indexes depend on the episode, 2n and 2n+1, so episode
            // index 2 uses frames 4 and 5.
            levels[i] = new CTextButton("@x/gui/levels.bin", "@x/gui/levels.png", null, null, getScene().getFont2(), this, i, -1, 0 + _episodeNum * 2, 1 + _episodeNum * 2, 0);
            levels[i].enableTouch();
            levels[i].getText().setText((i + 1).ToString());
            levels[i].setPositeZ(-1);
            levels[i].setTextDelta(0, levels[i].getSizeY() * 0.05f, 0);
        }

        stars = new CSprite[levels.Length][];
        for (int i = 0; i < stars.Length; ++i)
        {
            // With N = LEVELS_PER_EPISODE, level i of episode e has the store index i + N*e; for
            // example, level 3 of episode 2 is 3 + 2N.
            bool bLocked = getScene().getMgr().getStore().getLevelData(i + CStore.LEVELS_PER_EPISODE * _episodeNum).locked;
            int starCount = getScene().getMgr().getStore().getLevelData(i + CStore.LEVELS_PER_EPISODE * _episodeNum).stars;
            if (bLocked)
            {
                // A locked level gets no stars, frame 21 for both states, blank text and touch
                // turned off, so it can never reach onAction.
                stars[i] = new CSprite[0];
                levels[i].setUpFrame(21);
                levels[i].setDownFrame(21);
                levels[i].getText().setText(string.Empty);
                levels[i].disableTouch();
            }
            else
            {
                // Holds starCount + 1 sprites, using frames 16 up to 16 + starCount; 2 stars gives
                // three sprites with frames 16, 17 and 18.
                stars[i] = new CSprite[starCount + 1];
                for (int j = 0; j < stars[i].Length; ++j)
                {
                    stars[i][j] = new CSprite("@x/gui/levels.bin", "@x/gui/levels.png");
                    stars[i][j].setFrame(16 + j);
                }
            }
        }

        name = new CStaticText(scroll.getScene().getFont2());
        name.setColor(Color.black);
        name.setText(scroll.getScene().getMgr().getText("episode" + (number + 1) + "_name"));

        // Runs onChangePosite for the current position; it needs the buttons, stars and title to
        // exist already.
        repeatPosite();
    }
    public override void release()
    {
        name.release();
        base.release();
        for (int i = 0; i < levels.Length; ++i)
            levels[i].release();
        for (int i = 0; i < stars.Length; ++i)
            for (int j = 0; j < stars[i].Length; ++j)
                stars[i][j].release();
    }
    public void draw()
    {
        name.draw();
        for (int i = 0; i < levels.Length; ++i)
            levels[i].draw();
        for (int i = 0; i < stars.Length; ++i)
            for (int j = 0; j < stars[i].Length; ++j)
                stars[i][j].draw();
    }
    public void process()
    {
        for (int i = 0; i < levels.Length; ++i)
            levels[i].process();
    }
    public void onAction(int actId)
    {
        // Turns the in-episode index back into the store's global level index, and saves before
        // leaving the scene.
        getScene().getMgr().getStore().setCurLevel(actId + getNumber() * CStore.LEVELS_PER_EPISODE);
        getScene().getMgr().getGame().save(true);
        // The stored level is the first of its episode exactly when it is a multiple of
        // LEVELS_PER_EPISODE; only that case opens the comics scene.
        if (getScene().getMgr().getStore().getCurLevel() % CStore.LEVELS_PER_EPISODE == 0)
            getScene().getMgr().switchScene(typeof(CComicsScene));
        else
            getScene().getMgr().switchScene(typeof(CLevelScene));
    }
    public bool isTouchEnabled()
    {
        return scroll.isTouchEnabled();
    }
    public int getNumber()
    {
        return number;
    }
    public CMenuScene getScene()
    {
        return scroll.getScene();
    }
    /// <summary>
    /// Lays out the page relative to newPosite. Horizontally, the screen width minus six button
    /// widths is split into six gaps; with width 1200 and a 100-wide button, the gap is 100, left
    /// is 200 and the column step is 200. Vertically, the height above the scroll's down line,
    /// minus the title, 2.3 button heights and the row spacing, is split into three equal gaps.
    /// </summary>
    protected override void onChangePosite(ref Vector3 newPosite)
    {
        base.onChangePosite(ref newPosite);

        float delta = (Render.getWidth() - levels[0].getSizeX() * 6) / 6;
        float left = delta + levels[0].getSizeX();
        delta += levels[0].getSizeX();

        float actDelta = levels[0].getSizeY() * 0.5f;
        float totalDelta = (Render.getHeight() - scroll.getDownLine() - levels[0].getSizeY() * 2.3f - actDelta - name.getSizeY()) / 3;

        float y = Render.getHeight() - totalDelta - name.getSizeY() / 2;

        name.setPosite(newPosite.x + Render.getHalfWidth() - name.getCenterX(), newPosite.y + y, newPosite.z);
        
        y -= name.getSizeY() / 2 + totalDelta + levels[0].getSizeY() / 2;

        // The first half of the buttons forms the upper row and the second half the lower row; the
        // column comes from i % 5.
        for (int i = 0; i < levels.Length / 2; ++i)
            levels[i].setPosite(newPosite.x + left + delta * (i % 5), newPosite.y + y - levels[0].getCenterY(), newPosite.z);

        y -= actDelta + levels[0].getSizeY();

        for (int i = levels.Length / 2; i < levels.Length; ++i)
            levels[i].setPosite(newPosite.x + left + delta * (i % 5), newPosite.y + y - levels[0].getCenterY(), newPosite.z);

        // Each star sprite takes its button's x and y. Sprite 0 is offset 0.01 in z from the
        // button and the others 0.02, so the two groups sit at different depths.
        for (int i = 0; i < stars.Length; ++i)
            for (int j = 0; j < stars[i].Length; ++j)
                stars[i][j].setPosite(levels[i].getPositeX(), levels[i].getPositeY(), j != 0 ? levels[i].getPositeZ() - 0.02f : levels[i].getPositeZ() - 0.01f);

        // Arrows may be null here, so the check is needed before lining them up with the title.
        if (scroll.getArrows() != null)
            scroll.getArrows().setPositeY(name.getPositeY());
    }
}

public class CEpisodes : CScroll, IActionsReceiver, ITouchHierarchi
{
    const int ACTION_BACK = 1;
    const int ACTION_SHOP = 2;

    CButton btnBack;
    CButton btnShop;

    CSprite totalBack;
    CSprite episodesBack;
    CSprite episodesCur;
    public CEpisodes(CMenuScene _scene, int _episode) :
        base(_scene, _episode, typeof(CEpisode), CStore.EPISODES)
    {
        btnBack = new CButton(DB.MENU_BIN, "@x/gui/menu.png", DB.SELECT_SND, null, this, ACTION_BACK, -1, 22, 23, 22);
        btnBack.enableTouch();
        // Anchors the back button near the bottom-left corner, with its centre placed 0.6 of its
        // size in from each edge.
        btnBack.setPosite(btnBack.getSizeX() * 0.6f - btnBack.getCenterX(), btnBack.getSizeY() * 0.6f - btnBack.getCenterY(), -1);

        btnShop = new CButton("@x/gui/levels.bin", "@x/gui/levels.png", DB.SELECT_SND, null, this, ACTION_SHOP, -1, 8, 9, 8);
        btnShop.enableTouch();
        // Mirrors the back button's placement at the right edge, using the back button's size for
        // the offsets.
        btnShop.setPosite(Render.getWidth() - btnBack.getSizeX() * 0.6f, btnBack.getSizeY() * 0.6f, -1);

        episodesBack = new CSprite("@x/gui/levels.bin", "@x/gui/levels.png");
        episodesBack.setFrame(11);
        // getDownCenter reads btnBack, so these sprites must be created after it; before that
        // point it returns 0.
        episodesBack.setPosite(Render.getHalfWidth(), getDownCenter(), -1);

        episodesCur = new CSprite("@x/gui/levels.bin", "@x/gui/levels.png");
        episodesCur.setFrame(_episode + 12);
        episodesCur.setPosite(Render.getHalfWidth(), getDownCenter(), -1.01f);

        // Re-runs every page's layout now that btnBack exists. getDownLine returns 0 while btnBack
        // is null, so any layout computed earlier ignored the button row.
        for (int i = 0; i < getScrolleds().Length; ++i)
            getScrolleds()[i].repeatPosite();
        
        // Selects the starting page, so the indicator frame matches _episode through the override
        // below.
        onChangeScrolled(getScrolleds()[_episode]);
        getArrows().setPositeZ(-2);
  }
    public override void release()
    {
        base.release();
        episodesBack.release();
        episodesCur.release();
        btnBack.release();
        btnShop.release();
    }
    public override void draw()
    {
        base.draw();
        btnBack.draw();
        btnShop.draw();
        episodesBack.draw();
        episodesCur.draw();
    }
    public override void process()
    {
        base.process();
        // Escape acts as Back only while touch is enabled, so anything that blocks touch in the
        // hierarchy blocks the key as well.
        if (Input.GetKeyDown(KeyCode.Escape) && isTouchEnabled())
            onAction(ACTION_BACK);
    }
    /// <summary>
    /// Top edge of the back button, which the pages treat as the bottom limit of their layout; 0
    /// until btnBack is created.
    /// </summary>
    public float getDownLine()
    {
        if (btnBack == null)
            return 0;
        else
            return btnBack.getPositeY() + btnBack.getMaxY();
    }
    public float getDownCenter()
    {
        if (btnBack == null)
            return 0;
        else
            return btnBack.getPositeY() + btnBack.getCenterY();
    }

    public void onAction(int actId)
    {
        if (actId == ACTION_BACK)
        {
            getScene().modeMenu();
        }
        else if (actId == ACTION_SHOP)
        {
            getScene().modeShop(getCurScrolled());
        }
    }

    protected override void onChangeScrolled(IScrolled scrolled)
    {
        base.onChangeScrolled(scrolled);
        // Keeps the indicator frame at 12 + page number, the same mapping the constructor uses.
        episodesCur.setFrame(((CEpisode)scrolled).getNumber() + 12);
    }

}
