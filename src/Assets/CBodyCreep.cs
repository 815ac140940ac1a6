/*
 * Implements a creep that walks for a while, then stops to pose with a random one of two
 * animations for waitTime, taking reduced damage while posing, and then walks again.
 */
using UnityEngine;

public class CBodyCreep : CKickCreep
{
    private float leftTime;
    private float waitArmor;
    private int poseAnim1Index;
    private int poseAnim2Index;

    public CBodyCreep(CLevel _level, string dataName)
        : base(_level, dataName)
    {
        // The first walk lasts between half and the full moveTime; later walks in process use the
        // full moveTime.
        leftTime = Rand.getFloat(getData<CBodyCreepData>().moveTime / 2, getData<CBodyCreepData>().moveTime);
        waitArmor = getData<CBodyCreepData>().waitArmor;
        poseAnim1Index = addAnimOne(getData<CBodyCreepData>().poserAnim1);
        poseAnim2Index = addAnimOne(getData<CBodyCreepData>().poserAnim2);
    }

    public override void process()
    {
        base.process();
        if (state == E_STATE.MOVE)
        {
            leftTime -= Timer.delta;
            if (leftTime <= 0)
            {
                // POSING halts movement because CCreep.process moves the creep only in MOVE.
                state = E_STATE.POSING;
                leftTime = getData<CBodyCreepData>().waitTime;
                if (Rand.getBool())
                    rotateAnim(poseAnim1Index);
                else
                    rotateAnim(poseAnim2Index);
                playAnim();
            }
        }
        else if (state == E_STATE.POSING)
        {
            leftTime -= Timer.delta;
            if (leftTime <= 0)
            {
                state = E_STATE.MOVE;
                leftTime = getData<CBodyCreepData>().moveTime;
                rotateAnim(moveAnimIndex);
                playAnim(true);
            }
            else if (isAnimEnded())
            {
                // A pose animation that ends before waitTime is up is replaced by another random
                // pose.
                if (Rand.getBool())
                    rotateAnim(poseAnim1Index);
                else
                    rotateAnim(poseAnim2Index);
                playAnim();
            }
        }
    }

    public bool isPosing()
    {
        return state == E_STATE.POSING;
    }

    public override bool attack(float damage, CShell shell)
    {
        // waitArmor is the fraction removed: 100 damage with waitArmor 0.3 becomes 70.
        if (isPosing())
            damage -= damage * waitArmor;

        return base.attack(damage, shell);
    }
}
