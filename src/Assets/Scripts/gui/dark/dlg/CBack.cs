/*
 * Builds a resizable dialog frame from sprites of the tutorial atlas: four corners using frame 2,
 * edges using frame 3 rotated per side, and a tiled fill using frame 4. Each part stores its
 * offset from the panel's origin, and position, alpha and camera changes are applied to every
 * part. The origin is the bottom edge at the horizontal centre, as getMin shows. parts is only
 * created by createBack, so a subclass must call it before any member that walks parts runs.
 */
using UnityEngine;

public class CBack : CPreDrawable
{
    private enum E_STATE
    {
        NONE,
        SHOW,
        HIDE
    }
    protected class CPart
    {
        public ISprite sprite;
        public Vector2 delta;
    }

    private const float ALPHA_SPEED = 2;

    private E_STATE state;
    private CPart[] parts;
    private Vector2 textDelta;
    private Vector3 size;

    public CBack()
    {
    }
    public override void release()
    {
        base.release();
        for (int i = 0; i < parts.Length; ++i)
            parts[i].sprite.release();
    }
    public override void draw()
    {
        base.draw();
        for (int i = 0; i < parts.Length; ++i)
            parts[i].sprite.draw();
    }
    public override Vector3 getSize()
    {
        return size;
    }
    public override Vector3 getMin()
    {
        return new Vector3(-size.x / 2, 0, 0);
    }
    public override void setAlpha(float alpha)
    {
        base.setAlpha(alpha);
        for (int i = 0; i < parts.Length; ++i)
            parts[i].sprite.setAlpha(alpha);
    }
    protected override void onChangeCamera()
    {
        base.onChangeCamera();
        for (int i = 0; i < parts.Length; ++i)
            parts[i].sprite.setCamera(getCamera());
    }
    protected override void onChangePosite(ref Vector3 newPosite)
    {
        base.onChangePosite(ref newPosite);
        // Every part sits at the panel position plus its stored offset, 0.01 further along z than
        // the panel itself.
        for (int i = 0; i < parts.Length; ++i)
            parts[i].sprite.setPosite(newPosite.x + parts[i].delta.x, newPosite.y + parts[i].delta.y, newPosite.z + 0.01f);
    }
    /// <summary>
    /// Pads the width by one corner width, then counts how many edge tiles fill the space between
    /// the corners, rounding up. For example, width 205, corner 20 and side 30 give (225 - 40) / 30
    /// = 6.17, so hor is 7. The height is counted the same way without the padding, and both counts
    /// are at least 1.
    /// </summary>
    protected void createBack(float width, float height)
    {
        int i;
        int back = 3;

        CSprite cornerA = new CSprite("@x/gui/tutorial.bin", "@x/gui/tutorial.png");
        cornerA.setFrame(2);
        CSprite sideA = new CSprite("@x/gui/tutorial.bin", "@x/gui/tutorial.png");
        sideA.setFrame(4);
        width = width + cornerA.getSizeX();
        float tiles = (width - cornerA.getSizeX() * 2) / sideA.getSizeX();
        int hor = (int)tiles;
        if (tiles % 1 != 0)
            hor++;

        tiles = (height - cornerA.getSizeY() * 2) / sideA.getSizeY();
        int ver = (int)tiles;
        if (tiles % 1 != 0)
            ver++;

        if (hor <= 0)
            hor = 1;
        if (ver <= 0)
            ver = 1;

        // Four corners, then top and bottom edges of hor tiles each, left and right edges of ver
        // tiles each, then hor * ver fill tiles; hor 7 and ver 3 give 4 + 14 + 6 + 21 = 45 parts.
        parts = new CPart[4 + hor * 2 + ver * 2 + hor * ver];
        for (i = 0; i < parts.Length; ++i)
            parts[i] = new CPart();

        // Parts 0 to 3 are the corners, all using cornerA's frame. Parts 0 and 1 lie on the top
        // row at the left and right ends (1 is mirrored), and parts 2 and 3 lie on the bottom row,
        // transformed with MIRROR_ROT180 and ROT180.
        parts[0].sprite = cornerA;
        parts[0].delta = new Vector2(cornerA.getSizeX(), cornerA.getSizeY() + sideA.getSizeY() * ver);

        parts[1].sprite = new CSprite("@x/gui/tutorial.bin", "@x/gui/tutorial.png");
        parts[1].sprite.setFrame(cornerA.getCurFrame());
        parts[1].sprite.setTransform(E_TRANSFORM.MIRROR);
        parts[1].delta = new Vector2(cornerA.getSizeX() + sideA.getSizeX() * hor, cornerA.getSizeY() + sideA.getSizeY() * ver);

        parts[2].sprite = new CSprite("@x/gui/tutorial.bin", "@x/gui/tutorial.png");
        parts[2].sprite.setFrame(cornerA.getCurFrame());
        parts[2].sprite.setTransform(E_TRANSFORM.MIRROR_ROT180);
        parts[2].delta = new Vector2(cornerA.getSizeX(), cornerA.getSizeY());

        parts[3].sprite = new CSprite("@x/gui/tutorial.bin", "@x/gui/tutorial.png");
        parts[3].sprite.setFrame(cornerA.getCurFrame());
        parts[3].sprite.setTransform(E_TRANSFORM.ROT180);
        parts[3].delta = new Vector2(cornerA.getSizeX() + sideA.getSizeX() * hor, cornerA.getSizeY());


        // Top edge tiles step from one tile past the corner (i + 1), while the rotated bottom
        // tiles below start at i; the one-tile shift pairs with the ROT180 transform.
        for (i = 0; i < hor; ++i)
        {
            int index = i + 4;
            parts[index].sprite = new CSprite("@x/gui/tutorial.bin", "@x/gui/tutorial.png");
            parts[index].sprite.setFrame(back);
            parts[index].delta = new Vector2(cornerA.getSizeX() + sideA.getSizeX() * (i + 1), cornerA.getSizeY() + sideA.getSizeY() * ver);
        }
        for (i = 0; i < hor; ++i)
        {
            int index = 4 + hor + i;
            parts[index].sprite = new CSprite("@x/gui/tutorial.bin", "@x/gui/tutorial.png");
            parts[index].sprite.setFrame(back);
            parts[index].sprite.setTransform(E_TRANSFORM.ROT180);
            parts[index].delta = new Vector2(cornerA.getSizeX() + sideA.getSizeX() * i, cornerA.getSizeY());
        }

        // Side tiles are rotated 270 and 90 degrees and moved by 1 unit toward the inside of the
        // frame.
        for (i = 0; i < ver; ++i)
        {
            int index = 4 + hor * 2 + i;
            parts[index].sprite = new CSprite("@x/gui/tutorial.bin", "@x/gui/tutorial.png");
            parts[index].sprite.setFrame(back);
            parts[index].sprite.setTransform(E_TRANSFORM.ROT270);
            parts[index].delta = new Vector2(cornerA.getSizeX() + 1, cornerA.getSizeY() + sideA.getSizeY() * (i + 1) - 1);
        }
        for (i = 0; i < ver; ++i)
        {
            int index = 4 + hor * 2 + ver + i;
            parts[index].sprite = new CSprite("@x/gui/tutorial.bin", "@x/gui/tutorial.png");
            parts[index].sprite.setFrame(back);
            parts[index].sprite.setTransform(E_TRANSFORM.ROT90);
            parts[index].delta = new Vector2(cornerA.getSizeX() + sideA.getSizeX() * hor - 1, cornerA.getSizeY() + sideA.getSizeY() * i + 1);
        }

        for (i = 0; i < hor; ++i)
        {
            for (int j = 0; j < ver; ++j)
            {
                int index = 4 + hor * 2 + ver * 2 + i * ver + j;
                // The first fill tile reuses sideA, just as part 0 reuses cornerA, so the two
                // sprites used for measuring are released with the other parts.
                if (i == 0 && j == 0)
                {
                    parts[index].sprite = sideA;
                }
                else
                {
                    parts[index].sprite = new CSprite("@x/gui/tutorial.bin", "@x/gui/tutorial.png");
                    parts[index].sprite.setFrame(sideA.getCurFrame());
                }

                parts[index].delta = new Vector2(cornerA.getSizeX() + sideA.getSizeX() * (i + 1), cornerA.getSizeY() + sideA.getSizeY() * j);
            }
        }

        // The size comes from whole tiles, so it can exceed the requested size. Every x offset is
        // then moved left by half the width, which makes the origin the horizontal centre.
        size.x = hor * sideA.getSizeX() + cornerA.getSizeX() * 2;
        size.y = ver * sideA.getSizeY() + cornerA.getSizeY() * 2;
        size.z = 0;
        for (i = 0; i < parts.Length; ++i)
            parts[i].delta.x -= size.x / 2;
    }
}
