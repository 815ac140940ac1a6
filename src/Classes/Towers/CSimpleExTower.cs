/*
 * Runs a simple tower with four attack animations, front, back and their second variants, and
 * picks the shell launch frame by quadrant of the animation angle.
 */
using UnityEngine;

public class CSimpleExTower : CSimpleTower
{    
    //--------------------------------------------------------------------------
    // exported
    //--------------------------------------------------------------------------
    public CSimpleExTower(CLevel _level, string dataName)
        : base(_level, dataName)
    {
        attackAnimIndex = addAnimFBFB(this.getData<CSimpleExTowerData>().atackAnimFront, this.getData<CSimpleExTowerData>().atackAnimFront2, this.getData<CSimpleExTowerData>().atackAnimBack, this.getData<CSimpleExTowerData>().atackAnimBack2);
    }

    //--------------------------------------------------------------------------
    // protected
    //--------------------------------------------------------------------------
    protected override int getMakeFrame()
    {
        // Angles 0–90 use front, 90–180 back, 180–270 front2, and anything else, including
        // negative angles, back2.
        if (getAnimAngle() >= 0 && getAnimAngle() < 90)
            return this.getData<CSimpleExTowerData>().positeFrameFront;
        else if (getAnimAngle() >= 90 && getAnimAngle() < 180)
            return this.getData<CSimpleExTowerData>().positeFrameBack;
        else if (getAnimAngle() >= 180 && getAnimAngle() < 270)
            return this.getData<CSimpleExTowerData>().positeFrameFront2;
        else
            return this.getData<CSimpleExTowerData>().positeFrameBack2;
    }
}
