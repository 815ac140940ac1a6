/*
 * Heart particle emitter. While started, it spawns 3 to 5 hearts per second at its own position.
 * Each heart climbs through five random waypoints, grows with height, and plays its animation
 * before it is removed. stop only ends spawning, and hearts already in flight finish their path.
 * Camera and graphics changes are copied to every live heart's sprite.
 */
using UnityEngine;

public class CHearts : CPreDrawable
{
    private const float COUNT_MIN_PER_SEC = 3.0f;
    private const float COUNT_MAX_PER_SEC = 5.0f;
    private const float HEIGHT_640 = 100.0f;
    private const float WIDTH_640 = 70.0f;
    private const float SPEED_640 = 100.0f;
    private const int TARGETS_COUNT = 5;

    private System.Collections.Generic.LinkedList<CHeart> hearts;

    private float countTime;

    private bool generate;

    public CHearts() {
        hearts = new System.Collections.Generic.LinkedList<CHeart>();
        // The spawn interval is random between 1/5 and 1/3 of a second, which gives 3 to 5 hearts
        // per second.
        countTime = Rand.getFloat(1 / COUNT_MIN_PER_SEC, 1 / COUNT_MAX_PER_SEC);

        generate = false;
    }

    public override void release() {
        base.release();
        while (hearts.Count > 0) {
            hearts.First.Value.sprite.release();
            hearts.RemoveFirst();
        }
    }

    public override void draw() {
        for (System.Collections.Generic.LinkedListNode<CHeart> node = hearts.First; node != null; node = node.Next) {
            node.Value.sprite.draw();
        }
    }

    public void process() {
        if (generate) {
            countTime -= Timer.delta;
            // Loops so that a long frame spawns several hearts. For example, a 0.5 s delta with
            // intervals near 0.25 s adds two hearts in one call.
            while (countTime <= 0.0f) {
                countTime += Rand.getFloat(1 / COUNT_MIN_PER_SEC, 1 / COUNT_MAX_PER_SEC);

                CHeart heart = new CHeart();
                heart.sprite = new CSprite(DB.SHELLS_BIN, DB.SHELLS_PNG);
                heart.sprite.setCamera(getCamera());
                heart.sprite.setGraphics(getGraphics());
                heart.sprite.setAnim(18);
                heart.sprite.setPosite(getPosite());
                heart.sprite.setEqualScale2(0.0f);

                heart.genTarget();

                hearts.AddLast(heart);
            }
        }

        // The distance each heart moves this frame, scaled by the screen factor: 100 * koef per
        // second.
        float localSpeed = Timer.delta * SPEED_640 * DB.getKoef();
        for (System.Collections.Generic.LinkedListNode<CHeart> node = hearts.First; node != null; ) {
            if (node.Value.process(localSpeed)) {
                node.Value.sprite.release();
                // The next node is saved before Remove, because the removed node's Next link
                // cannot be used afterwards.
                System.Collections.Generic.LinkedListNode<CHeart> n = node.Next;
                hearts.Remove(node);
                node = n;
            } else {
                node = node.Next;
            }
        }
    }

    public void start() {
        generate = true;
    }

    public void stop() {
        generate = false;
    }

    protected override void onChangeCamera() {
        base.onChangeCamera();
        for (System.Collections.Generic.LinkedListNode<CHeart> node = hearts.First; node != null; node = node.Next) {
            node.Value.sprite.setCamera(getCamera());
        }
    }

    protected override void onChangeGraphics() {
        base.onChangeGraphics();
        for (System.Collections.Generic.LinkedListNode<CHeart> node = hearts.First; node != null; node = node.Next) {
            node.Value.sprite.setGraphics(getGraphics());
        }
    }

    /// <summary>
    /// One heart's flight state. targetNum counts the waypoints issued so far, up to TARGETS_COUNT.
    /// startPosite is the spawn point that fixes y and the base for x and scale.
    /// </summary>
    private class CHeart
    {
        public CSprite sprite;
        private Vector3 target;
        private int targetNum;
        private Vector3 startPosite;

        public bool process(float localSpeed) {
            // The sprite animates only after all five waypoints are issued. Its animation starts
            // with the fifth. The heart reports that it is done when that animation ends.
            if (targetNum >= TARGETS_COUNT) {
                sprite.process();
                if (sprite.isAnimEnded()) {
                    return true;
                }
            }
            Vector3 dist = sprite.getPosite() - target;
            // When within one step of the waypoint it takes a new one instead of moving, so it
            // never overshoots.
            if (dist.magnitude < localSpeed) {
                genTarget();
            } else {
                sprite.setPosite(sprite.getPosite() + (target - sprite.getPosite()).normalized * localSpeed);
            }
            // Scale follows the height gained: 25 * koef above the start gives 0.25, and 100 *
            // koef gives 1.
            sprite.setEqualScale((sprite.getPositeZ() - startPosite.z) / (HEIGHT_640 * DB.getKoef()));

            return false;
        }

        public void genTarget() {
            if (targetNum < TARGETS_COUNT) {
                // The first waypoint records the spawn point. y stays there for every later
                // waypoint, because target.y is never changed again.
                if (targetNum == 0) {
                    startPosite = sprite.getPosite();
                    target.y = startPosite.y;
                }
                if (targetNum == TARGETS_COUNT - 1) {
                    sprite.playAnim();
                }
                // Each waypoint sits a quarter of HEIGHT_640 * koef above the current z. x lands
                // within ±35 * koef of the start, scaled by the sprite's x scale.
                target.z = sprite.getPositeZ() + HEIGHT_640 * DB.getKoef() / 4.0f;
                target.x = startPosite.x + sprite.getScaleX() * Rand.getFloat(-WIDTH_640 / 2.0f * DB.getKoef(), WIDTH_640 / 2.0f * DB.getKoef());

                targetNum++;
            }
        }
    }
}
