/// <summary>
/// A selectable list row that shows a person's avatar, their name and a tick box, and that flips
/// `selected` whenever its large button fires ACTION_SELECT. The avatar loads in three steps, in
/// this order: `loadAvatar` starts a WWW download from `picUrl`, `isHasLoadedAvatar` is polled
/// until it finishes, and `createAvatar` builds a scaled image that replaces the placeholder. Every
/// part is placed relative to `bigButton`, and `setPositionY` and `movePositionY` keep them lined
/// up when the list scrolls. The static `textXoffset` and `textWidth` are measured once and shared
/// by all panels. Touch works only while `COdnoClassInvite.notDrag` is set and the invite shows no
/// message.
/// </summary>
public class COdnoClassPanel : CObject3D, IActionsReceiver, ITouchHierarchi
{
    private const int FRAME_PANEL = 1;
    private const int FRAME_WHAT = 2;
    private const int FRAME_FOR_TICK = 3;
    private const int FRAME_TICK = 4;
    private const int FRAME_BUTTON_SEND_PRESSED = 8;

    private const int ACTION_SELECT = 0;
    private const int ACTION_SEND = 1;

    public bool selected;
    private string firstName = string.Empty;
    private string lastName = string.Empty;
    public string uid = string.Empty;
    public string picUrl = string.Empty;
    private CMenuScene scene;
    private COdnoClassInvite odnoclassInvite;

    private CSprite emptyAvatar;
    private CSprite forTick;
    private CSprite tick;
    private CButton bigButton;
    private CStaticText name;

    private CTexture avaTexture;
    private UnityEngine.WWW www;
    private CResource avaResource;
    private CImage realAvatar;

    public bool isLoadingAvatar;

    private static float textWidth;
    private static float textXoffset;

    public COdnoClassPanel(CMenuScene _scene, COdnoClassInvite _odnoclassInvite)
    {
        scene = _scene;
        odnoclassInvite = _odnoclassInvite;

        bigButton = new CButton(
            "@x/gui/odnoklassniki.bin",
            "@x/gui/odnoklassniki.png",
             DB.SELECT_SND,
            null,
            this,
            ACTION_SELECT,
            -1,
            FRAME_PANEL,
            FRAME_PANEL,
            FRAME_PANEL);
        bigButton.enableTouch();
        bigButton.setPosite(Render.getHalfWidth(), bigButton.getSizeY() * 2, 0.07f);

        emptyAvatar = new CSprite("@x/gui/odnoklassniki.bin", "@x/gui/odnoklassniki.png");
        emptyAvatar.setFrame(FRAME_WHAT);
        emptyAvatar.setPosite(bigButton.getPositeX(), bigButton.getPositeY(), 0.06f);

        forTick = new CSprite("@x/gui/odnoklassniki.bin", "@x/gui/odnoklassniki.png");
        forTick.setFrame(FRAME_FOR_TICK);
        forTick.setPosite(bigButton.getPositeX(), bigButton.getPositeY(), 0.06f);

        tick = new CSprite("@x/gui/odnoklassniki.bin", "@x/gui/odnoklassniki.png");
        tick.setFrame(FRAME_TICK);
        tick.setPosite(bigButton.getPositeX(), bigButton.getPositeY(), 0.06f);

        name = new CStaticText(scene.getFont2());
        name.setColor(UnityEngine.Color.black);
        // Only the first panel measures the width of one space; later panels reuse that static
        // offset to shift the name right of the midpoint between the avatar and the tick box.
        if (textXoffset == 0)
        {
            name.setText(" ");
            textXoffset = name.getLineWidth();
        }
        name.setText("no name");

        name.setPosite((emptyAvatar.getPositeX() + forTick.getPositeX()) / 2 + textXoffset,
            emptyAvatar.getPositeY(), 0.065f);
    }

    public void draw()
    {
        // The downloaded picture replaces the placeholder only after createAvatar has built it;
        // until then emptyAvatar is drawn.
        if (realAvatar == null) emptyAvatar.draw(); else realAvatar.draw();
        bigButton.draw();
        forTick.draw();
        if (selected) tick.draw();
        name.draw();
    }

