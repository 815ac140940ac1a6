/*
 * Draws ten circle sprites in a ring around its position as a progress display. setPercent gives a
 * leading run of circles frame 16 and the rest frame 15, and onChangePosite spaces them evenly on
 * a circle whose radius is a third of a hex length.
 */
using UnityEngine;

public class CBlockTimer: CPreDrawable {
	float m_radius;
    int m_lastCount;
    CSprite[] m_circles;

    public CBlockTimer(CHexes grid) {
        m_radius = grid.getHexLength() / 3.0f;

        m_circles = new CSprite[10];

        for (int i = 0; i < m_circles.Length; ++i) {
            m_circles[i] = new CSprite(DB.GUI_UPGRADE_BIN, DB.GUI_UPGRADE_PNG);
            m_circles[i].setFrame(15);
        }

        m_lastCount = 0;
        repeatPosite();
    }

	public override void release() {
        base.release();

        for (int i = 0; i < m_circles.Length; ++i)
            m_circles[i].release();
    }

    public override void draw() {
        for (int i = 0; i < m_circles.Length; ++i)
            m_circles[i].draw();
    }

    public void setPercent(float percent) {
        // Scaling by 11 means percent 0.5 lights (int)5.5 = 5 circles, and all ten light only from
        // 10/11 ≈ 0.91. Frames are reassigned only when the count changes.
        int countCircle = (int)(percent * (m_circles.Length + 1));

        if (countCircle != m_lastCount) {
            m_lastCount = countCircle;

            for (int i = 0; i < m_circles.Length; ++i)
                m_circles[i].setFrame(i < m_lastCount ? 16 : 15);
        }
    }

    protected override void onChangeGraphics() {
        base.onChangeGraphics();

        for (int i = 0; i < m_circles.Length; ++i)
            m_circles[i].setGraphics(getGraphics());
    }

    protected override void onChangePosite(ref Vector3 newPosite) {
        base.onChangePosite(ref newPosite);

        // Skipped while m_circles is still unset. Circle 0 sits at +y (sin 0, cos 0), and each
        // next one is 36° further toward +x.
        if (m_circles != null) {
            float angle = 0;

            for(int i = 0; i < m_circles.Length; ++i){
                m_circles[i].setPosite(newPosite.x + m_radius * Mathf.Sin(angle), newPosite.y + m_radius * Mathf.Cos(angle), newPosite.z);
                angle += Mathf.PI * 2 / m_circles.Length;
            }
        }
    }
};
