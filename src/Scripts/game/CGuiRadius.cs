using UnityEngine;

/// <summary>
/// Radius circle that rotates around a tower, plus a pulsing hex highlight. The highlight is green
/// on a hex the grid reports as block-free and red otherwise.
/// </summary>
public class CGuiRadius :
    CSprite
{
    private readonly Color GREEN_HEX_COLOR = new Color(57 / 255.0f, 168 / 255.0f, 97 / 255.0f);
    private readonly Color RED_HEX_COLOR = new Color(1, 46 / 255.0f, 38 / 255.0f);
    private const float ROTATE_SPEED = 90.0f;
    private const float LIGHT_ALPHA_SPEED = 0.5f;
    private const float MIN_ALPHA = 0.25f;
    private const float MAX_ALPHA = 0.5f;

    private CGrid grid;
    private CGuiGrid guiGrid;
    private float rotateSpeed;
    private float lightAlpha;

    private E_LIGHT_STATE lightState;
    private CSprite light;
    private bool asBlock = false;
    private bool enableCircle;

    public CGuiRadius(CLevel level, CGuiGrid _guiGrid) :
        base(DB.GUI_UPGRADE_BIN, DB.GUI_UPGRADE_PNG)
    {
        grid = level.getGrid();
        guiGrid = _guiGrid;
        setGraphics(new CGraphics());
        setPositeZ(DB.LAYER_RADIUS);

        // The highlight exists only when a CGuiGrid is given. Without one, draw and process never
        // touch guiGrid.
        if (guiGrid != null)
        {
            light = new CSprite(DB.GUI_UPGRADE_BIN, DB.GUI_UPGRADE_PNG);
            light.setFrame(8);
            light.setGraphics(level.getPlainGraphics());
            light.setColor(GREEN_HEX_COLOR);
            lightAlpha = 0;
            lightState = E_LIGHT_STATE.TO_MAX;
            asBlock = false;
        }
    }

    public override void release()
    {
        base.release();
        if (light != null)
            light.release();
    }

    public void make(float _radius, bool _enableCircle)
    {
        // The tower radius is in hexes, so the diameter is _radius * 2 * hexLength. The frame (0,
        // 6 or 7) is the one whose width is nearest, with thresholds at the midpoints. For widths
        // 100, 200 and 300, up to 150 picks frame 0, below 250 picks frame 6, and anything larger
        // picks frame 7.
        float radius = _radius * 2 * grid.getHexLength();
        if (radius <= getFrameSizeX(0) + (getFrameSizeX(6) - getFrameSizeX(0))/2)
            setFrame(0);
        else if (radius < getFrameSizeX(6) + (getFrameSizeX(7) - getFrameSizeX(6))/2)
            setFrame(6);
        else
            setFrame(7);
        // The chosen frame is then scaled to the exact diameter. Y is squashed by the hex
        // height/width ratio so that the circle matches the grid's aspect.
        float koef = radius / getSizeX();
        setScale(koef, koef * grid.getHexHeight() / grid.getHexWidth(), 1);
        enableCircle = _enableCircle;
    }
    
    public override void draw()
    {
        if (enableCircle)
            base.draw();
        if (light != null)
        {
            SHex hex = grid.toHex(light.getPosite2());
            if (grid.isHexExists(hex))
            {
                // The colour changes only on a transition between free and blocked, and the
                // current alpha is kept.
                if (asBlock)
                {
                    if (guiGrid.isBlockFree(hex))
                    {
                        asBlock = false;
                        light.setColor(GREEN_HEX_COLOR.r, GREEN_HEX_COLOR.g,
                            GREEN_HEX_COLOR.b, light.getAlpha());
                    }
                }
                else
                {
                    if (!guiGrid.isBlockFree(hex))
                    {
                        asBlock = true;
                        light.setColor(RED_HEX_COLOR.r, RED_HEX_COLOR.g,
                            RED_HEX_COLOR.b, light.getAlpha());
                    }
                }
                light.draw();
            }
        }
    }
    
    public override void process()
    {
        base.process();
        if (enableCircle)
            setRotate2(getRotate2() + Timer.delta * ROTATE_SPEED);
        if (light != null)
        {
            light.process();
            // Alpha ping-pongs between 0.25 and 0.5 at 0.5 per second, taking 0.5 s each way. The
            // first rise starts from 0 and takes 1 s. The sprite's own alpha multiplies the
            // result.
            if (lightState == E_LIGHT_STATE.TO_MAX)
            {
                lightAlpha += Timer.delta * LIGHT_ALPHA_SPEED;
                if (lightAlpha >= MAX_ALPHA)
                {
                    lightAlpha = MAX_ALPHA;
                    lightState = E_LIGHT_STATE.TO_MIN;
                }
                light.setAlpha(lightAlpha * getAlpha());
            }
            else if (lightState == E_LIGHT_STATE.TO_MIN)
            {
                lightAlpha -= Timer.delta * LIGHT_ALPHA_SPEED;
                if (lightAlpha <= MIN_ALPHA)
                {
                    lightAlpha = MIN_ALPHA;
                    lightState = E_LIGHT_STATE.TO_MAX;
                }
                light.setAlpha(lightAlpha * getAlpha());
            }
        }
    }

    public override void setAlpha(float _alpha)
    {
        base.setAlpha(_alpha);
        if (light != null)
        {
            // The highlight's alpha tracks the circle's alpha, so fading the circle fades the
            // highlight too.
            light.setAlpha(getAlpha() * lightAlpha);
        }
    }

    public SHex getHex()
    {
        return grid.toHex(getPosite2());
    }

    //----------------------------------------------------------------------------------------------

    protected override void onChangePosite(ref Vector3 newPosite)
    {
        // Z is always forced to LAYER_ARROW. The highlight is kept just off the grid layer, at the
        // same x and y.
        newPosite.z = DB.LAYER_ARROW;
        base.onChangePosite(ref newPosite);
        if (light != null)
            light.setPosite(newPosite.x, newPosite.y, DB.LAYER_GRID - 0.01f);
    }

    private class CGraphics :
        IGraphics
    {
        public CGraphics()
        {
        }

        public void buildMatrix(Vector3 posite, Quaternion rotate, Vector3 scale, 
            bool filtering, out Matrix4x4 matrix)
        {
            posite = preparePosite(posite);

            if (!filtering)
            {
                // Without filtering, the position is truncated to whole units to keep the sprite
                // pixel-aligned.
                posite.x = (int)posite.x;
                posite.y = (int)posite.y;
            }

            // Vertices are rotated first and scaled second, so the non-uniform scale turns the
            // spinning circle into a fixed ellipse, not a rotating one.
            matrix =
                Matrix4x4.TRS(posite, Quaternion.identity, new Vector3(1, 1, 1)) *
                Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale) *
                Matrix4x4.TRS(Vector3.zero, rotate, new Vector3(1, 1, 1));
        }

        public Vector3 preparePosite(Vector3 posite)
        {
            Vector3 temp = posite;
            temp.x = posite.x;
            // Y is compressed by 0.811, and depreparePosite divides it back out. Z is flipped
            // against the screen height: with a height of 640, z = 10 becomes 631.
            temp.y = posite.y * 0.811f;
            temp.z = Render.getHeight() + 1.0f - posite.z;

            return temp;
        }
        
        public Vector2 depreparePosite(Vector3 posite)
        {
            return new Vector3(
                posite.x,
                posite.y / 0.811f,
                -Render.getHeight() - 1.0f + posite.z);
        }
    }

    private enum E_LIGHT_STATE
    {
        TO_MAX,
        TO_MIN
    }
}
