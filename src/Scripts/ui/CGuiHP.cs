using UnityEngine;


/// <summary>
/// Three-piece bar: a left cap, a stretched middle and a mirrored right cap. Red pieces form the
/// background and green pieces the fill.
/// </summary>
public class CGuiHP :
    CPreDrawable
{
    private CSprite[] greens;
    private CSprite[] reds;
    private bool[] draws;
    private float maxWidth;
    private float lastPercent;

    public CGuiHP(float _maxWidth)
    {
        maxWidth = _maxWidth;
        // This runs before the sprites exist. onChangePosite skips layout while greens is null.
        repeatPosite();
        // The initial value of -1 is never a real percent, so the first setPercent call always
        // lays out the bar.
        lastPercent = -1.0f;

        reds = new CSprite[3];
        reds[0] = new CSprite("@x/gui/hp.bin", "@x/gui/hp.png");
        reds[0].setFrame(0);
        reds[1] = new CSprite("@x/gui/hp.bin", "@x/gui/hp.png");
        reds[1].setFrame(1);
        reds[2] = new CSprite("@x/gui/hp.bin", "@x/gui/hp.png");
        reds[2].setFrame(0);
        reds[2].setTransform(E_TRANSFORM.MIRROR);

        greens = new CSprite[3];
        greens[0] = new CSprite("@x/gui/hp.bin", "@x/gui/hp.png");
        greens[0].setFrame(2);
        greens[1] = new CSprite("@x/gui/hp.bin", "@x/gui/hp.png");
        greens[1].setFrame(3);
        greens[2] = new CSprite("@x/gui/hp.bin", "@x/gui/hp.png");
        greens[2].setFrame(2);
        greens[2].setTransform(E_TRANSFORM.MIRROR);

        draws = new bool[3];
    }

    public override void release()
    {
        base.release();

        for (int i = 0; i < reds.Length; i++)
            reds[i].release();

        for (int i = 0; i < greens.Length; i++)
            greens[i].release();
    }

    public override void draw()
    {
        for (int i = 0; i < reds.Length; i++)
            reds[i].draw();

        for (int i = 0; i < greens.Length; i++)
            if (draws[i])
                greens[i].draw();
    }

    public void setPercent(float percent)
    {
        if (percent != lastPercent)
        {
            lastPercent = percent;
            repeatPosite();
        }
    }

    public override Vector3 getSize()
    {
        return new Vector3(maxWidth, reds[0].getSizeY(), 0);
    }

    public override Vector3 getMin()
    {
        return Vector3.zero;
    }


    //----------------------------------------------------------------------------------------------
    
    protected override void onChangeGraphics()
    {
        if (greens != null)
        {
            for (int i = 0; i < greens.Length; i++)
                greens[i].setGraphics(getGraphics());
        }

        if (reds != null)
        {
            for (int i =0; i < reds.Length; i++)
                reds[i].setGraphics(getGraphics());
        }
    }

    protected override void onChangePosite(ref Vector3 posite)
    {
        base.onChangePosite(ref posite);

        if (greens != null)
        {
            Vector2 temp = new Vector2();
            // Truncation keeps the bar on whole units.
            temp.x = (int)posite.x;
            temp.y = (int)posite.y;
            reds[0].setPosite2(temp);
            reds[1].setPosite2(
                temp.x + reds[0].getSizeX(),
                temp.y);
            // The middle stretches to fill maxWidth minus the two caps. With maxWidth 60, a cap
            // width of 10 and a middle width of 4, the scale is (60 - 20) / 4 = 10.
            reds[1].setScaleX(
                (maxWidth - reds[0].getSizeX() * 2.0f) / reds[1].getSizeX());
            reds[2].setPosite2(
                reds[1].getPositeX() + reds[1].getSizeX() * reds[1].getScaleX() + reds[2].getSizeX(),
                temp.y);
            
            for (int i = 0; i < reds.Length; i++)
                reds[i].setPositeZ(getPositeZ());

            for (int i = 0; i < greens.Length; i++)
            {
                greens[i].setPosite2(reds[i].getPosite2());
                greens[i].setPositeZ(getPositeZ());
            }

            for (int i = 0; i < draws.Length; i++)
                draws[i] = true;

            // The right green cap is hidden when more than half a cap is missing, and the left one
            // when less than half a cap is filled. With width 60 and a cap of 10, 0.9 leaves 6
            // missing, so the right cap is hidden.
            if (maxWidth - lastPercent * maxWidth > greens[0].getSizeX() / 2.0f)
                draws[2] = false;

            if (lastPercent * maxWidth < greens[0].getSizeX() / 2.0f)
                draws[0] = false;

            // The green middle covers the filled length minus one cap, clamped between 0 and the
            // red middle. With 0.5 of 60 and a cap of 10, len = 20, so the scale is 20 / 4 = 5.
            float len = lastPercent * maxWidth - greens[0].getSizeX();

            if (len >= reds[1].getScaleX() * reds[1].getSizeX())
                greens[1].setScaleX(reds[1].getScaleX());
            else
                greens[1].setScaleX(Mathf.Max(0.0f, len) / greens[1].getSizeX());
        }
    }
}
