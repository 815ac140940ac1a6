/*
 * Scrolling sky backdrop on the plain graphics. A row of identical sky tiles covers the render
 * width, and 15 clouds drift horizontally and wrap around the screen. Each cloud keeps an offset
 * from the sky's position. Clouds higher in the band are larger, faster and more opaque, and all
 * of them move in one randomly chosen direction.
 */
using UnityEngine;

public class CSky : CObject3D
{
    private const float CLOUD_SPEED_480 = 40.0f;

    private CSprite[] fills;
    private CCloud[] clouds;

    public CSky(CLevel level) {
        CSprite tmpFill = new CSprite(DB.SKY_BIN, DB.SKY_PNG);
        tmpFill.setFrame(0);
        // Enough tiles to span the width plus a spare, and one more when the width is not a whole
        // number of tiles. For example, width 1024 and tile 300 give 3 + 1 = 4, and the remainder
        // 124 makes 5.
        int fillsCount = (int)(Render.getWidth() / tmpFill.getSizeX()) + 1;
        if (Render.getWidth() % tmpFill.getSizeX() != 0) {
            fillsCount++;
        }
        fills = new CSprite[fillsCount];
        for (int i = 0; i < fills.Length; i++) {
            if (i == 0) {
                fills[i] = tmpFill;
            } else {
                fills[i] = new CSprite(DB.SKY_BIN, DB.SKY_PNG);
                fills[i].setFrame(0);
            }
            fills[i].setGraphics(level.getPlainGraphics());
        }

        float highY, lowY;
        bool transform;

        // The cloud band is taken from the sky tile's top and bottom in front-graphics
        // coordinates. The top is lowered by the cloud frame's full top, and the bottom by half of
        // the cloud frame's bottom.
        highY = level.getFrontGraphics().depreparePosite(new Vector3(0, tmpFill.getMaxY(), 0)).y;
        lowY = level.getFrontGraphics().depreparePosite(new Vector3(0, tmpFill.getMinY(), 0)).y;

        tmpFill = new CSprite(DB.TRIBUNE_BIN, DB.TRIBUNE_PNG);
        tmpFill.setFrame(23);

        highY -= level.getFrontGraphics().depreparePosite(new Vector3(0, tmpFill.getMaxY(), 0)).y;
        lowY -= level.getFrontGraphics().depreparePosite(new Vector3(0, tmpFill.getMinY(), 0)).y * 0.5f;
        // A single random direction is shared by all clouds.
        transform = Rand.getBool();
        clouds = new CCloud[15];
        for (int i = 0; i < clouds.Length; i++) {
            clouds[i] = new CCloud();
            if (i == 0) {
                // The measuring sprite is reused as the first cloud. Only the other clouds may be
                // mirrored.
                clouds[i].sprite = tmpFill;
            } else {
                clouds[i].sprite = new CSprite(DB.TRIBUNE_BIN, DB.TRIBUNE_PNG);
                clouds[i].sprite.setFrame(23);
                if (Rand.getBool()) {
                    clouds[i].sprite.setTransform(E_TRANSFORM.MIRROR);
                }
            }
            clouds[i].sprite.setGraphics(level.getPlainGraphics());
            clouds[i].delta.z = 0.01f;
            clouds[i].delta.y = Rand.getFloat(lowY, highY);
            clouds[i].delta.x = Rand.getFloat(0, Render.getWidth());
            // Scale runs from 0 at lowY to 1 at highY. Speed is 40 * koef * scale and alpha is 0.3
            // + 0.7 * scale. For example, scale 0.5 gives 20 * koef and 0.65.
            clouds[i].sprite.setEqualScale((clouds[i].delta.y - lowY) / (highY - lowY));
            clouds[i].speed = CLOUD_SPEED_480 * DB.getKoef() * clouds[i].sprite.getScaleX() * (transform ? 1 : -1);
            clouds[i].sprite.setAlpha(clouds[i].sprite.getScaleX() * 0.7f + 0.3f);
        }
        // Applies the current position now that the tiles and clouds exist. The onChangePosite
        // calls made earlier skipped them.
        repeatPosite();
    }

    public override void release() {
        base.release();
        for (int i = 0; i < fills.Length; i++) {
            fills[i].release();
        }
        for (int i = 0; i < clouds.Length; i++) {
            clouds[i].sprite.release();
        }
    }

    public void draw() {
        for (int i = 0; i < fills.Length; i++) {
            fills[i].draw();
        }
        for (int i = 0; i < clouds.Length; i++) {
            clouds[i].sprite.draw();
        }
    }

    public void process() {
        for (int i = 0; i < clouds.Length; i++) {
            clouds[i].delta.x += clouds[i].speed * Timer.delta;
            // A cloud fully past the right edge reappears with its right edge at x 0. One fully
            // past the left edge reappears with its left edge at the render width.
            if (clouds[i].delta.x + clouds[i].sprite.getMinX() > Render.getWidth()) {
                clouds[i].delta.x = - clouds[i].sprite.getMaxX();
            } else if (clouds[i].delta.x + clouds[i].sprite.getMaxX() < 0) {
                clouds[i].delta.x = Render.getWidth() - clouds[i].sprite.getMinX();
            }
        }
        locateClouds();
    }

    public override Vector3 getSize() {
        // Width covers every tile and height is one tile. Both come from the first tile, since all
        // tiles share one frame.
        return new Vector3(
            fills.Length * fills[0].getSizeX(),
            fills[0].getSizeY(),
            0.0f);
    }

    public override Vector3 getMin() {
        return new Vector3(
            fills[0].getMinX(),
            fills[0].getMinY(),
            0.0f);
    }

    protected override void onChangePosite(ref Vector3 newPosite) {
        base.onChangePosite(ref newPosite);
        // fills is null until the constructor builds it, so earlier position changes are ignored.
        if (fills != null) {
            for (int i = 0; i < fills.Length; i++) {
                // Tiles are laid edge to edge starting at the sky's position.
                fills[i].setPosite(newPosite.x + fills[0].getSizeX() * i, newPosite.y, newPosite.z);
            }
            locateClouds();
        }
    }

    /**
     * Rebuild all clouds for current posite
     */
    private void locateClouds() {
        Vector3 posite = getPosite();
        for (int i = 0; i < clouds.Length; i++) {
            clouds[i].sprite.setPosite(posite + clouds[i].delta);
        }
    }

    private class CCloud
    {
        public CSprite sprite;
        public float speed;
        public Vector3 delta;
    }
}