    public void process()
    {
        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape) && isTouchEnabled())
        {
            onAction(ACTION_SELECT);
        }
    }

    public void onAction(int actId)
    {
        if (actId == ACTION_SELECT)
        {
            selected = !selected;
        }
    }

    /// <summary>
    /// Touch is refused during a drag and while the invite screen shows a message, so scrolling or
    /// a modal message cannot toggle a panel.
    /// </summary>
    public bool isTouchEnabled()
    {
        return COdnoClassInvite.notDrag && odnoclassInvite.isMessageNull();
    }

    /// <summary>
    /// Moves every part to the button's Y. The real avatar is offset so that its scaled centre sits
    /// on the placeholder's centre, using the same rule as createAvatar.
    /// </summary>
    public void setPositionY(float y)
    {
        bigButton.setPositeY(y);
        emptyAvatar.setPositeY(bigButton.getPositeY());
        forTick.setPositeY(bigButton.getPositeY());
        tick.setPositeY(bigButton.getPositeY());
        name.setPositeY(emptyAvatar.getPositeY());
        if (realAvatar != null) realAvatar.setPositeY(emptyAvatar.getPositeY() + emptyAvatar.getCenterY() - realAvatar.getCenterY() * realAvatar.getScaleY());
    }

    /// <summary>
    /// Works like setPositionY, but adds delta to the current Y, so a scroll can move all panels by
    /// the same amount.
    /// </summary>
    public void movePositionY(float delta)
    {
        bigButton.setPositeY(delta + bigButton.getPositeY());
        emptyAvatar.setPositeY(bigButton.getPositeY());
        forTick.setPositeY(bigButton.getPositeY());
        tick.setPositeY(bigButton.getPositeY());
        name.setPositeY(emptyAvatar.getPositeY());
        if (realAvatar != null) realAvatar.setPositeY(emptyAvatar.getPositeY() + emptyAvatar.getCenterY() - realAvatar.getCenterY() * realAvatar.getScaleY());
    }

    public float getPositionY()
    {
        return bigButton.getPositeY();
    }

    public float getPanelHeight()
    {
        return bigButton.getSizeY();
    }

    public void update()
    {
        // The width is computed only on the first update of any panel: button width minus avatar
        // width minus two tick-box widths. All panels then share that value.
        if (textWidth == 0) textWidth = bigButton.getSizeX() - emptyAvatar.getSizeX() - forTick.getSizeX() * 2;

        name.setLineWidth(textWidth);
        name.setText(firstName + " " + lastName);

        // The last name is cut in proportion to how far the text overflows. Example: a 10-letter
        // last name, textWidth 100 and a measured width of 125 give (int)(10*100/125) - 1 = 7
        // letters plus "...". Max(0, …) stops the length from going negative when the overflow is
        // large.
        if (name.getSizeX() > textWidth)
        {
            string shortLastName = lastName.Substring(0, System.Math.Max(0, (int)(lastName.Length * textWidth / name.getSizeX()) - 1));
            name.setText(firstName + " " + shortLastName + "...");
        }
    }

    public void loadAvatar()
    {
        // Must run before isHasLoadedAvatar, which reads www without a null check.
        isLoadingAvatar = true;

        www = new UnityEngine.WWW(picUrl);
    }

    /// <summary>
    /// Also updates isLoadingAvatar as a side effect, so callers can poll either this method or the
    /// field.
    /// </summary>
    public bool isHasLoadedAvatar()
    {
        isLoadingAvatar = !(www.isDone);
        return !isLoadingAvatar;
    }

    public void createAvatar()
    {
        //если пользователь не вошел на Одноклассниках - получаем кэшированное изображение 
        // с пустой ava, а texture.width = 8;
        avaResource = new CResource(www, picUrl + ".png -bilinear");

        avaTexture = avaResource.getTexture();

        // A real picture replaces the placeholder only when it passes this check; otherwise
        // realAvatar stays null and draw keeps showing emptyAvatar.
        if ((avaTexture != null) && (avaTexture.width != 8))
        {
            realAvatar = new CImage(avaTexture);
            float scale = 1;
            // The larger side is fitted to the placeholder, so the aspect ratio is kept. Example:
            // a 100x50 picture and a 60-wide placeholder give scale 0.6, so the picture becomes
            // 60x30.
            if (realAvatar.getSizeX() < realAvatar.getSizeY()) scale = emptyAvatar.getSizeY() / realAvatar.getSizeY();
            else scale = emptyAvatar.getSizeX() / realAvatar.getSizeX();
            realAvatar.setScale2(scale, scale);
            realAvatar.setPosite2(emptyAvatar.getPosite2() + emptyAvatar.getCenter2() -
                new UnityEngine.Vector2(realAvatar.getCenterX() * realAvatar.getScaleX(), realAvatar.getCenterY() * realAvatar.getScaleY()));
            realAvatar.setPositeZ(0.06f);
        }
    }

    public void setFirstName(string str)
    {
        // Names are stored lower-cased with 'ё' folded to 'е', and the getters return this
        // normalized form, not the original string.
        firstName = str.ToLower();
        firstName = firstName.Replace('ё', 'е');
    }

    public void setLastName(string str)
    {
        lastName = str.ToLower();
        lastName = lastName.Replace('ё', 'е');
    }

    public string getLastName()
    {
        return lastName;
    }

    public string getFirstName()
    {
        return firstName;
    }

    /// <summary>
    /// The download, image and resource exist only if loading was started or finished, so each of
    /// them is released behind a null check.
    /// </summary>
    public override void release()
    {
        emptyAvatar.release();
        bigButton.release();
        forTick.release();
        tick.release();
        name.release();
        base.release();
        if (www != null) www.Dispose();
        if (realAvatar != null) realAvatar.release();
        if (avaResource != null) avaResource.release();
        avaTexture = null;
    }
}
