/*
 * Shows a panel with an icon above a line of black text. The panel is as wide as the larger of 1.2
 * times the text width and half the gameplay size, and as tall as the text plus 1.05 icon heights.
 * Alpha and camera changes are passed on to both children.
 */
using UnityEngine;

public class CIconMessage : CBack
{
    CSprite icon;
    CStaticText text;

    public CIconMessage(string spriteName, string texName, int frame, CFont font, string msg)
        : base()
    {
        icon = new CSprite(spriteName, texName);
        icon.setFrame(frame);

        text = new CStaticText(font);
        text.setColor(Color.black);
        text.setText(msg);

        createBack(Mathf.Max(text.getSizeX() * 1.2f, Pather.getGameplaySize() * 0.5f), text.getSizeY() + icon.getSizeY() * 1.05f);
        
        repeatPosite();
    }

    public override void release()
    {
        base.release();
        icon.release();
        text.release();
    }
    public override void draw()
    {
        base.draw();
        text.draw();
        icon.draw();
    }
    public override void setAlpha(float alpha)
    {
        base.setAlpha(alpha);
        text.setAlpha(alpha);
        icon.setAlpha(alpha);
    }
    protected override void onChangeCamera()
    {
        base.onChangeCamera();
        text.setCamera(getCamera());
        icon.setCamera(getCamera());
    }
    protected override void onChangePosite(ref Vector3 newPosite)
    {
        base.onChangePosite(ref newPosite);

        // Splits the leftover height into three gaps, counting the text at only 0.6 of its height.
        // The icon centre sits one gap below the top, and the text centre sits one gap below the
        // icon; both are placed 0.01 in z from the panel.
        float totalDelta = (getSizeY() - text.getSizeY() * 0.6f - icon.getSizeY()) / 3;
        float y = getPositeY() + getMaxY() - totalDelta - icon.getSizeY() / 2;

        icon.setPosite(newPosite.x - icon.getCenterX(), y - icon.getCenterY(), newPosite.z - 0.01f);

        y -= icon.getSizeY() / 2 + totalDelta + text.getSizeY() / 2;

        text.setPosite(newPosite.x, y - text.getCenterY(), newPosite.z - 0.01f);
    }
}
